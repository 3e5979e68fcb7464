/*
 * Builds a Windows Forms context menu whose items act on one text box: Undo, separator, Cut, Copy,
 * Paste, Delete, separator and Select All, or the last six only when showUndo is false. The
 * constructor creates all eight items, adds the chosen ones to newMenu, and sets each item's
 * position, text and click handler. GetMenu hands back that menu, and each click calls the
 * matching TextBoxBase member on the box given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Zallavio.RapidSpell
{
    class CutCopyPasteContextMenuMaker
    {
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.MenuItem menuItem8;

        /// <summary>
        /// Target of every click handler; set once in the constructor.
        /// </summary>
        TextBoxBase textBox;

        /// <summary>
        /// Returns the same menu instance on every call.
        /// </summary>
        public ContextMenu GetMenu()
        {
            return newMenu;
        }

        /// <summary>
        /// Initialised with the object, so it exists before the constructor body adds items.
        /// </summary>
        ContextMenu newMenu = new ContextMenu();

        public CutCopyPasteContextMenuMaker(TextBoxBase textBox, bool showUndo)
        {
            this.textBox = textBox;
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
  
            if (showUndo)
                newMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                       this.menuItem1, this.menuItem2, this.menuItem3, this.menuItem4, this.menuItem5, this.menuItem6, this.menuItem7, this.menuItem8 });

            else
                newMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                     this.menuItem3, this.menuItem4, this.menuItem5, this.menuItem6, this.menuItem7, this.menuItem8});
            // 
            // menuItem1
            // 
            int baseIndex = 0;
            // Offsets each Index by the two items left out: with showUndo false, Cut gets 0 and
            // Select All gets 5, matching their places in the six-item menu; with Undo shown they
            // get 2 and 7.
            if (!showUndo)
                baseIndex = -2;
            this.menuItem1.Index = baseIndex+0;
            this.menuItem1.Text = "Undo";
            this.menuItem1.Click += new System.EventHandler(this.cmUndoClick);
            // 
            // menuItem2
            // 

            this.menuItem2.Index = baseIndex+1;
            // A Text of "-" makes the item a separator line.
            this.menuItem2.Text = "-";

            // 
            // menuItem3
            // 

            this.menuItem3.Index = baseIndex+2;
            this.menuItem3.Text = "Cut";
            this.menuItem3.Click += new System.EventHandler(this.cmCutClick);
            // 
            // menuItem4
            // 

            this.menuItem4.Index = baseIndex+3;
            this.menuItem4.Text = "Copy";
            this.menuItem4.Click += new System.EventHandler(this.cmCopyClick);

            // 
            // menuItem5
            // 

            this.menuItem5.Index = baseIndex+4;
            this.menuItem5.Text = "Paste";
            this.menuItem5.Click += new System.EventHandler(this.cmPasteClick);

            // 
            // menuItem6
            //
            this.menuItem6.Index = baseIndex+5;
            this.menuItem6.Text = "Delete";
            this.menuItem6.Click += new System.EventHandler(this.cmDeleteClick);
            
            // 
            // menuItem7
            //

            this.menuItem7.Index = baseIndex+6;
            this.menuItem7.Text = "-";
            // 
            // menuItem8
            // 

            this.menuItem8.Index = baseIndex+7;
            this.menuItem8.Text = "Select All";

            this.menuItem8.Click += new System.EventHandler(this.cmSelectAllClick);

        }

        /// <summary>
        /// Handlers ignore sender and act on the stored textBox, so the menu only ever affects that
        /// box.
        /// </summary>
        private void cmUndoClick(Object sender, System.EventArgs e)
        {
            this.textBox.Undo();
        }

        private void cmCutClick(Object sender, System.EventArgs e)
        {
                this.textBox.Cut();
        }

        private void cmCopyClick(Object sender, System.EventArgs e)
        {

            this.textBox.Copy();
        }

        private void cmPasteClick(Object sender, System.EventArgs e)
        {
                this.textBox.Paste();
        }

        private void cmDeleteClick(Object sender, System.EventArgs e)
        {
                // Replacing the selection with an empty string deletes it; with nothing selected,
                // the text is unchanged.
                this.textBox.SelectedText = "";
        }

        private void cmSelectAllClick(Object sender, System.EventArgs e)
        {
                this.textBox.SelectAll();
        }
    }
}
