using System;
using System.Collections;

namespace Zallavio.RapidSpell.Event
{
	/// <summary>
	/// Gui Event Args passed to events in FormSpellChecker.SpellcheckContextMenuAdd delgate.
	/// </summary>
	public class SpellContextMenuEventArgs : EventArgs
	{
		/// <summary>
		/// Handlers may add to or clear this live list; whatever it holds when they return makes up
		/// the menu.
		/// </summary>
		private IList menuItems;
		private int rightClickCharIndex;
		private int rightClickWordStart;
		private int rightClickWordEnd;

		/// <summary>
		/// charIndex is the character under the click; rwordStart and rwordEnd bound the misspelled
		/// word there, if any.
		/// </summary>
		public SpellContextMenuEventArgs(IList menuItems,int charIndex,int rwordStart,int rwordEnd)
		{
			this.menuItems=menuItems;

			rightClickCharIndex=charIndex;
			rightClickWordStart=rwordStart;
			rightClickWordEnd=rwordEnd;
		}

		/// <summary>
		/// The menu items that will appear if teh user right-clicks. Add items to the
		/// list , and they will be appended to teh context menu. Can clear the list, but will 
		/// only clear the default menu items added by RapidSpell.
		/// </summary>
		public IList MenuItems
		{
			get
			{
				return menuItems;
			}
		}

		/// <summary>
		/// Returns the index (VIA CHARS) of where the components was last right-clicked. This is the only
		/// figure to use to move the cursor or selection.
		/// </summary>
		public int RightClickCharIndex
		{
			get
			{
				return rightClickCharIndex;
			}
		}

		/// <summary>
		/// The same as RightClickCharIndex when the word right-clicked-upon was misspelled
		/// </summary>
		public int RightClickWordStart
		{
			get
			{
				return rightClickWordStart;
			}
		}

		/// <summary>
		///  Only means something when the word right-clicked-upon was misspelled
		/// </summary>
		public int RightClickWordEnd
		{
			get
			{
				return rightClickWordEnd;
			}
		}
		
	}//class
}//namespace
