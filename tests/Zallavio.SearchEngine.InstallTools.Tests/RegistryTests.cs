using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using Zallavio.SearchEngine.InstallTools;

namespace Zallavio.SearchEngine.InstallTools.Tests
{
    /// <summary>
    /// Mono keeps the registry in files; MONO_REGISTRY_PATH is pointed at a folder of the tests'
    /// own before the first registry access, so the machine's registry is never touched.
    /// </summary>
    public class RegistryTests
    {
        /// <summary>
        /// The installer raises this key's "Default Items" by one on install and lowers it again on
        /// uninstall.
        /// </summary>
        private const string ToolboxPackage = "Software\\Microsoft\\VisualStudio\\9.0\\Packages\\{2c298b35-07da-45f1-96a3-be55d91c8d7a}\\Toolbox";
        private const string ControlsInstaller = "Software\\Microsoft\\VisualStudio\\9.0\\ToolboxControlsInstaller";
        private const string ThesaurusTab = "Zallavio Thesaurus Desktop";

        /// <summary>
        /// This runs before any test touches Registry, which is when Mono reads MONO_REGISTRY_PATH.
        /// </summary>
        static RegistryTests()
        {
            string store = Path.Combine(Path.GetTempPath(), "installtools-registry-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(store);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", store);
        }

        public RegistryTests()
        {
            // Every test starts with Software\Microsoft holding only Default Items = 5. Passing
            // false means a missing tree does not throw.
            Registry.LocalMachine.DeleteSubKeyTree("Software\\Microsoft", false);
            using (RegistryKey toolbox = Registry.LocalMachine.CreateSubKey(ToolboxPackage))
            {
                toolbox.SetValue("Default Items", 5);
            }
        }

        private static int DefaultItems()
        {
            using (RegistryKey toolbox = Registry.LocalMachine.OpenSubKey(ToolboxPackage))
            {
                // Throws if the key or value is missing, which fails the test.
                return (int)toolbox.GetValue("Default Items");
            }
        }

        [Fact]
        public void InstallerCommitAddsTheThesaurusTabForVs2008AndUninstallTakesItBack()
        {
            string programFiles = Path.Combine(Path.GetTempPath(), "Zallavio Thesaurus");
            InstallAction.Installer installer = new InstallAction.Installer();
            installer.Context = new InstallContext(null, new string[0]);
            installer.Context.Parameters["PROGRAMFILES"] = programFiles;
            // Only the 2008 flag is on.
            installer.Context.Parameters["ADDTOOLBOX2003"] = "0";
            installer.Context.Parameters["ADDTOOLBOX2005"] = "0";
            installer.Context.Parameters["ADDTOOLBOX2008"] = "1";
            Hashtable state = new Hashtable();

            // Install and Commit share one state table. The tab is checked only after Commit.
            installer.Install(state);
            installer.Commit(state);

            using (RegistryKey tab = Registry.LocalMachine.OpenSubKey(ControlsInstaller + "\\" + ThesaurusTab))
            {
                Assert.NotNull(tab);
                Assert.Equal(ThesaurusTab, tab.GetValue(null));
                Assert.Equal(Path.Combine(programFiles, ".NET2_DLLs", "Zallavio.Thesaurus.Windows.NET2.dll"), tab.GetValue("CodeBase"));
            }
            // One tab added raises Default Items from 5 to 6.
            Assert.Equal(6, DefaultItems());

            // Uninstall removes the tab and puts the count back to 5.
            installer.Uninstall(state);

            using (RegistryKey tabs = Registry.LocalMachine.OpenSubKey(ControlsInstaller))
            {
                Assert.Empty(tabs.GetSubKeyNames());
            }
            Assert.Equal(5, DefaultItems());
        }

        [Fact]
        public void InstallerWithoutAFlagLeavesTheToolboxAlone()
        {
            InstallAction.Installer installer = new InstallAction.Installer();
            installer.Context = new InstallContext(null, new string[0]);
            installer.Context.Parameters["PROGRAMFILES"] = Path.GetTempPath();
            installer.Context.Parameters["ADDTOOLBOX2003"] = "0";
            installer.Context.Parameters["ADDTOOLBOX2005"] = "0";
            // Only "1" turns a flag on; "true" leaves the toolbox untouched.
            installer.Context.Parameters["ADDTOOLBOX2008"] = "true";
            Hashtable state = new Hashtable();

            installer.Install(state);
            installer.Commit(state);

            Assert.Null(Registry.LocalMachine.OpenSubKey(ControlsInstaller));
            Assert.Equal(5, DefaultItems());
        }

        [Fact]
        public void AssemblyFoldersAreRegisteredFromTheMinimumVersionUpAndRemoved()
        {
            // "policy" is not a version and must be skipped. v2.0.50727 is below the v3.5 minimum.
            foreach (string version in new[] { "v2.0.50727", "v3.5", "v4.0.30319", "policy" })
            {
                Registry.LocalMachine.CreateSubKey("Software\\Microsoft\\.NETFramework\\" + version + "\\AssemblyFoldersEx").Close();
            }
            string folders = "Software\\Microsoft\\.NETFramework\\{0}\\AssemblyFoldersEx\\Zallavio.Thesaurus.Windows";

            // Registers under every AssemblyFoldersEx from v3.5 up. The default value holds the
            // folder, and the Toolbox subkey holds the tab name.
            AssemblyFoldersRegister.Register("Zallavio.Thesaurus.Windows", "/opt/thesaurus", NETVersions.v3_5, true);

            Assert.Null(Registry.LocalMachine.OpenSubKey(string.Format(folders, "v2.0.50727")));
            foreach (string version in new[] { "v3.5", "v4.0.30319" })
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(string.Format(folders, version)))
                {
                    Assert.Equal("/opt/thesaurus", key.GetValue(null));
                    Assert.Equal(ThesaurusTab, key.OpenSubKey("Toolbox").GetValue("TabName"));
                }
            }

            // false removes the same keys it added.
            AssemblyFoldersRegister.Register("Zallavio.Thesaurus.Windows", "/opt/thesaurus", NETVersions.v3_5, false);

            Assert.Null(Registry.LocalMachine.OpenSubKey(string.Format(folders, "v3.5")));
            Assert.Null(Registry.LocalMachine.OpenSubKey(string.Format(folders, "v4.0.30319")));
        }

        [Fact]
        public void InstallToolboxFormInstallsForVs2008AndShowsFinished()
        {
            string dll = Path.Combine(Path.GetTempPath(), "Zallavio.Thesaurus.Windows.NET2.dll");
            using (InstallToolboxForm form = new InstallToolboxForm(null, null, new[] { dll }, null))
            {
                form.Show();
                Assert.False(form.Controls["BT2003"].Enabled);
                Assert.True(form.Controls["BT2008"].Enabled);

                ((Button)form.Controls["BT2008"]).PerformClick();
                // The install finishes asynchronously, shown by label2 reading "Finished.".
                // Messages are pumped for up to 20 seconds while waiting.
                DateTime deadline = DateTime.Now.AddSeconds(20);
                while (form.Controls["label2"].Text != "Finished." && DateTime.Now < deadline)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }

                Assert.Equal("Finished.", form.Controls["label2"].Text);
                Assert.Equal(6, DefaultItems());
                form.Close();
            }
        }

        [Fact]
        public void AssemblyFoldersSkipAMissingSdkAndAVersionWithoutTheAssembly()
        {
            // Neither SDK key exists, so these calls must not throw.
            AssemblyFoldersRegister.Register("Zallavio.Thesaurus.Windows", "/opt/thesaurus", SilverlightVersions.v4_0, true);
            AssemblyFoldersRegister.Register("Zallavio.Thesaurus.Windows", "/opt/thesaurus", PhoneVersions.v7_1, true);

            // v3.5 exists when registering; v4.0.30319 is created only afterwards, so it has no
            // assembly key. Unregistering must skip it and still remove v3.5.
            Registry.LocalMachine.CreateSubKey("Software\\Microsoft\\.NETFramework\\v3.5\\AssemblyFoldersEx").Close();
            AssemblyFoldersRegister.Register("Zallavio.Thesaurus.Windows", "/opt/thesaurus", NETVersions.v3_5, true);
            Registry.LocalMachine.CreateSubKey("Software\\Microsoft\\.NETFramework\\v4.0.30319\\AssemblyFoldersEx").Close();

            AssemblyFoldersRegister.Register("Zallavio.Thesaurus.Windows", "/opt/thesaurus", NETVersions.v3_5, false);

            Assert.Null(Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\.NETFramework\\v3.5\\AssemblyFoldersEx\\Zallavio.Thesaurus.Windows"));
        }
    }
}
