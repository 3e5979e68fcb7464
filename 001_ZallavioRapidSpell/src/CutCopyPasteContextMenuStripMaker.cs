/*
 * Builds a ContextMenuStrip of editing commands bound to one text box, the ToolStrip counterpart
 * of CutCopyPasteContextMenuMaker. The constructor creates the items, adds either all eight or the
 * six without Undo and its separator, and wires each command to a handler that calls the matching
 * TextBoxBase method. GetMenu returns the same strip instance on every call.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Class to build an undo/cut/copy/paste etc. context menu strip for a text box.
    /// </summary>
    internal class CutCopyPasteContextMenuStripMaker
    {
        private System.Windows.Forms.ToolStripMenuItem menuItem1;
        /// <summary>
        /// Both separators are ToolStripSeparator items, so they need no text and get no Click
        /// handler.
        /// </summary>
        private System.Windows.Forms.ToolStripSeparator menuItem2;
        private System.Windows.Forms.ToolStripMenuItem menuItem3;
        private System.Windows.Forms.ToolStripMenuItem menuItem4;
        private System.Windows.Forms.ToolStripMenuItem menuItem5;
        private System.Windows.Forms.ToolStripMenuItem menuItem6;
        private System.Windows.Forms.ToolStripSeparator menuItem7;
        private System.Windows.Forms.ToolStripMenuItem menuItem8;

        private TextBoxBase textBox;


        public ContextMenuStrip GetMenu()
        {
            return newMenu;
        }

        private ContextMenuStrip newMenu = new ContextMenuStrip();

        public CutCopyPasteContextMenuStripMaker(System.Windows.Forms.TextBoxBase textBox, bool showUndo)
        {
            this.textBox = textBox;

            menuItem1 = new ToolStripMenuItem();
            menuItem2 = new ToolStripSeparator();
            menuItem3 = new ToolStripMenuItem();
            menuItem4 = new ToolStripMenuItem();
            menuItem5 = new ToolStripMenuItem();
            menuItem6 = new ToolStripMenuItem();
            menuItem7 = new ToolStripSeparator();
            menuItem8 = new ToolStripMenuItem();

            // Display order follows the array order given to AddRange, so no indices are set; with
            // showUndo false, menuItem1 is still created and wired but belongs to no strip.
            if (showUndo)
                newMenu.Items.AddRange(new ToolStripItem[] { menuItem1, menuItem2, menuItem3, menuItem4, menuItem5, menuItem6, menuItem7, menuItem8 });
            else
                newMenu.Items.AddRange(new ToolStripItem[] { menuItem3, menuItem4, menuItem5, menuItem6, menuItem7, menuItem8 });

            menuItem1.Text = "Undo";
            menuItem1.Click += new System.EventHandler(this.cmUndoClick);

            menuItem3.Text = "Cut";
            menuItem3.Click += new System.EventHandler(this.cmCutClick);

            menuItem4.Text = "Copy";
            menuItem4.Click += new System.EventHandler(this.cmCopyClick);

            menuItem5.Text = "Paste";
            menuItem5.Click += new System.EventHandler(this.cmPasteClick);

            menuItem6.Text = "Delete";
            menuItem6.Click += new System.EventHandler(this.cmDeleteClick);

            menuItem8.Text = "Select All";
            menuItem8.Click += new System.EventHandler(this.cmSelectAllClick);
        }

        /// <summary>
        /// Undo, Cut, Copy, Paste and Select All pass straight to the bound text box and act on its
        /// current selection; Cut, Copy and Paste also use the clipboard.
        /// </summary>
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
        /// Deletes the selection by replacing it with an empty string, leaving the clipboard
        /// untouched.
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
