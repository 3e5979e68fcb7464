using System;
using System.Security.Policy;
using EnvDTE;
using EnvDTE80;
using System.Runtime.InteropServices;
using System.IO;
namespace VSToolBoxMngr
{
    /// <summary>
    /// Acts as a COM message filter so that calls rejected by a busy Visual Studio are retried
    /// instead of failing.
    /// </summary>
    public class ToolBox2005v2 : IOleMessageFilter
    {

        [DllImport("ole32.dll")]
        private static extern int CoRegisterMessageFilter(IOleMessageFilter newFilter, out IOleMessageFilter oldFilter);

        /// <summary>
        /// The filter is registered only around the install. Forcing a collection afterwards
        /// releases any leftover COM references.
        /// </summary>
        public static void AddToolBoxItems(string tabName, string dllLocation)
        {
            ToolBox2005v2 interopFilter = new ToolBox2005v2(dllLocation, tabName);
            interopFilter.Register();
            interopFilter.InstallControl();
            interopFilter.Revoke();

            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        private string ctrlPath = null;
        private string toolboxTabname = null;

        public ToolBox2005v2(string dllPath, string toolboxTabname)
        {
            ctrlPath = dllPath;
            this.toolboxTabname = toolboxTabname;
        }

        #region Install/Uninstall
        protected virtual string GetProgramID()
        {
            return "VisualStudio.DTE.8.0";
        }

        public void InstallControl()
        {
            Type type = Type.GetTypeFromProgID(GetProgramID());
            DTE objApp = (DTE)Activator.CreateInstance(type, true);
            // GetTempFileName creates an empty file, and only its unique name is reused for the
            // throwaway project folder.
            string projName = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetTempFileName());
            string name = string.Format("{0}{1}", System.IO.Path.GetTempPath(), projName);

            Solution2 soln = (EnvDTE80.Solution2)objApp.Solution;

            // Find or create our temporary windows application
            string templatePath = soln.GetProjectTemplate("WindowsApplication.zip", "CSharp");
            // A temporary project is opened so the toolbox accepts .NET component items.
            soln.AddFromTemplate(templatePath, name, "dummyproj", false);


            //Get the Tool box object handle
            EnvDTE.Window w = objApp.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox);
            EnvDTE.ToolBox tb = (EnvDTE.ToolBox)w.Object;

            // Add a new Tab in the Tool Box
            EnvDTE.ToolBoxTab tab = tb.ToolBoxTabs.Add(toolboxTabname);
            tab.Activate();

            // Add a new control to Tool Box Items
            tab.ToolBoxItems.Add("MyUserControl", ctrlPath, vsToolBoxItemFormat.vsToolBoxItemFormatDotNETComponent);

            ((_Solution)objApp.Solution).Close(false);

            //Release the DTE
            Marshal.ReleaseComObject(objApp);

            Console.WriteLine("Control Installed!!!");
        }

        public void UninstallControl()
        {
            Type type = Type.GetTypeFromProgID(GetProgramID());
            DTE objApp = (DTE)Activator.CreateInstance(type, true);

            ////Get the Tool box object handle
            EnvDTE.Window w = objApp.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox);
            EnvDTE.ToolBox tb = (EnvDTE.ToolBox)w.Object;

            //// Get our tab to delete it along with its entries
            EnvDTE.ToolBoxTab tab = tb.ToolBoxTabs.Item(toolboxTabname);
            tab.Activate();
            tab.Delete();

            ////Release the DTE
            Marshal.ReleaseComObject(objApp);

            Console.WriteLine("Control Uninstalled!!!");
        }
        #endregion

        public void Register()
        {
            IOleMessageFilter newFilter = this;
            IOleMessageFilter oldFilter;
            CoRegisterMessageFilter(newFilter, out oldFilter);
        }

        public void Revoke()
        {
            IOleMessageFilter newFilter = null;
            IOleMessageFilter oldFilter;
            CoRegisterMessageFilter(newFilter, out oldFilter);
        }

        public int HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo)
        {
            return 0;
        }

        public int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
        {
            // A reject type of 2 means retry later, and 200 tells COM to retry after 200 ms.
            // Returning -1 cancels the call.
            if (dwRejectType == 2)
            {
                // flag = SERVERCALL_RETRYLATER.
                return 200;
            }
            // Too busy; cancel call.
            return -1;
        }

        public int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
        {
            return 2;   // 2=PENDINGMSG_WAITNOPROCESS.
        }

    }

    public enum DteVersion
    {
        VS2003,
        VS2005,
        VS2008,
        VS2010,
        VS2012,
        VS2013
    }

    public class ToolBoxv3 : IOleMessageFilter
    {

        [DllImport("ole32.dll")]
        private static extern int CoRegisterMessageFilter(IOleMessageFilter newFilter, out IOleMessageFilter oldFilter);

        public void Register()
        {
            IOleMessageFilter newFilter = this;
            IOleMessageFilter oldFilter;
            CoRegisterMessageFilter(newFilter, out oldFilter);
        }

        public void Revoke()
        {
            IOleMessageFilter newFilter = null;
            IOleMessageFilter oldFilter;
            CoRegisterMessageFilter(newFilter, out oldFilter);
        }

        public int HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo)
        {
            return 0;
        }

        public int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
        {
            if (dwRejectType == 2)
            {
                return 200;
            }
            return -1;
        }

        public int MessagePending(System.IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
        {
            return 2;   // 2=PENDINGMSG_WAITNOPROCESS.
        }

        /// <summary>
        /// Attempts the action up to 10 times, 5 seconds apart. A failure on attempt index 4 is
        /// rethrown, so in practice there are at most 5 attempts.
        /// </summary>
        private void PerformToolBoxAction(DTE dte, bool isInstall, DteVersion dteVersion, string tabName, string assemblyName)
        {

            
            bool retry = true;
            string projectTemplateName = "WindowsApplication.zip";
            // Assemblies whose name contains "wpf" need a WPF project open to be accepted by the
            // toolbox.
            if (assemblyName.ToLower().IndexOf("wpf") > -1)
            {
                projectTemplateName = "WPFApplication.zip";
            }
            Console.WriteLine(projectTemplateName);
            for (int i = 0; i < 10 && retry != false; i++)
            {
                try
                {
                    if (isInstall)
                    {
                        if (dteVersion == DteVersion.VS2005 || dteVersion == DteVersion.VS2008 || dteVersion == DteVersion.VS2010)
                        {
                            // The dummy project is created only on the first attempt so retries
                            // don't add duplicates.
                            if (i == 0)
                            {
                                string projName = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetTempFileName());
                                string name = string.Format("{0}{1}", System.IO.Path.GetTempPath(), projName);

                                Solution2 soln = (EnvDTE80.Solution2)dte.Solution;

                                // Find or create our temporary windows application
                                string templatePath = soln.GetProjectTemplate(projectTemplateName, "CSharp");
                                soln.AddFromTemplate(templatePath, name, "dummyproj", false);
                                Console.WriteLine("opened project");
                            }
                        }
                        ToolBoxTabs tabs = GetTabs(dte);
                        ToolBoxTab tab = GetToolBoxTab(tabs, tabName);

                        Console.WriteLine("looking for tab " + tabName);

                        if (tab == null)
                        {
                            Console.WriteLine("not found, adding");
                            tab = tabs.Add(tabName);
                        }

                        tab.Activate();
                        // Selecting the first item before the add gives the tab focus. An empty
                        // tab throws here, which triggers a retry.
                        tab.ToolBoxItems.Item(1).Select();

                        // Add a new control to Tool Box
                        tab.ToolBoxItems.Add("Zallavio Controls", assemblyName, vsToolBoxItemFormat.vsToolBoxItemFormatDotNETComponent);

                        Console.WriteLine("added " + dteVersion.ToString());
                    }
                    else
                    {
                        ToolBoxTabs tabs = GetTabs(dte);
                        ToolBoxTab tab = GetToolBoxTab(tabs, tabName);
                        // Uninstall is a no-op when the tab is absent. Names are matched without
                        // regard to case.
                        if (tab != null)
                        {
                            tab.Delete();
                        }
                    }
                    retry = false;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
                    if (i == 4)
                        throw;
                    System.Threading.Thread.Sleep(5000);
                    retry = true;
                }
            }
        }

        /// <summary>
        /// The message filter stays registered for the whole session and is revoked even when the
        /// action fails. Visual Studio is always closed and released.
        /// </summary>
        internal void InstallControls(string tabName, string assemblyName, DteVersion dteVersion, bool isInstall)
        {      
            Register();
            try
            {            
                
                Type type = Type.GetTypeFromProgID(GetProgId(dteVersion));
                DTE dte = (DTE)Activator.CreateInstance(type, true);
                try
                {
                    PerformToolBoxAction(dte,isInstall,dteVersion,tabName,assemblyName);
                }
                finally
                {
                    ((_Solution)dte.Solution).Close(false);
                    dte.Quit();
              
                    Marshal.ReleaseComObject(dte);

                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
            finally
            {
                Revoke();
            }
        }

        /// <summary>
        /// Makes up to 10 attempts 5 seconds apart while Visual Studio finishes starting, then
        /// throws.
        /// </summary>
        private ToolBoxTabs GetTabs(DTE dte)
        {
            for (int i = 0; i < 10; ++i)
            {
                try
                {
                    EnvDTE.Window w = dte.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox);
                    EnvDTE.ToolBoxTabs tb = ((ToolBox)w.Object).ToolBoxTabs;
                    //This is needed for VS2012... otherwise the item can't be added due to 'provider not loaded'
                    dte.ExecuteCommand("View.PropertiesWindow", "");
                    return tb;
                }
                catch (Exception ex)
                {
                    System.Threading.Thread.Sleep(5000);
                }
            }
            throw new Exception("Can't get toolbox from Visual Studio.");
        }

        private ToolBoxTab GetToolBoxTab(ToolBoxTabs tabs,string tabName)
        {
            foreach (ToolBoxTab tab in tabs)
            {
                if (string.Compare(tab.Name,tabName,true)==0)
                {
                    return tab;
                }
            }
            return null;
        }

        /// <summary>
        /// Maps each version to its DTE ProgID. Any value outside the enum throws.
        /// </summary>
        private string GetProgId(DteVersion dteVersion)
        {
            switch (dteVersion)
            {
                case DteVersion.VS2003: return "VisualStudio.DTE.7.1";
                case DteVersion.VS2005: return "VisualStudio.DTE.8.0";
                case DteVersion.VS2008: return "VisualStudio.DTE.9.0";
                case DteVersion.VS2010: return "VisualStudio.DTE.10.0";
                case DteVersion.VS2012: return "VisualStudio.DTE.11.0";
                case DteVersion.VS2013: return "VisualStudio.DTE.12.0";
                default: throw new Exception("Unknown DTE version.");
            }
        }

    }
}
