using Microsoft.Win32;

namespace Zallavio.Conveyor
{
    /// <summary>
    /// Where the tray app's installer records its version and path, and the machine's start-up list.
    /// </summary>
    public static class WindowsRegistry
    {
        private const string StandaloneKey = "Software\\Zallavio\\ConveyorClient_Standalone";
        private const string RunKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";
        private const string RunValue = "ConveyorClient_Standalone";

        public static string GetStandaloneToolVersion()
        {
            return ReadStandaloneValue("Version");
        }

        public static string GetStandaloneToolPath()
        {
            return ReadStandaloneValue("Path");
        }

        private static string ReadStandaloneValue(string name)
        {
            // OpenSubKey gives null when the key is absent. The getters then return null, as they
            // also do when the value is missing or is not a string.
            using (var key = Registry.LocalMachine.OpenSubKey(StandaloneKey))
            {
                return key?.GetValue(name) as string;
            }
        }

        /// <summary>Starts the tray app, hidden, when any user signs in (needs administrator rights).</summary>
        public static void RegisterForStartup(string path)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(RunKey))
            {
                // The path is quoted so that a path containing spaces stays one argument. For
                // example, C:\Program Files\a.exe is stored as "C:\Program Files\a.exe" tray.
                key.SetValue(RunValue, "\"" + path + "\" tray");
            }
        }

        public static bool IsRegisteredForStartUp()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(RunKey))
            {
                // Only checks that the value exists, not which command it holds.
                return key?.GetValue(RunValue) != null;
            }
        }

        public static void UnregisterForStartUp()
        {
            // Opened writable for the delete. Passing false means a missing value is not an error,
            // and a missing Run key does nothing.
            using (var key = Registry.LocalMachine.OpenSubKey(RunKey, true))
            {
                key?.DeleteValue(RunValue, false);
            }
        }
    }
}
