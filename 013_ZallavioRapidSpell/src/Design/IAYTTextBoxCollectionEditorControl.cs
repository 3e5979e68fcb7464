/*
 * A WinForms user control that moves items between two list boxes, each bound to its own
 * ArrayList: the ">" button moves the selected "available" item into the "used" list and "<" moves
 * it back. ArrayList sends no change notifications, so after every move both lists are rebound by
 * clearing and resetting DataSource. When nothing is selected in the available list, ">" instead
 * adds the manual text box's text to the used list as a plain string. OK and Cancel set the
 * hosting form's DialogResult and hide that form, leaving both lists readable through the public
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Zallavio.RapidSpell.Design
{
	internal class IAYTTextBoxCollectionEditorControl : UserControl
	{
		private System.Windows.Forms.Label label1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ListBox availableList;
		private System.Windows.Forms.ListBox usedList;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.Button removeButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		System.Collections.ArrayList availableRapidSpellWebLaunchers;
		private System.Windows.Forms.TextBox manualTextBox;
        private System.Windows.Forms.Button helpButton;

		System.Collections.ArrayList usedRapidSpellWebLaunchers;
		public IAYTTextBoxCollectionEditorControl()
		{
			InitializeComponent();
			availableRapidSpellWebLaunchers = new System.Collections.ArrayList();
			usedRapidSpellWebLaunchers = new System.Collections.ArrayList();
			// Binding to an ArrayList shows its contents as they are now; later Add/Remove calls
			// do not refresh the ListBox, which is why the click handlers rebind after each
			// change.
			availableList.DataSource = availableRapidSpellWebLaunchers;
			usedList.DataSource = usedRapidSpellWebLaunchers;
		}
		
		public System.Collections.ArrayList AvailableRapidSpellWebLaunchers
		{
			get{ return availableRapidSpellWebLaunchers; }
			// Replacing the list here does not rebind availableList; the box keeps showing the old
			// list until the next add or remove rebinds it to this value.
			set{ availableRapidSpellWebLaunchers = value; }
		}

		public System.Collections.ArrayList UsedRapidSpellWebLaunchers
		{
			get{ return usedRapidSpellWebLaunchers; }
			// Like the setter above, this only swaps the field; usedList shows the new list after
			// the next rebind.
			set{ usedRapidSpellWebLaunchers = value; }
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

		#region Component Designer generated code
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
            this.label1.Size = new System.Drawing.Size(182, 23);
            this.label1.TabIndex = 0;
            this.label1.Text = "Available IAYTextBoxes";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(338, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(186, 23);
            this.label2.TabIndex = 1;
            this.label2.Text = "IAYTextBoxes To Be Checked";
            // 
            // availableList
            // 
            this.availableList.DisplayMember = "Name";
            this.availableList.Location = new System.Drawing.Point(8, 32);
            this.availableList.Name = "availableList";
            this.availableList.Size = new System.Drawing.Size(266, 134);
            this.availableList.TabIndex = 2;
            // 
            // addButton
            // 
            this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addButton.Location = new System.Drawing.Point(290, 56);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(32, 23);
            this.addButton.TabIndex = 4;
            this.addButton.Text = ">";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // removeButton
            // 
            this.removeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.removeButton.Location = new System.Drawing.Point(290, 112);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(32, 23);
            this.removeButton.TabIndex = 5;
            this.removeButton.Text = "<";
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(338, 176);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(48, 23);
            this.okButton.TabIndex = 6;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(402, 176);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(48, 23);
            this.cancelButton.TabIndex = 7;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // usedList
            // 
            this.usedList.DisplayMember = "Name";
            this.usedList.Location = new System.Drawing.Point(338, 32);
            this.usedList.Name = "usedList";
            this.usedList.Size = new System.Drawing.Size(306, 134);
            this.usedList.TabIndex = 8;
            // 
            // manualTextBox
            // 
            this.manualTextBox.Location = new System.Drawing.Point(8, 176);
            this.manualTextBox.Name = "manualTextBox";
            this.manualTextBox.Size = new System.Drawing.Size(176, 20);
            this.manualTextBox.TabIndex = 9;
            this.manualTextBox.Text = "";
            this.manualTextBox.Visible = false;
            this.manualTextBox.Enter += new System.EventHandler(this.manualTextBox_Enter);
            // 
            // helpButton
            // 
            this.helpButton.Location = new System.Drawing.Point(466, 176);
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
            this.Size = new System.Drawing.Size(680, 240);
            this.ResumeLayout(false);

		}
		#endregion

		private void addButton_Click(object sender, System.EventArgs e)
		{
            // An item is moved only when there is a real selection inside the current item range;
            // with no selection, control goes to the manual-entry branch below.
            if ((availableList.SelectedItem != null) && (availableList.SelectedIndex >= 0) && (availableList.SelectedIndex < availableList.Items.Count))
            {
                // Items in the available list must be Components, or this cast throws
                // InvalidCastException.
                System.ComponentModel.Component item = (System.ComponentModel.Component)availableList.SelectedItem;
                UsedRapidSpellWebLaunchers.Add(item);
                // Setting DataSource to null and back forces the ListBox to read the changed
                // ArrayList again.
                usedList.DataSource = null;
                usedList.DataSource = usedRapidSpellWebLaunchers;
                AvailableRapidSpellWebLaunchers.Remove(item);
                availableList.DataSource = null;
                availableList.DataSource = AvailableRapidSpellWebLaunchers;
                // Selecting the first remaining item lets repeated clicks move items one after
                // another; an emptied list is left with no selection.
                if (availableList.Items.Count > 0)
                    availableList.SelectedIndex = 0;
            }
            else
            {
                if (!manualTextBox.Text.Equals(""))
                {
                    // The entered ID is stored as a string, so the used list can hold a mix of
                    // Components and strings.
                    UsedRapidSpellWebLaunchers.Add(manualTextBox.Text);
                    usedList.DataSource = null;
                    usedList.DataSource = usedRapidSpellWebLaunchers;
                    // Clearing the box means a second click does not add the same text again.
                    manualTextBox.Text = "";
                }
            }
		}

		private void removeButton_Click(object sender, System.EventArgs e)
		{
            if ((usedList.SelectedItem != null) && (usedList.SelectedIndex >= 0) && (usedList.SelectedIndex < usedList.Items.Count))
            {
                System.ComponentModel.Component item = (System.ComponentModel.Component)usedList.SelectedItem;
                AvailableRapidSpellWebLaunchers.Add(item);
                availableList.DataSource = null;
                availableList.DataSource = AvailableRapidSpellWebLaunchers;
                UsedRapidSpellWebLaunchers.Remove(item);
                usedList.DataSource = null;
                usedList.DataSource = usedRapidSpellWebLaunchers;
                // Reselects the first item so "<" can be pressed again without a new click.
                if (usedList.Items.Count > 0)
                    usedList.SelectedIndex = 0;
            }
		}

		private void manualTextBox_Enter(object sender, System.EventArgs e)
		{
			// Dropping the selection when the text box gains focus makes the next ">" click take
			// the manual-text path, not the move path.
			availableList.SelectedIndex = -1;			
		}

        private void helpButton_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Select RapidSpellWebLauncher Controls from the 'Available Launchers' list and click the '>' button to add them to the 'Launchers To Be Started' list, if your RapidSpellWebLauncher ID is not shown then enter it manually in the text box.\r\nThe 'Launchers To Be Started' list should contain the ID's of the RapidSpellWebLauncher controls to start during the spell check.");
        }

        private void okButton_Click(object sender, System.EventArgs e)
        {
            
            // ParentForm is null when the control is not on a form, and this line then throws;
            // setting DialogResult on a form shown with ShowDialog also ends its modal loop.
            ParentForm.DialogResult = DialogResult.OK;
            ParentForm.Hide();
        }

        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            ParentForm.DialogResult = DialogResult.Cancel;
            ParentForm.Hide();
        }
	}
}
