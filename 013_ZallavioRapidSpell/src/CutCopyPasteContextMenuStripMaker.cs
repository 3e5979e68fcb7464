/*
 * Builds one ContextMenuStrip of standard editing commands bound to a single TextBoxBase. The
 * constructor creates all eight items. It adds either all of them or, when showUndo is false, only
 * the six from Cut onward. It then sets each caption and wires each Click handler to forward to
 * the matching TextBoxBase operation on the stored box. GetMenu hands back that same strip on
 * every call. AYTTextBox uses this by building a new maker whenever
 * ShowCutCopyPasteContextMenuStrip is set to true and storing its menu as ContextMenuStripDefault.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Helper class to create standard cut/copy/paste context menu strip
    /// </summary>
    public class CutCopyPasteContextMenuStripMaker
    {
        /// <summary>
        /// Undo item; it and the separator below are left out of the strip when showUndo is false.
        /// </summary>
        private ToolStripMenuItem menuItem1;
        private ToolStripSeparator menuItem2;
        private ToolStripMenuItem menuItem3;
        private ToolStripMenuItem menuItem4;
        private ToolStripMenuItem menuItem5;
        private ToolStripMenuItem menuItem6;
        /// <summary>
        /// Separator between Delete and Select All, present in both layouts.
        /// </summary>
        private ToolStripSeparator menuItem7;
        private ToolStripMenuItem menuItem8;

        /// <summary>
        /// Created once per maker, so every GetMenu call returns this same instance.
        /// </summary>
        private ContextMenuStrip newMenu = new ContextMenuStrip();
        /// <summary>
        /// Target of every handler; it is not checked for null here or when a click arrives.
        /// </summary>
        private TextBoxBase textBox;

        /// <summary>
        /// Create a new cut/copy/paste context menu strip
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="showUndo"></param>
        public CutCopyPasteContextMenuStripMaker(TextBoxBase textBox, bool showUndo)
        {
            // Stored first so each Click handler can reach the box when its item is clicked.
            this.textBox = textBox;

            //
            // menuItem1
            //
            this.menuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            //
            // menuItem2
            //
            this.menuItem2 = new ToolStripSeparator();
            //
            // menuItem3
            //
            this.menuItem3 = new ToolStripMenuItem();
            //
            // menuItem4
            //
            this.menuItem4 = new ToolStripMenuItem();
            //
            // menuItem5
            //
            this.menuItem5 = new ToolStripMenuItem();
            //
            // menuItem6
            //
            this.menuItem6 = new ToolStripMenuItem();
            //
            // menuItem7
            //
            this.menuItem7 =  new ToolStripSeparator();
            //
            // menuItem8
            //
            this.menuItem8 = new ToolStripMenuItem();
            //
            // contextMenu1
            //
            if (showUndo)
                this.newMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { 
            this.menuItem1,
            this.menuItem2,
            this.menuItem3,
            this.menuItem4,
            this.menuItem5,
            this.menuItem6,
            this.menuItem7,
            this.menuItem8});
            else
                this.newMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { 
            this.menuItem3,
            this.menuItem4,
            this.menuItem5,
            this.menuItem6,
            this.menuItem7,
            this.menuItem8});

            
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "Undo";
            // Wired even when showUndo is false, but then the item is never shown, so this handler
            // cannot fire.
            this.menuItem1.Click += new System.EventHandler(this.cmUndoClick);
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "Cut";
            this.menuItem3.Click += new System.EventHandler(this.cmCutClick);
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "Copy";
            this.menuItem4.Click += new System.EventHandler(this.cmCopyClick);
            // 
            // menuItem5
            // 
            this.menuItem5.Text = "Paste";
            this.menuItem5.Click += new System.EventHandler(this.cmPasteClick);
            // 
            // menuItem6
            // 
            this.menuItem6.Text = "Delete";
            this.menuItem6.Click += new System.EventHandler(this.cmDeleteClick);
            // 
            // menuItem8
            // 
            this.menuItem8.Text = "Select All";
            this.menuItem8.Click += new System.EventHandler(this.cmSelectAllClick);
        }

        /// <summary>
        /// Get the context menu strip that has been created
        /// </summary>
        /// <returns></returns>
        public ContextMenuStrip GetMenu()
        {
            // Returns the shared strip, not a copy.
            return this.newMenu;
        }


        private void cmUndoClick(object sender, EventArgs e)
        {
            // Does nothing visible if the box has no edit to undo.
            this.textBox.Undo();
        }

        private void cmCutClick(object sender, EventArgs e)
        {
            this.textBox.Cut();
        }

        private void cmCopyClick(object sender, EventArgs e)
        {
            this.textBox.Copy();
        }

        private void cmPasteClick(object sender, EventArgs e)
        {
            // Paste sends WM_PASTE to the control, so on an AYTTextBox it passes through its
            // WndProc, which raises Pasting first.
            this.textBox.Paste();
        }

        private void cmDeleteClick(object sender, EventArgs e)
        {
            // Replacing the selection with an empty string deletes it; with nothing selected the
            // text is unchanged.
            this.textBox.SelectedText = "";
        }

        private void cmSelectAllClick(object sender, EventArgs e)
        {
            // Selects the whole text, regardless of the current caret position.
            this.textBox.SelectAll();
        }
    }
}
