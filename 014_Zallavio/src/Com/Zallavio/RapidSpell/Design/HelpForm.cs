/*
 * Windows Forms help window for the RapidSpellWebMultiple designer. InitializeComponent fills the
 * client area with a single docked, multiline text box that holds fixed set-up instructions.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Com.Zallavio.RapidSpell.Design
{
	internal class HelpForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBox1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public HelpForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components stays null because InitializeComponent never creates a container, so
			// base.Dispose is what releases the text box.
			if( disposing )
			{
				if(components != null)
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
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.BackColor = System.Drawing.SystemColors.Control;
			this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(292, 271);
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = "To spell check multiple text boxes with one button. \r\n\r\nRapidSpellWebMultiple fire" +
				"s each RapidSpellWebLauncher in it\'s collection in succession, creating the effec" +
				"t of multiple checking with one button. \r\n1) Add a RapidSpellWebLauncher Contro" +
				"l for every text box to be spell checked.\r\n2) In each RapidSpellWebLauncher set" +
				" the properties as required (eg. dictionary, appearance etc. - it may be quickes" +
				"t to set up one RapidSpellWebLauncher, and then duplicate it for each text box).\r" +
				"\n3) Set the LaunchersToStart property in this Control to the RapidSpellWebLaunch" +
				"ers that you wish to be called consecutively when the button is pressed, they wi" +
				"ll be called in the same order as they appear in LaunchersToStart.";
			this.textBox1.SelectionLength = 0;
			// 
			// HelpForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 271);
			this.Controls.Add(this.textBox1);
			this.Name = "Form1";
			this.Text = "How to use RapidSpellWebMultiple";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
