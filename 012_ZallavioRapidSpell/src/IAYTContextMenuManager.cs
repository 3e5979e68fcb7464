/*
 * Abstracts building context menu items from spelling suggestions and reading their text and index
 * back; items pass as object, so the concrete menu item type stays with the implementation.
 */
using System.Windows.Forms;
using System.Collections;
using Zallavio.RapidSpell.FrameWorkSpecific.MyWinForms;

namespace Zallavio.RapidSpell
{
    interface IAYTContextMenuManager
    {
        object CreateMenuItems(ArrayList suggestions, bool addMenuIsValid, RapidSpellAsYouTypeAgent rayt, bool ShowAddMenuOption, string AddMenuText, string IgnoreAllMenuText, string IgnoreMenuText, bool createIgnoreAddItems);

        bool CreatesToolStripItems{get;}

        string GetMenuItemText(object item);

        int GetItemIndex(object item, object[] items);
    }
}
