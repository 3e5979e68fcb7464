namespace Zallavio.RapidSpell
{
    #region TextBoxUtilityAdapter
    using System;
    using System.Runtime.CompilerServices;
    using System.Collections;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
        
	#region TextBoxUtilityAdapter class
	/// <summary>
	/// Utility Adapter that can be used to create editor functionality on any text control.
	/// </summary>
	public class TextBoxUtilityAdapter{
		//the text box this utility is attached to
		protected IAYTTextBox textBox;
		/// <summary>
		/// The back buffer bitmap the underlines are painted into.
		/// </summary>
		internal System.Drawing.Bitmap bmp;
		private Graphics bmpGraphics=null;    
		public int RepaintTimer{
			get{
				return repaintTimer;
			}
			set{
				repaintTimer=value;
			}
		}
		private bool isFinished;
		private int timeSinceRepaintCall;
		private Graphics textBoxCanvas=null;
		private int repaintTimer=0;
		private Thread repaintTimerThread=null;    
		/// <summary>
		/// Occurs when the text in the textbox changes.
		/// </summary>
		public event EventHandler TextChanged;
		/// <summary>
		/// Occurs when focus leaves the text box.
		/// </summary>
		public event EventHandler Leave;
		/// <summary>
		/// Occurs when a key is released while the text box has focus.
		/// </summary>
		public event KeyEventHandler KeyUp;
		/// <summary>
		/// Occurs when a key is first pressed while the text box has focus.
		/// </summary>
		public event KeyEventHandler KeyDown;
		/// <summary>
		/// Occurs when a mouse button is released while the text box has focus
		/// </summary>
		public event MouseEventHandler MouseReleased;
		protected string currentText;
		/// <summary>
		/// this string contains the text previously in the text box.
		/// </summary>
		protected string oldText; 
		/// <summary>
		/// this is an array of ints, that shows the first and last character changed.
		/// </summary>
		private int[] changeIndices = new int[2];	
		private bool inScroll = false;
		private bool middleScroll=false;
		 
		private bool lastContextMenuFromKeyboard=false;

		/// <summary>
		/// was the last context menu requested from the keyboard
		/// </summary>
		internal bool LastContextMenuFromKeyboard{
			get{return lastContextMenuFromKeyboard;}
		}
		private int lastRightClickChar;
		
		/// <summary>
		/// Remove all underlines.
		/// </summary>
		public virtual void RemoveAllUnderlines(){
            // i steps back after each removal, so index 0 is removed each time until the list is
            // empty.
            for (int i=0;i<underlines.Count;i++)
            {
                underlines.RemoveAt(i);
                i--;
            }

			Refresh();
		}

        /// <summary>
        /// char index of the last context menu request inside an underline, or -1
        /// </summary>
        internal int LastRightClickChar
        {
            get { return lastRightClickChar; }
        }

		internal ArrayList Underlines
		{
			get{return underlines;}
			set{underlines=value;}

		}
		protected ArrayList underlines=new ArrayList();
			
		public TextBoxUtilityAdapter(IAYTTextBox t)
		{
			init(t,true);
		}

		protected TextBoxUtilityAdapter(IAYTTextBox t,bool needGraphics)
		{
			init(t,needGraphics);
		}
		
		/// <summary>
		/// Attaches the utility to the text box and optionally creates the back buffer.
		/// </summary>
		/// <param name="t"></param>
		/// <param name="needGraphics"></param>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private void init(IAYTTextBox t,bool needGraphics)
		{
			isFinished=false;
			textBox=t;	
			
			//get the graphixs object for the text box
			if(needGraphics)
			{
				// The window handle is forced here, before any painting.
				textBoxCanvas=Graphics.FromHwnd(textBox.Handle);
                if (textBox.Width > 0 && textBox.Height > 0)
                {
                    bmp = new Bitmap(textBox.Width, textBox.Height);
                    bmpGraphics = Graphics.FromImage(bmp);
                }
                else
                {
                    bmp = null;
                    bmpGraphics = null;
                }
				textBoxCanvas.Dispose();
			}
			
			//attach the various events.
			textBox.TextChanged+=new EventHandler(OnTextChanged);
			textBox.MouseDown+=new MouseEventHandler(OnMousePressed);
			textBox.MouseUp+=new MouseEventHandler(OnMouseReleased);
            textBox.ControlPaint += new EventHandler(OnTextBoxPaint);
			textBox.VScrolled+=new EventHandler(OnTextBoxScroll);
			textBox.VScrollEnd+=new EventHandler(OnTextBoxScrollEnd);
			textBox.MouseWheel+=new MouseEventHandler(OnMouseWheel);
			textBox.HScrolled+=new EventHandler(OnTextBoxScroll);
			textBox.KeyDown+=new KeyEventHandler(OnKeyDown);
			textBox.KeyUp+=new KeyEventHandler(OnKeyUp);
			textBox.Leave+=new EventHandler(OnLeave);
			textBox.Disposed+=new EventHandler(OnTextBoxDisposed);
			textBox.FormatChanged+=new EventHandler(OnFormatChanged);
			textBox.ScrollCaret+=new EventHandler(OnScrollCaret);
			textBox.Resize+=new EventHandler(OnResize);
			
			//initialize member variables.
			oldText=textBox.Text;
			currentText=oldText;
		}

		/// <summary>
		/// Readonly bool that shows if the utility has been released from the textbox.
		/// </summary>
		public bool IsFinished{
			get{return isFinished;}
		}

		/// <summary>
		/// Releases the textbox. Detaches all events the utility was using on the associated
		/// text box.
		/// </summary>
		internal virtual void Finish(){
			// Unsubscribes exactly the handlers that init attached, so the control stops driving
			// this adapter.
			isFinished=true;
			textBox.TextChanged-=OnTextChanged;
			textBox.MouseDown-=OnMousePressed;
			textBox.MouseUp-=OnMouseReleased;
			textBox.MouseWheel-=OnMouseWheel;
			textBox.ControlPaint-=OnTextBoxPaint;
			textBox.VScrolled-=OnTextBoxScroll;
			textBox.VScrollEnd-=OnTextBoxScrollEnd;
			textBox.HScrolled-=OnTextBoxScroll;
			textBox.KeyDown-=OnKeyDown;
			textBox.KeyUp-=OnKeyUp;
			textBox.Leave-=OnLeave;
			textBox.Disposed-=OnTextBoxDisposed;
			textBox.FormatChanged-=OnFormatChanged;
			textBox.ScrollCaret-=OnScrollCaret;
			textBox.Resize-=OnResize;
			if(bmpGraphics!=null)bmpGraphics.Dispose();
			if(textBoxCanvas!=null)textBoxCanvas.Dispose();
		}
		
		#region public member functions	
		/// <summary>
		/// Underline a specified region of text in the text box.
		/// </summary>
		/// <param name="start">Start of the underline</param>
		/// <param name="end">End of the underline</param>
		/// <param name="u">The style of the underline</param>
		/// <param name="c">The color of the underline</param>
		public virtual void Underline(int start,int end,UnderlineStyle u, Color c){
			//LOOK THROUGH AND CHECK FOR UNDERLINES INSIDE THE NEW RANGE
			bool exists=false;
			Underline und;
			// An existing underline lying inside the new range is widened to it instead of adding
			// another; its own style and color are kept. An underline that only partly overlaps is
			// left as it is, and the new one is added beside it.
			for(int i=0;i<underlines.Count;i++){
				und=(Underline) underlines[i];
				if(und.Start>=start && und.End<=end)
				{
					und.Start=start;
					und.End=end;
					exists=true;
				}
			}
			if(!exists)
				underlines.Add(new Underline(start,end,u,c));
		}
		
		
		/// <summary>
		/// Remove the underline at a specified location
		/// </summary>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <param name="u"></param>
		/// <param name="c"></param>
		public virtual void RemoveUnderline(int start,int end,UnderlineStyle u, Color c){
			//search for Underline
			Underline und;
			// Removes every underline lying entirely inside start..end. The style and color
			// arguments take no part in matching. i steps back so the element that slides into
			// slot i is checked too.
			for(int i=0;i<underlines.Count;i++){
				und=(Underline) underlines[i];
				if(und.Start>=start && und.End<=end){
					underlines.RemoveAt(i);
					i--;
				}
			}
		}
		
		/// <summary>
		/// Refresh the textbox drawing
		/// </summary>
		public void Refresh(){
			FullPaint(true);
		}
		#endregion
		

		
		/// <summary>
		/// With repaintTimer 0 every change is handled at once. Otherwise the first change starts a
		/// countdown thread, and later changes reset the countdown to 1 ms so that handling waits
		/// until typing pauses.
		/// </summary>
		protected virtual void OnTextChanged(object sender, EventArgs evntargs){
			if(repaintTimer==0) OnTextChangedHandler(sender,evntargs);
			else if(repaintTimerThread==null || !repaintTimerThread.IsAlive){
				repaintTimerThread=new Thread(new ThreadStart(startRepaintTimer));
				repaintTimerThread.IsBackground=true;
				repaintTimerThread.Start();
			}else{
				timeSinceRepaintCall=1;
			}
		}

		internal void forceTextChangedEvent(){
			if(this.TextChanged!=null)TextChanged(this,null);
		}

		private void OnTextChangedHandler(object sender, EventArgs evntargs){
			//update the current text
			currentText=textBox.Text;

			//find where the change occurred.
			changeIndices=IdentifyChange();

			//update underlines
			int dif=currentText.Length-oldText.Length; //how much did the text change
			
			oldText = currentText;
			
			Underline und;
			for(int k=0; k < underlines.Count; k++)
			{
				// Stops the loop if k has been stepped below zero after a removal.
				if(k<0) break;
				und=(Underline) underlines[k];
				// Only ends at or after the change point shift. An end that a deletion would pull
				// in front of the change point is clamped to it.
				if(changeIndices[0]<=und.Start)
					if(und.Start+dif>=changeIndices[0])
						und.Start+=dif;
					else
						und.Start=changeIndices[0];
				if(changeIndices[0]<und.End)
					if(und.End+dif>=changeIndices[0])
						und.End+=dif;
					else
						und.End=changeIndices[0];

                int aS = changeIndices[0];
                int aE = changeIndices[1];
                int uS = und.Start;
                int uE = und.End;

                // Any underline touching the changed range, or collapsed to zero length, is
                // dropped so it can be underlined again. k steps back because RemoveUnderline
                // shrinks the list at k.
                if ((aS >= uS && aS < uE) || //Start of Query in Range in UL
                    (aE > uS && aE <= uE) || //End of Query in range in UL
                    (aS <= uS && aE >= uE) || //Query Encompasses UL
                    (uS == uE)) //UL is zero length
                {
                    RemoveUnderline(und.Start, und.End, und.Style, und.Color);
                    k--;
                }
                else //query before range or after range
                {
                }
            }

			//call text changed.... 
			if(this.TextChanged!=null)
				TextChanged(this, evntargs);
		}
		
		/// <summary>
		/// Raises the TextChanged event.
		/// </summary>
		private void CallTextChanged(){
			if(TextChanged !=null)
				TextChanged(this, null);
		}

		/// <summary>
		/// Paints and refreshes the textbox.
		/// </summary>
		/// <param name="refreshTextBox">Flag, tell it not to refresh textbox, so we can discover our own way of refreshing it.</param>
		public virtual void FullPaint(bool refreshTextBox){
			// prePaint fills the buffer, Refresh lets the control redraw its text, and the blit
			// then lays the underlines over it. Blitting before the refresh would be painted over.
			lock(textBox){
				prePaint();

                if (refreshTextBox)textBox.Refresh();
					
				QuickPaint();
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		private void QuickPaint(){	
			// A nonzero timeSinceRepaintCall means a countdown is still running, so the blit waits
			// for the repaint at its end.
			if (repaintTimer==0 || timeSinceRepaintCall == 0)
			{
				paint();
				timeSinceRepaintCall=0;
			}
		}
		/// <summary>
		/// Counts up in 250 ms steps until repaintTimer is reached. A reset from OnTextChanged
		/// restarts the count. The work is then sent to the UI thread with BeginInvoke, because the
		/// control may only be touched there. Nothing is sent once the handle is gone.
		/// </summary>
		private void startRepaintTimer(){
			timeSinceRepaintCall=1;
			while(timeSinceRepaintCall < repaintTimer){
				Thread.Sleep(250);
				timeSinceRepaintCall+=250;
			}
			timeSinceRepaintCall=0;
			if(textBox.IsHandleCreated){
				textBox.BeginInvoke(
					new TwoArgsDelegate(OnTextChangedHandler),
					new object[] {null,null}
				);
				textBox.BeginInvoke(
					new BoolArgsDelegate(FullPaint),
					new object[] {true}
				);				
			}
		}		

		
		/// <summary>
		/// Repaints when the text box is invalidated.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnTextBoxInvalidated(object sender, InvalidateEventArgs e){
			FullPaint(true);
		}
		
		/// <summary>
		/// Releases the text box when it is disposed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnTextBoxDisposed(object sender, EventArgs e){
			Finish();
		}
		
		
		/// <summary>
		/// Used to seek for changes within the textbox
		/// </summary>
		/// <returns></returns>
		protected int[] IdentifyChange(){
			int start=-1;
			int minLength=(currentText.Length>oldText.Length?oldText.Length:currentText.Length);
			//iterate to find start of change
			for(int i=0;i<minLength && start<0;i++)
				if(currentText[i]!=oldText[i])
                {
					start=i;
                    break;
                }
			// No difference within the shared prefix means the change is pure growth or shrinkage
			// at the end, so it starts at the shorter length.
			if(start==-1){
				start=(currentText.Length>oldText.Length?oldText.Length:currentText.Length);
			}
            
			//iterate to find end of change
			int end=-1;
			for(int i=1;i<=minLength && end<0;i++)
				if(currentText[currentText.Length-i]!=oldText[oldText.Length-i])
                {
					end=currentText.Length-i+1;
                    break;
                }
			// On a pure deletion the backward scan can end before start; clamping gives an empty
			// range at start.
			if(end<start)end=start;

			// If either text is empty, the whole new text counts as changed.
			if(minLength==0){
				start=0;
				end=currentText.Length;
			}
		
			int[] ret={start,end}; 
			return ret;
		}
        private int getFirstVisibleUnderline()
        {

            // Only texts over 100 characters skip ahead; shorter ones scan every underline from
            // index 0.
            if (textBox.Text.Length > 100)
            {
                // A miss comes back as -(low+1), so negating it gives low+1 and the decrement
                // below gives low. A hit at mid becomes mid-1. Either way the underline before the
                // first visible char is kept, since it may run on into view.
                int result = binarySearch(underlines, textBox.GetFirstVisibleCharIndex());
                if (result < 0) result = -result;
                if (result > 0) result--;
                return result;
            }
            else return 0;
        }

        private int binarySearch(ArrayList a, int key)
        {
            
            int low = 0;
            int high = a.Count - 1;

            while (low <= high)
            {
                int mid = (low + high) / 2;
                int midVal = ((Underline)a[mid]).Start;

                if (midVal < key)
                    low = mid + 1;
                else if (midVal > key)
                    high = mid - 1;
                else
                    return mid; // key found
            }
            return -(low+1);  // key not found.
        }
		/// <summary>
		/// Method executed before paint is called.
		/// Draws the visible underlines into the back buffer.
		/// </summary>
		protected virtual void prePaint(){
			Hashtable offsets=new Hashtable();
			
			// No buffer exists while the control has zero width or height.
			if(bmpGraphics==null)return;


            int i = 0;

			try{
                int start, end;
                lock (bmpGraphics)
                {
                  
                    // The buffer is cleared to transparent so only the underlines cover the text
                    // when it is blitted.
                    bmpGraphics.Clear(Color.Transparent);


                    i = getFirstVisibleUnderline();

                    for (Underline und; i < underlines.Count; i++)
                    {
                        und = (Underline)underlines[i];
                        start = und.Start;
                        end = und.End;

                        Pen myPen = new Pen(und.Color, 1);

                        //figure out where to put the underline on the control
                       
                        Point startPos = textBox.GetPosFromCharIndex(start);

                        
                        // Allows 12 px above the top edge, so an underline whose line is partly
                        // scrolled off is still drawn.
                        if (startPos.Y >= -12 && startPos.Y <= textBox.Height)
                        {

                            Point endPos = textBox.GetPosFromCharIndex(end);
                           
                            // Baseline offsets are cached per pixel row, so each row is asked for
                            // only once per pass.
                            if (offsets[endPos.Y] == null)
                                offsets[endPos.Y] = textBox.GetBaselineOffsetAtCharIndex(start);
                            if (offsets[startPos.Y] == null)
                                offsets[startPos.Y] = textBox.GetBaselineOffsetAtCharIndex(start);



                            //PUT HANDLES FOR MULTILINE UNDERLINES...
                            if (startPos.Y != endPos.Y)
                            {
                                Point cur = endPos;
                                Point temp = endPos;
                                //find middle points...
                                for (int j = start; j <= end; j++)
                                {
                                    cur = textBox.GetPosFromCharIndex(j);
                                    if (cur.Y != startPos.Y)
                                    {
                                        if (j > start)
                                            temp = textBox.GetPosFromCharIndex(j - 1);
                                        else
                                            temp = textBox.GetPosFromCharIndex(j);
                                        j = end + 1; //pos is found, time to exit!
                                    }
                                }

                                // Moves from the top of the char cell down to one pixel above the
                                // baseline.
                                startPos.Y += (int)offsets[startPos.Y] - 1;
                                temp.Y += (int)offsets[temp.Y] - 1;

                                paintUnderline(bmpGraphics, startPos, temp, und.Style, myPen);
                                startPos = cur;
                            }

                            if (offsets[startPos.Y] == null)
                                offsets[startPos.Y] = textBox.GetBaselineOffsetAtCharIndex(end);
                            startPos.Y += (int)offsets[startPos.Y] - 1;

                            //if its a single line...
                            if (offsets[endPos.Y] == null)
                                offsets[endPos.Y] = textBox.GetBaselineOffsetAtCharIndex(end);

                            //finding proper paint location...
                            endPos.Y += (int)offsets[endPos.Y] - 1;

                            //finally...a call to the paint function!
                            paintUnderline(bmpGraphics, startPos, endPos, und.Style, myPen);
                        }
                    }
                }
			}
			catch(System.ArgumentException a){}
		}
		
		
		/// <summary>
		/// Paints an underline on a graphics object
		/// </summary>
		/// <param name="g"></param>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <param name="style"></param>
		/// <param name="pen"></param>
		public static void paintUnderline(Graphics g, Point start, Point end, UnderlineStyle style, Pen pen){
			Point temp =new Point();
			// Swaps the points so that start.X <= end.X, because the wave loops step rightward.
			if(start.X > end.X){

				temp=new Point();
				temp=start;
				start=end;
				end=temp;
			}

            switch (style)
            {
                case UnderlineStyle.Single:
                    g.DrawLine(pen, start, end);
                    break;
                case UnderlineStyle.Double:
                    g.DrawLine(pen, start, end);
                    end.Y += 2;
                    start.Y = end.Y;
                    g.DrawLine(pen, start, end);
                    break;
                case UnderlineStyle.Wavy:
                    // Spans of 4 px or less are too short for a zigzag and get a straight line.
                    // Otherwise the wave has a 4 px period and 2 px height: for example, from x 0
                    // to 10, down strokes start at 0, 4 and 8 and up strokes at 2 and 6.
                    if (end.X - start.X > 4)
                    {
                        for (int i = start.X; i <= end.X - 2; i += 4)
                        {
                            g.DrawLine(pen, i, start.Y, i + 2, start.Y + 2);
                        }
                        for (int i = start.X + 2; i <= end.X - 2; i += 4)
                        {
                            g.DrawLine(pen, i, start.Y + 2, i + 2, start.Y);
                        }
                    }
                    else
                    {
                        g.DrawLine(pen, start, end);
                    }
                    break;
                case UnderlineStyle.Wavy2:
                    // Like Wavy but with a 6 px period, and the up strokes are 3 px wide.
                    if (end.X - start.X > 4)
                    {
                        for (int i = start.X; i <= end.X - 3; i += 6)
                        {
                            g.DrawLine(pen, i, start.Y, i + 2, start.Y + 2);
                        }
                        for (int i = start.X + 3; i <= end.X - 3; i += 6)
                        {
                            g.DrawLine(pen, i, start.Y + 2, i + 3, start.Y);
                        }
                    }
                    else
                    {
                        g.DrawLine(pen, start, end);
                    }
                    break;
                case UnderlineStyle.Wavy3:
                    if (end.X - start.X > 4)
                    {
                        for (int i = start.X; i <= end.X - 3; i += 6)
                        {
                            g.DrawLine(pen, i, start.Y, i + 3, start.Y + 2);
                        }
                        for (int i = start.X + 3; i <= end.X - 3; i += 6)
                        {
                            g.DrawLine(pen, i, start.Y + 2, i + 3, start.Y);
                        }
                    }
                    else
                    {
                        g.DrawLine(pen, start, end);
                    }
                    break;
                case UnderlineStyle.ThinWavy:
                    // A 1 px high wave drawn just above the given row.
                    if (end.X - start.X > 4)
                    {
                        for (int i = start.X; i <= end.X - 2; i += 4)
                        {
                            g.DrawLine(pen, i, start.Y - 1, i + 2, start.Y);
                        }
                        for (int i = start.X + 2; i <= end.X - 2; i += 4)
                        {
                            g.DrawLine(pen, i, start.Y, i + 2, start.Y - 1);
                        }
                    }
                    else
                    {
                        g.DrawLine(pen, start, end);
                    }
                    break;
                case UnderlineStyle.Bar:
                    g.DrawLine(pen, start, end);

                    // End ticks stand one pixel outside each end and run from 1 px below the line
                    // to 4 px above it.
                    g.DrawLine(pen, start.X - 1, start.Y + 1, start.X - 1, start.Y - 4);
                    g.DrawLine(pen, end.X + 1, end.Y + 1, end.X + 1, end.Y - 4);
                    break;
                case UnderlineStyle.ThinBar:

                    g.DrawLine(pen, start.X, start.Y - 1, end.X, end.Y - 1);
                    g.DrawLine(pen, start.X, start.Y, start.X, start.Y - 2);
                    g.DrawLine(pen, end.X, end.Y, end.X, end.Y - 2);
                    break;
                default:
                    g.DrawLine(pen, start, end);
                    break;
            }
		}

        /// <summary>
        /// The bitmap used as the backbuffer.
        /// </summary>
        public Bitmap BackgroundBMP
        {
            get
            {
                if (bmp == null)
                    bmp = new Bitmap(textBox.Width, textBox.Height);
                return bmp;
            }
        }

		/// <summary>
		/// paint all the current underlines into the textbox
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected virtual void paint(){
			//surface to paint on
			if (bmp==null)return;
            try
            {
                //paint the bitmap
				if (!(textBox is AYTTextBox2))
                {
					textBoxCanvas = Graphics.FromHwnd(textBox.Handle);
					textBoxCanvas.DrawImageUnscaled(bmp,0,0);
				}
            }
            catch (Exception x)
            {
                Console.WriteLine(x.Message);
            }
            finally
            {
                textBoxCanvas.Dispose();
            }
        }

        private void OnTextBoxPaint(object sender, EventArgs e)
        {
            // During keyboard or drag scrolling nothing is drawn, so stale underlines do not
            // smear. Middle-button scrolling recomputes all positions on each paint.
            if (inScroll && !middleScroll)
            {
                // we have to do nothing...let our textbox redraw with no underlines
            }
            else if (middleScroll)
            {
                FullPaint(false);
            }
            else
            {
                QuickPaint();
            }
        }

		
		/// <summary>
		/// Tracks scrolling keys and keyboard context menu requests.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnKeyDown(object sender, KeyEventArgs e){
			// Arrow, page and Return keys can move the view, so underlines stay hidden until KeyUp
			// repaints them.
			if(e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left
				|| e.KeyCode == Keys.Right || e.KeyCode == Keys.PageUp ||
				e.KeyCode==Keys.PageDown || e.KeyCode==Keys.Return)
				inScroll=true;
			else
				inScroll=false;

			// The Apps key and Shift+F10 open the context menu from the keyboard. The caret
			// position then stands in for the click point.
			if(e.KeyCode == Keys.Apps || (e.KeyCode==Keys.F10 && e.Shift)){
				if(isPositionInUnderline(textBox.SelectionStart))
					lastRightClickChar=textBox.SelectionStart;
				else
					lastRightClickChar=-1;
				lastContextMenuFromKeyboard=true;
			}
			if(KeyDown !=null)
				KeyDown.Invoke(this, e);
		}
		
		/// <summary>
		/// detect when key events are up
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnKeyUp(object sender, KeyEventArgs e){
			if(KeyUp != null)
				KeyUp.Invoke(this,e);
			inScroll=false;
			FullPaint(true);
		}
		
		/// <summary>
		/// Fires when the focus is lost from the textbox
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnLeave(object sender, EventArgs e){
			// Clears any pending countdown so the underlines are blitted before focus moves away.
			timeSinceRepaintCall=0;
			QuickPaint();
			if(Leave != null)
				Leave(this, e);
		}
		
		private void OnFormatChanged(object sender,EventArgs e){
			FullPaint(true);
		}

		/// <summary>
		/// with this function, we can find out if a char index is in an underline.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public bool isPositionInUnderline(int index){
			int start,end;
			bool ret=false;
			Underline und;
            for (int i = 0; i < underlines.Count; i++)
            {
                und = (Underline)underlines[i];
                start = und.Start;
                end = und.End;
                // Both ends are inclusive, so the char just after an underline also counts as
                // inside it.
                if (start <= index && end >= index)
                    ret = true;
            }
			return ret;
		}

		protected virtual void OnMousePressed(object sender, MouseEventArgs e){
			// A right click records the char under the pointer for the context menu. A middle
			// click toggles middle-scroll mode. Any other non-right button marks a scroll as
			// begun.
			if(e.Button==MouseButtons.Right && sender == textBox){
				int charpos=textBox.GetCharIndexFromPos(new Point(e.X,e.Y));
				if(isPositionInUnderline(charpos))
					lastRightClickChar=charpos;
				else{
					lastRightClickChar=-1;
				}	
				lastContextMenuFromKeyboard=false;	
			}else if(sender == textBox){
				if(e.Button==MouseButtons.Middle)
					middleScroll=!middleScroll;
				inScroll=true;
			}
		}
		
		protected virtual void OnMouseReleased(object sender, MouseEventArgs e){
			// Only the left button ends scrolling and repaints.
			if(e.Button==MouseButtons.Left && sender == textBox){
				inScroll = false;
				FullPaint(true);
				if(MouseReleased != null)
					MouseReleased(this,e);				
			}
		}
		
		private void OnTextBoxScroll(object sender, EventArgs e){
			inScroll = true;
			FullPaint(true);
		}
		
		private void OnTextBoxScrollEnd(object sender, EventArgs e){
			inScroll = false;
			FullPaint(true);
		}
		
		/// <summary>
		/// repaints the underlines in the right places when the text box is scrolled with the
		/// mouse wheel.
		/// If a throttle is set on a textbox, or you are scrolling it very very fast, the 
		/// wheel may not match up
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnMouseWheel(object sender, MouseEventArgs e){
			// Repaints now and again 200 ms later on the UI thread, after the wheel scroll has
			// settled.
			OnTextBoxScroll(this,null);
			Thread t = new Thread(new ThreadStart(DelayScroll));
			t.Start();
		}
		private void DelayScroll(){
			Thread.Sleep(200);
			textBox.BeginInvoke(new DelayedScrollDelegate(DelayedTextBoxScroll));
		}
		private delegate void DelayedScrollDelegate();
		private void DelayedTextBoxScroll(){
			OnTextBoxScroll(this,null);
		}

		private void OnScrollCaret(object sender, EventArgs e)
		{
		}
		
		/// <summary>
		/// recreates the back buffer at the new size.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private void OnResize(object sender, EventArgs e)
		{
            try
            {

                // The old buffer is released and a new one is made at the new size. A zero width
                // or height leaves it null, which makes prePaint and paint skip drawing.
                if (bmpGraphics != null)
                    bmpGraphics.Dispose();
                if (bmp != null)
                    bmp.Dispose();
                textBoxCanvas = Graphics.FromHwnd(textBox.Handle);
                if (textBox.Width > 0 && textBox.Height > 0)
                {
                    bmp = new Bitmap(textBox.Width, textBox.Height);
                    bmpGraphics = Graphics.FromImage(bmp);
                }
                else
                {
                    bmp = null;
                    bmpGraphics = null;
                }

			}catch(Exception ex){
				Console.WriteLine(ex.Message);
			}finally{
				textBoxCanvas.Dispose();
			}
            FullPaint(false);
		}
		private delegate void BoolArgsDelegate(Boolean arg);
		private delegate void TwoArgsDelegate(object sender, EventArgs evntargs);
		public delegate void RightClickEventHandler(object sender, int clickCharIndex);
	}
	#endregion
	
	#region Underline Class
	/// <summary>
	/// An Underline for TextBoxUtilityAdapter
	/// </summary>
	internal class Underline{
		private int s;
		private int e;
		private UnderlineStyle u;
		private Color c;

        /// <summary>
        /// Creates means for writing to underline object
        /// </summary>
        /// <param name="start">start char for underline</param>
        /// <param name="end">end char for underline</param>
        /// <param name="u">type of underline</param>
        /// <param name="c">color of underline</param>
		public Underline(int start,int end,UnderlineStyle u, Color c){
			this.s=start;
			this.e=end;
			this.u=u;
			this.c=c;
		}
     
        /// <summary>
        /// Start of this underline
        /// </summary>
		public int Start{
			get{return s;}
			set{s=value;}
		}
        /// <summary>
        /// End of this underline
        /// </summary>
		public int End{
			get{return e;}
			set{e=value;}
		}
        /// <summary>
        /// Style of this underline
        /// </summary>
		public UnderlineStyle Style{
			get{return u;}
			set{u=value;}
		}
        /// <summary>
        /// Color of this underline
        /// </summary>
		public Color Color{
			get{return c;}
			set{c=value;}
		}
		
	}
	#endregion
	
	#endregion
	#region TextComponentProxy
	
	/// <summary>
	/// An implementation of ISpellCheckableTextComponent that wraps
	/// a TextBoxBase.
	/// </summary>
	[Serializable]
	internal class TextComponentProxy : ISpellCheckableTextComponent
	{
		private System.Windows.Forms.TextBoxBase tbb;
		public TextComponentProxy(System.Windows.Forms.TextBoxBase textBox)
		{
			tbb=textBox;
			tbb.GotFocus+=new EventHandler(FocusPiper);
		}

		public void Dispose(){
			if(tbb!=null)
				tbb.GotFocus-=new EventHandler(FocusPiper);
		}
		public bool HideSelection
		{
			get{return tbb.HideSelection;}
			set{tbb.HideSelection=value;}
		}
		public string Text
		{
			get{return tbb.Text;}
			set{tbb.Text=value;}
		}
		public int SelectionStart
		{
			get{return tbb.SelectionStart;}
			set{tbb.SelectionStart=value;}
		}
		public int SelectionLength
		{
			get{return tbb.SelectionLength;}
			set{tbb.SelectionLength=value;}
		}
		public string SelectedText
		{
			get{return tbb.SelectedText;}
			set{tbb.SelectedText=value;}
		}
		public System.Windows.Forms.Control Parent
		{
			get{return tbb.Parent;}
			set{tbb.Parent=value;}
		}
	
		public void ScrollToCaret(){
			tbb.ScrollToCaret();
		}


		public event EventHandler GotFocus;
		/// <summary>
		/// Raises GotFocus again with the proxy as sender, so listeners see the wrapper and not the
		/// TextBoxBase.
		/// </summary>
		public void FocusPiper(object sndr, EventArgs args){
			if(GotFocus!=null)GotFocus(this,args);
		}
	}
	
	#endregion
}
