using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Zallavio.SearchEngine.InstallTools;

namespace InstallToolsExample
{
    /// <summary>
    /// Does the installer host's part: runs the installer action with ADDTOOLBOX2008=1 against a
    /// registry kept in a folder of the example's own, then replaces text in a folder it makes.
    /// With "form", it opens the toolbox install form instead.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Main seeds this package key and PrintToolbox prints its Default Items value.
        /// </summary>
        private const string Toolbox = "Software\\Microsoft\\VisualStudio\\9.0\\Packages\\{2c298b35-07da-45f1-96a3-be55d91c8d7a}\\Toolbox";

        [STAThread]
        private static void Main(string[] args)
        {
            string work = Path.Combine(Path.GetTempPath(), "zallavio-installtools-example");
            Directory.CreateDirectory(work);
            // Mono keeps the registry in files: this folder stands for the machine's registry.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(work, "registry"));
            // This runs after MONO_REGISTRY_PATH is set, so the key is written under work.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Toolbox))
            {
                // The value is written only when absent, so a rerun keeps whatever the last run
                // left.
                if (key.GetValue("Default Items") == null) key.SetValue("Default Items", 0);
            }

            if (args.Length > 0 && args[0] == "form")
            {
                // Application.Run blocks until the form closes, so the toolbox is printed
                // afterwards.
                Application.Run(new InstallToolboxForm(null, null, new[] { Path.Combine(work, "Zallavio.Thesaurus.Windows.NET2.dll") }, null));
                PrintToolbox();
                return;
            }

            InstallAction.Installer installer = new InstallAction.Installer();
            // This context has no log file and no command-line arguments. Parameters are set by
            // hand below.
            installer.Context = new InstallContext(null, new string[0]);
            // Points PROGRAMFILES at work rather than the real Program Files folder.
            installer.Context.Parameters["PROGRAMFILES"] = work;
            // Only the 2008 toolbox is requested, which matches the 9.0 keys that PrintToolbox
            // reads.
            installer.Context.Parameters["ADDTOOLBOX2003"] = "0";
            installer.Context.Parameters["ADDTOOLBOX2005"] = "0";
            installer.Context.Parameters["ADDTOOLBOX2008"] = "1";
            // Install, Commit and Uninstall share this one state dictionary, so Uninstall sees
            // what Install recorded.
            Hashtable state = new Hashtable();
            installer.Install(state);
            installer.Commit(state);
            Console.WriteLine("After Commit:");
            PrintToolbox();
            installer.Uninstall(state);
            Console.WriteLine("After Uninstall:");
            PrintToolbox();

            string site = Path.Combine(work, "site");
            Directory.CreateDirectory(site);
            File.WriteAllText(Path.Combine(site, "web.config"), "<add key=\"version\" value=\"1.0\"/>");
            FindFileReplace.DoReplace(site, "config", "value=&quot;1.0&quot;", "value=&quot;2.0&quot;", true, true);
            Console.WriteLine("web.config: " + File.ReadAllText(Path.Combine(site, "web.config")));
        }

        private static void PrintToolbox()
        {
            // With no tab key, tabs is null and an empty list is printed.
            using (RegistryKey tabs = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\VisualStudio\\9.0\\ToolboxControlsInstaller"))
            {
                Console.WriteLine("  toolbox tabs: " + (tabs == null ? "" : string.Join(", ", tabs.GetSubKeyNames())));
            }
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Toolbox))
            {
                Console.WriteLine("  Default Items: " + key.GetValue("Default Items"));
            }
        }
    }
}
