using System;
using System.Collections;
namespace Zallavio.RapidSpell.Event {
    /// <summary>
    /// Used with spell context menu event in SpellChecker object
    /// </summary>
    public class SpellContextMenuEventArgs : EventArgs {
        /// <summary>
        /// The list is kept by reference, not copied, so items that handlers add or remove change
        /// the menu the SpellChecker builds.
        /// </summary>
        private IList menuItems;
        private int rightClickCharIndex;
        private int rightClickWordStart;
        private int rightClickWordEnd;

        /// <summary>
        /// Constructor to construct an event args containing all the information about the context menu
        /// which is being generated in the SpellChecker
        /// </summary>
        /// <param name="menuItems"></param>
        /// <param name="charIndex"></param>
        public SpellContextMenuEventArgs(IList menuItems, int charIndex, int rwordStart, int rwordEnd) {
            this.menuItems = menuItems;
            this.rightClickCharIndex = charIndex;
            this.rightClickWordStart = rwordStart;
            this.rightClickWordEnd = rwordEnd;
        }

        public IList MenuItems {
            get {
                return this.menuItems;
            }
        }

        /// <summary>
        /// Character position where the right click landed.
        /// </summary>
        public int RightClickCharIndex {
            get {
                return rightClickCharIndex;
            }
        }

        /// <summary>
        /// Right clicked word start char index
        /// </summary>
        public int RightClickWordStart {
            get {
                return rightClickWordStart;
            }
        }

        /// <summary>
        /// Right clicked word End char index
        /// </summary>
        public int RightClickWordEnd {
            get {
                return rightClickWordEnd;
            }
        }

    }
}
