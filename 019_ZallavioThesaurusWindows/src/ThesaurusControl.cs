using System;
using System.Windows.Forms;

namespace Zallavio.Thesaurus.Windows
{
	/// <summary>
	/// The default thesaurus panel: the looked-up words, the meanings, the synonyms, the replace
	/// box and the Look Up, Previous, Replace and Cancel buttons. The Thesaurus component does
	/// the work through the handlers it attaches to these controls.
	/// </summary>
	public class ThesaurusControl : System.Windows.Forms.UserControl, IThesaurusControl
	{
		/// <summary>
		/// Each of these inner controls is handed out by a getter below so that the Thesaurus
		/// component can attach its handlers and fill it.
		/// </summary>
		private System.Windows.Forms.Label lookedUpLabel;
		private System.Windows.Forms.Label replaceLabel;
		private System.Windows.Forms.Label meaningsLabel;
		private System.Windows.Forms.ComboBox lookUpListComboBox;
		private System.Windows.Forms.TextBox replaceTextBox;
		private System.Windows.Forms.ListBox meaningsListBox;
		private System.Windows.Forms.ListBox synonymsListBox;
		private System.Windows.Forms.Button lookUpButton;
		private System.Windows.Forms.Button previousButton;
		private System.Windows.Forms.Button replaceButton;
		private System.Windows.Forms.Button cancelButton;

		public ThesaurusControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// ThesaurusDialog makes this button the form's CancelButton, so pressing Escape in the
		/// dialog clicks it.
		/// </summary>
		public Button CancelButton
		{
			get{ return cancelButton;}
		}

		public Button LookUpButton
		{
			get{ return lookUpButton;}
		}

		public Button PreviousButton
		{
			get{ return previousButton;}
		}

		public Button ReplaceButton
		{
			get{ return replaceButton;}
		}

		public TextBox ReplaceTextBox
		{
			get{ return replaceTextBox;}
		}

		public ListBox MeaningsListBox
		{
			get{ return meaningsListBox;}
		}

		public ListBox SynonymsListBox
		{
			get{ return synonymsListBox;}
		}

		public ComboBox LookUpListComboBox
		{
			get{ return lookUpListComboBox;}
		}

		#region Component Designer generated code
		/// <summary>
		/// The panel is 440 by 276, the same as ThesaurusDialog's client size. Previous starts
		/// disabled.
		/// </summary>
		private void InitializeComponent()
		{
			this.lookedUpLabel = new System.Windows.Forms.Label();
			this.replaceLabel = new System.Windows.Forms.Label();
			this.meaningsLabel = new System.Windows.Forms.Label();
			this.lookUpListComboBox = new System.Windows.Forms.ComboBox();
			this.replaceTextBox = new System.Windows.Forms.TextBox();
			this.meaningsListBox = new System.Windows.Forms.ListBox();
			this.synonymsListBox = new System.Windows.Forms.ListBox();
			this.lookUpButton = new System.Windows.Forms.Button();
			this.previousButton = new System.Windows.Forms.Button();
			this.replaceButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lookedUpLabel
			// 
			this.lookedUpLabel.Location = new System.Drawing.Point(8, 8);
			this.lookedUpLabel.Size = new System.Drawing.Size(200, 16);
			this.lookedUpLabel.Text = "Looked up:";
			// 
			// replaceLabel
			// 
			this.replaceLabel.Location = new System.Drawing.Point(224, 8);
			this.replaceLabel.Size = new System.Drawing.Size(208, 16);
			this.replaceLabel.Text = "Replace with synonym:";
			// 
			// meaningsLabel
			// 
			this.meaningsLabel.Location = new System.Drawing.Point(8, 56);
			this.meaningsLabel.Size = new System.Drawing.Size(200, 16);
			this.meaningsLabel.Text = "Meanings:";
			// 
			// lookUpListComboBox
			// 
			this.lookUpListComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lookUpListComboBox.Location = new System.Drawing.Point(8, 24);
			this.lookUpListComboBox.Size = new System.Drawing.Size(200, 21);
			this.lookUpListComboBox.TabIndex = 0;
			// 
			// replaceTextBox
			// 
			this.replaceTextBox.Location = new System.Drawing.Point(224, 24);
			this.replaceTextBox.Size = new System.Drawing.Size(208, 20);
			this.replaceTextBox.TabIndex = 1;
			// 
			// meaningsListBox
			// 
			this.meaningsListBox.Location = new System.Drawing.Point(8, 72);
			this.meaningsListBox.Size = new System.Drawing.Size(200, 160);
			this.meaningsListBox.TabIndex = 2;
			// 
			// synonymsListBox
			// 
			this.synonymsListBox.Location = new System.Drawing.Point(224, 72);
			this.synonymsListBox.Size = new System.Drawing.Size(208, 160);
			this.synonymsListBox.TabIndex = 3;
			// 
			// lookUpButton
			// 
			this.lookUpButton.Location = new System.Drawing.Point(8, 244);
			this.lookUpButton.Size = new System.Drawing.Size(75, 23);
			this.lookUpButton.TabIndex = 4;
			this.lookUpButton.Text = "Look Up";
			// 
			// previousButton
			// 
			this.previousButton.Enabled = false;
			this.previousButton.Location = new System.Drawing.Point(91, 244);
			this.previousButton.Size = new System.Drawing.Size(75, 23);
			this.previousButton.TabIndex = 5;
			this.previousButton.Text = "Previous";
			// 
			// replaceButton
			// 
			this.replaceButton.Location = new System.Drawing.Point(274, 244);
			this.replaceButton.Size = new System.Drawing.Size(75, 23);
			this.replaceButton.TabIndex = 6;
			this.replaceButton.Text = "Replace";
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(357, 244);
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 7;
			this.cancelButton.Text = "Cancel";
			// 
			// ThesaurusControl
			// 
			this.Controls.Add(this.lookedUpLabel);
			this.Controls.Add(this.replaceLabel);
			this.Controls.Add(this.meaningsLabel);
			this.Controls.Add(this.lookUpListComboBox);
			this.Controls.Add(this.replaceTextBox);
			this.Controls.Add(this.meaningsListBox);
			this.Controls.Add(this.synonymsListBox);
			this.Controls.Add(this.lookUpButton);
			this.Controls.Add(this.previousButton);
			this.Controls.Add(this.replaceButton);
			this.Controls.Add(this.cancelButton);
			this.Name = "ThesaurusControl";
			this.Size = new System.Drawing.Size(440, 276);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
