using System;
using System.Windows.Forms;

namespace Zallavio.Thesaurus.Windows
{
	/// <summary>
	/// The panel of the thesaurus dialog: the Thesaurus component attaches its handlers to these
	/// controls.
	/// </summary>
	public interface IThesaurusControl
	{
		bool IsDisposed { get; }
		Button CancelButton { get; }
		Button LookUpButton { get; }
		Button PreviousButton { get; }
		Button ReplaceButton { get; }
		TextBox ReplaceTextBox { get; }
		ListBox MeaningsListBox { get; }
		ListBox SynonymsListBox { get; }
		ComboBox LookUpListComboBox { get; }
	}
}
