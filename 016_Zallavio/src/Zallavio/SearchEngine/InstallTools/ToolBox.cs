/*
 * Sends one assembly path to a toolbox installer chosen by a version string, matched by substring
 * rather than by exact comparison. For strings containing "7." or "8.", it first calls
 * ToolBox2003.CheckProcess repeatedly until the result is something other than Retry, and gives up
 * on Cancel. It then gets a tab name from GetTabName. ToolBoxv3 handles "8." and the fallback
 * case, and ToolboxControlInstallerRegistry handles "9." and "10.". UninstallControls follows the
 * same path but passes false as the final argument.
 */
using System;
using System.Windows.Forms;
using VSToolBoxMngr;
namespace Zallavio.SearchEngine.InstallTools
{
	public class ToolBox
	{
        /// <summary>
        /// Overwritten at the start of every install or uninstall call and never reset when the
        /// call finishes.
        /// </summary>
        public string status = "";

        public void InstallControls(string dllLocation, string version)
		{
            status = "adding controls to toolbox for VS version " + version;

			// Starting at Retry makes the check loop run at least once; any result other than
			// Retry or Cancel ends the loop and continues.
			DialogResult res = DialogResult.Retry;
            
            if ((version.IndexOf("7.")> -1) || (version.IndexOf("8.")> -1)) 
			{
				while (res == DialogResult.Retry)
				{
					res = VSToolBoxMngr.ToolBox2003.CheckProcess();
					if (res == DialogResult.Cancel )
					{
						return;
					}
				}
			}

			string tabName = VSToolBoxMngr.ToolBox2003.GetTabName(dllLocation);

			// The branches are tested in order "8.", "9.", "10.", and anything else becomes
			// VS2003. For example, "8.0" selects VS2005, while "7.1" matches nothing and reaches
			// the final else.
			if (version.IndexOf("8.") > -1)
			{
				VSToolBoxMngr.ToolBoxv3 toolBoxv3 = new VSToolBoxMngr.ToolBoxv3();
                toolBoxv3.InstallControls(tabName, dllLocation, VSToolBoxMngr.DteVersion.VS2005, true);
			}

            else if (version.IndexOf("9.") > -1)
            {
                ToolboxControlInstallerRegistry postVsControlInstaller = new ToolboxControlInstallerRegistry();
                postVsControlInstaller.InstallControls(tabName, dllLocation, VSToolBoxMngr.DteVersion.VS2008, true);
            }
            else if (version.IndexOf("10.") > -1)
            {
                ToolboxControlInstallerRegistry postVsControlInstaller = new ToolboxControlInstallerRegistry();
                postVsControlInstaller.InstallControls(tabName, dllLocation, VSToolBoxMngr.DteVersion.VS2010, true);
            }
            else
			{
				VSToolBoxMngr.ToolBoxv3 toolBoxv3 = new VSToolBoxMngr.ToolBoxv3();
                toolBoxv3.InstallControls(tabName, dllLocation, VSToolBoxMngr.DteVersion.VS2003, true);
			}
            

		}


        public void UninstallControls(string dllLocation, string version)
        {
            // Mirrors InstallControls step for step, including the process check, so removal for
            // "7." or "8." can also be cancelled at the prompt.
            status = "removing controls to toolbox for VS version " + version;

            DialogResult res = DialogResult.Retry;

            if ((version.IndexOf("7.") > -1) || (version.IndexOf("8.") > -1))
            {
                while (res == DialogResult.Retry)
                {
                    res = VSToolBoxMngr.ToolBox2003.CheckProcess();
                    if (res == DialogResult.Cancel)
                    {
                        return;
                    }
                }
            }

            string tabName = VSToolBoxMngr.ToolBox2003.GetTabName(dllLocation);

            if (version.IndexOf("8.") > -1)
            {
                VSToolBoxMngr.ToolBoxv3 toolBoxv3 = new VSToolBoxMngr.ToolBoxv3();
                // Uses the same InstallControls entry points with false as the last argument; the
                // registry installer treats that flag as removal.
                toolBoxv3.InstallControls(tabName, dllLocation, VSToolBoxMngr.DteVersion.VS2005, false);
            }

            else if (version.IndexOf("9.") > -1)
            {
                ToolboxControlInstallerRegistry postVsControlInstaller = new ToolboxControlInstallerRegistry();
                postVsControlInstaller.InstallControls(tabName, dllLocation, VSToolBoxMngr.DteVersion.VS2008, false);
            }
            else if (version.IndexOf("10.") > -1)
            {
                ToolboxControlInstallerRegistry postVsControlInstaller = new ToolboxControlInstallerRegistry();
                postVsControlInstaller.InstallControls(tabName, dllLocation, VSToolBoxMngr.DteVersion.VS2010, false);
            }
            else
            {
                VSToolBoxMngr.ToolBoxv3 toolBoxv3 = new VSToolBoxMngr.ToolBoxv3();
                toolBoxv3.InstallControls(tabName, dllLocation, VSToolBoxMngr.DteVersion.VS2003, false);
            }


        }
	}
}
