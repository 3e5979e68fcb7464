using System;
using System.Windows.Forms;

namespace Zallavio.Thesaurus.Windows
{
	/// <summary>
	/// Tells the user about the licence state of the Thesaurus component. The caller sets the
	/// message and the link, shows the form modally and then reads registerClicked.
	/// </summary>
	public class TrialWelcomeForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// These are public so that the caller can set the message and the link before showing the
		/// form.
		/// </summary>
		public System.Windows.Forms.Label daysLeftLabel;
		public System.Windows.Forms.LinkLabel linkLabel2;
		private System.Windows.Forms.Button continueButton;
		private System.Windows.Forms.Button registerButton;
		/// <summary>
		/// True when the form was closed with the Register button.
		/// </summary>
		public bool registerClicked = false;

		public TrialWelcomeForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Continue, Escape-less closing and the window's close box all leave registerClicked
		/// false.
		/// </summary>
		private void continueButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void registerButton_Click(object sender, EventArgs e)
		{
			// This is set before Close, so the caller reads true once ShowDialog returns.
			registerClicked = true;
			this.Close();
		}

		private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// A link without LinkData does nothing when clicked.
			if(e.Link.LinkData != null)
				System.Diagnostics.Process.Start(e.Link.LinkData.ToString());
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.daysLeftLabel = new System.Windows.Forms.Label();
			this.linkLabel2 = new System.Windows.Forms.LinkLabel();
			this.continueButton = new System.Windows.Forms.Button();
			this.registerButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// daysLeftLabel
			// 
			this.daysLeftLabel.Location = new System.Drawing.Point(12, 12);
			this.daysLeftLabel.Size = new System.Drawing.Size(376, 96);
			// 
			// linkLabel2
			// 
			this.linkLabel2.Location = new System.Drawing.Point(12, 112);
			this.linkLabel2.Size = new System.Drawing.Size(376, 32);
			this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
			// 
			// continueButton
			// 
			this.continueButton.Location = new System.Drawing.Point(232, 152);
			this.continueButton.Size = new System.Drawing.Size(75, 23);
			this.continueButton.TabIndex = 0;
			this.continueButton.Text = "Continue";
			this.continueButton.Click += new System.EventHandler(this.continueButton_Click);
			// 
			// registerButton
			// 
			this.registerButton.Location = new System.Drawing.Point(313, 152);
			this.registerButton.Size = new System.Drawing.Size(75, 23);
			this.registerButton.TabIndex = 1;
			this.registerButton.Text = "Register";
			this.registerButton.Click += new System.EventHandler(this.registerButton_Click);
			// 
			// TrialWelcomeForm
			// 
			this.AcceptButton = this.continueButton;
			this.ClientSize = new System.Drawing.Size(400, 187);
			this.Controls.Add(this.daysLeftLabel);
			this.Controls.Add(this.linkLabel2);
			this.Controls.Add(this.continueButton);
			this.Controls.Add(this.registerButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TrialWelcomeForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Thesaurus Desktop .NET";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
