using System;
using System.Windows.Forms;

namespace Zallavio.Thesaurus.Windows
{
	/// <summary>
	/// Takes a licence key from the user. A key the validator accepts is stored for this user,
	/// where the licence provider looks for it at design time.
	/// </summary>
	public class RegisterForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label keyLabel;
		private System.Windows.Forms.TextBox keyTextBox;
		private System.Windows.Forms.Label statusLabel;
		private System.Windows.Forms.Button registerButton;
		private System.Windows.Forms.Button cancelButton;

		public RegisterForm()
		{
			InitializeComponent();
		}

		private void registerButton_Click(object sender, EventArgs e)
		{
			// Trimmed so pasted spaces don't fail validation, and the stored key is trimmed too.
			string key = keyTextBox.Text.Trim();
			// A rejected key keeps the form open for another try; only a valid one closes it with
			// OK.
			if(KLicenseProvider.IsKeyValid(key, typeof(Thesaurus)))
			{
				KLicenseProvider.SetStoredKey(key);
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			else
				statusLabel.Text = "This key is not valid.";
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.keyLabel = new System.Windows.Forms.Label();
			this.keyTextBox = new System.Windows.Forms.TextBox();
			this.statusLabel = new System.Windows.Forms.Label();
			this.registerButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// keyLabel
			// 
			this.keyLabel.Location = new System.Drawing.Point(12, 12);
			this.keyLabel.Size = new System.Drawing.Size(336, 16);
			this.keyLabel.Text = "Enter your licence key:";
			// 
			// keyTextBox
			// 
			this.keyTextBox.Location = new System.Drawing.Point(12, 32);
			this.keyTextBox.Size = new System.Drawing.Size(336, 20);
			this.keyTextBox.TabIndex = 0;
			// 
			// statusLabel
			// 
			this.statusLabel.Location = new System.Drawing.Point(12, 60);
			this.statusLabel.Size = new System.Drawing.Size(336, 16);
			// 
			// registerButton
			// 
			this.registerButton.Location = new System.Drawing.Point(192, 84);
			this.registerButton.Size = new System.Drawing.Size(75, 23);
			this.registerButton.TabIndex = 1;
			this.registerButton.Text = "Register";
			this.registerButton.Click += new System.EventHandler(this.registerButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(273, 84);
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			// 
			// RegisterForm
			// 
			this.AcceptButton = this.registerButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(360, 119);
			this.Controls.Add(this.keyLabel);
			this.Controls.Add(this.keyTextBox);
			this.Controls.Add(this.statusLabel);
			this.Controls.Add(this.registerButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegisterForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Register Thesaurus Desktop .NET";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
