/*
 * A dialog body where the user picks which launcher IDs to start, either from a list or by typing
 * one in. The caller fills the two ArrayList properties and then calls rebindLists. The add and
 * remove buttons move strings between the lists and rebind the list boxes. OK and Cancel set the
 * parent form's DialogResult and hide it, and the caller then reads UsedRapidSpellWebLaunchers.
 */
namespace Zallavio.RapidSpell.Design
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;


	/// <summary>
	/// Lets the user choose the launcher IDs to start, from a list or by entering them.
	/// </summary>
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
		/// <summary>
		/// Backing list for the left list box; the add and remove handlers change it and then bind
		/// the box to a clone of it.
		/// </summary>
		private System.Collections.ArrayList availableRapidSpellWebLaunchers;
		private System.Windows.Forms.TextBox manualTextBox;
		private System.Windows.Forms.Button helpButton;

		/// <summary>
		/// RapidSpell WebLauncher available for use.
		/// </summary>
		
		public System.Collections.ArrayList AvailableRapidSpellWebLaunchers
		{
			get
			{
				return availableRapidSpellWebLaunchers;
			}
			set
			{
				availableRapidSpellWebLaunchers = value;
			}
		}

		private System.Windows.Forms.Label label3;
		/// <summary>
		/// Chosen IDs in start order; new items go at the end, so the order is the order in which
		/// they were added.
		/// </summary>
		private System.Collections.ArrayList usedRapidSpellWebLaunchers;


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RapidSpellWebLauncherCollectionEditorControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Both lists start empty, so callers can Add to them right after construction and
            // before rebindLists.
            this.availableRapidSpellWebLaunchers = new System.Collections.ArrayList();
			this.usedRapidSpellWebLaunchers = new System.Collections.ArrayList();
        }
		/// <summary>
		/// RapidSpellWebLaunchers that have been used.
		/// </summary>
		public System.Collections.ArrayList UsedRapidSpellWebLaunchers
		{
			get
			{
				return usedRapidSpellWebLaunchers;
			}
			set
			{
				usedRapidSpellWebLaunchers = value;
			}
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
			this.label3 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(168, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Available Launchers";
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label2.Location = new System.Drawing.Point(256, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(176, 71);
			this.label2.TabIndex = 1;
			this.label2.Text = "Launchers To Be Started";
			// 
			// availableList
			// 
			this.availableList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.availableList.Location = new System.Drawing.Point(8, 32);
			this.availableList.Name = "availableList";
			this.availableList.Size = new System.Drawing.Size(176, 147);
			this.availableList.TabIndex = 2;
			// 
			// addButton
			// 
			this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.addButton.Location = new System.Drawing.Point(200, 56);
			this.addButton.Name = "addButton";
			this.addButton.Size = new System.Drawing.Size(32, 23);
			this.addButton.TabIndex = 4;
			this.addButton.Text = ">";
			this.addButton.Click += new System.EventHandler(this.addButton_Click);
			// 
			// removeButton
			// 
			this.removeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.removeButton.Location = new System.Drawing.Point(200, 112);
			this.removeButton.Name = "removeButton";
			this.removeButton.Size = new System.Drawing.Size(32, 23);
			this.removeButton.TabIndex = 5;
			this.removeButton.Text = "<";
			this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.okButton.Location = new System.Drawing.Point(256, 224);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(48, 23);
			this.okButton.TabIndex = 6;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(320, 224);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(48, 23);
			this.cancelButton.TabIndex = 7;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// usedList
			// 
			this.usedList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.usedList.Location = new System.Drawing.Point(256, 32);
			this.usedList.Name = "usedList";
			this.usedList.Size = new System.Drawing.Size(176, 173);
			this.usedList.TabIndex = 8;
			// 
			// manualTextBox
			// 
			this.manualTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.manualTextBox.Location = new System.Drawing.Point(8, 224);
			this.manualTextBox.Name = "manualTextBox";
			this.manualTextBox.Size = new System.Drawing.Size(176, 20);
			this.manualTextBox.TabIndex = 9;
			this.manualTextBox.Text = "";
			this.manualTextBox.Enter += new System.EventHandler(this.manualTextBox_Enter);
			// 
			// helpButton
			// 
			this.helpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.helpButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.helpButton.Location = new System.Drawing.Point(384, 224);
			this.helpButton.Name = "helpButton";
			this.helpButton.Size = new System.Drawing.Size(48, 23);
			this.helpButton.TabIndex = 10;
			this.helpButton.Text = "Help";
			this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label3.Location = new System.Drawing.Point(8, 200);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(136, 16);
			this.label3.TabIndex = 11;
			this.label3.Text = "Or Enter Control ID";
			// 
			// RapidSpellWebLauncherCollectionEditorControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label3,
																		  this.helpButton,
																		  this.manualTextBox,
																		  this.usedList,
																		  this.cancelButton,
																		  this.okButton,
																		  this.removeButton,
																		  this.addButton,
																		  this.availableList,
																		  this.label2,
																		  this.label1});
			this.Name = "RapidSpellWebLauncherCollectionEditorControl";
			this.Size = new System.Drawing.Size(448, 256);
			this.ResumeLayout(false);

		}
		#endregion

		private void addButton_Click(object sender, System.EventArgs e)
		{
			// The index checks guard against a stale selection; with no selection, the typed ID is
			// used instead.
			if (this.availableList.SelectedItem!=null && this.availableList.SelectedIndex>=0 
				&& this.availableList.SelectedIndex<this.availableList.Items.Count )
			{

				//move an item from available to used list
				String selection=(String) this.availableList.SelectedItem;
				this.UsedRapidSpellWebLaunchers.Add(selection);
				
				// Setting DataSource to null first makes the list box rebind, and the Clone is a
				// snapshot that later list changes don't touch.
				this.usedList.DataSource=null;
				this.usedList.DataSource=this.usedRapidSpellWebLaunchers.Clone();
				
				this.AvailableRapidSpellWebLaunchers.Remove(selection);
				
				this.availableList.DataSource=null;
				this.availableList.DataSource=this.AvailableRapidSpellWebLaunchers.Clone();
				
				if (this.availableList.Items.Count>0) this.availableList.SelectedIndex=0;
				
			}
			else if (!this.manualTextBox.Text.Equals(""))
			{
				// A typed ID is added as-is, with no check for duplicates or for whether the
				// control exists.
				this.UsedRapidSpellWebLaunchers.Add(this.manualTextBox.Text);
				this.usedList.DataSource=null;
				this.usedList.DataSource=this.usedRapidSpellWebLaunchers.Clone();
				this.manualTextBox.Text="";
			}
		}

		private void removeButton_Click(object sender, System.EventArgs e)
		{
			if (this.usedList.SelectedItem!=null && this.usedList.SelectedIndex>=0 
				&& this.usedList.SelectedIndex<this.usedList.Items.Count )
			{
				String selection=(String) this.usedList.SelectedItem;
				// The removed ID goes to the available list even if it was typed in by hand.
				this.AvailableRapidSpellWebLaunchers.Add(selection);
				
				
				this.availableList.DataSource=null;
				this.availableList.DataSource=this.AvailableRapidSpellWebLaunchers.Clone();
								
				// Remove deletes only the first matching string, so if an ID appears twice, one
				// copy stays.
				this.UsedRapidSpellWebLaunchers.Remove(selection);
				
				this.usedList.DataSource=null;
				this.usedList.DataSource=this.usedRapidSpellWebLaunchers.Clone();

				if (this.usedList.Items.Count>0) this.usedList.SelectedIndex=0;			
			}
		}

		private void manualTextBox_Enter(object sender, System.EventArgs e)
		{
			// Clearing the available selection makes the next add click take the typed ID instead
			// of a list item.
			this.availableList.SelectedIndex=-1;		
		}

		private void helpButton_Click(object sender, System.EventArgs e)
		{
		
			MessageBox.Show("Select RapidSpellWebLauncher/RapidSpellWInline Controls from the 'Available Launchers' list and click the '>' button to add them to the 'Launchers To Be Started' list, if your RapidSpellWebLauncher ID is not shown then enter it manually in the text box.\r\nThe 'Launchers To Be Started' list should contain the ID's of the RapidSpellWebLauncher/RapidSpellWInline controls to start during the spell check.");
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			// The form is hidden, not closed, so the caller's ShowDialog returns with this result
			// and the caller still disposes the form.
			this.ParentForm.DialogResult=DialogResult.OK;
			this.ParentForm.Hide();
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.ParentForm.DialogResult=DialogResult.Cancel;
			this.ParentForm.Hide();
		}
		

		/// <summary>
		/// Binds the boxes straight to the backing lists, not to copies; call it after filling both
		/// properties.
		/// </summary>
		public void rebindLists()//call when you've finished data binding
		{
			this.availableList.DataSource=availableRapidSpellWebLaunchers;
			this.usedList.DataSource=usedRapidSpellWebLaunchers;
		}

	}
}
