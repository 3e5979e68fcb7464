/*
 * Builds a WinForms ContextMenu of editing commands bound to one text box, optionally headed by
 * Undo and a separator. The constructor creates all eight items, adds the chosen ones, assigns
 * their positions and wires each command item's Click to a handler that calls the matching
 * TextBoxBase method. GetMenu returns that one menu instance on every call, so all callers share
 * the same items.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Class to build an undo/cut/copy/paste etc. context menu for a text box.
	/// </summary>
	internal class CutCopyPasteContextMenuMaker
	{
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		private TextBoxBase textBox;


        public ContextMenu GetMenu()
        {
            return newMenu;
        }

        private ContextMenu newMenu = new ContextMenu();

        /// <summary>
        /// Full order is Undo, separator, Cut, Copy, Paste, Delete, separator, Select All; the
        /// items whose Text is "-" display as separators and get no Click handler.
        /// </summary>
        public CutCopyPasteContextMenuMaker(TextBoxBase textBox, bool showUndo)
		{
			this.textBox = textBox;
			
			menuItem1 = new System.Windows.Forms.MenuItem();
			menuItem2 = new System.Windows.Forms.MenuItem();
			menuItem3 = new System.Windows.Forms.MenuItem();
			menuItem4 = new System.Windows.Forms.MenuItem();
			menuItem5 = new System.Windows.Forms.MenuItem();
			menuItem6 = new System.Windows.Forms.MenuItem();
			menuItem7 = new System.Windows.Forms.MenuItem();
			menuItem8 = new System.Windows.Forms.MenuItem();

			if(showUndo)
				newMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {menuItem1, menuItem2, menuItem3, menuItem4, menuItem5, menuItem6, menuItem7, menuItem8});
			else
			    newMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {menuItem3, menuItem4, menuItem5, menuItem6, menuItem7, menuItem8});

			int index = 0;
			// The offset of -2 keeps the added items numbered from zero when Undo and its
			// separator are left out: with showUndo false, Cut gets index 0 and Select All index
			// 5, while the two unused items get -2 and -1.
			if(!showUndo)index = -2;
			menuItem1.Index = index;
			menuItem1.Text = "Undo";
			menuItem1.Click += new System.EventHandler(this.cmUndoClick);

			menuItem2.Index = index+1;
			menuItem2.Text = "-";

			menuItem3.Index = index+2;
			menuItem3.Text = "Cut";
			menuItem3.Click += new System.EventHandler(this.cmCutClick);

			menuItem4.Index = index+3;
			menuItem4.Text = "Copy";
			menuItem4.Click += new System.EventHandler(this.cmCopyClick);

			menuItem5.Index = index+4;
			menuItem5.Text = "Paste";
			menuItem5.Click += new System.EventHandler(this.cmPasteClick);

			menuItem6.Index = index+5;
			menuItem6.Text = "Delete";
			menuItem6.Click += new System.EventHandler(this.cmDeleteClick);

			menuItem7.Index = index+6;
			menuItem7.Text = "-";

			menuItem8.Index = index+7;
			menuItem8.Text = "Select All";
			menuItem8.Click += new System.EventHandler(this.cmSelectAllClick);
		}

		private void cmUndoClick(Object sender, EventArgs e)
		{
			textBox.Undo();
		}

		private void cmCutClick(Object sender, EventArgs e)
		{
			textBox.Cut();
		}

		private void cmCopyClick(Object sender, EventArgs e)
		{
			textBox.Copy();
		}

		private void cmPasteClick(Object sender, EventArgs e)
		{
			textBox.Paste();
		}

		/// <summary>
		/// Replacing the selection with an empty string deletes the selected text without using the
		/// clipboard; with nothing selected the text stays the same.
		/// </summary>
		private void cmDeleteClick(Object sender, EventArgs e)
		{
			textBox.SelectedText = "";
		}

		private void cmSelectAllClick(Object sender, EventArgs e)
		{
			textBox.SelectAll();
        }
	}
}
