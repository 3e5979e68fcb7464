using System;

namespace Zallavio.RapidSpell.Event
{
	/// <summary>
	/// Data for a word that is to be changed in the checker engine.
	/// </summary>
	public class ChangeWordEventArgs : EventArgs
	{
		/// <summary>
		/// Assigned only in the constructor. The properties have no setters, so handlers cannot
		/// alter these values.
		/// </summary>
		string _oldWord;
		string _newWord;
		int _index;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChangeWordEventArgs"/> class.
		/// </summary>
		/// <param name="oldWord">A <see cref="String"/> the old word.</param>
		/// <param name="newWord">A <see cref="String"/> the new word.</param>
		/// <param name="index">A <see cref="Int32"/> the index of the bad word.</param>
		public ChangeWordEventArgs(string oldWord, string newWord, int index)
		{
			// No checks here, so null words and any index, including negative ones, are kept as
			// passed.
			_oldWord = oldWord;
			_newWord = newWord;
			_index = index;
		}

		/// <summary>
		/// Gets the old word.
		/// </summary>
		/// <value>The old word.</value>
		public String OldWord {
			get {return _oldWord;}
		}

		/// <summary>
		/// Gets the new word.
		/// </summary>
		/// <value>The new word.</value>
		public String NewWord {
			get {return _newWord;}
		}

		/// <summary>
		/// Gets the index of the bad word.
		/// </summary>
		/// <value>The index of the bad word.</value>
		public int Index {
			get {return _index;}
		}
	}
}
