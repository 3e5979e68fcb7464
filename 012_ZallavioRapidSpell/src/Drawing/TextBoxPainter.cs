/*
 * Works out where spelling underlines go in a text box and draws them. Setting Text or Font reruns
 * ComputeBaselines, which measures growing prefixes of the text word by word with TextRenderer and
 * records a Baseline wherever the measured height grows, marking the first character of each
 * wrapped line. PaintUnderlines maps each Underline's character range to its line's baseline,
 * measures the text before and inside the range to get X positions, and hands the segment to
 * TextBoxUtilityAdapter.paintUnderline. Bounds and Flags change measurement but trigger no
 * recompute, so they should be set before Text or Font.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Zallavio.RapidSpell.Drawing
{
    /// <summary>
    /// One laid-out line: FirstCharOffset is the index of its first character, and Yoffset is the
    /// measured text height through that line minus the overhang, used as the underline Y relative
    /// to Bounds.Top.
    /// </summary>
    internal struct Baseline
    {
        public int FirstCharOffset;
        public int Yoffset;
        public Baseline(int firstChar, int yOffset)
        {
            this.FirstCharOffset = firstChar;
            this.Yoffset = yOffset;
        }
    }

    /// <summary>
    /// A character range to underline, StartChar inclusive and EndChar exclusive, since
    /// PaintUnderlines takes Substring(StartChar, EndChar - StartChar).
    /// </summary>
    internal struct Underline
    {
        public int StartChar;
        public int EndChar;
        public int EndX;
        public int EndY;
        public Underline(int start, int end)
        {
            this.StartChar = start;
            this.EndChar = end;
            EndX = 0;
            EndY = 0;
        }
    }

    /// <summary>This is used to calculate wavy underline positions, because it needs this information to draw.
    /// </summary>
    internal class TextBoxPainter
    {
        protected Graphics _graphics;
        private Rectangle _bounds; 
        private Font _font;
        private string _text = "";
        private List<Baseline> _baselines = new List<Baseline>();
        private List<Underline> _underlines;
        /// <summary>
        /// Height of a TextRenderer measurement of "|" minus the font's own height; subtracted from
        /// every baseline.
        /// </summary>
        private int overhang = 0;
        private int implicitPad;
        private TextFormatFlags _flags;
        private Pen underlinePen = new Pen(Color.Red, 1);
        private UnderlineStyle _underlineStyle = UnderlineStyle.Wavy;
        private Color _UnderlineColor = Color.Red;

        public TextBoxPainter()
        { }

        public Rectangle Bounds
        {
            get
            {
                return this._bounds;
            }
            set
            {
                this._bounds = value;
            }
        }

        public Font Font
        {
            get
            {
                return this._font;
            }
            set
            {
                // Baselines depend on the font, so they are recomputed only when the value
                // actually changes.
                if (!(this._font == value))
                {
                    this._font = value;
                    this.ComputeBaselines();
                }
            }
        }

        public List<Underline> Underlines
        {
            get
            {
                return this._underlines;
            }
            set
            {
                this._underlines = value;
            }
        }

        public string Text
        {
            get
            {
                return this._text;
            }
            set
            {
                this._text = value;
                // Recomputes on every assignment, even when the same string is set again.
                this.ComputeBaselines();
            }
        }

        /// <summary>
        /// Baselines come out ordered by FirstCharOffset, and the first always starts at 0;
        /// GetUnderlineBaseline relies on that order.
        /// </summary>
        private void ComputeBaselines()
        {
            Size textExtent = this.MeasureText(" ", true);
            // Half the width difference between a padded and an unpadded space; the base
            // MeasureText ignores noPadding, so only an override makes this nonzero.
            this.implicitPad = (this.MeasureText(" ", false).Width - textExtent.Width) / 2;
            this.overhang = TextRenderer.MeasureText("|", this.Font).Height - this.Font.Height;
            this._baselines.Clear();
            int prevHt = 0;
            int largeFontHt = -1;
            int curLineFirstCharPos = 0;
            // Walks word by word from index 1. Example with "ab cd" where "cd" wraps: i=1 measures
            // "a" and "ab" both at height h, adds Baseline(0, h - overhang) and jumps to 3; then
            // "ab " is h but "ab cd" is 2h, so Baseline(3, 2h - overhang) is added.
            for (int i = 1; i < this.Text.Length; )
            {
                Size partialExtent = this.MeasureText(this.Text.Substring(0, i), false);
                int thisEnd;
                largeFontHt = this.EndOfWordBaseline(curLineFirstCharPos, i, out thisEnd);
                int curHt;
                // The height grows once the whole word is included, so the word wrapped and its
                // line starts at i.
                if (largeFontHt > partialExtent.Height)
                {
                    curLineFirstCharPos = i;
                    curHt = largeFontHt;
                }
                else
                {
                    curHt = partialExtent.Height;
                }
                if (prevHt != curHt)
                {
                    // A wrap detected at the very first word still belongs to the line starting at
                    // index 0.
                    if (curLineFirstCharPos == 1)
                        curLineFirstCharPos = 0;
                    prevHt = curHt;
                    this._baselines.Add(new Baseline(curLineFirstCharPos, prevHt - this.overhang));
                }
                // Skips past the space; thisEnd is Text.Length when no space remains, which ends
                // the loop.
                i = thisEnd + 1;
            }
            // Text the loop never visits, such as a single character, gets one baseline for the
            // whole text.
            if (this._baselines.Count == 0 && this.Text.Length > 0)
                this._baselines.Add(new Baseline(0, this.MeasureText(this.Text, false).Height - this.overhang));
        }

        private int EndOfWordBaseline(int startOfCurLine, int i, out int endOfWordPos)
        {
            // The word ends at the next space at or after i, or at the end of the text; the
            // returned height covers everything up to there.
            int pos = this.Text.IndexOf(' ', i);
            if (pos < 0)
                pos = this.Text.Length;
            endOfWordPos = pos;
            return this.MeasureText(this.Text.Substring(0, pos), false).Height;
        }

        public TextFormatFlags Flags
        {
            get
            {
                return this._flags;
            }
            set
            {
                this._flags = value;
            }
        }

     
        /// <summary>
        /// Measures within Bounds.Size using Flags, so wrapping follows the box width; noPadding
        /// only matters to overrides.
        /// </summary>
        internal virtual Size MeasureText(string text, bool noPadding)
        {
            return TextRenderer.MeasureText(text, this.Font, this.Bounds.Size, this.Flags);
        }

        public void Paint(Graphics e)
        {
            // Underlines go first so that text painted by an override of PaintText lies over them.
            this.PaintUnderlines(e);
            this.PaintText(e);
        }

        internal virtual void PaintText(Graphics e)
        {
        }

        public UnderlineStyle UnderlineStyle
        {
            get
            {
                return this._underlineStyle;
            }
            set
            {
                this._underlineStyle = value;
            }
        }

        public Color UnderlineColor
        {
            get
            {
                return this._UnderlineColor;
            }
            set
            {
                this._UnderlineColor = value;
            }
        }

        protected virtual void PaintUnderlines(Graphics e)
        {
            if (this._underlines == null)
                return;
            foreach (Underline underline in this._underlines)
            {
                // An out-of-range underline stops painting for it and for every later entry in the
                // list.
                if (underline.StartChar >= this.Text.Length || underline.EndChar > this.Text.Length)
                    return;
                Baseline underlineBaseline = this.GetUnderlineBaseline(underline);
                // Example: line starting at 3, underline 5..8; the width of Text[3..5) sets the
                // start X past Bounds.Left and padding, and the width of Text[5..8) is added for
                // the end X, both one pixel above the baseline, so the range is drawn as one
                // segment on that line.
                string s = this.Text.Substring(underlineBaseline.FirstCharOffset, underline.StartChar - underlineBaseline.FirstCharOffset);
                Size size1 = this.MeasureText(s, true);
                Size size2 = this.MeasureText(this.Text.Substring(underline.StartChar, underline.EndChar - underline.StartChar), true);
                Point start = new Point(size1.Width + this.Bounds.Left + this.GetHorizPadding() + this.implicitPad, this.Bounds.Top + underlineBaseline.Yoffset - 1);
                Point end = new Point(this.Bounds.Left + size2.Width + size1.Width + this.GetHorizPadding() + this.implicitPad, this.Bounds.Top + underlineBaseline.Yoffset - 1);

                // A new Pen in UnderlineColor is made for each underline; UnderlineStyle selects
                // how the segment is drawn.
                TextBoxUtilityAdapter.paintUnderline(e, start, end, this.UnderlineStyle, new Pen(this.UnderlineColor));
            }
        }
        protected virtual int GetHorizPadding()
        {
            return 0;
        }

        private Baseline GetUnderlineBaseline(Underline underline)
        {
            // Returns the baseline whose range holds StartChar: the first whose next baseline
            // starts after it, else the last one, which also covers a single-baseline list.
            for (int index = 0; index < this._baselines.Count; ++index)
            {
                if (index < this._baselines.Count - 1)
                {
                    if (this._baselines[index].FirstCharOffset <= underline.StartChar && this._baselines[index + 1].FirstCharOffset > underline.StartChar)
                    {
                        return this._baselines[index];
                    }
                }
                else
                {
                    return this._baselines[index];
                }
            }
            // Text that is not empty yet has no baselines ends in an exception.
            if (Text.Length == 0) // there are no baselines, since no text
                return new Baseline(0, 0);
            else
                throw new ApplicationException("Couldn't find baseline");
        }

        

        
    }
}
