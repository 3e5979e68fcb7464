/*
 * Shows a help window whose single white label, docked to fill the form, holds fixed text on
 * checking several text boxes with one button.
 */
namespace Zallavio.RapidSpell.Design
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;


	internal class HelpForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label textBox1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        public HelpForm()
        {
            InitializeComponent();
        }
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from the finalizer.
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
			this.textBox1.Text = "To spell check multiple text boxes with one button. \r\n\r\nRapidSpellWebMultiple fi" +
				"res each RapidSpellWebLauncher/RapidSpellWInline in it\'s collection in successio" +
				"n, creating the effect of multiple checking with one button. \r\n1) Add a Rapid" +
				"SpellWebLauncher/RapidSpellWInline Control for every text box to be spell checke" +
				"d.\r\n2) In each RapidSpellWebLauncher/RapidSpellWInline set the properties as re" +
				"quired (eg. dictionary, appearance etc. - it may be quickest to set up one Rapid" +
				"SpellWebLauncher/RapidSpellWInline, and then duplicate it for each text box).\r\n" +
				"3) Set the LaunchersToStart property in this Control to the RapidSpellWebLaunche" +
				"rs/RapidSpellWInlines that you wish to be called consecutively when the button i" +
				"s pressed, they will be called in the same order as they appear in LaunchersToS" +
				"tart.";
			// 
			// RSWIHelpForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 271);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.textBox1});
			this.Name = "Form1";
			this.Text = "How to use RapidSpellWebMultiple";
			this.ResumeLayout(false);
			this.Load += new System.EventHandler(this.RSWIHelpForm_Load);

		}
		#endregion

		private void RSWIHelpForm_Load(object sender, System.EventArgs e)
		{
		
		}
	}
}
