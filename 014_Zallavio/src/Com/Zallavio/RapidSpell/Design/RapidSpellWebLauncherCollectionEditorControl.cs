/*
 * Two-list picker of RapidSpellWebLauncher IDs, with each list bound to an ArrayList of strings
 * that is exposed through a property. The arrow buttons move an ID between the lists, or add a
 * typed ID to the used list. OK and Cancel set the hosting form's DialogResult and hide that form,
 * which leaves UsedRapidSpellWebLaunchers readable afterwards. A list assigned through a property
 * shows only after rebindLists is called.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Com.Zallavio.RapidSpell.Design
{
	internal class RapidSpellWebLauncherCollectionEditorControl : System.Windows.Forms.UserControl 
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ListBox availableList;
		private System.Windows.Forms.ListBox usedList;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.Button removeButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Collections.ArrayList availableRapidSpellWebLaunchers;
		private System.Windows.Forms.TextBox manualTextBox;
		private System.Windows.Forms.Button helpButton;
		private System.Collections.ArrayList usedRapidSpellWebLaunchers;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public RapidSpellWebLauncherCollectionEditorControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			availableRapidSpellWebLaunchers = new ArrayList();
			usedRapidSpellWebLaunchers = new ArrayList();
			// Binding here shows the initial empty lists, and the property setters do not rebind.
			availableList.DataSource = availableRapidSpellWebLaunchers;
			usedList.DataSource = usedRapidSpellWebLaunchers;
		}
		
		public ArrayList AvailableRapidSpellWebLaunchers {
			get {
				return availableRapidSpellWebLaunchers;
			}
			set {
				availableRapidSpellWebLaunchers = value;
			}
		}

		public ArrayList UsedRapidSpellWebLaunchers {
			get {
				return usedRapidSpellWebLaunchers;
			}
			set {
				usedRapidSpellWebLaunchers = value;
			}
		}

		/// <summary>
		/// Binds both lists again, so the IDs the editor added before showing the panel are listed.
		/// </summary>
		public void rebindLists()
		{
			// DataSource is set to null first so the ListBox rereads the ArrayList, because an
			// ArrayList raises no change notifications and assigning the same reference again
			// would not refresh the list.
			availableList.DataSource = null;
			availableList.DataSource = availableRapidSpellWebLaunchers;
			usedList.DataSource = null;
			usedList.DataSource = usedRapidSpellWebLaunchers;
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.availableList = new System.Windows.Forms.ListBox();
			this.addButton = new System.Windows.Forms.Button();
			this.removeButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.usedList = new System.Windows.Forms.ListBox();
			this.manualTextBox = new System.Windows.Forms.TextBox();
			this.helpButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(112, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Available Launchers";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(248, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(136, 23);
			this.label2.TabIndex = 1;
			this.label2.Text = "Launchers To Be Started";
			// 
			// availableList
			// 
			this.availableList.Location = new System.Drawing.Point(8, 32);
			this.availableList.Name = "availableList";
			this.availableList.Size = new System.Drawing.Size(176, 134);
			this.availableList.TabIndex = 2;
			// 
			// addButton
			// 
			this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.addButton.Location = new System.Drawing.Point(200, 56);
			this.addButton.Name = "addButton";
			this.addButton.Size = new System.Drawing.Size(32, 23);
			this.addButton.TabIndex = 4;
			this.addButton.Text = ">";
			this.addButton.Click += new System.EventHandler(this.addButton_Click);
			// 
			// removeButton
			// 
			this.removeButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.removeButton.Location = new System.Drawing.Point(200, 112);
			this.removeButton.Name = "removeButton";
			this.removeButton.Size = new System.Drawing.Size(32, 23);
			this.removeButton.TabIndex = 5;
			this.removeButton.Text = "<";
			this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(248, 176);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(48, 23);
			this.okButton.TabIndex = 6;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(312, 176);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(48, 23);
			this.cancelButton.TabIndex = 7;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// usedList
			// 
			this.usedList.Location = new System.Drawing.Point(248, 32);
			this.usedList.Name = "usedList";
			this.usedList.Size = new System.Drawing.Size(176, 134);
			this.usedList.TabIndex = 8;
            // 
            // manualTextBox
            // 
            this.manualTextBox.Location = new System.Drawing.Point(8, 176);
			this.manualTextBox.Name = "manualTextBox";
			this.manualTextBox.Size = new System.Drawing.Size(176, 20);
			this.manualTextBox.TabIndex = 9;
			this.manualTextBox.Text = "";
			this.manualTextBox.Enter += new System.EventHandler(this.manualTextBox_Enter);
			// 
			// helpButton
			// 
			this.helpButton.Location = new System.Drawing.Point(376, 176);
			this.helpButton.Name = "helpButton";
			this.helpButton.Size = new System.Drawing.Size(48, 23);
			this.helpButton.TabIndex = 10;
			this.helpButton.Text = "Help";
			this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
			// 
			// RapidSpellWebLauncherCollectionEditorControl
			// 
			this.Controls.Add(this.helpButton);
			this.Controls.Add(this.manualTextBox);
			this.Controls.Add(this.usedList);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.removeButton);
			this.Controls.Add(this.addButton);
			this.Controls.Add(this.availableList);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Name = "RapidSpellWebLauncherCollectionEditorControl";
			this.Size = new System.Drawing.Size(448, 240);
			this.ResumeLayout(false);

		}
		#endregion

		private void addButton_Click(object sender, System.EventArgs e)
		{
			// A selected available ID takes priority. The typed text is used only when nothing is
			// selected, which manualTextBox_Enter arranges by clearing the selection.
			if(availableList.SelectedItem != null && availableList.SelectedIndex >= 0 && availableList.SelectedIndex < availableList.Items.Count){

				// Items must be strings, because any other type makes this cast throw.
				string selected = (string) availableList.SelectedItem;
				UsedRapidSpellWebLaunchers.Add(selected);
				usedList.DataSource = null;
				usedList.DataSource = usedRapidSpellWebLaunchers;
				// ArrayList.Remove drops only the first equal string, so a duplicate ID leaves one
				// copy behind.
				AvailableRapidSpellWebLaunchers.Remove(selected);
				availableList.DataSource = null;
				availableList.DataSource = AvailableRapidSpellWebLaunchers;
				// Selecting the first remaining entry lets repeated clicks move items one after
				// another. On an empty list the selection is left unset.
				if(availableList.Items.Count > 0)
					availableList.SelectedIndex = 0;
			}else if(!manualTextBox.Text.Equals("")){
				// A typed ID is not checked against either list, so the same ID can appear twice
				// in the used list.
				UsedRapidSpellWebLaunchers.Add(manualTextBox.Text);
				usedList.DataSource = null;
				usedList.DataSource = usedRapidSpellWebLaunchers;
				manualTextBox.Text = "";
			}
		}

		private void removeButton_Click(object sender, System.EventArgs e)
		{
			if(usedList.SelectedItem != null && usedList.SelectedIndex >= 0 && usedList.SelectedIndex < usedList.Items.Count){

				string selected = (string) usedList.SelectedItem;
				// A removed ID goes to the end of the available list, even if it was typed by
				// hand.
				AvailableRapidSpellWebLaunchers.Add(selected);
				availableList.DataSource = null;
				availableList.DataSource = AvailableRapidSpellWebLaunchers;
				UsedRapidSpellWebLaunchers.Remove(selected);
				usedList.DataSource = null;
				usedList.DataSource = usedRapidSpellWebLaunchers;
				if(usedList.Items.Count > 0)
					usedList.SelectedIndex = 0;
			}
		}

		private void manualTextBox_Enter(object sender, System.EventArgs e)
		{
			availableList.SelectedIndex = -1;
		}

		private void helpButton_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("Select RapidSpellWebLauncher Controls from the 'Available Launchers' list and click the '>' button to add them to the 'Launchers To Be Started' list, if your RapidSpellWebLauncher ID is not shown then enter it manually in the text box.\r\nThe 'Launchers To Be Started' list should contain the ID's of the RapidSpellWebLauncher controls to start during the spell check.");
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			// The form is hidden rather than disposed, so the caller can still read both lists.
			// The control must sit on a form, or ParentForm is null.
			this.ParentForm.DialogResult = DialogResult.OK;
			this.ParentForm.Hide();
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.ParentForm.DialogResult = DialogResult.Cancel;
			this.ParentForm.Hide();
		}
	}
}
