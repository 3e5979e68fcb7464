/*
 * Shows one button per Visual Studio version and installs the matching list of control assemblies
 * into that version's toolbox on a background thread. A button is enabled only when its path array
 * was passed in non-null, both at construction and after each run. A click disables the buttons,
 * stores the chosen array and version string in shared fields, then starts a thread running
 * DoInstall, which hands every path to ToolBox.InstallControls. OnEnd marshals back to the UI
 * thread to restore the buttons and show "Finished."; errors reach the user through a message box,
 * also via Invoke. While a run is active, the Close button asks for confirmation first.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.DirectoryServices;
using System.Threading;


namespace Zallavio.SearchEngine.InstallTools
{
	/// <summary>
	/// Lets the user add the controls to the toolbox of a chosen Visual Studio version.
	/// </summary>
	public class InstallToolboxForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button BT2003;
		private System.Windows.Forms.Button BT2005;
		private System.Windows.Forms.Button BT2008;
		private System.Windows.Forms.Button button4;

		/// <summary>
		/// One assembly path list per Visual Studio version; a null array keeps the matching button
		/// disabled.
		/// </summary>
		private string[] DLLs_2003;
		private string[] DLLs_2005;
		private string[] DLLs_2008;
        private string[] DLLs_2010;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// A single ToolBox is shared by every run, so its status field holds whatever the latest
        /// call wrote.
        /// </summary>
        private ToolBox toolBox = new ToolBox();
		/// <summary>
		/// Set by OnWorking and cleared by OnEnd; button4_Click reads it to decide whether to
		/// confirm before closing.
		/// </summary>
		private bool working = false;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button BT2010;
		
		public InstallToolboxForm(string[] DLLs_2003,string[] DLLs_2005,string[] DLLs_2008, string[] DLLs_2010)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.DLLs_2003 = DLLs_2003;
			this.DLLs_2005 = DLLs_2005;
			this.DLLs_2008 = DLLs_2008;
		    this.DLLs_2010 = DLLs_2010;

			BT2003.Enabled = (DLLs_2003 != null);
			BT2005.Enabled = (DLLs_2005 != null);
			BT2008.Enabled = (DLLs_2008 != null);
			BT2010.Enabled = (DLLs_2010 != null);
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallToolboxForm));
		    this.label1 = new System.Windows.Forms.Label();
			this.BT2003 = new System.Windows.Forms.Button();
			this.BT2005 = new System.Windows.Forms.Button();
			this.BT2008 = new System.Windows.Forms.Button();
			this.button4 = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.BT2010 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			
			// 
            // label1
            // 
            this.label1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
						| AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(280, 88);
            this.label1.TabIndex = 0;
            this.label1.Text = resources.GetString("label1.Text");
			// 
			// BT2003
			// 
			this.BT2003.FlatStyle = FlatStyle.System;
			this.BT2003.Location = new System.Drawing.Point(64, 112);
			this.BT2003.Name = "BT2003";
			this.BT2003.Size = new System.Drawing.Size(160, 23);
			this.BT2003.TabIndex = 1;
			this.BT2003.Text = "Add to Visual Studio 2003";
			this.BT2003.Click += new System.EventHandler(this.BT2003_Click);
			// 
			// BT2005
			// 
			this.BT2005.FlatStyle = FlatStyle.System;
			this.BT2005.Location = new System.Drawing.Point(64, 155);
			this.BT2005.Name = "BT2005";
			this.BT2005.Size = new System.Drawing.Size(160, 23);
			this.BT2005.TabIndex = 2;
			this.BT2005.Text = "Add to Visual Studio 2005";
			this.BT2005.Click += new System.EventHandler(this.BT2005_Click);
			// 
			// BT2008
			// 
			this.BT2008.FlatStyle = FlatStyle.System;
			this.BT2008.Location = new System.Drawing.Point(64, 198);
			this.BT2008.Name = "BT2008";
			this.BT2008.Size = new System.Drawing.Size(160, 23);
			this.BT2008.TabIndex = 3;
			this.BT2008.Text = "Add to Visual Studio 2008";
			this.BT2008.Click += new System.EventHandler(this.BT2008_Click);
			// 
			// button4
			// 
			this.button4.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
			this.button4.FlatStyle = FlatStyle.System;
			this.button4.Location = new System.Drawing.Point(214, 313);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(72, 23);
			this.button4.TabIndex = 4;
			this.button4.Text = "Close";
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// label2
			// 
            this.label2.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
						| AnchorStyles.Right)));
			this.label2.Location = new System.Drawing.Point(8, 277);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(272, 24);
			this.label2.TabIndex = 5;
			// 
			// BT2010
			// 
			this.BT2010.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.BT2010.Location = new System.Drawing.Point(64, 241);
			this.BT2010.Name = "BT2010";
			this.BT2010.Size = new System.Drawing.Size(160, 23);
			this.BT2010.TabIndex = 6;
			this.BT2010.Text = "Add to Visual Studio 2010";
			this.BT2010.Click += new System.EventHandler(this.BT2010_Click);
			// 
			// InstallToolboxForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(290, 343);
			this.ControlBox = false;
			this.Controls.Add(this.BT2010);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.button4);
			this.Controls.Add(this.BT2008);
			this.Controls.Add(this.BT2005);
			this.Controls.Add(this.BT2003);
			this.Controls.Add(this.label1);
			this.MinimumSize = new System.Drawing.Size(306, 381);
			this.Name = "InstallToolboxForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Add Controls To Visual Studio Toolbox";
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Runs on the UI thread before the worker starts; disabling every version button prevents
		/// a second run from overwriting the shared fields mid-install.
		/// </summary>
		private void OnWorking()
		{
			working = true;
			BT2003.Enabled = false;
			BT2005.Enabled = false;
			BT2008.Enabled = false;
			BT2010.Enabled = false;
			label2.Text = "Please wait...";
		}


		private void OnEnd()
		{
			// DoInstall calls this from the worker thread; Invoke re-enters the method on the UI
			// thread while the worker waits, and the return keeps the control updates below off
			// the worker thread.
			if (this.InvokeRequired)
			{
				this.Invoke(new System.Threading.ThreadStart(OnEnd));
				return;
			}

			working = false; 
			BT2003.Enabled = (DLLs_2003 != null);
			BT2005.Enabled = (DLLs_2005 != null);
			BT2008.Enabled = (DLLs_2008 != null);
		    BT2010.Enabled = (DLLs_2010 != null);
			label2.Text = "Finished.";
		}

		/// <summary>
		/// Worker-thread body that reads the fields the click handler assigned just before Start.
		/// If any path throws, the loop stops and the remaining paths are skipped.
		/// </summary>
		private void DoInstall()
		{
			
			try
			{
				foreach (string str in currentWorkingDLLs)
				{
					toolBox.InstallControls( str, currentWorkingVer);
				}
				// This half-second pause happens only when every path installed without an
				// exception.
				Thread.Sleep(500);
			}
			catch (System.Exception ex)
			{
				// The message box is raised through Invoke so it runs on the UI thread; OnEnd
				// still runs afterwards and re-enables the buttons.
				this.Invoke(new System.Threading.ThreadStart(delegate { MessageBox.Show(this,"We weren't able to install the controls to your VS toolbox, but you can do so manually by right clicking on the toolbox and choosing the choose items option.  The actual error was; " + ex.Message); }));
			}

			OnEnd();
		}

		private void BT2003_Click(object sender, System.EventArgs e)
		{
			OnWorking(); 
			currentWorkingDLLs = DLLs_2003;
			// The version string is matched by substring in ToolBox; "7.1" matches none of its
			// explicit branches and falls through to the VS2003 installer.
			currentWorkingVer = "7.1";
			Thread workerThread = new Thread(DoInstall); 
			workerThread.Start();
		}

		private void BT2005_Click(object sender, System.EventArgs e)
		{
			OnWorking();
			currentWorkingDLLs = DLLs_2005;
			currentWorkingVer = "8.0";
			Thread workerThread	= new Thread(DoInstall); 
			workerThread.Start();
		}

		private void BT2008_Click(object sender, System.EventArgs e)
		{
			OnWorking();
			currentWorkingDLLs = DLLs_2008;
			currentWorkingVer = "9.0";
			Thread workerThread = new Thread(DoInstall); 
			workerThread.Start();
		}

		/// <summary>
		/// Shared between the click handlers and the worker thread, and assigned on the UI thread
		/// before each thread starts.
		/// </summary>
		private string currentWorkingVer;
		private string[] currentWorkingDLLs;
		
		private void button4_Click(object sender, System.EventArgs e)
		{
			if (working)
			{
				// During a run, the form closes only on Yes; No leaves it open and the worker
				// keeps going.
				if (MessageBox.Show(this, "It's recommended that you wait until the process finishes before closing.\r\nAre you sure you want to close now?","Close now?",System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
				{
					this.Close();
				}
			}
			else
			{
				this.Close();
			}
		}

		private void BT2010_Click(object sender, System.EventArgs e)
		{
			OnWorking();
			currentWorkingDLLs = DLLs_2010;
			currentWorkingVer = "10.0";
			Thread workerThread = new Thread(DoInstall); 
			workerThread.Start();
		}
		
	}
}
