/*
 * Marks misspellings in a TX Text Control by changing the control's own character formatting, not
 * by painting, which is why paint, prePaint and FullPaint do nothing. Each change saves the caret,
 * stops redrawing through TXAPI, selects the range, applies or removes the wavy underline and the
 * highlight colours, collapses the selection, lets the control redraw and puts the caret back.
 * Marks are kept in the base class's underlines list as Underline2 entries that carry the colours
 * to restore when a mark is removed. The key handlers work as a pair: OnKeyDown remembers the
 * caret position when typing starts next to a mark, and OnKeyUp strips the wavy formatting from
 * the typed range so new text does not inherit it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell {
    public class TXTextBoxUtilityAdapter : TextBoxUtilityAdapter {
        /// <summary>
        /// Color.Transparent means "off": a highlight colour is applied or restored only when it
        /// differs from Transparent.
        /// </summary>
        public static Color BackgroundHighlightColor = Color.Transparent;
        public static Color ForegroundHighlightColor = Color.Transparent;
        public static bool UnderlineHighlightOn = true;
        private bool textChanged = false;
        /// <summary>
        /// Caret position recorded by OnKeyDown, or -1 when no key sequence is being tracked.
        /// </summary>
        private int keydownfrom = -1;

        /// <summary>
        /// Constructor for the TXTextBoxUtilityAdapter, a class used to allow easy
        /// checking of TX.TextControl control.
        /// </summary>
        /// <param name="t">The <see cref="Zallavio.RapidSpell.TXTextControlAdapter"/> to be checked.</param>
        public TXTextBoxUtilityAdapter(IAYTTextBox t) : base(t, false) {
        }

        public override void Underline(int start, int end, UnderlineStyle u, Color c) {
            //it has to be possible to remove underlines
            bool match = false;
            Underline2 dropped = null;

            Underline ul;
            // A mark with exactly the same bounds means nothing needs doing; any other mark lying
            // inside the new range is dropped, and the first dropped mark's original colours are
            // kept for the new one.
            for (int ulc = 0; ulc < underlines.Count; ulc++) {
                ul = (Underline)underlines[ulc];
                if (ul.Start == start && ul.End == end)
                    match = true;
                else if (ul.Start >= start && ul.End <= end) {
                    if (dropped == null)
                        dropped = (Underline2)ul;
                    underlines.RemoveAt(ulc);
                    // Stepping back after RemoveAt makes the next pass read the item that has
                    // moved into this index.
                    --ulc;
                }
            }

            if (!match) {
                lock (textBox) {
                    //Save the current position
                    int so = textBox.SelectionStart;

                    TXAPI.SetLockWindowUpdate(textBox.Handle, true);

                    textBox.SelectionStart = start;
                    textBox.SelectionLength = end - start;

                    // Original colours are taken from a replaced mark, or else captured before any
                    // highlight is applied, so removal can restore them.
                    underlines.Add(new Underline2(start, end, u, c,
                        dropped != null ? dropped.OriginalBackColor : ((TXTextControlAdapter)textBox).TextControl.Selection.TextBackColor,
                        dropped != null ? dropped.OriginalForeColor : ((TXTextControlAdapter)textBox).TextControl.Selection.ForeColor));
                    // Wavy underline and colours are applied to the current selection, the range
                    // start to end.
                    if (UnderlineHighlightOn)
                        TXAPI.UnderlineWavy(textBox.Handle);
                    if (BackgroundHighlightColor != Color.Transparent)
                        ((TXTextControlAdapter)textBox).TextControl.Selection.TextBackColor = BackgroundHighlightColor;
                    if (ForegroundHighlightColor != Color.Transparent)
                        ((TXTextControlAdapter)textBox).TextControl.Selection.ForeColor = ForegroundHighlightColor;

                    // Only the caret start is saved, so any selection length the user had is 0
                    // afterwards.
                    textBox.SelectionLength = 0;
                    TXAPI.SetLockWindowUpdate(textBox.Handle, false);
                    //Restore position
                    textBox.SelectionStart = so;

                }
            }
        }

        public override void RemoveAllUnderlines() {
            // The decrement and increment cancel, so every pass reads index 0; RemoveUnderline
            // with that mark's own bounds always removes it, because its range contains itself,
            // and the list shrinks until it is empty.
            for (int ulc = 0; ulc < underlines.Count; ulc--, ulc++)
                RemoveUnderline(((Underline)underlines[ulc]).Start, ((Underline)underlines[ulc]).End, ((Underline)underlines[ulc]).Style, ((Underline)underlines[ulc]).Color);
            Refresh();
        }

        public override void RemoveUnderline(int start, int end, UnderlineStyle u, Color c) {
            Underline2 ul = null;
            Underline2 removed = null;
            bool match = false;

            for (int ulc = 0; ulc < underlines.Count; ulc++) {
                ul = (Underline2)underlines[ulc];

                // Every mark lying within start to end is removed, and the colours restored are
                // those of the last one removed.
                if ((ul.Start >= start) && (ul.End <= end)) {

                    ul.Start = start;
                    ul.End = end;
                    match = true;
                    removed = ul;
                    underlines.RemoveAt(ulc);
                    --ulc;
                }
            }

            if (match) {
                lock (textBox) {
                    //Save the current position
                    int so = textBox.SelectionStart;

                    TXAPI.SetLockWindowUpdate(textBox.Handle, true);

                    textBox.SelectionStart = start;
                    textBox.SelectionLength = end - start;

                    if (UnderlineHighlightOn)
                        TXAPI.RemoveUnderlineWavy(textBox.Handle);
                    if (BackgroundHighlightColor != Color.Transparent)
                        ((TXTextControlAdapter)textBox).TextControl.Selection.TextBackColor = removed.OriginalBackColor;
                    if (ForegroundHighlightColor != Color.Transparent)
                        ((TXTextControlAdapter)textBox).TextControl.Selection.ForeColor = removed.OriginalForeColor;

                    textBox.SelectionLength = 0;
                    TXAPI.SetLockWindowUpdate(textBox.Handle, false);
                    //Restore position
                    textBox.SelectionStart = so;
                }
            }
        }

        protected override void OnTextChanged(object sender, EventArgs evntargs) {
            // textChanged is true only while the base handler runs.
            textChanged = true;
            base.OnTextChanged(sender, evntargs);
            textChanged = false;
        }

        protected override void OnKeyDown(object sender, KeyEventArgs e) {
            // && binds tighter than ||, so this fires either when the caret is collapsed just
            // after a mark (or at a line start after '\r' with a mark following), or whenever the
            // caret sits at 0. Example: with mark [5,10) and the caret at 10, IsInUnderline(10) is
            // null and IsInUnderline(9) is not, so 10 is recorded.
            if (keydownfrom == -1
                && textBox.SelectionStart > 0 && textBox.SelectionLength == 0
                && IsInUnderline(textBox.SelectionStart) == null &&
                 ((IsInUnderline(textBox.SelectionStart - 1) != null)
                || (IsInUnderline(textBox.SelectionStart + 1) != null && currentText[textBox.SelectionStart - 1] == '\r'))
                || (textBox.SelectionStart == 0 && textBox.SelectionLength == 0)) {
                // Scanning is held off until OnKeyUp has cleaned up the typed range.
                RapidSpellAsYouType.lockScanText = true;
                keydownfrom = textBox.SelectionStart;
            }
            base.OnKeyDown(sender, e);

        }

        protected override void OnKeyUp(object sender, KeyEventArgs e) {
            int sto = textBox.SelectionStart;

            if (keydownfrom != -1) {
                lock (textBox) {
                    // Cleanup is skipped when any mark starts or ends between the recorded
                    // position and the current caret.
                    if (!UnderlinesInRegion(keydownfrom, sto)) {
                        if ((keydownfrom > 0 && textBox.SelectionLength == 0 && IsInUnderline(keydownfrom) == null)
                            || (keydownfrom == 0 && textBox.SelectionLength == 0)
                            ) {
                            TXAPI.SetLockWindowUpdate(textBox.Handle, true);


                            // The range is ordered either way: typing from 10 to 13 selects
                            // 10..13, and a backspace from 10 to 9 selects 9..10.
                            if (sto > keydownfrom) {
                                textBox.SelectionStart = keydownfrom;
                                textBox.SelectionLength = sto - keydownfrom;
                            } else {
                                textBox.SelectionStart = sto;
                                textBox.SelectionLength = keydownfrom - sto;
                            }

                            // Only the wavy underline is taken off the typed text; the colours are
                            // left as they are.
                            if (UnderlineHighlightOn)
                                TXAPI.RemoveUnderlineWavy(textBox.Handle);

                            textBox.SelectionLength = 0;
                            TXAPI.SetLockWindowUpdate(textBox.Handle, false);

                            textBox.SelectionStart = sto;


                            // The scan lock is lifted before forceTextChangedEvent so the forced
                            // event can rescan.
                            RapidSpellAsYouType.lockScanText = false;
                            forceTextChangedEvent();
                        }
                    }
                }
            }
            // Every key up releases the scan lock and the redraw lock and clears keydownfrom,
            // whether or not cleanup ran.
            RapidSpellAsYouType.lockScanText = false;

            TXAPI.SetLockWindowUpdate(textBox.Handle, false);
            ((TXTextControlAdapter)textBox).TextControl.Invalidate();
            keydownfrom = -1;

            checkCursorUnderline();
            base.OnKeyUp(sender, e);
        }

        protected override void OnMouseReleased(object sender, MouseEventArgs e) {
            base.OnMouseReleased(sender, e);
        }

        /// <summary>
        /// Marks live in the control's character formatting, so no drawing is done here.
        /// </summary>
        protected override void paint() {
            return;
        }

        protected override void prePaint() {
            return;
        }

        public override void FullPaint(bool refreshTextBox) {
            return;
        }

        /// <summary>
        /// Clears the wavy underline from every gap between recorded marks, leaving only the marks
        /// formatted. Example: with marks [3,7) and [10,12) and 20 characters, the gaps [0,3),
        /// [7,10) and [12,20) are cleared.
        /// </summary>
        public virtual void CheckDocumentUnderlines() {
            TXAPI.SetLockWindowUpdate(textBox.Handle, true);

            //Save the current position
            int so = textBox.SelectionStart;
            int sl = textBox.SelectionLength;

            Underline temp;
            int tmpStart = 0;
            Underline[] sorted = new Underline[underlines.Count];
            for (int i = 0; i < sorted.Length; i++)
                sorted[i] = (Underline)underlines[i];
            // Sorting a copy by Start lets the gaps be walked from left to right without
            // reordering underlines.
            Array.Sort<Underline>(sorted, delegate(Underline a, Underline b) { return a.Start.CompareTo(b.Start); });

            //remove any underlines left over (shouldn't be alot)
            for (int i = 0; i < sorted.Length; i++) {
                temp = sorted[i];

                if (temp.Start > tmpStart) {
                    textBox.SelectionStart = tmpStart;
                    textBox.SelectionLength = temp.Start - tmpStart;
                    TXAPI.RemoveUnderlineWavy(textBox.Handle);
                }

                // Math.Max keeps the gap start from moving backwards when a mark overlaps or lies
                // inside an earlier one.
                tmpStart = Math.Max(tmpStart, (int)temp.End);
            }
            textBox.SelectionStart = tmpStart;
            textBox.SelectionLength = textBox.Text.Length - tmpStart;
            // This runs even when UnderlineHighlightOn is false, and the selection start and
            // length are both restored afterwards.
            TXAPI.RemoveUnderlineWavy(textBox.Handle);

            TXAPI.SetLockWindowUpdate(textBox.Handle, false);
            //Restore position
            textBox.SelectionStart = so;
            textBox.SelectionLength = sl;
        }

        private void checkCursorUnderline() {
            int cpos = textBox.SelectionStart;
            // At the end of the text the caret formatting is reset to the control's plain colours,
            // so text typed there starts unmarked.
            if (textBox.SelectionStart == textBox.Text.Length) {
                if (TXAPI.IsWavyUnderline(textBox.Handle) && UnderlineHighlightOn)
                    TXAPI.RemoveUnderlineWavy(textBox.Handle);
                if (BackgroundHighlightColor != Color.Transparent)
                    ((TXTextControlAdapter)textBox).TextControl.Selection.TextBackColor = ((Control)((TXTextControlAdapter)textBox).TextControl).BackColor;
                if (ForegroundHighlightColor != Color.Transparent)
                    ((TXTextControlAdapter)textBox).TextControl.Selection.ForeColor = ((Control)((TXTextControlAdapter)textBox).TextControl).ForeColor;
            } else if (textBox.SelectionLength == 0) {
                Underline2 u;
                // With the caret collapsed just after a mark, the wavy underline is removed and
                // the mark's original colours are set on the empty selection at the caret.
                if ((u = IsInUnderline(textBox.SelectionStart - 1)) != null && IsInUnderline(textBox.SelectionStart) == null) {
                    if (UnderlineHighlightOn)
                        TXAPI.RemoveUnderlineWavy(textBox.Handle);
                    if (BackgroundHighlightColor != Color.Transparent)
                        ((TXTextControlAdapter)textBox).TextControl.Selection.TextBackColor = u.OriginalBackColor;
                    if (ForegroundHighlightColor != Color.Transparent)
                        ((TXTextControlAdapter)textBox).TextControl.Selection.ForeColor = u.OriginalForeColor;
                }
            }
        }

        private Underline2 IsInUnderline(int pos) {
            foreach (Underline2 ul in underlines) {
                // Containment is strict: mark [5,10) matches positions 6 to 9 but not 5 or 10.
                if (ul.Start < pos && ul.End > pos)
                    return ul;
            }
            return null;
        }

        private bool UnderlinesInRegion(int rs, int re) {
            int temp;
            // Swapping the ends lets callers pass them in either order.
            if (re < rs) {
                temp = re;
                re = rs;
                rs = temp;
            }
            bool result = false;
            Underline ul;
            for (int i = 0; i < underlines.Count; i++) {
                ul = (Underline)underlines[i];

                // True when any mark starts in [rs, re) or ends in (rs, re]. Example: region
                // 10..13 hits mark [12,15), but a mark [5,20) that encloses the whole region does
                // not count.
                if ((rs <= ul.Start && re > ul.Start) ||
                    (rs < ul.End && re >= ul.End))
                    result = true;
            }
            return result;
        }
    }
}
