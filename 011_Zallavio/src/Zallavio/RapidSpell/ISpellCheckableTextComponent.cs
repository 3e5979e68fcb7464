/*
 * Lets the dialog's Check and SetTextComponentToCheck overloads accept a component other than
 * TextBoxBase, exposing only text, selection, caret scrolling and focus.
 */
using System;

namespace Zallavio.RapidSpell
{
    public interface ISpellCheckableTextComponent
    {
        bool HideSelection { get; set; }

        string Text
        {
            get;
            set;
        }
        int SelectionStart
        {
            get;
            set;
        }
        int SelectionLength
        {
            get;
            set;
        }
        string SelectedText
        {
            get;
            set;
        }

        void ScrollToCaret();

        event EventHandler GotFocus;
    }
}
