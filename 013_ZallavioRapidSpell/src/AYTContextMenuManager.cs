/*
 * Builds the classic MenuItem-based context menu for a misspelled word and answers lookups on
 * those items. CreateMenuItems fills an array with up to seven suggestions and a disabled
 * separator when any suggestion is present. It then adds Ignore and, when createIgnoreAddItems is
 * set, Ignore All and optionally Add, and wires each item to rayt.OnPopUpClick. GetMenuItemText
 * and GetItemIndex cast the untyped objects back to MenuItem and identify an item by its text.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Forms;

namespace Zallavio.RapidSpell
{
    internal class AYTContextMenuManager : IAYTContextMenuManager
    {
        public AYTContextMenuManager()
        {
        }

        public bool CreatesToolStripItems
        {
            get { return false; }
        }

        public object CreateMenuItems(
            System.Collections.ArrayList suggestions,
            bool addMenuIsValid,
            RapidSpellAsYouTypeAgent rayt,
            bool ShowAddMenuOption,
            string AddMenuText,
            string IgnoreAllMenuText,
            string IgnoreMenuText,
            bool createIgnoreAddItems)
        {
            MenuItem[] ret;
            int numItems;
            if (ShowAddMenuOption) numItems = 3;
            else numItems = 2; //only add "ignore" and "ignore all"
            if (createIgnoreAddItems)
            {
                // Slots are the suggestions (capped at 7), one separator when any exist, then the
                // fixed items; e.g. 3 suggestions with Add shown give 1 + 3 + 3 = 7: three
                // suggestions, separator, Ignore, Ignore All, Add.
                if (suggestions.Count >= 7)//we have to fit 7 regardless
                    ret = new MenuItem[1 + numItems + 7];
                else if (suggestions.Count > 0)
                    ret = new MenuItem[1 + numItems + suggestions.Count];
                else
                    ret = new MenuItem[numItems + suggestions.Count];
            }
            else
            {
                // Only Ignore is added here, so numItems 2 covers separator plus Ignore; 3
                // suggestions give 5 slots.
                numItems = 2;
                if (suggestions.Count >= 7)
                    ret = new MenuItem[numItems + 7];
                else if (suggestions.Count > 0)
                    ret = new MenuItem[numItems + suggestions.Count];
                else
                    ret = new MenuItem[numItems + suggestions.Count];
            }
            int n = 0;
            foreach (string suggestion in suggestions)
            {
                // Suggestions past the seventh are skipped, though the loop still walks the whole
                // list; each element is cast to string.
                if (n < 7) //max second level menu is 7 items
                {
                    ret[n] = new MenuItem(suggestion, new EventHandler(rayt.OnPopUpClick));
                    ++n;
                }
            }
            if (n > 0)
            {
                // A MenuItem whose text is "-" is drawn as a separator; it is added only when a
                // suggestion was placed, matching the slot reserved above.
                ret[n] = new MenuItem("-");
                ret[n].Enabled = false;
                ++n;
            }

            ret[n++] = new MenuItem(IgnoreMenuText, new EventHandler(rayt.OnPopUpClick));

            if (createIgnoreAddItems)
            {
                ret[n++] = new MenuItem("&" + IgnoreAllMenuText, new EventHandler(rayt.OnPopUpClick));
                if (ShowAddMenuOption)
                {
                    ret[n] = new MenuItem("&" + AddMenuText, new EventHandler(rayt.OnPopUpClick));

                    // Add stays visible but greyed when addMenuIsValid is false.
                    if (!addMenuIsValid)
                        ret[n].Enabled = false;
                }
            }            
           
            return ret;
        }

        public string GetMenuItemText(object item)
        {
            return (item as MenuItem).Text;
        }

        /// <summary>
        /// Matching is by Text, not reference, so two entries with equal text both map to the
        /// earlier index; -1 means no match.
        /// </summary>
        public int GetItemIndex(object item, object[] items)
        {
            MenuItem[] menuItems = items as MenuItem[];

            //all the items in the array of context menu items:
            for (int i = 0; i < menuItems.Length; i++)
            {
                if (((MenuItem)item).Text == menuItems[i].Text)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
