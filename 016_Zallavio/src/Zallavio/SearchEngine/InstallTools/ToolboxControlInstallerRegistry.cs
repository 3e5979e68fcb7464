/*
 * Adds or removes one control assembly through registry entries for Visual Studio 2008 and later,
 * then for Blend when the path names Silverlight or WPF. The registry version comes from
 * DteVersion: "9.0" by default, or "10.0", "11.0" or "12.0". Installing writes a
 * ToolboxControlsInstaller subkey named after the tab and raises the "Default Items" count under
 * the package's Toolbox key by one; removal deletes that subkey and lowers the count. Keys under
 * HKEY_LOCAL_MACHINE are opened writable. Errors are written to the console and not rethrown, so
 * callers such as ToolBox never see them.
 */
using System;
using Microsoft.Win32;
using VSToolBoxMngr;

namespace Zallavio.SearchEngine.InstallTools
{
    internal class ToolboxControlInstallerRegistry
    {
        internal void InstallControls(string tabName, string dllLocation, VSToolBoxMngr.DteVersion dteVersion, bool install)
        {
            try
            {
                // Any DteVersion other than the three tested below, such as VS2005, keeps "9.0";
                // for example, VS2010 becomes "10.0".
                string visualStudioVersion = "9.0";
                if (dteVersion == VSToolBoxMngr.DteVersion.VS2010)
                {
                    visualStudioVersion = "10.0";
                }
                if (dteVersion == VSToolBoxMngr.DteVersion.VS2012)
                {
                    visualStudioVersion = "11.0";
                }
                if (dteVersion == VSToolBoxMngr.DteVersion.VS2013)
                {
                    visualStudioVersion = "12.0";
                }

                // If this version key does not exist, lm is null, the next call throws, the outer
                // catch prints the error and nothing is written.
                using (RegistryKey lm = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\VisualStudio\\" + visualStudioVersion, true))
                {
                    // tci is null when the subkey is absent; it is created only on install, and
                    // removal then skips its work.
                    RegistryKey tci = lm.OpenSubKey("ToolboxControlsInstaller", true);
                    try
                    {
                        
                        if (tci == null)
                        {
                            if (install) { tci = lm.CreateSubKey("ToolboxControlsInstaller"); }
                        }

                        if (install)
                        {
                            bool registryEdited = false;

                            using (RegistryKey sub = tci.CreateSubKey(tabName))
                            {
                                // The key's default value (null name) holds the tab name, and
                                // CodeBase holds the assembly path.
                                sub.SetValue(null, tabName);
                                sub.SetValue("CodeBase", dllLocation);

                                // The path is lowercased before matching, so "WPF" or "Wpf" also
                                // sets the flag; a path containing both words gets both flags.
                                if (dllLocation.ToLower().IndexOf("wpf") > -1)
                                {
                                    sub.SetValue("WPFControls", "1");
                                }
                                if (dllLocation.ToLower().IndexOf("silverlight") > -1)
                                {
                                    sub.SetValue("SilverlightControls", "1");
                                }

                                //get the default item count and increase by 1
                                registryEdited = true;
                            }

                            if (registryEdited)
                            {
                                using (RegistryKey sub = lm.OpenSubKey("Packages\\{2c298b35-07da-45f1-96a3-be55d91c8d7a}\\Toolbox", true))
                                {
                                    // Each install raises the stored count by one (12 becomes 13),
                                    // and each removal whose subkey deletion succeeds lowers it by
                                    // one.
                                    int defaultItemCount = ((int)sub.GetValue("Default Items"));
                                    defaultItemCount++;
                                    sub.SetValue("Default Items", defaultItemCount);
                                }
                            }
                        }
                        else
                        {
                            if (tci != null)
                            {
                                try
                                {
                                    // DeleteSubKey throws when the subkey is missing; the count
                                    // update is then skipped, and the inner catch prints the
                                    // message.
                                    tci.DeleteSubKey(tabName);

                                    using (RegistryKey sub = lm.OpenSubKey("Packages\\{2c298b35-07da-45f1-96a3-be55d91c8d7a}\\Toolbox", true))
                                    {
                                        int defaultItemCount = ((int)sub.GetValue("Default Items"));
                                        defaultItemCount--;
                                        sub.SetValue("Default Items", defaultItemCount);
                                    }
                                }
                                catch (Exception v)
                                {
                                    System.Console.WriteLine(v.Message);
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Closes tci whether it was opened or just created; lm is released by its
                        // using block.
                        if (tci != null)
                        {
                            tci.Close();
                        }
                    }
                }

                // Blend registration runs only when nothing above threw. Silverlight is tested
                // before WPF, so a path containing both words is treated as Silverlight only.
                // Phone paths register only for VS2010, under Blend 4.0 and v7.0. Other
                // Silverlight paths register for VS2008 under Blend 3.0/v3.0, and for VS2010 under
                // Blend 4.0 with v3.0 and v4.0.
                if (dllLocation.ToLower().IndexOf("silverlight") > -1)
                {
                        string appName = "Silverlight"; 
                        if (dllLocation.ToLower().IndexOf("phone") > -1)
                        {
                            appName = "Windows Phone";
                            if (dteVersion == VSToolBoxMngr.DteVersion.VS2010)
                            {
                                RegisterWithBlend(tabName, dllLocation,appName, "4.0", "7.0", install);
                            }
                        }
                        else
                        {
                            if (dteVersion == VSToolBoxMngr.DteVersion.VS2008)
                            {
                                RegisterWithBlend(tabName, dllLocation, appName, "3.0", "3.0", install);
                            }
                            if (dteVersion == VSToolBoxMngr.DteVersion.VS2010)
                            {
                                RegisterWithBlend(tabName, dllLocation, appName, "4.0", "3.0",install);
                                RegisterWithBlend(tabName, dllLocation, appName, "4.0", "4.0", install);
                            }                        
                        }
                    }

                else if (dllLocation.ToLower().IndexOf("wpf") > -1)
                {
                        // For WPF, VS2008 writes under type "wpf" in Blend 3.0 for v3.0 and v3.5,
                        // and VS2010 writes under ".netframework" in Blend 4.0 for v3.5 and v4.0;
                        // other versions write nothing for Blend.
                        if (dteVersion == VSToolBoxMngr.DteVersion.VS2008)
                        {
                            RegisterWithBlend(tabName, dllLocation, "wpf", "3.0", "3.0",install);
                            RegisterWithBlend(tabName, dllLocation, "wpf", "3.0", "3.5",install);
                        }
                        if (dteVersion == VSToolBoxMngr.DteVersion.VS2010)
                        {
                            RegisterWithBlend(tabName, dllLocation, ".netframework", "4.0", "3.5",install);
                            RegisterWithBlend(tabName, dllLocation, ".netframework", "4.0", "4.0", install);
                        }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Builds the key path
        /// Software\Microsoft\Expression\Blend\&lt;blendVer&gt;\Toolbox\&lt;type&gt;\v&lt;slver&gt;;
        /// for example, ("4.0", ".netframework", "3.5") yields
        /// ...\Blend\4.0\Toolbox\.netframework\v3.5. Install creates a subkey named after the tab
        /// whose default value is the assembly path, and removal deletes it. Every exception,
        /// including a missing key, is silently discarded, so one failed registration does not stop
        /// the next call.
        /// </summary>
        private static void RegisterWithBlend(string tabName, string dllLocation, string type, string blendVer, string slver, bool isInstall)
        {
            try
            {
                RegistryKey localMachine = Registry.LocalMachine;
                using (RegistryKey key = localMachine.OpenSubKey("Software\\Microsoft\\Expression\\Blend\\" + blendVer + "\\Toolbox\\" + type + "\\v" + slver, true))
                {
                    if (isInstall)
                    {
                        using (RegistryKey key2 = key.CreateSubKey(tabName))
                        {
                            key2.SetValue(null, dllLocation);
                        }
                    }
                    else
                    {
                        key.DeleteSubKey(tabName);
                    }
                }       
            }
            catch (System.Exception)
            {
            }
        }

    }
}
