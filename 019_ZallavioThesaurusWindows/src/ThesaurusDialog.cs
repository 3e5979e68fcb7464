using System;
using System.Windows.Forms;

namespace Zallavio.Thesaurus.Windows
{
	/// <summary>
	/// The thesaurus dialog. It hosts the ThesaurusControl set on it; the Thesaurus component
	/// sets its own control when none is set.
	/// </summary>
	public class ThesaurusDialog : System.Windows.Forms.Form
	{
		private IThesaurusControl thesaurusControl = null;

		public ThesaurusDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Gets or sets the control shown in the dialog; it must be a Control. Escape clicks its
		/// Cancel button.
		/// </summary>
		public IThesaurusControl ThesaurusControl
		{
			get{ return thesaurusControl;}
			set
			{
				if(thesaurusControl != null)
					this.Controls.Remove((Control)thesaurusControl);
				thesaurusControl = value;
				if(thesaurusControl != null)
				{
					((Control)thesaurusControl).Dock = DockStyle.Fill;
					this.Controls.Add((Control)thesaurusControl);
					this.CancelButton = thesaurusControl.CancelButton;
				}
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ThesaurusDialog
			// 
			this.ClientSize = new System.Drawing.Size(440, 276);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ThesaurusDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Thesaurus";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
