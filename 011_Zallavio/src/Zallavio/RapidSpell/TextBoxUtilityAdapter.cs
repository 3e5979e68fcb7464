using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.CompilerServices;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Class which adapts an IAYTTextBox (RichTextBoxAdapter) to allow underlining
	/// of words within the contained text.
	/// </summary>
	public class TextBoxUtilityAdapter 
	{
		//Events / Delegates
		/// <summary>
		/// Event raised when teh text in this text box changes
		/// </summary>
        public event System.EventHandler TextChanged;

        /// <summary>
        /// Event raised whent his text box loses focus
        /// </summary>
        public event System.EventHandler Leave;

        /// <summary>
        /// Event raised when the user releases a key
        /// </summary>
        public event KeyEventHandler KeyUp;

        /// <summary>
        /// Event raised when the mouse is released over this text box
        /// </summary>
        public event MouseEventHandler MouseReleased;
		
		public delegate void RightClickEventHandler(object sender,int clickCharIndex);
		
		//=========================
		//Global Objects Variables
		//=========================
		protected IAYTTextBox textBox;
		/// <summary>
		/// Window graphics are created and disposed around each use rather than held open.
		/// </summary>
		private Graphics textBoxCanvas=null;
        protected string currentText;
        protected string oldText;

        /// <summary>
        /// Holds [start, end) of the last edit as found by IdentifyChange.
        /// </summary>
        private int[] changeIndices = new int[2];

		//Bool to store whether or not the scrollbar is currently in use, and if so to
		//repress the paint functions until finished
		private bool inScroll=false;
	
		/// <summary>
		/// -1 when the last right-click was not on an underlined word.
		/// </summary>
		private int lastRightClickChar;

		//Bool to indicate if im sroll is occuring with middle mouse button, in wich case full repaint needed when done
		private bool middleScroll=false;

		/// <summary>
		/// ArrayList to store the list of underlines in
		/// </summary>
        protected ArrayList underlines = new ArrayList();

		//=====================
		//Paint processing Variables
		//=====================
		private Graphics bmpGraphics=null;

		//Bitmaps
		private Bitmap bmp;

        #region Accessors / Mutators
		internal int LastRightClickChar
		{
			get
			{
				return lastRightClickChar;
			}
		}

        #endregion
		
        #region Constructor
        /// <summary>
        /// Constructor that creates an adapter for an IAYTTextBox.
        /// </summary>
        /// <param name="t">The textbox to be adapted, which is underlinable using this adapter.</param>
        public TextBoxUtilityAdapter(IAYTTextBox t)
        {
            init(t, true);
        }

        /// <summary>
        /// Constructor used in non windows form uses
        /// </summary>
        /// <param name="t"></param>
        /// <param name="needGraphics"></param>
        protected TextBoxUtilityAdapter(IAYTTextBox t, bool needGraphics)
        {
            init(t, needGraphics);
        }
        #endregion

        #region Public Methods
        #region Init
        /// <summary>
		/// Initialize the textboxadapter. Add event listeners for paint and textchanged.
		/// </summary>
		/// <param name="t">IAYTTextBox This is the textbox to which we will attach the listeners to</param>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        private void init(IAYTTextBox t,bool needGraphics)
		{
			textBox = t;

            if (needGraphics) 
            {
                textBoxCanvas = Graphics.FromHwnd(textBox.Handle);
								
				// The overlay bitmap is the same size as the box; OnResize rebuilds it when the
				// box changes size.
				bmp = new Bitmap(textBox.Width, textBox.Height);
                bmpGraphics = Graphics.FromImage(bmp);
                // This canvas is only needed briefly here; paint opens a new one each time.
                textBoxCanvas.Dispose();
            }
			//add this class's text changed listener to listen for text changes
			textBox.TextChanged += new System.EventHandler(OnTextChanged);

            //adds this class's Mouse event listener to the textbox so we know when 
            textBox.MouseDown += new MouseEventHandler(OnMousePressed);
            textBox.MouseUp += new MouseEventHandler(OnMouseReleased);
            textBox.ControlPaint+= new EventHandler(OnTextBoxPaint);

            textBox.VScrolled += new EventHandler(OnTextBoxScroll);
            textBox.VScrollEnd += new EventHandler(OnTextBoxScrollEnd);
            textBox.MouseWheel +=new MouseEventHandler(OnMouseWheel);
            textBox.HScrolled+= new EventHandler(OnTextBoxScroll);
            textBox.KeyDown +=new KeyEventHandler(OnKeyDown);
            textBox.KeyUp +=new KeyEventHandler(OnKeyUp);
            textBox.Leave +=new EventHandler(OnLeave);
            textBox.Disposed +=new EventHandler(OnTextBoxDisposed);
            textBox.FormatChanged +=new EventHandler(OnFormatChanged);
			textBox.ScrollCaret +=new EventHandler(OnScrollCaret);
			textBox.Resize+=new EventHandler(OnResize);

			// oldText and currentText start out equal, so the first edit is measured against the
			// text present at attach time.
			oldText=textBox.Text;
			currentText = oldText;
		}

        internal virtual void Finish()
        {
            // Each handler must be removed with the same method it was added with, or the box
            // keeps a reference to this adapter.
            textBox.TextChanged -= new EventHandler(OnTextChanged);
            textBox.MouseDown -= new MouseEventHandler(OnMousePressed);
            textBox.MouseUp -= new MouseEventHandler(OnMouseReleased);
            textBox.MouseWheel -= new MouseEventHandler(OnMouseWheel);
            textBox.ControlPaint -= new EventHandler(OnTextBoxPaint);

            textBox.VScrolled -= new EventHandler(OnTextBoxScroll);
            textBox.VScrollEnd -= new EventHandler(OnTextBoxScrollEnd);
            textBox.HScrolled -= new EventHandler(OnTextBoxScroll);
            textBox.KeyDown -= new KeyEventHandler(OnKeyDown);
            textBox.KeyUp -= new KeyEventHandler(OnKeyUp);
            textBox.Leave -= new EventHandler(OnLeave);
            textBox.Disposed -= new EventHandler(OnTextBoxDisposed);
            textBox.FormatChanged -= new EventHandler(OnFormatChanged);
            textBox.ScrollCaret -= new EventHandler(OnScrollCaret);
            textBox.Resize -= new EventHandler(OnResize);

            if (bmpGraphics != null)
                bmpGraphics.Dispose();

            if (bmp != null)
                bmp.Dispose();

            if (textBoxCanvas != null)
                textBoxCanvas.Dispose();
        }
        #endregion

        #region Underline
        /// <summary>
		/// Method to add an underline. On a refresh of the text box, this underline will be drawn between
		/// the specified positions in the specified style.
		/// </summary>
		/// <param name="start">The index (referring to a char index in the String from which the text in this box was drawn) from where the underline should start</param>
		/// <param name="end">The index (referring to a char index in the String from which the text in this box was drawn) from where the underline should end</param>
		/// <param name="u">The style of the underline</param>
		public virtual void Underline(int start, int end, UnderlineStyle u, Color c)
		{
			bool found=false;
			// An existing underline that lies wholly inside the new range grows to cover it,
			// instead of a second entry being added alongside it.
			for (int i=0;i<underlines.Count;i++)
			{
				Underline u2 = (Underline)underlines[i];
				
				if (u2.Start>=start && u2.End<=end)
				{
					u2.Start=start;
					u2.End=end;
					found=true;
				}
			}
			if (!found)
				underlines.Add(new Underline(start,end,u,c));
		}

		/// <summary>
		/// Method to find and remove an existing underline
		/// </summary>
		/// <param name="start">The start index of the underline to remove</param>
		/// <param name="end">The end index of the underline to remove</param>
		/// <param name="u">The underline style of the underline to remove</param>
		public virtual void RemoveUnderline(int start, int end, UnderlineStyle u, Color c)
		{
			for(int i=0;i<underlines.Count;i++)
			{
				Underline u2 = (Underline)underlines[i];
				// Removes every underline lying wholly inside [start, end]; style and colour do
				// not affect the match.
				if (u2.Start>=start && u2.End<=end)
				{
					underlines.RemoveAt(i);
					i--;
				}
			}
		}//method

		/// <summary>
		/// Remove all the underlines in this TextBoxUtilityAdapters collection
		/// </summary>
        public virtual void RemoveAllUnderlines()
		{
			// Since i-- and i++ cancel out, index 0 is removed each pass until the list is empty.
			for (int i=0;i<underlines.Count;i--,i++)
			{
				underlines.RemoveAt(i);	
			}//for
            Refresh();
        }//method

        #endregion

        /// <summary>
        /// Method to refresh the text box, including custom drawn lines
        /// </summary>
        public void Refresh()
        {

            FullPaint(true);
        }
		
		internal void forceTextChangedEvent()
		{
			//raises the textchanged event - allows containing spellchecker
			//to process the new text when underlines change
			if (TextChanged!=null)
				TextChanged(this,null);	
		}//method
        #endregion

        #region Events
        //=================================
		//Methods to handle listener events
		//=================================
		/// <summary>
		/// Method to process changes in text. Adjusts underline positions.
		/// </summary>
		/// <param name="sender">Object raising the event (should be the text box)</param>
		/// <param name="evntargs">EventArgs sent by raising object</param>
        protected virtual void OnTextChanged(object sender, EventArgs evntargs)
		{
			//set new wuirrentText variable

			currentText = textBox.Text;

			// This needs oldText to still hold the text from before the edit, so it must run
			// before oldText is updated.
			changeIndices = IdentifyChange();

			// Net length change, e.g. typing "ab" over one selected character gives diff 1.
			int diff = currentText.Length-oldText.Length;
			oldText=currentText;

			for (int i=0;i<underlines.Count && i>=0;i++)
			{
			//adjusts the ui position on teh underlines by teh difference of current length to last length
				Underline u = (Underline)underlines[i];

				//first, shift adjust points after the change
				if (changeIndices[0]<=u.Start)
					if (u.Start+diff>=changeIndices[0])
						u.Start+=diff;
					else
						u.Start=changeIndices[0];
				if (changeIndices[0]<u.End)
					if (u.End+diff>=changeIndices[0])
						u.End+=diff;
					else
						u.End=changeIndices[0];

				//now check to see if we have to delete the underline (i.e. user has mangled a number
				//of words (which may involve a net positive character count change) that just happen
				//to fall into a range containing an underline.
		
				//FIRST: get range of change...
				int startChange=changeIndices[0];
				int endChange=changeIndices[1];
				//... then get extent of the underline
				int startUnderline=u.Start;
				int endUnderline=u.End;
				//then look for overlap

				if ((startChange >=startUnderline && startChange< endUnderline)||
					(endChange > startUnderline && endChange <=endUnderline ) ||
					(startChange <= startUnderline && endChange >=endUnderline)
					||	startUnderline==endUnderline  )
				{
					RemoveUnderline(u.Start,u.End,u.Style,u.Color);
					
					// The list has shifted down by one, so the same index is examined again.
					i--;//borrow your neighbour
					
				}


			}
            if (TextChanged != null) TextChanged(this, evntargs);
		}

        private void CallTextChanged()
        {
            if (TextChanged != null) TextChanged(this, null);	

        }

        /// <summary>
		/// Method to refresh the underlines (called to decide what should be painted every paint call)
		/// </summary> 
		public virtual void FullPaint(bool refreshTextBox)
		{
			// Locks on the text box so a full paint cannot interleave with another paint of the
			// same box.
			Monitor.Enter(textBox);
            try
            {
                // The underlines are drawn into the bitmap first; after the box repaints, that
                // bitmap is copied over it.
                prePaint();

                if (refreshTextBox)
                    textBox.Refresh();

                QuickPaint();
            }
            finally
            {
                Monitor.Exit(textBox);
            }
		}//method

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        private void QuickPaint()
        {
			paint();
        }

        #region Obsolete Event Stuff
        /// <summary>
		/// Not needed in .NET
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnTextBoxInvalidated(object sender, InvalidateEventArgs e)
		{
			FullPaint(true);
		}//event method

		/// <summary>
		/// Terminates an adapter when a texbox backing the adapter is disposed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnTextBoxDisposed(object sender, EventArgs e)
		{
            Finish();

            
		}//method
        #endregion

        #region Identify Change
        /// <summary>
		/// Uses current and last text to identify index bands of change. e.g. if "yer" digit, currenttext length=2, lasttext
		/// length =1 so range is 0 to 2
		/// </summary>
		/// <returns></returns>
        protected int[] IdentifyChange()
		{
			int start_change = -1;
            // Only the common length of the two texts can be compared character by character.
            int checkLength = currentText.Length > oldText.Length ? oldText.Length : currentText.Length;
			int i=0;

            // Scans forward for the first differing character.
            while (i < checkLength && (start_change < 0))
            {
                i++;
                if ((currentText[i - 1] != oldText[i - 1]))
                {
                    start_change = i - 1;
                }
            }
			// When no character differs, the edit is at the end of the shorter text, e.g. "abc"
			// becoming "abcd" gives start 3.
			if (start_change == -1)
				start_change = currentText.Length > oldText.Length ? oldText.Length : currentText.Length;

			int end_change = -1;
			// Scans backward from both ends; end_change is an exclusive index into currentText.
			for (int j=1;j<=checkLength && end_change<0;++j) 
			{
				if (currentText[currentText.Length-j] != oldText[oldText.Length-j])
					end_change = currentText.Length-j+1;
			}
			// When the forward and backward scans overlap, e.g. on repeated letters, end is
			// clamped so the range never runs backward.
			if (end_change<start_change)
				end_change = start_change;

			
			// When either text is empty, the whole current text counts as changed.
			if (checkLength==0)
			{
				start_change=0;
				end_change=currentText.Length;
			}
			int[] toReturn = new int[2];
			toReturn[0]=start_change;
			toReturn[1]=end_change;

			return toReturn;
		}

		/// <summary>
		/// Binary search for underlines, sometimes slow with large amounts of text and many underlines
		/// </summary>
		/// <returns></returns>
		private int getFirstVisibleUnderline()
		{
            // Finds an underline near the start of the text
            if (textBox.Text.Length > 100)
            {
                int hi = binarySearch(underlines,textBox.GetFirstVisibleCharIndex());
                // A miss returns -(insertion point + 1); negating it and stepping back one lands
                // on the underline just before the visible text.
                if (hi < 0)
                    hi = -hi;
                if (hi > 0)
                    hi--;
                return hi;
            }
            else
            return 0;
                
        }//method

		/// <summary>
		/// Binary search for underlines
		/// </summary>
		/// <param name="a"></param>
		/// <param name="key"></param>
		/// <returns></returns>
        private int binarySearch(ArrayList a, int key)
        {
            int lo = 0;
            int hi = a.Count - 1;

            while (lo <= hi)
            {
                // Key is in a[lo..hi] or not present.
                int mid = (lo + hi) / 2;
                int midVal = ((Underline)a[mid]).Start;
                if (midVal < key)
                    lo = mid + 1;
                else if (midVal > key)
                    hi = mid - 1;
                else
                    return mid;
            }
            // Encoded the same way as Array.BinarySearch, so a miss is always negative, even at
            // insertion point 0.
            return -(lo + 1);
        }

        #endregion

        #region Paint
        /// <summary>
		/// Handles the pre-paint, i.e. setting up a bitmap and painting the underlines on the bitmap
		/// Using line drawing methods of the underline adapter. Stores a hashtable of the last known
		/// positions to avoid calling the GetPosFromCharIndex operation which causes scrolling.
		/// </summary>
		protected virtual void prePaint()
        {
            // Baseline offsets are cached per Y coordinate to avoid repeating the lookups that can
            // scroll the box.
            Hashtable distFromBaseline = new Hashtable();

            Monitor.Enter(bmpGraphics);
            try
            {
                // Clearing to transparent leaves only underlines, so copying the bitmap does not
                // hide the text.
                bmpGraphics.Clear(Color.Transparent);


                int first=getFirstVisibleUnderline();

                // Draw the visible lines
                for (int i = first; i < underlines.Count; i++)
                {
                    Underline u = (Underline)underlines[i];
                    int start = u.Start;
                    int end = u.End;
                    Pen toPaint = new Pen(u.Color, 1);
                    Point s = textBox.GetPosFromCharIndex(start);
                    // Underlines starting a little above the top edge still have their lower part
                    // inside the box, so they are drawn.
                    if (s.Y >= -12 && s.Y <= textBox.Height)
                    {
                        Point e = textBox.GetPosFromCharIndex(end);

                        if (distFromBaseline[e.Y] == null)
                            distFromBaseline[e.Y] = textBox.GetBaselineOffsetAtCharIndex(start);

                        if (distFromBaseline[s.Y] == null)
                            distFromBaseline[s.Y] = textBox.GetBaselineOffsetAtCharIndex(start);

                        // An underline that spans a line break is drawn in two pieces: from its
                        // start to the end of the first line, then on the final line.
                        if (s.Y != e.Y)
                        {
                            //we have to do the misspelling underline over multiple lines...
                            //these variables represent the current position x/y and the last pos x/y
                            Point curPos = e;
                            Point lastPos = e;

                            //so keep going through char index until the spelling point changes
                            for (int j = start; j <= end; j++)
                            {
                                curPos = textBox.GetPosFromCharIndex(j);
                                if (curPos.Y != s.Y)
                                {
                                    //the last char on the first row ends the first part of the underline
                                    if (j > start)
                                        lastPos = textBox.GetPosFromCharIndex(j - 1);
                                    else
                                        lastPos = textBox.GetPosFromCharIndex(j);

                                    //enough to finish this row, start the next one
                                    j = end + 1;
                                }
                            }
                            // Moves from the top of the line down to one pixel above the baseline.
                            s.Y += (int)distFromBaseline[s.Y] - 1;
                            lastPos.Y += (int)distFromBaseline[lastPos.Y] - 1;

                            paintUnderline(bmpGraphics, s, lastPos, u.Style, toPaint);
                            s = curPos;
                        }

                        if (distFromBaseline[s.Y] == null)
                            distFromBaseline[s.Y] = textBox.GetBaselineOffsetAtCharIndex(end);
                        s.Y += (int)distFromBaseline[s.Y] - 1;

                        if (distFromBaseline[e.Y] == null)
                            distFromBaseline[e.Y] = textBox.GetBaselineOffsetAtCharIndex(end);
                        e.Y += (int)distFromBaseline[e.Y] - 1;

                        paintUnderline(bmpGraphics, s, e, u.Style, toPaint);
                    }//if in view
                }//for draw underline
            }
            finally
            {
                Monitor.Exit(bmpGraphics);
            }
        }//prepaint

		/// <summary>
		/// Method to draw a given underline on the graphics object bound to the bitmap, in accordance with 
		/// underline style to use
		/// </summary>
		/// <param name="g">Graphics object to which to draw the underline (bound to a graphics object)</param>
		/// <param name="start">The start point of teh underline to draw</param>
		/// <param name="end">The endpoint of the underline to draw</param>
		/// <param name="style">The style to draw</param>
		/// <param name="pen">the pen to draw it with</param>
		private void paintUnderline(Graphics g, Point start,Point end, UnderlineStyle style, Pen pen)
		{
			//Draw DoubleLine end-to-end with some offset in y-axis
			switch (style)
			{
				case (UnderlineStyle.Single):
					g.DrawLine(pen,start,end);
					break;

				case (UnderlineStyle.Wavy):
					// Runs of 4 pixels or less are too short for a wave and are drawn straight.
					if ((end.X-start.X)<=4)
						g.DrawLine(pen,start,end);
					else
					{
						// Rising and falling 2-pixel strokes alternate every 4 pixels, giving a
						// zigzag 2 pixels high.
						for (int counter = start.X; counter <= end.X-2; counter += 4)
							g.DrawLine(pen, counter, start.Y, counter + 2, start.Y + 2);
						for (int counter = start.X + 2; counter <= end.X- 2; counter += 4)
							g.DrawLine(pen, counter, start.Y + 2, counter + 2, start.Y);
					}
					break;

				case (UnderlineStyle.Wavy2):
					if ((end.X-start.X)<=4)
						g.DrawLine(pen,start,end);
					else
					{
						for (int counter = start.X; counter <= end.X-3; counter += 6) 
							g.DrawLine(pen, counter, start.Y, counter + 2, start.Y + 2);
						for (int counter = start.X + 3; counter <= end.X- 3; counter += 6) 
							g.DrawLine(pen, counter, start.Y + 2, counter + 3, start.Y);
					}
					break;

				case (UnderlineStyle.Wavy3):
					if ((end.X-start.X)<=4)
						g.DrawLine(pen,start,end);
					else
					{
						for (int counter = start.X; counter <= end.X-3; counter += 6) 
							g.DrawLine(pen, counter, start.Y, counter + 3, start.Y + 2);
						for (int counter = start.X + 3; counter <= end.X- 3; counter += 6) 
							g.DrawLine(pen, counter, start.Y + 2, counter + 3, start.Y);
					}
					break;
				case (UnderlineStyle.ThinWavy):
					if ((end.X-start.X)<=4)
						g.DrawLine(pen,start,end);
					else
					{
						for (int counter = start.X; counter <= end.X-2; counter += 4)
							g.DrawLine(pen, counter, start.Y-1, counter + 2, start.Y);
						for (int counter = start.X + 2; counter <= end.X- 2; counter += 4)
							g.DrawLine(pen, counter, start.Y , counter + 2, start.Y - 1);
					}
					break;

				case (UnderlineStyle.Bar):
					g.DrawLine(pen,start,end);
					g.DrawLine(pen, start.X - 1, start.Y + 1, start.X - 1, start.Y -4);
					g.DrawLine(pen, end.X + 1, end.Y + 1, end.X + 1, end.Y -4);
					break;

				case (UnderlineStyle.ThinBar):
					//assuming vertical width is 2 pixels
					g.DrawLine(pen, start.X, start.Y - 1, end.X, end.Y - 1);
					g.DrawLine(pen, start.X , start.Y, start.X, start.Y - 2);
					g.DrawLine(pen, end.X , end.Y, end.X, end.Y - 2);
					break;

				case (UnderlineStyle.Double):
                    g.DrawLine(pen,start,end);
                    // The second line is drawn 2 pixels below the first.
                    end.Y+=2;
					start.Y=end.Y;
					g.DrawLine(pen,start,end);
					break;

				default:
					g.DrawLine(pen,start,end);
					break;
			}
		}//method

		/// <summary>
		/// Method to paint the graphics to the screen
		/// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        protected virtual void paint()
        {
			try
			{
				// A new window Graphics is taken for each paint so it matches the current handle
				// and state.
				textBoxCanvas = Graphics.FromHwnd(textBox.Handle);

				textBoxCanvas.DrawImageUnscaled(bmp, 0, 0);

			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				MessageBox.Show("Exception: "+ex.Message);
			}
			finally
			{
				// If FromHwnd throws, textBoxCanvas still holds the previous Graphics, which has
				// already been disposed.
				textBoxCanvas.Dispose();
			}
        }//method
		#endregion

        #region Listeners
        //------------------------------Listeners-----------------------------

		/// <summary>
		/// Responds to paint events in teh control, and paints underlines
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void OnTextBoxPaint(object sender, EventArgs e)
        {
			// Painting is paused during keyboard or scrollbar scrolling; middle-button scrolling
			// keeps repainting in full.
			if (inScroll && !middleScroll)
				return;

			if (middleScroll)
				FullPaint(false);
			else
				QuickPaint();

        }//method


		/// <summary>
		/// A hook for being notified when the user presses a key. Raises similarly-named event of containing
		/// IAYTTextBox.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        protected virtual void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Navigation keys may scroll, so painting is held back until KeyUp.
            if (e.KeyCode == Keys.Up
                || e.KeyCode == Keys.Down
                || e.KeyCode == Keys.Left
                || e.KeyCode == Keys.Right
                || e.KeyCode == Keys.PageDown
                || e.KeyCode == Keys.PageUp
                || e.KeyCode == Keys.Enter)
                inScroll = true;
            else
                inScroll = false;

        }//method

		/// <summary>
		/// Method to respond to a key up event for keyboard scrolling (non-text) and raise corresponding keyUp
		/// event of the bound IAYTTextBox.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        protected virtual void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (KeyUp != null)
                KeyUp(this, e);

            inScroll = false;
			// Once the key is up, everything is repainted to fit the new scroll position.
			FullPaint(true);
		}//method

		/// <summary>
		/// Method to respond to leave event of text box by raising corresponding even of bound IAYTTextBox.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        protected virtual void OnLeave(object sender, EventArgs e)
        {
            if (Leave != null)
                Leave(this, e);

        }//method

		/// <summary>
		/// Handles instance where format of bound text box changes (i.e. changing font) by repainting the
		/// underlines.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnFormatChanged(object sender, EventArgs e)
		{
			FullPaint(true);
		}//method


		/// <summary>
		/// Listener for mouse down event - records the char index of a right-click on an underline, otherwise
		/// marks the text box as scrolling (toggling middle button scrolling)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnMousePressed(object sender, MouseEventArgs e)
		{
			if(e.Button==MouseButtons.Right && sender==textBox)
			{
				int start,end;
				// An underline counts as hit when the click falls anywhere from its start to its
				// end, both inclusive.
				int clickChar=textBox.GetCharIndexFromPos(new Point(e.X,e.Y));
				bool underlined = false;
				for(int i = 0; i < underlines.Count; i++)
				{
					Underline u = (Underline)underlines[i];
					start = u.Start;
					end = u.End;
					if(start<=clickChar && end>=clickChar)
						underlined=true;
				}//for
				
				if (underlined)
					lastRightClickChar=clickChar;
				else
					lastRightClickChar=-1;

			}//if
			else if(sender==textBox)
			{
				if (e.Button==MouseButtons.Middle)
					middleScroll=!middleScroll;

                inScroll = true;
            }//else if
		}//method

		/// <summary>
		/// Responds to mouse up event, and calls FullPaint if necessary
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        protected virtual void OnMouseReleased(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && sender == textBox)
            {
                inScroll = false;
                FullPaint(true);

                if (MouseReleased != null)
                    MouseReleased(this, e);
            }
        }//method

		/// <summary>
		/// Responds to scroll event of bound texbox, full paint
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void OnTextBoxScroll(object sender, EventArgs e)
        {
            inScroll = true;
            FullPaint(true);
        }


		/// <summary>
		/// Responds to scroll end of bound texbox, full paint
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnTextBoxScrollEnd(object sender, EventArgs e)
		{
			inScroll = false;
            FullPaint(true);
		}


		private void OnMouseWheel(object sender, MouseEventArgs e)
        {

			// The first repaint happens straight away; DelayScroll repaints again after the wheel
			// scroll has settled.
			OnTextBoxScroll(this,null);//big text scroll first, then small at end
            Thread t = new Thread(new ThreadStart(DelayScroll));
            t.Start();			
        }

        private void DelayScroll()
        {
            // The pause runs on a worker thread; Invoke brings the repaint back onto the UI
            // thread.
            Thread.Sleep(200);
            try
            {
                ((Control)textBox).Invoke(new DelayedScrollDelegate(DelayedTextBoxScroll));
            }
            catch (InvalidOperationException)
            {
            }

        }

        
        private delegate void DelayedScrollDelegate();

        private void DelayedTextBoxScroll()
        {
            OnTextBoxScrollEnd(this, null);
        }


		/// <summary>
		/// Responds to Scroll caret event of bound texbox
		/// </summary>
		/// <param name="sender"> </param>
		/// <param name="e"> </param>
		private void OnScrollCaret(object sender, EventArgs e)
		{
		}//method

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		private void OnResize(object sender, EventArgs e)
		{
			try
			{
				textBoxCanvas = Graphics.FromHwnd(textBox.Handle);

				// A minimised or collapsed box has zero size, and a Bitmap cannot be made at that
				// size.
				if(textBox.Width > 0 &&	textBox.Height > 0)
				{
					if (bmpGraphics != null)
						bmpGraphics.Dispose();
					if (bmp != null)
						bmp.Dispose();
					bmp = new Bitmap(textBox.Width, textBox.Height);
					bmpGraphics = Graphics.FromImage(bmp);
				}//if
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
			finally
			{
				textBoxCanvas.Dispose();
			}//finally
			FullPaint(false);
		}//method
        #endregion
        #endregion
	}//class
}//namespace
