/*
 * Windows Forms help window that RapidSpellWebLauncherDesigner's help verb opens. Its only content
 * is a docked, multiline text box with fixed instructions for setting up the launcher and
 * RapidSpellWeb controls, sized 380 by 271.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Web.UI;

using System.ComponentModel.Design;
using System.Web.UI.Design;

namespace Com.Zallavio.RapidSpell.Design {
	internal class RSWLHelpForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBox1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public RSWLHelpForm()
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
			// Only a disposing call touches components, which InitializeComponent leaves null, and
			// base.Dispose then releases the text box.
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
			this.textBox1.Size = new System.Drawing.Size(380, 271);
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = "To spell check a text box. \r\n\r\nThe RapidSpellWebLauncher control should be added" +
				" to the main form with the text box, this renders a button which launches the sp" +
				"ell check popup (or separate page) when clicked, this control\'s properties set " +
				"the behavior of the spell checker.\r\nThe RapidSpellWeb control should be added to" +
				" a new form, this renders the actual spell checker that appears in the popup (or" +
				" separate page), this control\'s properties can be set to customize appearance.\r" +
				"\n\r\nTwo properties must be set, in RapidSpellWebLauncher;\r\nTextComponentName (w" +
				"hich can be the ID of the text box control) and\r\nRapidSpellWebPage (the URL of " +
				"the form containing the RapidSpellWeb Control).\r\n\r\nNote: If the text box con" +
				"trol to be checked is a \'Html\' or \'Rich\' text box then the TextComponentInterfa" +
				"ce property should be set and IgnoreXML should be set to true.";
			// 
			// RSWLHelpForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(380, 271);
			this.Controls.Add(this.textBox1);
			this.Name = "Form1";
			this.Text = "How to use RapidSpell Web";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
