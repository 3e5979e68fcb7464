using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Zallavio.RapidSpell;


namespace Zallavio.RapidSpell.Drawing
{
    /// <summary>
    /// A wrapper around the static TextRenderer that caches the baseline of each line of text, used for
    /// rendering text and the underlines beneath it.
    /// </summary>
    internal class TextBoxPainter
    {
        protected Graphics _graphics;
        private Rectangle _bounds;
        private Font _font;
        private List<Baseline> _baselines = new List<Baseline>();
        private List<Underline> _underlines;
        private int implicitPad = 0;
        private int overhang = 0;
        Pen underlinePen = new Pen(Color.Red, 1f);
        UnderlineStyle _underlineStyle = UnderlineStyle.Wavy;
        Color _UnderlineColor = Color.Red;

        /// <summary>
        /// Default constructor
        /// </summary>
        public TextBoxPainter()
        {

        }

        /// <summary>
        /// The bounds of the paint area for the textbox
        /// </summary>
        public Rectangle Bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        /// <summary>
        /// Font to use when drawing text and calculate metrics
        /// </summary>
        public Font Font
        {
            get { return _font; }
            set
            {
                if (_font != value)
                {
                    _font = value;
                    // Baselines depend on font metrics, so they are recomputed only when the font
                    // actually changes.
                    ComputeBaselines();
                }
            }
        }

        /// <summary>
        /// Underlines to paint - note that when the underlines for the document change, you must reset this list. We used to do
        /// this copy internally, however, that meant copying lists thousands of times in common usages
        /// </summary>
        public List<Underline> Underlines
        {
            get { return _underlines; }
            set
            {
                _underlines = value;
            }
        }

        private string _text = "";
        /// <summary>
        /// the block of text to use
        /// </summary>
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                // Recomputes on every assignment, even with unchanged text; the work grows with
                // the number of words.
                ComputeBaselines();
            }
        }

        #region measuring

        private void ComputeBaselines()
        {
            Rectangle lastMax = Rectangle.Empty;
            Size padMe = MeasureText(" ", true, Text);
            // Half the difference between padded and unpadded measurement of a space, so
            // underlines line up with the padding TextRenderer adds around drawn text.
            implicitPad = (MeasureText(" ", false, Text).Width - padMe.Width) / 2;
            // Extra height the renderer reports for a tall glyph beyond the font height; it is
            // subtracted so the stored Yoffset sits at the text bottom rather than below
            // descenders.
            overhang = System.Windows.Forms.TextRenderer.MeasureText("|", Font).Height - Font.Height;

            _baselines.Clear();
            int lastMaxHeight = 0;
            int baseLineIndex = -1;
            int charOffset = 0;
            // The loop starts at 1 and skips ahead a whole word at a time, so each measurement
            // covers text up to the next space; one-character text gets its baseline after the loop.
            for (int i = 1; i < Text.Length; i++)
            {
                Size textSize = MeasureText(Text.Substring(0, i), false, Text);

                int endOfWordPos;
                baseLineIndex = EndOfWordBaseline(charOffset, i, out endOfWordPos, Text);
                int maxHeight;
                // Text measured up to the end of the current word is taller than text up to i only
                // when that word wraps onto a new line, so the line is taken to start at i.
                if (baseLineIndex > textSize.Height)
                {
                    charOffset = i;
                    maxHeight = baseLineIndex;
                }
                else
                    maxHeight = textSize.Height;

                if (lastMaxHeight != maxHeight)
                {
                    // An offset of 1 comes from the first pass starting at index 1; it is pulled
                    // back to 0 so the first line covers the very first character.
                    if (charOffset == 1)
                        charOffset = 0;
                    lastMaxHeight = maxHeight;
                    // A baseline is added only when the measured height changes, so each entry
                    // marks the first character of a new wrapped line.
                    _baselines.Add(new Baseline(charOffset, (lastMaxHeight - overhang)));
                }
                // Jumping to the space means the next pass measures the following word; the loop's
                // own increment then moves past the space.
                i = endOfWordPos;
            }
            if (_baselines.Count == 0 && Text.Length > 0)
                _baselines.Add(new Baseline(0, MeasureText(Text, false, Text).Height - overhang));
        }
        private int EndOfWordBaseline(int startOfCurLine, int i, out int endOfWordPos, string entireBlock)
        {
            int end = Text.IndexOf(' ', i);
            if (end < 0)
                end = Text.Length;
            endOfWordPos = end;
            return MeasureText(Text.Substring(0, end), false, entireBlock).Height;
        }

        private TextFormatFlags _flags;
        /// <summary>
        /// TextFormatFlags to use when painting
        /// </summary>
        public TextFormatFlags Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        /// <summary>
        /// wraps the static TextRenderer's MeasureText
        /// </summary>
        /// <param name="text">string of text to measure (normally the delta between one char and the next)</param>
        /// <param name="entireBlock">the entire block of text - this is used for vertical centering when the SingleLine flag is not set</param>
        /// <returns></returns>
        internal virtual Size MeasureText(string text, bool noPadding, string entireBlock)
        {
            Size retVal = System.Windows.Forms.TextRenderer.MeasureText(text, this.Font, this.Bounds.Size, Flags);
            // Measures the whole block on every call, so each measurement costs two renderer
            // calls.
            Size entireBlockSize = System.Windows.Forms.TextRenderer.MeasureText(entireBlock, this.Font, this.Bounds.Size, Flags);
            if ((TextFormatFlags.SingleLine & Flags) == 0)
                retVal.Height = ((Bounds.Size.Height - entireBlockSize.Height) / 2) + retVal.Height;
            return retVal;
        }
        #endregion

        #region painting

        /// <summary>
        /// Main paint routine, draws underlines first then text second so that the text appears over top of the underlines
        /// </summary>
        /// <param name="e">graphics to draw with</param>
        public void Paint(Graphics e)
        {
            // Underlines are drawn first so the text painted afterwards sits on top of them.
            PaintUnderlines(e);
            PaintText(e);
        }

        internal virtual void PaintText(Graphics g)
        {
            Rectangle clip = Rectangle.Empty;

            Rectangle borderWidths = new Rectangle(0, 0, 0, 0);
            Rectangle paint = Bounds;
            paint.Offset(borderWidths.X, borderWidths.Y);
            paint.Width -= borderWidths.Right;
            paint.Height -= borderWidths.Bottom;

            String s = Text;
            if (s != null)
            {
                // Shifts the paint area down one pixel and trims the height to keep the text
                // inside the box edge.
                int offset = 1;
                paint.Offset(0, offset);
                paint.Width = paint.Width;
                paint.Height -= offset + 1;

                if (paint.Width > 0 &&
                   paint.Height > 0)
                {
                    // Flags come from the DataGridView text painter for top-left alignment rather
                    // than from Flags, so drawing and measuring can use different flags.
                    TextFormatFlags formatFlags = DataGridViewTextBoxPainter.ComputeTextFormatFlagsForCellStyleAlignment(false, DataGridViewContentAlignment.TopLeft, DataGridViewTriState.True);
                    if ((formatFlags & TextFormatFlags.SingleLine) != 0)
                    {
                        // Single-line text that does not fit is cut off with an ellipsis.
                        formatFlags |= TextFormatFlags.EndEllipsis;
                    }

                    TextRenderer.DrawText(g, s, Font, paint, Color.Black, Color.White, formatFlags);


                }
            }
        }

        /// <summary>
        /// Gets or sets the underline style.
        /// </summary>
        /// <value>The underline style.</value>
        public UnderlineStyle UnderlineStyle
        {
            get { return _underlineStyle; }
            set { _underlineStyle = value; }
        }

        /// <summary>
        /// Gets or sets the color of the underline.
        /// </summary>
        /// <value>The color of the underline.</value>
        public System.Drawing.Color UnderlineColor
        {
            get { return _UnderlineColor; }
            set { _UnderlineColor = value; }
        }

        /// <summary>
        /// Computes the positions of each underline and draws them
        /// </summary>
        /// <param name="e">graphics to draw with</param>
        protected virtual void PaintUnderlines(Graphics e)
        {
            if (_underlines == null)
                return;
            Baseline baseline;
            Size leftDist, rightDist;
            string sub;
            foreach (Underline u in _underlines)
            {
                // An out-of-range underline is skipped; the rest are still painted.
                if (u.StartChar >= Text.Length ||
                    u.EndChar > Text.Length)
                {
                    continue;
                }
                baseline = GetUnderlineBaseline(u);

                // Measures from the start of the underline's line to its first character, giving
                // the left edge relative to that line.
                sub = Text.Substring(baseline.FirstCharOffset,
                           u.StartChar - baseline.FirstCharOffset);
                leftDist = MeasureText(sub, true, Text);
                rightDist = MeasureText(Text.Substring(u.StartChar, u.EndChar - u.StartChar), true, Text);

                // Both ends share one y, one pixel above the stored line bottom.
                Point leftPos =
                    new Point(
                        (leftDist.Width) +
                        Bounds.Left + GetHorizPadding() + implicitPad,
                        Bounds.Top + baseline.Yoffset - 1);

                Point rightPos =
                    new Point(
                        Bounds.Left + rightDist.Width + leftDist.Width + GetHorizPadding() + implicitPad,
                        Bounds.Top + baseline.Yoffset - 1);

                // A new Pen is created for each underline drawn.
                TextBoxUtilityAdapter.paintUnderline(e, leftPos, rightPos, this.UnderlineStyle, new Pen(UnderlineColor));
            }
        }

        /// <summary>
        /// Gets the horizontal padding around the text
        /// </summary>
        /// <returns>the horizontal padding that is added to the left most drawn char</returns>
        protected virtual int GetHorizPadding()
        {
            // Zero here; subclasses override it to match their own left padding.
            return 0;
        }
        
        /// <summary>
        /// O(number of baselines) run time
        /// </summary>
        /// <param name="underline"></param>
        /// <returns></returns>
        private Baseline GetUnderlineBaseline(Underline underline)
        {
            // Picks the last baseline whose first character is at or before StartChar; the final
            // entry catches any offset past the last line start.
            for (int i = 0; i < _baselines.Count; i++)
            {
                if (i < _baselines.Count - 1)
                {
                    if (_baselines[i].FirstCharOffset <= underline.StartChar &&
                        _baselines[i + 1].FirstCharOffset > underline.StartChar)
                        return _baselines[i];
                }
                else
                {
                    return _baselines[i];
                }
            }
            // With no baselines, empty text maps to line 0 at y 0; non-empty text with no
            // baselines throws.
            if (Text.Length == 0)
            { //textbox is empty
                return new Baseline(0, 0);
            }
            throw new System.ApplicationException("Couldn't find baseline");
        }
        #endregion

    }

    /// <summary>
    /// Used to cache the Y offsets that separate "Lines" of text so that painting an underline
    /// only needs a lookup given an arbitrary char offset
    /// </summary>
    struct Baseline
    {
        /// <summary>
        /// First char offset from the beginning of the block of text (0 indexed)
        /// </summary>
        public int FirstCharOffset;
        /// <summary>
        /// the height or Yoffset of the bottom of a line (excluding decenders)
        /// </summary>
        public int Yoffset;

        /// <summary>
        /// Struct constructor
        /// </summary>
        /// <param name="firstChar"></param>
        /// <param name="yOffset"></param>
        public Baseline(int firstChar, int yOffset)
        {
            FirstCharOffset = firstChar;
            Yoffset = yOffset;
        }
    }

    /// <summary>
    /// Represents a range of characters to underline, as char offsets from the start of the block of text
    /// </summary>
    internal struct Underline
    {
        /// <summary>
        /// Intiializations
        /// </summary>
        /// <param name="start">Char offset of the start of the underline</param>
        /// <param name="end">Char offset of the end of the underline</param>
        public Underline(int start, int end)
        {
            StartChar = start;
            EndChar = end;

            // EndX and EndY start at zero and are not set or read in this file.
            EndX = 0;
            EndY = 0;
        }

        public int StartChar;
         public int EndChar;

        public int EndX;
        public int EndY;
    }
}
