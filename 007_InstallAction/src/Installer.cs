using System;
using System.Collections;
using System.Configuration.Install;
using System.ComponentModel;
using System.IO;
using Zallavio.SearchEngine.InstallTools;
using System.Windows.Forms;

namespace InstallAction
{
	/// <summary>
	/// InstallAction is run by the setup program through the Microsoft .NET
	/// RunInstaller mechanism to add the controls to, and remove them from,
	/// the Visual Studio toolboxes.
	/// </summary>
	[RunInstaller(true)]
	public class Installer : System.Configuration.Install.Installer
	{
		private bool AddToolBox2003(IDictionary savedState)
		{
			// Only the exact string "1" enables the toolbox; "true", "yes" or " 1" all count as
			// not chosen.
			return(savedState["ADDTOOLBOX2003"].ToString() == "1" );
		}

		private bool AddToolBox2005(IDictionary savedState)
		{
			return(savedState["ADDTOOLBOX2005"].ToString() == "1" );
		}

		private bool AddToolBox2008(IDictionary savedState)
		{
			return(savedState["ADDTOOLBOX2008"].ToString() == "1" );
		}

		/// <summary>
		/// Returns the same saved folder that Net1Binaries and Net2Binaries build on.
		/// </summary>
		private string TARGDIR(IDictionary savedState)
		{
			return(savedState["PROGRAMFILES"].ToString());
		}

		private string Net1Binaries(IDictionary savedState)
		{
			// Example: a saved folder of C:\Prog gives C:\Prog\.NET1_DLLs.
			return(Path.Combine(savedState["PROGRAMFILES"].ToString(), ".NET1_DLLs"));
		}

		private string Net2Binaries(IDictionary savedState)
		{
			return(Path.Combine(savedState["PROGRAMFILES"].ToString(), ".NET2_DLLs"));
		}

		/// <summary>
		/// We override the Install method to save the install folder
		/// and the toolbox options passed in the context parameters.
		/// </summary>
		/// <remarks>
		/// The Commit and Uninstall methods work off
		/// the saved state variables.
		/// </remarks>

		public override void Install(IDictionary savedState)
		{
            // The keys saved here are the only source of the folder and toolbox flags for Commit
            // and Uninstall, which never read Context; ToString throws if the setup program does
            // not pass a parameter.
            savedState.Add("PROGRAMFILES",Context.Parameters["PROGRAMFILES"].ToString());
            savedState.Add("ADDTOOLBOX2003",Context.Parameters["ADDTOOLBOX2003"].ToString());
            savedState.Add("ADDTOOLBOX2005",Context.Parameters["ADDTOOLBOX2005"].ToString());
            savedState.Add("ADDTOOLBOX2008",Context.Parameters["ADDTOOLBOX2008"].ToString());
			base.Install(savedState);
		}


		private void AddNET2Toolbox(string dllPath, IDictionary savedState)
		{
			// Each Visual Studio version has its own try block so a failure in one still lets the
			// next be attempted.
			try 
			{
				if(AddToolBox2005(savedState))
				{
					ToolBox myToolBox = new ToolBox();
					// "8.0" is the version string passed for VS2005, matching the flag checked
					// above.
					myToolBox.InstallControls(dllPath,"8.0");
				} 
			} 
			catch(Exception ex)
			{
				// The error is shown and swallowed, so the install still commits; the message
				// gives the manual alternative.
				MessageBox.Show("We weren't able to install the controls to your VS2005 toolbox, but you can do so manually by right clicking on the toolbox and choosing the choose items option.  The actual error was; " + ex.Message);
			}

			try 
			{
				if(AddToolBox2008(savedState))
				{
					ToolBox myToolBox = new ToolBox();
					// "9.0" is passed for VS2008; both 2005 and 2008 get the same .NET2 assembly.
					myToolBox.InstallControls(dllPath,"9.0");
				} 
			} 
			catch(Exception ex)
			{
				MessageBox.Show("We weren't able to install the controls to your VS2008 toolbox, but you can do so manually by right clicking on the toolbox and choosing the choose items option.  The actual error was; " + ex.Message);
			}

		}
		
		private void AddNET1Toolbox(string dllPath, IDictionary savedState)
		{
			try 
			{
				if(AddToolBox2003(savedState))
				{
					ToolBox myToolBox = new ToolBox();
					// "7.1" is passed for VS2003, which gets the .NET1 assembly instead.
					myToolBox.InstallControls(dllPath,"7.1");
				} 
			} 
			catch(Exception ex)
			{
				MessageBox.Show("We weren't able to install the controls to your VS2003 toolbox, but you can do so manually by right clicking on the toolbox and choosing the choose items option.  The actual error was; " + ex.Message);
			}

		}

		/// <summary>
		/// Commit is called when the install is successful.
		/// </summary>

		public override void Commit(IDictionary savedState)
		{
			// Paths are rebuilt from the saved install folder, so the subfolder and file names
			// here must match those used in Uninstall for removal to find the same controls.
			AddNET2Toolbox(Path.Combine(Net2Binaries(savedState), "Zallavio.Thesaurus.Windows.NET2.dll"), savedState);
			AddNET1Toolbox(Path.Combine(Net1Binaries(savedState), "Zallavio.Thesaurus.Windows.dll"), savedState);
			// Toolbox errors are caught inside the helpers, so base.Commit is always reached.
			base.Commit(savedState);
		}

		private void RemoveNET2Toolbox(string dllPath, IDictionary savedState)
		{
			try 
			{
				if(AddToolBox2005(savedState))
				{
					ToolBox myToolBox = new ToolBox();
					myToolBox.UninstallControls(dllPath,"8.0");
				} 
			} 
			catch(Exception ex)
			{
				MessageBox.Show("We weren't able to uninstall the controls from your VS2005 toolbox, but you can do so manually by right clicking on the toolbox and choosing the choose items option.  The actual error was; " + ex.Message);
			}

			try 
			{
				if(AddToolBox2008(savedState))
				{
					ToolBox myToolBox = new ToolBox();
					myToolBox.UninstallControls(dllPath,"9.0");
				} 
			} 
			catch(Exception ex)
			{
				MessageBox.Show("We weren't able to uninstall the controls from your VS2008 toolbox, but you can do so manually by right clicking on the toolbox and choosing the choose items option.  The actual error was; " + ex.Message);
			}

		}
		
		private void RemoveNET1Toolbox(string dllPath, IDictionary savedState)
		{
			try 
			{
				if(AddToolBox2003(savedState))
				{
					ToolBox myToolBox = new ToolBox();
					myToolBox.UninstallControls(dllPath,"7.1");
				} 
			} 
			catch(Exception ex)
			{
				MessageBox.Show("We weren't able to uninstall the controls from your VS2003 toolbox, but you can do so manually by right clicking on the toolbox and choosing the choose items option.  The actual error was; " + ex.Message);
			}

		}

		/// <summary>
		/// Uninstall is only called during an actual uninstall.
		/// </summary>
		/// <remarks>
		/// It is not called as part of a Commit or Rollback.
		/// </remarks>

		public override void Uninstall(IDictionary savedState)
		{
			// The same flags decide removal, so a version whose toolbox was not chosen at install
			// is never touched on uninstall.
			RemoveNET2Toolbox(Path.Combine(Net2Binaries(savedState), "Zallavio.Thesaurus.Windows.NET2.dll"), savedState);
			RemoveNET1Toolbox(Path.Combine(Net1Binaries(savedState), "Zallavio.Thesaurus.Windows.dll"), savedState);
			// Toolbox errors are caught inside the helpers, so base.Uninstall is always reached
			// and the uninstall is not blocked.
			base.Uninstall(savedState);
		}


        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public Installer()
        {
            // This call is required by the Component Designer.
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
		#endregion

    }

}
