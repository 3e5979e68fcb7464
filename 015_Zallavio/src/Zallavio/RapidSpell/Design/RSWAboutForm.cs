namespace Zallavio.RapidSpell.Design
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// The About box shown from the designers' "About" verb: product name and version.
	/// </summary>
	internal class RSWAboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label textBox1;

		public RSWAboutForm()
		{
			this.textBox1 = new System.Windows.Forms.Label();
			// Layout is suspended while the label is set up, then resumed once without forcing a
			// layout pass.
			this.SuspendLayout();
			this.textBox1.BackColor = System.Drawing.Color.White;
			this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox1.Name = "textBox1";
			// The version is read from this assembly at run time, so the text follows the assembly
			// version.
			this.textBox1.Text = "RapidSpell Web\r\n\r\nVersion " + typeof(RSWAboutForm).Assembly.GetName().Version +
				"\r\n\r\nCopyright Zallavio Inc.";
			this.ClientSize = new System.Drawing.Size(300, 120);
			this.Controls.Add(this.textBox1);
			this.Name = "RSWAboutForm";
			this.Text = "About RapidSpell Web";
			this.ResumeLayout(false);
		}
	}
}
