using System;
using System.Collections;
using Microsoft.Win32;
using VSToolBoxMngr;

namespace Zallavio.SearchEngine.InstallTools
{
    public class AssemblyFoldersRegister
    {
        /// <summary>
        /// Writes or removes the AssemblyFoldersEx entry under every installed framework version at
        /// or above the minimum.
        /// </summary>
        public static void Register(string assemName, string path, NETVersions minNetVersion, bool install)
        {
            ArrayList netVerKeys = GetNetVerKeyFor(minNetVersion);
            Register(assemName, path, netVerKeys, install);
        }
        public static void Register(string assemName, string path, SilverlightVersions minNetVersion, bool install)
        {
            ArrayList netVerKeys = GetSLVerKeyFor(minNetVersion);
            Register(assemName, path, netVerKeys, install);
        }
        public static void Register(string assemName, string path, PhoneVersions minNetVersion, bool install)
        {
            ArrayList netVerKeys = GetPhoneVerKeyFor(minNetVersion);
            Register(assemName, path, netVerKeys, install);
        }

        /// <summary>
        /// Versions lacking an AssemblyFoldersEx key are skipped silently. The version keys
        /// themselves are never closed here.
        /// </summary>
        private static void Register(string assemName, string path, ArrayList keys, bool install)
        {
            foreach (RegistryKey netVerKey in keys)
            {
                RegistryKey assyFolders = null;

                try
                {
                    assyFolders = netVerKey.OpenSubKey("AssemblyFoldersEx", true);

                    if (assyFolders != null)
                    {
                        if (install)
                        {
                            using (RegistryKey assemFolder = assyFolders.CreateSubKey(assemName))
                            {
                                // A null value name sets the key's default value, which holds the
                                // folder Visual Studio searches for the assembly.
                                assemFolder.SetValue(null, path);
                                RegistryKey tabKey = assemFolder.CreateSubKey("Toolbox");
                                // The tab name is derived from the assembly name, so the registry
                                // entry and toolbox tab share one product-based label.
                                string tabtext = ToolBox2003.GetTabName(assemName);
                                tabKey.SetValue("TabName", tabtext);
                                tabKey.Close();
                            }
                        }
                        else
                        {
                            // Removal deletes the whole subtree, taking the Toolbox subkey with
                            // it.
                            bool exists;
                            using (RegistryKey existing = assyFolders.OpenSubKey(assemName))
                            {
                                exists = existing != null;
                            }
                            if (exists) assyFolders.DeleteSubKeyTree(assemName);
                        }
                    }
                }
                finally
                {
                    if (assyFolders != null) assyFolders.Close();
                }
            }
        }

        /// <summary>
        /// Returns open, read-only version keys for each subkey whose name parses as a NETVersions
        /// member. For example, "v4.0" becomes "v4_0" before parsing. Names that are not enum
        /// members are dropped.
        /// </summary>
        private static ArrayList GetNetVerKeyFor(NETVersions minNetVersion)
        {
            ArrayList netVerKeys = new ArrayList(5);

            using (RegistryKey netFrameworkRoot = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\.NETFramework", false))
            {
                string[] subKeyNames = netFrameworkRoot == null ? new string[0] : netFrameworkRoot.GetSubKeyNames();
                foreach (string kName in subKeyNames)
                {
                    try
                    {
                        NETVersions netVersion = (NETVersions)Enum.Parse(typeof(NETVersions), kName.Replace('.', '_'));

                        if (IsVerGreaterOrEqualTo(netVersion, minNetVersion))
                        {
                            netVerKeys.Add(netFrameworkRoot.OpenSubKey(kName));
                        }
                    }
                    catch (ArgumentException)
                    {
                        //ignore invalid net versions
                    }
                }
            }
            return netVerKeys;
        }
        /// <summary>
        /// Same as GetNetVerKeyFor, but over the Silverlight SDK keys and the SilverlightVersions
        /// enum.
        /// </summary>
        private static ArrayList GetSLVerKeyFor(SilverlightVersions minNetVersion)
        {
            ArrayList netVerKeys = new ArrayList(5);

            using (RegistryKey netFrameworkRoot = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Microsoft SDKs\\Silverlight", false))
            {
                string[] subKeyNames = netFrameworkRoot == null ? new string[0] : netFrameworkRoot.GetSubKeyNames();
                foreach (string kName in subKeyNames)
                {
                    try
                    {
                        SilverlightVersions netVersion = (SilverlightVersions)Enum.Parse(typeof(SilverlightVersions), kName.Replace('.', '_'));

                        if (IsVerGreaterOrEqualTo(netVersion, minNetVersion))
                        {
                            netVerKeys.Add(netFrameworkRoot.OpenSubKey(kName));
                        }
                    }
                    catch (ArgumentException)
                    {
                        //ignore invalid net versions
                    }
                }
            }
            return netVerKeys;
        }
        /// <summary>
        /// Same as GetNetVerKeyFor, but over the Silverlight for Phone SDK keys and the
        /// PhoneVersions enum.
        /// </summary>
        private static ArrayList GetPhoneVerKeyFor(PhoneVersions minNetVersion)
        {
            ArrayList netVerKeys = new ArrayList(5);

            using (RegistryKey netFrameworkRoot = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Microsoft SDKs\\Silverlight for Phone", false))
            {
                string[] subKeyNames = netFrameworkRoot == null ? new string[0] : netFrameworkRoot.GetSubKeyNames();
                foreach (string kName in subKeyNames)
                {
                    try
                    {
                        PhoneVersions netVersion = (PhoneVersions)Enum.Parse(typeof(PhoneVersions), kName.Replace('.', '_'));

                        if (IsVerGreaterOrEqualTo(netVersion, minNetVersion))
                        {
                            netVerKeys.Add(netFrameworkRoot.OpenSubKey(kName));
                        }
                    }
                    catch (ArgumentException)
                    {
                        //ignore invalid net versions
                    }
                }
            }
            return netVerKeys;
        }

        /// <summary>
        /// Compares by position in the order Enum.GetValues returns, which is sorted by underlying
        /// value, not by member name. If a value is missing it falls back to index 0, which counts
        /// as the oldest.
        /// </summary>
        private static bool IsVerGreaterOrEqualTo(NETVersions keyVer, NETVersions minNetVersion)
        {
            Array versions = Enum.GetValues(typeof(NETVersions));
            int keyVerIdx = 0;
            int minVerIdx = 0;

            int idx = 0;
            foreach(NETVersions ver in versions)
            {
                if (ver == keyVer)
                {
                    keyVerIdx = idx;
                }
                if (ver == minNetVersion)
                {
                    minVerIdx = idx;
                }
                idx++;
            }
            return keyVerIdx >= minVerIdx;
        }
        
        private static bool IsVerGreaterOrEqualTo(SilverlightVersions keyVer, SilverlightVersions minNetVersion)
        {
            Array versions = Enum.GetValues(typeof(SilverlightVersions));
            int keyVerIdx = 0;
            int minVerIdx = 0;

            int idx = 0;
            foreach (SilverlightVersions ver in versions)
            {
                if (ver == keyVer)
                {
                    keyVerIdx = idx;
                }
                if (ver == minNetVersion)
                {
                    minVerIdx = idx;
                }
                idx++;
            }
            return keyVerIdx >= minVerIdx;
        } 
        
        private static bool IsVerGreaterOrEqualTo(PhoneVersions keyVer, PhoneVersions minNetVersion)
        {
            Array versions = Enum.GetValues(typeof(PhoneVersions));
            int keyVerIdx = 0;
            int minVerIdx = 0;

            int idx = 0;
            foreach (PhoneVersions ver in versions)
            {
                if (ver == keyVer)
                {
                    keyVerIdx = idx;
                }
                if (ver == minNetVersion)
                {
                    minVerIdx = idx;
                }
                idx++;
            }
            return keyVerIdx >= minVerIdx;
        }

    }
}
