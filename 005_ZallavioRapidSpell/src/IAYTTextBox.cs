using System;
using System.Windows.Forms;
using System.Drawing;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Adds a level of indirection between the spell checking engine
    /// and its host.  Allows extension to control badword highlighting.
    /// </summary>
    public interface IAYTTextBox
    {
        ///<summary>Allows control badword highlighting.</summary>
		event EventHandler VScrolled;

        ///<summary>Allows control badword highlighting.</summary>
        event EventHandler VScrollEnd;

        ///<summary>Allows control badword highlighting.</summary>
        event EventHandler HScrolled;

        ///<summary>Allows control badword highlighting.</summary>
        event EventHandler ControlPaint;

        ///<summary>Allows control badword highlighting.</summary>
        event EventHandler TextChanged;

        ///<summary>Allows control badword highlighting.</summary>
        event KeyEventHandler KeyUp;

        ///<summary>Allows control badword highlighting.</summary>
        event KeyEventHandler KeyDown;

        ///<summary>Allows control badword highlighting.</summary>
        event MouseEventHandler MouseDown;

        ///<summary>Allows control badword highlighting.</summary>
        event EventHandler Enter;

        ///<summary>Allows control badword highlighting.</summary>
        event EventHandler Leave;

        ///<summary>Allows control badword highlighting.</summary>
		event EventHandler Disposed;

        ///<summary>Allows control badword highlighting.</summary>
        event EventHandler FormatChanged;

        ///<summary>Allows control badword highlighting.</summary>
        event MouseEventHandler MouseUp;

        ///<summary>Allows control badword highlighting.</summary>
        event MouseEventHandler MouseWheel;

        ///<summary>Allows control badword highlighting.</summary>
		event EventHandler ScrollCaret;

        ///<summary>Allows control badword highlighting.</summary>
		event EventHandler Resize;

        /// <summary>Allows control badword highlighting.</summary>
		int GetLineFromCharIndex(int index);
        /// <summary>Allows control badword highlighting.</summary>
        int SelectionStart
        {
            get;
            set;
        }
        /// <summary>Allows control badword highlighting.</summary>
        int SelectionLength
        {
            // In the TX Text Control adapter, the length is applied from the current
            // SelectionStart, so set the start first.
            get;
            set;
        }

        /// <summary>Allows control badword highlighting.</summary>
        int Width
        {
            get;
            set;
        }
        /// <summary>Allows control badword highlighting.</summary>
        int Height
        {
            get;
            set;
        }
        /// <summary>Allows control badword highlighting.</summary>
        int GetBaselineOffsetAtCharIndex(int index);
        /// <summary>Allows control badword highlighting.</summary>
		int GetCharIndexFromPos(Point pos);
        /// <summary>Allows control badword highlighting.</summary>
		string SelectedText
        {
            get;
            set;
        }

        /// <summary>Allows control badword highlighting.</summary>
		string Text
        {
            get;
            set;
        }

        /// <summary>Allows control badword highlighting.</summary>
        int TextLength
        {
            // Must agree with Text.Length so that offsets line up. The TX Text Control adapter
            // computes it from Text.
            get;
        }

        /// <summary>Allows control badword highlighting.</summary>
		ContextMenu ContextMenu
		{
			get;
			set;
		}

        /// <summary>Allows control badword highlighting.</summary>
		IntPtr Handle
        {
            get;
        }

        /// <summary>Allows control badword highlighting.</summary>
		Size ClientSize
        {
            get;
            set;
        }

        /// <summary>Allows control badword highlighting.</summary>
		Font Font
        {
            get;
            set;
        }

        /// <summary>Allows control badword highlighting.</summary>
		void Refresh();
        /// <summary>Allows control badword highlighting.</summary>
		Point GetPosFromCharIndex(int index);
        /// <summary>Allows control badword highlighting.</summary>
		void SuspendLayout();
        /// <summary>Allows control badword highlighting.</summary>
		TextBoxUtilityAdapter GetTBU();
        /// <summary>Allows control badword highlighting.</summary>
		ContextMenu DefaultContextMenu
        {
            // May be null. The TX Text Control adapter fills it only if its control had a context
            // menu when it was attached.
            get;
        }
        /// <summary>Allows control badword highlighting.</summary>
		bool IsDisposed
        {
            get;
        }
        /// <summary>Allows control badword highlighting.</summary>
		int GetFirstVisibleCharIndex();
    }

    /// <summary>
    /// Values follow declaration order, Single = 0 through ThinBar = 7. Inserting a member
    /// renumbers every later one and changes any stored or cast number.
    /// </summary>
    public enum UnderlineStyle
    {
        Single,
        Double,
        Wavy,
        ThinWavy,
        Wavy2,
        Wavy3,
        Bar,
        ThinBar
    }
}
