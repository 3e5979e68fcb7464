/*
 * Shows a help window whose single white label fills the form with fixed set-up text for checking
 * one text box; all of it is built in InitializeComponent.
 */
namespace Zallavio.RapidSpell.Design
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	
	internal class RSWLHelpForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label textBox1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        public RSWLHelpForm()
        {
            InitializeComponent();
        }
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
		/// Fill docking overrides the label's 450-pixel size, so the 380-pixel client width sets
		/// where the text wraps.
		/// </summary>
		private void InitializeComponent()
		{
			this.textBox1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.BackColor = System.Drawing.Color.White;
			this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(450, 271);
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = "To spell check a text box. \r\n\r\nThe RapidSpellWebLauncher control should be adde" +
				"d to the main form with the text box, this renders a button which launches the " +
				"spell check popup (or separate page) when clicked, this control\'s properties se" +
				"t the behavior of the spell checker.\r\nThe RapidSpellWeb control should be added" +
				" to a new form, this renders the actual spell checker that appears in the popup " +
				"(or separate page), this control\'s properties can be set to customize appearanc" +
				"e.\r\n\r\nTwo properties must be set, in RapidSpellWebLauncher;\r\nTextComponentName" +
				" (which can be the ID of the text box control) and\r\nRapidSpellWebPage (the URL" +
				" of the form containing the RapidSpellWeb Control).\r\n\r\nNote: If the text box" +
				" control to be checked is a \'Html\' or \'Rich\' text box then the TextComponentIn" +
				"terface property should be set and IgnoreXML should be set to true.";
			// 
			// RSWIHelpForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(380, 271);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.textBox1});
			this.Name = "Form1";
			this.Text = "How to use RapidSpell Web";
			this.ResumeLayout(false);
			this.Load += new System.EventHandler(this.RSWIHelpForm_Load);

		}
		#endregion

		private void RSWIHelpForm_Load(object sender, System.EventArgs e)
		{
		
		}
	}
}
