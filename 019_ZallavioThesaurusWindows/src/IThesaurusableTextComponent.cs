using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.Thesaurus
{
	/// <summary>
	/// A text component the thesaurus can look words up in and replace them. Implement this to
	/// run the thesaurus over a third-party text control.
	/// </summary>
	public interface IThesaurusableTextComponent
	{
		Control Control { get; }
		string Text { get; set; }
		int SelectionStart { get; set; }
		int SelectionLength { get; set; }
		string SelectedText { get; set; }
		event EventHandler Enter;
		event KeyEventHandler KeyDown;
		event MouseEventHandler MouseDown;

		/// <summary>
		/// Returns the index of the character at the point, in control-relative coordinates.
		/// </summary>
		int GetCharIndexFromPoint(Point p);
	}
}
