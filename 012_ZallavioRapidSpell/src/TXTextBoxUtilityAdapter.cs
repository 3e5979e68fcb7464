/*
 * Shows spelling marks in a TX text control by writing formatting into the control's own text
 * rather than painting over it, and records each mark in the inherited underlines list. Underline
 * and RemoveUnderline select a range, set or strip a wavy underline and optional highlight
 * colours, then collapse the selection and restore the caret. Each mark keeps the colours it
 * replaced so that removal can put them back. CheckDocumentUnderlines strips stray wavy formatting
 * from the gaps between known marks. OnKeyDown and OnKeyUp work as a pair: a key pressed at the
 * edge of a mark sets RapidSpellAsYouType.lockScanText and records the caret, and the key-up
 * clears any underline the control carried into the new text.
 */
namespace Zallavio.RapidSpell
{
    using System;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Resources;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    /// <summary>
	/// A utility class for the RapidSpell As You Type feature.
	/// </summary>
	public class TXTextBoxUtilityAdapter : TextBoxUtilityAdapter
	{
        /// <summary>
        /// When true, each formatting pass is wrapped in SetLockWindowUpdate calls on the control
        /// handle, and several paths then invalidate the control so the selection changes are
        /// repainted together.
        /// </summary>
        internal bool lockWindowUpdate = true;

        /// <summary>
        /// True only while the base text-changed handler is running.
        /// </summary>
        private bool textChanged = false;
        /// <summary>
        /// Static, so one value is shared by every adapter. Transparent means no back colour is
        /// applied, and the same test decides whether removal restores the saved colour.
        /// </summary>
        public static Color BackgroundHighlightColor = Color.Transparent;
        /// <summary>
        /// Static like BackgroundHighlightColor and follows the same Transparent rule, for the text
        /// colour.
        /// </summary>
        public static Color ForegroundHighlightColor = Color.Transparent;
        /// <summary>
        /// Static switch for whether the wavy underline is set and cleared through the TX API.
        /// </summary>
        public static bool UnderlineHighlightOn = true;
        /// <summary>
        /// Caret position recorded by OnKeyDown. The value -1 means nothing is pending, and OnKeyUp
        /// always resets it to -1.
        /// </summary>
        private int keydownfrom = -1;

        public TXTextBoxUtilityAdapter(IAYTTextBox t)
            : base(t, false)
        {
        }



        /// <summary>
        /// Adds a mark unless one with exactly the same range exists. Marks lying inside the new
        /// range are dropped, and the first one dropped passes on its saved colours. Example: with
        /// a mark at 5-8, Underline(3,10) removes 5-8 and creates 3-10 carrying 5-8's original
        /// colours. Contained marks are removed even when an exact match is found, but the text is
        /// then not reformatted.
        /// </summary>
        public override void Underline(int start, int end, UnderlineStyle u, Color c)
        {
            bool found = false;
            Underline2 dropped = null;
            Underline currentUnderline;
            for (int i = 0; i < underlines.Count; i++)
            {
                currentUnderline = (Underline)underlines[i];
                //########> For both Correct & Incorrect words
                if ((currentUnderline.Start == start && currentUnderline.End == end))
                {
                    found = true;
                }
                //if already exists within the rule of 'remove all within set that are within the new one (replace)'
                else if (currentUnderline.Start >= start && currentUnderline.End <= end)
                {
                    if (dropped == null)
                        dropped = (Underline2)underlines[i];
                    underlines.RemoveAt(i);
                    // Step back so that the element which slid into slot i is also tested.
                    i--;
                }
            }
            if (!found)
            {
                lock (textBox)
                {
                    // The mark is applied by selecting its range, so the caret is saved here and
                    // restored at the end.
                    int oldstart = textBox.SelectionStart;
                    if (lockWindowUpdate)
                        FrameWorkSpecific.TXAPI.SetLockWindowUpdate(textBox.Handle, true); //locks control UI, GetUILock,
                    textBox.SelectionStart = start;
                    textBox.SelectionLength = end - start;
                    // The original back and fore colours are taken from a replaced mark, or else read
                    // from the selection before any highlight is applied, so that RemoveUnderline can
                    // restore them later.
                    underlines.Add(new Underline2(start, end, u, c,
                        dropped != null ? dropped.OriginalBackColor : ((TXTextControlAdapter)textBox).TextControl.Selection.TextBackColor,
                        dropped != null ? dropped.OriginalForeColor : ((TXTextControlAdapter)textBox).TextControl.Selection.ForeColor));
                    // Applies to whatever the control currently has selected, which is start to
                    // end.
                    if (UnderlineHighlightOn)
                        FrameWorkSpecific.TXAPI.UnderlineWavy(textBox.Handle);
                    if (BackgroundHighlightColor != Color.Transparent)
                        ((TXTextControlAdapter)textBox).TextControl.Selection.TextBackColor = BackgroundHighlightColor;
                    if (ForegroundHighlightColor != Color.Transparent)
                        ((TXTextControlAdapter)textBox).TextControl.Selection.ForeColor = ForegroundHighlightColor;
                    // Collapsing the selection before the window lock is released leaves the caret
                    // at start until oldstart is restored.
                    textBox.SelectionLength = 0;
                    if (lockWindowUpdate)
                        FrameWorkSpecific.TXAPI.SetLockWindowUpdate(textBox.Handle, false); //Release control UI Lock
                    textBox.SelectionStart = oldstart;
                }
            }
        }


        /// <summary>
        /// Each call removes at least the first mark, because a mark always lies within its own
        /// range. The i-- keeps i at 0, so the loop runs until the list is empty.
        /// </summary>
        public override void RemoveAllUnderlines()
        {
            for (int i = 0; i < underlines.Count; i++)
            {
                RemoveUnderline(((Underline)underlines[i]).Start, ((Underline)underlines[i]).End, ((Underline)underlines[i]).Style, ((Underline)underlines[i]).Color);
                i--;
            }
            Refresh();
        }

        /// <summary>
        /// Removes every mark lying wholly inside start..end. The formatting is then cleared across
        /// the whole given range, not just across the marks.
        /// </summary>
        public override void RemoveUnderline(int start, int end, UnderlineStyle u, Color c)
        {
            Underline2 currentUnderline = null;
            Underline2 removedUnderline = null;
            bool removed = false;
            for (int i = 0; i < underlines.Count; i++)
            {
                currentUnderline = ((Underline2)underlines[i]);
                if (currentUnderline.Start >= start && currentUnderline.End <= end)
                {
                    // The removed mark's bounds are widened to the requested range before it
                    // leaves the list.
                    currentUnderline.Start = start;
                    currentUnderline.End = end;
                    removed = true;
                    // With several matches, the last one supplies the colours restored below.
                    removedUnderline = currentUnderline;
                    underlines.RemoveAt(i);
                    i--;
                }
            }
            if (removed)
            {
                lock (textBox)
                {
                    int oldstart = textBox.SelectionStart;
                    if (lockWindowUpdate)
                        FrameWorkSpecific.TXAPI.SetLockWindowUpdate(textBox.Handle, true); //locks control UI, GetUILock,
                    textBox.SelectionStart = start;
                    textBox.SelectionLength = end - start;
                    if (UnderlineHighlightOn)
                        FrameWorkSpecific.TXAPI.RemoveUnderlineWavy(textBox.Handle);
                    if (BackgroundHighlightColor != Color.Transparent)
                        ((TXTextControlAdapter)textBox).TextControl.Selection.TextBackColor = removedUnderline.OriginalBackColor;
                    if (ForegroundHighlightColor != Color.Transparent)
                        ((TXTextControlAdapter)textBox).TextControl.Selection.ForeColor = removedUnderline.OriginalForeColor;
                    textBox.SelectionLength = 0;
                    // The second argument is a length, so end + 9 is passed as that length.
                    // Example: start 10, end 15 gives checkto 34, and marks from 6 up to 44 are
                    // inside the window.
                    CheckDocumentUnderlines(start, end + 9);
                    if (lockWindowUpdate)
                        FrameWorkSpecific.TXAPI.SetLockWindowUpdate(textBox.Handle, false); //Release control UI Lock
                    if (lockWindowUpdate)
                        ((TXTextControlAdapter)textBox).TextControl.Invalidate();
                    textBox.SelectionStart = oldstart;
                }
            }
        }

        protected override void OnTextChanged(object sender, EventArgs evntargs)
        {
            textChanged = true;
            base.OnTextChanged(sender, evntargs);
            textChanged = false;
        }

        /// <summary>
        /// Records the caret when it sits exactly at a mark's end, or at a mark's start right after
        /// '\r', or at position 0, with nothing selected. Example: with a mark at 4-9 and the caret
        /// at 9, IsInUnderline(9) is null and IsInUnderline(8) returns the mark, so 9 is recorded.
        /// </summary>
        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (keydownfrom == -1 && textBox.SelectionStart > 0 && textBox.SelectionLength == 0 &&
                IsInUnderline(textBox.SelectionStart) == null &&
                (IsInUnderline(textBox.SelectionStart - 1) != null ||
                (IsInUnderline(textBox.SelectionStart + 1) != null && currentText[textBox.SelectionStart - 1] == '\r')))
            {
                RapidSpellAsYouType.lockScanText = true;
                keydownfrom = textBox.SelectionStart;
            }
            else if (textBox.SelectionStart == 0 && textBox.SelectionLength == 0)
            {
                // The document start is always recorded, whether or not any mark is near.
                RapidSpellAsYouType.lockScanText = true;
                keydownfrom = textBox.SelectionStart;
            }

            base.OnKeyDown(sender, e);
        }

        /// <summary>
        /// If a key-down position is pending and no mark edge lies between it and the new caret,
        /// the span between the two is selected in either order and its wavy underline is stripped.
        /// Example: with the mark at 4-9, typing "abc" at 9 strips the span 9-12.
        /// </summary>
        protected override void OnKeyUp(object sender, KeyEventArgs e)
        {

            int pos = textBox.SelectionStart;
            if (keydownfrom != -1)
            {
                lock (textBox)
                {
                    if (!(UnderlinesInRegion(keydownfrom, pos)))
                    {
                        // Because && binds tighter than ||, this reads as (recorded position > 0,
                        // no selection, not inside a mark) or (recorded position 0, no selection).
                        if (keydownfrom > 0 && textBox.SelectionLength == 0 &&
                            IsInUnderline(keydownfrom) == null || (keydownfrom == 0 && textBox.SelectionLength == 0))
                        {
                            //removing highlighting that appears after hitting end
                            if (lockWindowUpdate)
                                FrameWorkSpecific.TXAPI.SetLockWindowUpdate(textBox.Handle, true); //locks control UI, GetUILock,

                            //highlight and remove highlighting that appears after hitting end
                            if (pos > keydownfrom)
                            {
                                textBox.SelectionStart = keydownfrom;
                                textBox.SelectionLength = pos - keydownfrom;
                            }
                            else
                            {
                                textBox.SelectionStart = pos;
                                textBox.SelectionLength = keydownfrom - pos;
                            }

                            if (UnderlineHighlightOn)
                                FrameWorkSpecific.TXAPI.RemoveUnderlineWavy(textBox.Handle);
                            textBox.SelectionLength = 0;

                            if (lockWindowUpdate)
                                FrameWorkSpecific.TXAPI.SetLockWindowUpdate(textBox.Handle, false); //Release control UI Lock

                            textBox.SelectionStart = pos;
                            RapidSpellAsYouType.lockScanText = false;

                            // Raised after lockScanText has been cleared and the caret has been
                            // restored to pos.
                            forceTextChangedEvent();
                        }
                    }
                }
            }
            RapidSpellAsYouType.lockScanText = false;//this release needed IF there was no underline there, and the if statements were not accessed

            if (lockWindowUpdate)
                FrameWorkSpecific.TXAPI.SetLockWindowUpdate(textBox.Handle, false); //Release control UI Lock, just incase
            if (lockWindowUpdate)
                ((TXTextControlAdapter)textBox).TextControl.Invalidate();


            keydownfrom = -1;
            // Runs after keydownfrom is reset, so the formatting at the caret is settled on every
            // key-up.
            checkCursorUnderline();
            base.OnKeyUp(sender, e);

        }

        /// <summary>
        /// The window lock is not taken on this path, but the control is still repainted after the
        /// base handling when locking is enabled.
        /// </summary>
        protected override void OnMouseReleased(object sender, MouseEventArgs e)
        {
            base.OnMouseReleased(sender, e);
            if (lockWindowUpdate)
                ((TXTextControlAdapter)textBox).TextControl.Invalidate();
        }

        /// <summary>
        /// Nothing is painted here, because marks exist as character formatting set by Underline
        /// and RemoveUnderline.
        /// </summary>
        protected override void paint()
        {
            // do nothing
        }

        protected override void prePaint()
        {
            //do nothing
        }

        public override void FullPaint(bool refreshTextBox)
        {
            //do nothing
        }


        /// <summary>
        /// Passing -1 makes the pass cover every gap in the document.
        /// </summary>
        public virtual void CheckDocumentUnderlines()
        {
            CheckDocumentUnderlines(-1, -1);
        }

        /// <summary>
        /// Walks the marks in start order and clears wavy formatting in each gap before a mark;
        /// then it clears from the last mark's end to the end of the text. Example: marks 2-5 and
        /// 8-12 in 20 characters clear 0-2, 5-8 and 12-20. Only the underline is cleared, not the
        /// colours.
        /// </summary>
        public virtual void CheckDocumentUnderlines(int start, int length)
        {
            if (lockWindowUpdate)
                FrameWorkSpecific.TXAPI.SetLockWindowUpdate(textBox.Handle, true); //locks control UI, GetUILock,
            int beginoldstart = textBox.SelectionStart;
            int beginoldlength = textBox.SelectionLength;

            int checkto = start + length;
            Underline currentUnderline;
            int current = 0;
            // Sorting a copy leaves the order of the underlines list unchanged.
            Underline[] sorted = (Underline[])underlines.ToArray(typeof(Underline));
            Array.Sort<Underline>(sorted, delegate(Underline a, Underline b) { return a.Start.CompareTo(b.Start); });
            for (int j = 0; j < sorted.Length; j++)
            {
                currentUnderline = sorted[j];
                // The window is widened by 4 before start and 10 after checkto. Marks outside the
                // window still move current forward below.
                if ((start == -1 || (currentUnderline.Start >= start - 4 && currentUnderline.End <= checkto + 10)) && currentUnderline.Start > current)
                {
                    textBox.SelectionStart = current;
                    textBox.SelectionLength = currentUnderline.Start - current;
                    FrameWorkSpecific.TXAPI.RemoveUnderlineWavy(textBox.Handle);
                }
                // Max keeps current correct when marks overlap or nest.
                current = Math.Max(current, currentUnderline.End);
            }
            // This trailing strip runs even when a window was given.
            textBox.SelectionStart = current;
            textBox.SelectionLength = textBox.Text.Length - current;
            FrameWorkSpecific.TXAPI.RemoveUnderlineWavy(textBox.Handle);
            if (lockWindowUpdate)
                FrameWorkSpecific.TXAPI.SetLockWindowUpdate(textBox.Handle, false); //Release control UI Lock
            textBox.SelectionStart = beginoldstart;
            textBox.SelectionLength = beginoldlength;
        }


        /// <summary>
        /// Sets the formatting at a collapsed caret so typing continues unmarked. At the end of the
        /// text it falls back to the control's default colours. Just past a mark's end, it uses
        /// that mark's saved colours.
        /// </summary>
        private void checkCursorUnderline()
        {
            int oldstart = textBox.SelectionStart;
            if (textBox.SelectionStart == textBox.Text.Length)
            {
                if (FrameWorkSpecific.TXAPI.IsWavyUnderline(textBox.Handle))
                    if (UnderlineHighlightOn)
                        FrameWorkSpecific.TXAPI.RemoveUnderlineWavy(textBox.Handle);
                if (BackgroundHighlightColor != Color.Transparent)
                    ((TXTextControlAdapter)textBox).TextControl.Selection.TextBackColor = ((TXTextControlAdapter)textBox).TextControl.BackColor;
                if (ForegroundHighlightColor != Color.Transparent)
                    ((TXTextControlAdapter)textBox).TextControl.Selection.ForeColor = ((TXTextControlAdapter)textBox).TextControl.ForeColor;
            }
            else
            {
                if (textBox.SelectionLength == 0)
                {
                    Underline2 u;
                    if ((u = IsInUnderline(textBox.SelectionStart - 1)) != null)
                    {
                        if (IsInUnderline(textBox.SelectionStart) == null)
                        {
                            if (UnderlineHighlightOn)
                                FrameWorkSpecific.TXAPI.RemoveUnderlineWavy(textBox.Handle);
                            if (BackgroundHighlightColor != Color.Transparent)
                                ((TXTextControlAdapter)textBox).TextControl.Selection.TextBackColor = u.OriginalBackColor;
                            if (ForegroundHighlightColor != Color.Transparent)
                                ((TXTextControlAdapter)textBox).TextControl.Selection.ForeColor = u.OriginalForeColor;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Returns the first mark that strictly contains pos. Example: for a mark at 4-9, positions
        /// 5 to 8 match, but 4 and 9 do not.
        /// </summary>
        private Underline2 IsInUnderline(int pos)
        {
            bool found = false;
            Underline2 currentUnderline;
            for (int i = 0; i < underlines.Count; i++)
            {
                currentUnderline = (Underline2)underlines[i];
                if (currentUnderline.Start < pos && currentUnderline.End > pos)
                    return currentUnderline;
            }
            return null;
        }

        /// <summary>
        /// Reports whether any mark starts in [rs, re) or ends in (rs, re]. A mark wholly enclosing
        /// the region does not count: with rs 9 and re 12, a mark at 2-20 gives false.
        /// </summary>
        private bool UnderlinesInRegion(int rs, int re)
        {
            int temp;
            if (re < rs)
            {//swap if need be so start is first always
                temp = re;
                re = rs;
                rs = temp;
            }
            bool found = false;
            Underline currentUnderline;
            for (int i = 0; i < underlines.Count; i++)
            {
                currentUnderline = (Underline)underlines[i];
                if ((rs <= currentUnderline.Start && re > currentUnderline.Start) || (rs < currentUnderline.End && re >= currentUnderline.End))
                    found = true;
            }
            return found;
        }

    }
}
