using System.Linq;
using System.Collections;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Describes which items are to be shown in the context menu provided right clicking on a misspelled phrase interactivley
    /// </summary>
    public class ContextMenuInformation
    {
        /// <summary>
        /// Fields are internal, so only this assembly fills them in. Outside callers read them
        /// through the read-only properties below.
        /// </summary>
        internal bool menuHasAdd;

        internal bool menuHasIgnore;

        internal bool menuHasIgnoreAll;

        /// <summary>
        /// Suggestions returns this list itself, not a copy, so a caller that changes it changes
        /// the stored suggestions.
        /// </summary>
        internal ArrayList suggestions;

        internal bool addMenuValid;

        /// <summary>
        /// Typed as object, so callers must cast it to the menu type in use.
        /// </summary>
        internal object menuItems;

        internal BadWord badWord;

        /// <summary>
        /// Gets the suggestions
        /// </summary>
        public ArrayList Suggestions
        {
            get { return this.suggestions; }
        }

        /// <summary>
        /// Gets whether add is valid
        /// </summary>
        public bool AddMenuValid
        {
            get { return this.addMenuValid; }
        }

        /// <summary>
        /// Gets the bad word
        /// </summary>
        public BadWord BadWord
        {
            get { return this.badWord; }
        }

        /// <summary>
        /// Get's the ContextMenu that contains the items for this ContextMenuInformation (don't use one from the AYTRapidSpellChecker, as it has changed since the user activated the ContextMenu
        /// </summary>
        public object MenuItems
        {
            get { return this.menuItems; }
        }

        /// <summary>
        /// Gets whether the context menu has the "Ignore All" item
        /// </summary>
        public bool MenuHasIgnoreAll
        {
            get { return this.menuHasIgnoreAll; }
        }

        /// <summary>
        /// Gets whether the context meu has the "ignore" item
        /// </summary>
        public bool MenuHasIgnore
        {
            get { return this.menuHasIgnore; }
        }

        /// <summary>
        /// Gets whether the context menu has the "Add" item
        /// </summary>
        public bool MenuHasAdd
        {
            get { return this.menuHasAdd; }
        }


    }
}
