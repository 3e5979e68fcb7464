/*
 * Builds the ToolStrip-based context menu for a misspelled word and answers lookups on those
 * items, for use with ContextMenuStrip. CreateMenuItems fills an array with up to seven
 * suggestions and a ToolStripSeparator when any suggestion is present. It then adds Ignore and,
 * when createIgnoreAddItems is set, Ignore All and optionally Add, and wires each item to
 * rayt.OnPopUpClick. CreatesToolStripItems reports true, so callers know the returned array holds
 * ToolStripItem objects. GetMenuItemText and GetItemIndex cast items back to ToolStripItem and
 * identify them by text.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Forms;

namespace Zallavio.RapidSpell
{
    internal class AYTContextMenuStripManager : IAYTContextMenuManager
    {
        public AYTContextMenuStripManager(){
        }

        public bool CreatesToolStripItems {
            get { return true; }
        }

        public object CreateMenuItems(
            System.Collections.ArrayList suggestions, //0
            bool addMenuIsValid,                      //1
            RapidSpellAsYouTypeAgent rayt,            //2
            bool ShowAddMenuOption,                   //3
            string AddMenuText,                       //4
            string IgnoreAllMenuText,                 //5
            string IgnoreMenuText,                    //6
            bool createIgnoreAddItems)
        {        
            ToolStripItem[] ret;
            // The initial 1 is always overwritten by the branch below.
            int numItems= 1;
            if (ShowAddMenuOption) 
                numItems = 3;
            else 
                numItems = 2; //only add "ignore" and "ignore all"

            if (createIgnoreAddItems)
            {
                // Example: 10 suggestions with Add shown give 1 + 3 + 7 = 11 slots, seven
                // suggestions, separator, Ignore, Ignore All and Add.
                if (suggestions.Count >= 7)//we have to fit 7 regardless
                    ret = new ToolStripItem[1 + numItems + 7];
                else if (suggestions.Count > 0)
                    ret = new ToolStripItem[1 + numItems + suggestions.Count];
                else
                    ret = new ToolStripItem[numItems + suggestions.Count];
            }
            else
            {                
                // With no Ignore All or Add, the two slots cover the separator and Ignore.
                numItems = 2;
                if (suggestions.Count >= 7)
                    ret = new ToolStripItem[numItems + 7];
                else if (suggestions.Count > 0)
                    ret = new ToolStripItem[numItems + suggestions.Count];
                else
                    ret = new ToolStripItem[numItems + suggestions.Count];
            }
            int n = 0;
            foreach (string suggestion in suggestions)
            {
                if (n < 7) //max second level menu is 7 items
                {
                    // The null argument is the item image; the handler is attached as the click
                    // handler.
                    ret[n] = new ToolStripMenuItem(suggestion, null, new EventHandler(rayt.OnPopUpClick));
                    ++n;
                }
            }
            if (n > 0)
            {                
                // ToolStripSeparator needs no Enabled change because separators are not clickable;
                // it exists only when a suggestion was placed.
                ret[n] =new ToolStripSeparator();
                ++n;
            }

            ret[n++] = new ToolStripMenuItem(IgnoreMenuText, null, new EventHandler(rayt.OnPopUpClick));

            if (createIgnoreAddItems)
            {
                // The & prefix marks the first character as the keyboard access key.
                ret[n++] = new ToolStripMenuItem("&" + IgnoreAllMenuText, null, new EventHandler(rayt.OnPopUpClick));
                if (ShowAddMenuOption)
                {
                    ret[n] = new ToolStripMenuItem("&" + AddMenuText, null, new EventHandler(rayt.OnPopUpClick));

                    if (!addMenuIsValid)
                        ret[n].Enabled = false;
                }
            }
            return ret;
        }

        public string GetMenuItemText(object item)
        {
            return (item as ToolStripItem).Text;
        }

        /// <summary>
        /// Returns the first index whose Text equals item's Text, or -1, so equal texts resolve to
        /// the earlier entry.
        /// </summary>
        public int GetItemIndex(object item, object[] items)
        {
            ToolStripItem [] toolItems = items as ToolStripItem [];

            //all the items in the array of context menu items:
            for (int i = 0; i < toolItems.Length; i++)
            {
                if (((ToolStripItem)item).Text == toolItems[i].Text)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
