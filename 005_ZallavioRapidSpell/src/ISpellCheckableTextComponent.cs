using System;
using System.Windows.Forms;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// This interface defines a minimum set of properties and methods that 
	/// are required in order to perform a spell check.  If a class implements these,
	/// it can be checked by RapidSpell.
	/// </summary>
	public interface ISpellCheckableTextComponent
	{
        /// <summary>
        /// Whether to hide the text's selection after it is replaced.
        /// </summary>
        bool HideSelection { get; set; }

        /// <summary>
        /// Text of the component.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Selection start of the text in the component.
        /// </summary>
        int SelectionStart { get; set; }

        /// <summary>
        /// Selection length of the text in the component.
        /// </summary>
        int SelectionLength { get; set; }

        /// <summary>
        /// SelectedText property of the text in the text component.
        /// </summary>
        string SelectedText { get; set; }

        /// <summary>
        /// Scroll as necessary to be able to see the caret.
        /// </summary>
        void ScrollToCaret();

        /// <summary>
        /// Notify RapidSpell that the text component has received focus.
        /// </summary>
        event EventHandler GotFocus;
       }
}
