using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell.Drawing
{
   /// <summary>
   /// Draws a text box's text and then wavy underlines under marked ranges, working out each line's
   /// baseline by measuring growing prefixes of the text.
   /// </summary>
   class TextBoxPainter
    {
       protected Graphics _graphics;
       private Rectangle _bounds;
       private Font _font;
       private string _text="";
       private List<Baseline> _baselines=new List<Baseline>();
       private List<Underline> _underlines;
       private int overhang=0;

       private int implicitPad;
       private TextFormatFlags _flags;
       Pen underlinePen=new Pen(Color.Red,1);
       private UnderlineStyle _underlineStyle=UnderlineStyle.Curly;
       private Color _UnderlineColor = Color.Red;
       
       //Constructor

        public TextBoxPainter()
        {
        }
       
       //Props

        public Rectangle Bounds
       {
           get{ return _bounds;}
           set{ _bounds=value;}
       }

       public Font Font
       {
           get{ return _font;}
           // Baselines are rebuilt only when a different Font object is set, so a change inside
           // the same font object is not picked up.
           set{ if (!object.ReferenceEquals(_font, value))
		     {
		        _font=value; 
				ComputeBaselines();
		     }
           }
       }

       public List<Underline> Underlines
       {
           get{ return _underlines;}
           set{ _underlines=value;}
       }

       public string Text
       {
           get{ return _text;}
           set{
               _text=value;
			   // Setting Text always rebuilds the baselines, even when the value is the same.
			   ComputeBaselines();
           }
       }

		private void ComputeBaselines() 
		{
			Rectangle layoutBox=Rectangle.Empty;
			Size spaceSize=this.MeasureText(" ", true, Text);
			
			// the minimum extra width Windows will add is 2 pixels if there is only a
			// single found at the beginning of the string, and is 1 pixel if there are
			// more than 1.
			implicitPad = (this.MeasureText(" ", false, Text).Width - spaceSize.Width )/2;

			// The extra height TextRenderer reports for one glyph over Font.Height, taken off each
			// baseline so the underline sits under the text.
			overhang = TextRenderer.MeasureText("|", this.Font).Height - Font.Height;
		
			_baselines.Clear();

			int currentBaseline=0;
			int baselineTop=-1;
			int startOfCurLine=0;
			int i = 1;
			int nextStart;

			// Walks word by word: each step measures up to the next space and starts again just
			// after it, so i moves a whole word at a time.
			while (i <= Text.Length) 
			{
				Size size = this.MeasureText(Text.Substring(0, i), false, Text);
				int newBaseline;

				// see if this is the end of a "word".  Note that its possible for the baseline
				// to decrease if we hit a space and start a new line.  In that case, just use
				// the existing line height.
				baselineTop = EndOfWordBaseline(startOfCurLine, i, out nextStart, Text);
				// A taller measure up to the end of the word than up to i means the word wrapped
				// onto a new line, so that line starts at i.
				if (baselineTop > size.Height) 
				{
				    startOfCurLine = i;
				    newBaseline = baselineTop;
				} 
				else 
				{
				    newBaseline = size.Height;
				}

				if (currentBaseline != newBaseline) 
				{
					// A line start of 1 means the first word, so the first baseline is moved back
					// to cover character 0.
					if (startOfCurLine == 1) startOfCurLine = 0;
					currentBaseline = newBaseline;
					// A new baseline is recorded only when the height changes, so _baselines holds
					// line starts in rising order.
					_baselines.Add(new Baseline(startOfCurLine, (currentBaseline)-overhang));
				}
				i = nextStart + 1;
			}
		}

        private int EndOfWordBaseline(int startOfCurLine, int i,out int endOfWordPos, string entireBlock) 
        {
            // Searches Text, not the entireBlock argument; the two are always the same string in
            // the calls shown.
            int endOfWord = Text.IndexOf(' ', i);
            if(endOfWord < 0) endOfWord = Text.Length;
            endOfWordPos = endOfWord;
            return this.MeasureText(Text.Substring(0, endOfWord), false, entireBlock).Height;
        }

		public TextFormatFlags Flags
		{
			get{ return _flags;}
			set{ _flags = value;}
		}
		
		internal virtual Size MeasureText(string text, bool noPadding, string entireBlock)
		{
			// MeasureText incorrectly "grows" the measure region once in a while to
			// compensate for padding, overhang, and clipping.  Instead, we just keep
			// the measure region a constant size (large).
			Size size = TextRenderer.MeasureText(text, Font, Bounds.Size, Flags);

			Size entireBlockSize = TextRenderer.MeasureText(entireBlock, Font, Bounds.Size, Flags);

			if ((Flags & TextFormatFlags.SingleLine) == 0) 
		    {
				// We don't want to return overhang here because some consumers of this value
				// assume the height returned is the height needed to draw the text.
				// The basic height computation is (bounds.height - width of single line) / 2 + lineheight
				size.Height = (Bounds.Size.Height - entireBlockSize.Height)/2 + size.Height;
		    }

			return size;
		}

		
		public void Paint(Graphics e)
		{
			// Underlines are drawn first, so the text drawn after them sits on top.
			PaintUnderlines(e);
			PaintText(e);
		}

		internal virtual void PaintText(Graphics e)
		{
			Rectangle layoutBox = Rectangle.Empty;
			Rectangle borders = new Rectangle(0, 0, 0, 0);
		
			Rectangle textBounds = new Rectangle(0,0,0,0);

			// Compute the textBounds
			Rectangle bounds = Bounds;
			bounds.Offset(borders.X, borders.Y);// Adjust for borders
			bounds.Width -= borders.Right;
			bounds.Height -= borders.Bottom;

			textBounds = bounds;
		
			string str = Text;
			if (str != null) 
			{
				// Compute the focus rect bounds.
				int focusRectSpace  = 1;
				bounds.Offset(0, focusRectSpace);
				// Takes one pixel off the top and one off the bottom for the focus rectangle; if
				// nothing is left, no text is drawn.
				bounds.Height -= focusRectSpace + 1;
				if (bounds.Width > 0 && bounds.Height > 0) 
				{
					TextFormatFlags flags = DataGridViewTextBoxPainter.ComputeTextFormatFlagsForCellStyleAlignment(false, System.Windows.Forms.DataGridViewContentAlignment.TopLeft, DataGridViewTriState.True);
					if ((flags & TextFormatFlags.SingleLine) != 0) 
					{
						flags |= TextFormatFlags.EndEllipsis;
					}

					// Always black on white with top-left cell flags; the Flags property is used
					// only for measuring.
					TextRenderer.DrawText(e, str, Font, bounds, Color.Black, Color.White, flags);

		    }
		}
		}
		
		public UnderlineStyle UnderlineStyle
		{
			get{ return _underlineStyle;}
			set{ _underlineStyle=value;}
		}

		public Color UnderlineColor
		{
			get{ return _UnderlineColor;}
			set{ _UnderlineColor=value;}
		}

		protected virtual void PaintUnderlines(Graphics e)
		{
			// A null list means nothing to draw; an empty list draws nothing too.
			if (_underlines==null)return;//nothing to do

			foreach (Underline u in _underlines)
			{
				Baseline baseline = GetUnderlineBaseline(u);

				// Stops at the first underline that starts at or past the end of the text or runs
				// past it; the ones after it are not drawn.
				if (!((u.StartChar < Text.Length) && (!(u.EndChar > Text.Length)))) return;

				// Measure the text that comes before the underline to get its offsets.
				string str = Text.Substring(baseline.FirstCharOffset, u.StartChar - baseline.FirstCharOffset);
            
				Size baseSize = MeasureText(str, true, Text); // last param = entireblock

				// Draw the actual squiggle. Note that this can only be drawn on one
				// baseline, so the underlines are clipped to the baseline's 
				// first/last char.
				Size markSize = MeasureText(Text.Substring(u.StartChar, u.EndChar - u.StartChar), true, Text);
				Point start = new Point(baseSize.Width + Bounds.Left+GetHorizPadding()+implicitPad, Bounds.Top + baseline.Yoffset-1);
				Point end = new Point(Bounds.Left+markSize.Width + baseSize.Width+GetHorizPadding()+implicitPad, Bounds.Top + baseline.Yoffset-1);

				TextBoxUtilityAdapter.paintUnderline(e, start, end, UnderlineStyle, new System.Drawing.Pen(UnderlineColor));
			}
		}

		protected virtual int GetHorizPadding()
		{
		    return 0;
		}

		private Baseline GetUnderlineBaseline(Underline underline)
		{
			// Picks the last baseline whose start is at or before the underline's start; the last
			// line catches every start past it.
			for (int i=0; i<this._baselines.Count; i++)
			{
				if (i < _baselines.Count-1)
					if (_baselines[i].FirstCharOffset <= underline.StartChar && 
						_baselines[i+1].FirstCharOffset > underline.StartChar)
						return _baselines[i];
					else;
				else return _baselines[i];
			}
			// Empty text has no baselines, so a zero baseline is returned; with text and no
			// baselines it throws.
			if (Text.Length==0) return new Baseline(0,0);
			else throw new ApplicationException("Couldn't find baseline");
		}


 }
}
