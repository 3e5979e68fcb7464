using System;
using System.Collections.Generic;

using System.IO;
using EnvDTE;
using EnvDTE80;
using Microsoft.Win32;
using System.Windows.Forms;

namespace VSToolBoxMngr
{
    /// <summary>
    /// Toolbox helper that works through Visual Studio automation, picking a strategy from the DTE
    /// ProgID string.
    /// </summary>
    public class ToolBox2003
    {

        /// <summary>
        /// Any unexpected exception falls through to the final message box that asks the user to
        /// add the controls manually. The normal path returns before reaching it.
        /// </summary>
        public static void AddToolBoxItems(string tabName, string assemblyPath, string dteTypeString)
        {
            try
            {
                Type type = Type.GetTypeFromProgID(dteTypeString);

                if (type != null)
                {
                    if (tabName != "")
                    {
                        Windows windows;
                        string[] s = { GetEnvironmentName(dteTypeString) };
                        Console.WriteLine(string.Concat(s));

                        object o1 = Activator.CreateInstance(type, true);
                        DTE objApp = (DTE)o1;
                        
                        //this means, version 2003
                        if (dteTypeString.IndexOf("7.") > -1 || (dteTypeString.IndexOf("8.") == -1 && dteTypeString.IndexOf("7") > -1))
                        {
                            //try to save 2003 working
                            try
                            {
                                windows = ((_DTE)objApp).Windows;
                            }
                            catch (Exception)
                            {
                                EnvDTE.DTEClass dteClass = (DTEClass)objApp;
                                windows = ((DTE)dteClass).Windows;

                            }

                            try
                            {
                                // The toolbox tool window is looked up by its fixed window GUID.
                                Window w = windows.Item("{B1E99781-AB81-11D0-B683-00AA00A3EE26}");

                                ToolBoxTabs tabs = ((ToolBox)w.Object).ToolBoxTabs;
  
                                int tabCount = tabs.Count;

                                ToolBoxTab currEntry = null;
                                Boolean foundTab = false;
                                // DTE collections are 1-based, so the loop runs from 1 to Count
                                // inclusive. An existing tab with the same name ends the method
                                // with nothing added.
                                for (int t = 1; t < (tabCount + 1); t++)
                                {

                                    currEntry = tabs.Item(t);


                                    if (currEntry.Name == tabName)
                                    {
                                        return;
                                    }

                                }



                                ToolBoxTab targetTab;
                                if (!foundTab || currEntry == null)
                                {
                                    targetTab = tabs.Add(tabName);
                                }
                                else
                                {
                                    targetTab = currEntry;
                                }



                                w.Visible = true;
                                //show property window so it is active
                                ((_DTE)w.DTE).ExecuteCommand("View.PropertiesWindow", "");
                                targetTab.Activate();
                                // Selecting the first item gives the tab focus before the add. A
                                // tab with no items throws here, which the catch below handles.
                                targetTab.ToolBoxItems.Item(1).Select();
                                targetTab.ToolBoxItems.Add(tabName, assemblyPath, vsToolBoxItemFormat.vsToolBoxItemFormatDotNETComponent);



                            }
                            catch (Exception e)
                            {
                                Console.WriteLine("Error adding item: " + e.Message);
                                Console.WriteLine("tabName: " + tabName);
                                Console.WriteLine("assemblyPath: " + assemblyPath);
                                Console.WriteLine("dteTypeString: " + dteTypeString);
                                Console.WriteLine("Press a key to continue...");
                                Console.ReadLine();
                                return;
                            }
                            finally
                            {
                                try
                                {
                                    // Quit is attempted twice, and any error from it is ignored.
                                    if (objApp != null)
                                        ((_DTE)objApp).Quit();
                                    if (objApp != null)
                                        ((_DTE)objApp).Quit();
                                }
                                catch
                                {
                                }


                            }
                        }
                        else if (dteTypeString.IndexOf("8.") > -1)
                        {
                            Console.WriteLine("Creating temp files...");
                            //Make directory path named : Controls
                            string MydocPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                            DirectoryInfo dirInfoNew = null;

                            DirectoryInfo dirInfo1 = null;
                            try
                            {
                                if (!Directory.Exists(MydocPath))
                                {
                                    dirInfoNew = Directory.CreateDirectory(MydocPath);
                                }
                                MydocPath += "\\Visual Studio 2005";
                                if (!Directory.Exists(MydocPath))
                                {
                                    dirInfoNew = Directory.CreateDirectory(MydocPath);
                                }
                                // The space before the backslash is part of the path and must be
                                // kept.
                                MydocPath += " \\Controls"; //<-this space is unexpectedly important
                                if (!Directory.Exists(MydocPath))
                                {
                                    dirInfoNew = Directory.CreateDirectory(MydocPath);
                                }
                                if (dirInfoNew == null)
                                    dirInfoNew = new DirectoryInfo(MydocPath);



                                // The temporary folder is named after the tab, so the tab name has
                                // to be a valid folder name.
                                dirInfo1 = dirInfoNew.CreateSubdirectory(tabName);
                                Console.WriteLine("Adding controls (this may take a minute)...");
                                FileInfo fileInfn1 = new FileInfo(assemblyPath);
                                if (fileInfn1.Exists)
                                {
                                    fileInfn1.CopyTo(dirInfo1.FullName + "\\" + fileInfn1.Name, true);
                                    try
                                    {
                                        ((_DTE)objApp).ExecuteCommand("Tools.InstallCommunityControls", "");
                                    }
                                    catch (Exception ex)
                                    {
                                        MessageBox.Show("Sorry, we couldn't automatically add the controls to your toolbox, you should do so manually.  If you have SQL Server 2005 or SQL Server Management Studio Express please visit http://xrl.us/kftz for a workaround to the MS bug.");
                                    }
                                }

                            }
                            catch (Exception e)
                            {
                                Console.WriteLine("Error adding item: " + e.Message);
                                Console.WriteLine("tabName: " + tabName);
                                Console.WriteLine("assemblyPath: " + assemblyPath);
                                Console.WriteLine("dteTypeString: " + dteTypeString);
                                Console.WriteLine("Press a key to continue...");
                                Console.ReadLine();
                                return;
                            }
                            finally
                            {
                                try
                                {
                                    if (objApp != null)
                                        ((_DTE)objApp).Quit();
                                    if (objApp != null)
                                        ((_DTE)objApp).Quit();
                                }
                                catch
                                {
                                }

                            }

                            // Read-only flags are cleared first because a recursive delete fails
                            // on read-only entries. Any IOException is ignored and leaves the
                            // folder in place.
                            Console.WriteLine("Cleaning temp files...");
                            try
                            {
                                if (dirInfo1 != null)
                                {
                                    FileInfo[] fileInfs = dirInfo1.GetFiles();
                                    foreach (FileInfo fileInf in fileInfs)
                                    {
                                        if ((fileInf.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                        {
                                            FileAttributes newattr = FileAttributes.Normal;
                                            fileInf.Attributes = newattr;
                                        }
                                    }

                                    if ((dirInfo1.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                    {
                                        FileAttributes newattr = (dirInfo1.Attributes & ~FileAttributes.ReadOnly);
                                        dirInfo1.Attributes = newattr;
                                    }
                               
                                    try
                                    {
                                        dirInfo1.Delete(true);
                                    }
                                    catch (IOException e)
                                    {

                                    }
                                    catch (UnauthorizedAccessException e)
                                    {
                                        Console.WriteLine(
                                            string.Format("Couldn't delete temporary files; {0}",
                                                e.Message));
                                        Console.WriteLine(string.Format("There was a problem deleting the folder; {0}.  It is recommended that you manually remove this folder and all of its contents.", dirInfo1.FullName));
                                    }
                                    catch (System.Security.SecurityException e)
                                    {
                                        Console.WriteLine(
                                            string.Format(
                                                "Could not delete temporary files. Details - {0}",
                                                e.Message));
                                        Console.WriteLine(string.Format("There was a problem removing the following folder - '{0}'.  It is recommended that you manually remove this folder and all of its contents.", dirInfo1.FullName));
                                    }

                                }
                            }
                            catch (Exception ex)
                            {

                            }
                            Console.WriteLine("Finished.");
                         

                        }
                        else
                        {
                            try
                            {
                                ((_DTE)objApp).Quit();
                            }
                            catch
                            {
                            }
                        }
                    }


                }//end if type not null

                return;
            }
            catch (Exception ex)
            {
                
            }
            MessageBox.Show("Sorry, we couldn't automatically add the controls to your toolbox, you should do so manually.  If you have SQL Server 2005 or SQL Server Management Studio Express please visit http://xrl.us/kftz for a workaround to the MS bug.");
        }

        /// <summary>
        /// If devenv is seen, waits 7 seconds and checks once more, so an instance that is already
        /// closing can finish. Returns OK when none is found, Retry/Cancel when one is still
        /// running, and OK/Cancel when the process list cannot be read.
        /// </summary>
        public static DialogResult CheckProcess()
        {
            bool visualStudioRunning = false;
            try
            {

                foreach (System.Diagnostics.Process p in System.Diagnostics.Process.GetProcesses())
                {
                    if (p.ProcessName == "devenv")
                    {
                        visualStudioRunning = true;
                        break;
                    }

                }

                if (visualStudioRunning)
                {
                    System.Threading.Thread.Sleep(7000);
                    visualStudioRunning = false;
                    foreach (System.Diagnostics.Process p in System.Diagnostics.Process.GetProcesses())
                    {
                        if (p.ProcessName == "devenv")
                        {
                            visualStudioRunning = true;
                            break;
                        }

                    }
                }


            }
            catch (Exception ex)
            {
                return MessageBox.Show("We cannot determine if Visual Studio is running, please ensure all devenv.exe processes are stopped, and click OK", "Visual Studio must be stopped.", MessageBoxButtons.OKCancel);
            }
            if (visualStudioRunning)
            {
                string s1 = "Visual Studio is running. Please stop all instances of devenv.exe";
                string s2 = "Visual Studio must be stopped.";
                return MessageBox.Show(s1, s2, MessageBoxButtons.RetryCancel);                
            }

            return DialogResult.OK;
        }

        /// <summary>
        /// Matching is case-insensitive and uses substrings, taking the first hit. Longer names
        /// must therefore be tested before their prefixes. For example, "zallavio4.searchenginepro"
        /// must come before "zallavio4.searchengine". Unmatched paths get the default tab name.
        /// </summary>
        public static string GetTabName(string assemblyPath)
        {
            string tabName = "Zallavio Inc.";

            if (assemblyPath.ToLower().IndexOf("zallavio4.rapidfindreplace") > -1)
            {
                return "Zallavio RapidFindReplace (CLR4)";
            }           
            else if (assemblyPath.ToLower().IndexOf("zallavio4.searchenginepro") > -1)
            {
                return "Zallavio Search Pro (CLR4)";
            }
            else if (assemblyPath.ToLower().IndexOf("zallavio4.searchengine") > -1)
            {
                return "Zallavio Search (CLR4)";
            }
            else if (assemblyPath.ToLower().IndexOf("zallavio2.searchenginepro") > -1)
            {
                return "Zallavio Search Pro (CLR2)";
            }
            else if (assemblyPath.ToLower().IndexOf("zallavio2.searchengine") > -1)
            {
                return "Zallavio Search (CLR2)";
            }
            else if (assemblyPath.ToLower().IndexOf("zallavio.searchenginepro") > -1)
            {
                return "Zallavio Search Pro";
            }
            else if (assemblyPath.ToLower().IndexOf("zallavio.searchengine") > -1)
            {
                return "Zallavio Search";
            }
            else if (assemblyPath.ToLower().IndexOf("zallavio.rapidspellweb") > -1)
            {
                string netName = "";
                // The checks run in sequence and the last match wins. "asp.netv45" also contains
                // "asp.netv4", so it is tested last to end with CLR4.5.
                if (assemblyPath.ToLower().IndexOf("asp.netv2") > -1)
                {
                    netName = " (CLR2)";
                }                
                if (assemblyPath.ToLower().IndexOf("asp.netv4") > -1)
                {
                    netName = " (CLR4)";
                }
                if (assemblyPath.ToLower().IndexOf("asp.netv45") > -1)
                {
                    netName = " (CLR4.5)";
                }                
                return "Zallavio RapidSpell Web" + netName;
            }
            else if (assemblyPath.ToLower().IndexOf("zallavio.rapidspell.txsupport") > -1)
            {
                return "Zallavio RapidSpell + TX Control";
            }
            else if (assemblyPath.ToLower().IndexOf("zallavio.rapidspell.net2.txsupport") > -1)
            {
                return "Zallavio RapidSpell + TX Control";
            }
            else if (assemblyPath.ToLower().IndexOf("zallavio3.rapidspell.wpf") > -1)
            {
                return "Zallavio RapidSpell WPF .NET 3";
            }
            else if (assemblyPath.ToLower().IndexOf("zallavio4.rapidspell.wpf") > -1)
            {
                return "Zallavio RapidSpell WPF .NET 4";
            }
            else if (assemblyPath.ToLower().IndexOf("rapidspell.silverlight.phone") > -1)
            {
                return "Zallavio RapidSpell Silverlight Phone";
            }            
            else if (assemblyPath.ToLower().IndexOf("3.rapidspell.silverlight") > -1)
            {
                return "Zallavio RapidSpell Silverlight SL3";
            }
            else if (assemblyPath.ToLower().IndexOf("4.rapidspell.silverlight") > -1)
            {
                return "Zallavio RapidSpell Silverlight SL4";
            }
            else if (assemblyPath.ToLower().IndexOf("5.rapidspell.silverlight") > -1)
            {
                return "Zallavio RapidSpell Silverlight SL5";
            }
            else if (assemblyPath.ToLower().IndexOf("zallavio.rapidspell.net4") > -1)
            {
                return "Zallavio RapidSpell Desktop CLR4";
            }
            else if (assemblyPath.ToLower().IndexOf("zallavio.rapidspell.net2") > -1)
            {
                return "Zallavio RapidSpell Desktop CLR2";
            }
            else if (assemblyPath.ToLower().IndexOf("zallavio.rapidspell") > -1)
            {
                return "Zallavio RapidSpell Desktop";
            }
            else if (assemblyPath.ToLower().IndexOf("zallavio.thesaurus.windows") > -1)
            {
                return "Zallavio Thesaurus Desktop";
            }
            else if (assemblyPath.ToLower().IndexOf("zallavio.thesaurus.web") > -1)
            {
                return "Zallavio Thesaurus Web";
            }
            else if (assemblyPath.ToLower().IndexOf("txtextcontrol.rapidspell.net") > -1)
            {
                return "TX TextControl RapidSpell NET";
            }
            return tabName;
        }

        /// <summary>
        /// Gives a display name for known ProgIDs only and returns an empty string for any other.
        /// </summary>
        private static string GetEnvironmentName(string dteTypeString)
        {
            switch (dteTypeString)
            {
                case "VisualStudio.DTE.7":
                    return "Visual Studio";
                case "VisualStudio.DTE.7.1":
                    return "Visual Studio 2003";
                case "VisualStudio.DTE.8.0":
                    return "Visual Studio 2005";
                case "VisualStudio.DTE.9.0":
                    return "Visual Studio 2008";
            }
            return "";
        }
    }
}
