using System.Windows.Forms;
using System.Collections;
using Zallavio.RapidSpell.FrameWorkSpecific.MyWinForms;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Builds suggestion menu entries as either old-style menu items or tool strip items, depending
    /// on CreatesToolStripItems.
    /// </summary>
    interface IAYTContextMenuManager
    {
        object CreateMenuItems(ArrayList suggestions, bool addMenuIsValid, RapidSpellAsYouType rayt, bool ShowAddMenuOption, string AddMenuText, string IgnoreAllMenuText);

        bool CreatesToolStripItems{get;}

        string GetMenuItemText(object item);

        int GetItemIndex(object item, object[] items);
    }
}
