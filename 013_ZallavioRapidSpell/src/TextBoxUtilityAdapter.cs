using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Threading;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell
{


    /// <summary>
    /// Adapts methods used by TextBoxUtility to be used by all IAYTTextBoxes.
    /// </summary>
    public class TextBoxUtilityAdapter
    {

        bool debugMessages = false;

        /// <summary>
        /// A common control to wrap and send events to.  Use this instead of the actual control.
        /// </summary>
        protected IAYTTextBox textBox;

        /// <summary>
        /// The hardware device context handle for the textbox control.
        /// </summary>
        protected Graphics textBoxCanvas;

        private bool isFinished = false;

        /// <summary>
        /// How long TextBoxUtility should wait before repainting without changes from the user
        /// in Milliseconds.
        /// </summary>
        public int RepaintTimer
        {
            get { return repaintTimer; }
            set { repaintTimer = value; }
        }
        private int repaintTimer;

        /// <summary>
        /// Thread for managing repaint timer.
        /// </summary>
        private Thread repaintTimerThread;

        /// <summary>
        /// Time that has elapsed since a repaint has been requested.
        /// </summary>
        protected int timeSinceRepaintCall = 0;

        /// <summary>
        /// Text currently in the textbox.
        /// </summary>
        protected string currentText = "";

        /// <summary>
        /// The last text that was in the textbox before the last update.
        /// </summary>
        protected string oldText = "";

        /// <summary>
        /// Indicated whether or not there is user in progress.
        /// </summary>
        private bool inScroll = false;

        private bool middleScroll = false;

        /// <summary>
        /// Notifies the subscriber of a mouse click over a textbox.
        /// </summary>
        /// <param name="sender">The IAYTTextBox for which the event has fired.</param>
        /// <param name="clickCharIndex">The index of the character that was clicked.</param>
        public delegate void RightClickEventHandler(object sender, int clickCharIndex);

        /// <summary>
        /// Sent when the underline collection is about to recieve a new underline.
        /// </summary>
        public event UnderlineEventHandler BeforeUnderline;

        /// <summary>
        /// Sent once the new underline is in place.
        /// </summary>
        public event UnderlineEventHandler AfterUnderline;

        /// <summary>
        /// Sent when the underline collection is about to remove an underline.
        /// </summary>
        public event UnderlineEventHandler BeforeRemoveUnderline;

        /// <summary>
        /// Sent after the underline is removed.
        /// </summary>
        public event UnderlineEventHandler AfterRemoveUnderline;

        /// <summary>
        /// Notifies the subscriber that a request for a context has come from the mouse or keyboard.
        /// Subscribers must check the property <see cref="TextBoxUtilityAdapter.LastContextMenuFromKeyboard"/>.
        /// </summary>
        public event EventHandler RequestingContextMenu;

        /// <summary>
        /// Calls BeforeUnderline if not null.
        /// </summary>
        /// <param name="e">Event obejct to pass to the notification target.</param>
        protected void OnBeforeUnderline(UnderlineEventArgs e)
        {
            if (BeforeUnderline != null)
                BeforeUnderline(this, e);
        }

        /// <summary>
        /// Calls AfterUnderline if not null.
        /// </summary>
        /// <param name="e">Event object to pass to the notification target.</param>
        protected void OnAfterUnderline(UnderlineEventArgs e)
        {
            if (AfterUnderline != null)
                AfterUnderline(this, e);
        }

        /// <summary>
        /// Calls BeforeRemoveUnderline if not null.
        /// </summary>
        /// <param name="e">Event obejct to pass to the notification target.</param>
        protected void OnBeforeRemoveUnderline(UnderlineEventArgs e)
        {
            if (BeforeRemoveUnderline != null)
                BeforeRemoveUnderline(this, e);
        }

        /// <summary>
        /// Calls AfterRemoveUnderline if not null.
        /// </summary>
        /// <param name="e">Event obejct to pass to the notification target.</param>
        protected void OnAfterRemoveUnderline(UnderlineEventArgs e)
        {
            if (AfterRemoveUnderline != null)
                AfterRemoveUnderline(this, e);
        }

        /// <summary>
        /// Unhides every hidden underline whose original bad word equals word, wherever it occurs.
        /// </summary>
        internal void Reunderline(string word)
        {
            foreach (Underline u in Underlines)
            {
                if ((u.OriginalBadWord.Word == word) && (u.Hidden))
                    u.Hidden = false;
            }
        }

        /// <summary>
        /// Notifies the subscriber when a character's underlining has changed or an undelying is overwritten.
        /// </summary>
        public event EventHandler TextChanged;

        /// <summary>
        /// Notifies the subscriber once a character in the textbox has lost focus.
        /// </summary>
        public event EventHandler Leave;

        /// <summary>
        /// Notifies the subscriber when a key is released over a textbox.
        /// </summary>
        public event KeyEventHandler KeyUp;

        /// <summary>
        /// Notifies the subscriber when a key is pressed down over a textbox.
        /// </summary>
        public event KeyEventHandler KeyDown;

        /// <summary>
        /// Notifies the subscriber when a key presses over a textbox.
        /// </summary>
        public event KeyPressEventHandler KeyPress;

        /// <summary>
        /// Notifies the subscriber when a mouse button is released over a textbox.
        /// </summary>
        public event MouseEventHandler MouseReleased;

        /// <summary>
        /// True when the most recent context menu request came from the keyboard, false when it
        /// came from the mouse.
        /// </summary>
        internal bool LastContextMenuFromKeyboard { get { return lastContextMenuFromKeyboard; } }
        private bool lastContextMenuFromKeyboard = false;

        internal int LastRightClickChar { get { return lastRightClickChar; } }
        private int lastRightClickChar = -1;

        protected internal Bitmap bmp;
        private Graphics bmpGraphics;

        private bool isInkEdit;
        protected bool doUpdatesMovedUnderlines;
        protected bool underlinesArePainted;

        private int _previousfirstVisiblecharIndex;

        internal bool settingHideSelection;

        private Brush whiteBrush = Brushes.White;

         /// <summary>
        /// Creates a new TextBoxUtilityAdapter to wrap an IAYTTextBox.
        /// </summary>
        /// <param name="t">The textbox to hook events from.</param>
        public TextBoxUtilityAdapter(IAYTTextBox t)
        {
            init(t, true);
        }

        /// <summary>
        /// Creates a new TextBoxUtilityAdapter to wrap an IAYTTextBox that hasn't been created.
        /// </summary>
        /// <param name="t">The textbox to hook events from.</param>
        /// <param name="needGraphics">False to skip the attempt to call FromHWnd.</param>
        protected TextBoxUtilityAdapter(IAYTTextBox t, bool needGraphics)
        {
            init(t, needGraphics);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void init(IAYTTextBox t, bool needGraphics)
        {
            isFinished = false;
            textBox = t;

            // InkEdit controls are detected by type name. A left-button release on them does not
            // trigger a full repaint.
            if (t is RichTextBoxIAYTAdapter)
                isInkEdit = ((RichTextBoxIAYTAdapter)t).rtb.GetType().FullName == "Microsoft.Ink.InkEdit";
            else
                isInkEdit = false;

            if (needGraphics)
            {
                // Graphics.FromHwnd requires the control's handle. This is why the protected
                // constructor can skip it for controls not yet created.
                textBoxCanvas = Graphics.FromHwnd(textBox.Handle);

                //work around to avoid argument exception from bitmaps.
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



            //hook control events
            textBox.TextChanged += new EventHandler(OnTextChanged);
            textBox.MouseDown += new MouseEventHandler(OnMousePressed);
            textBox.MouseUp += new MouseEventHandler(OnMouseReleased);
            textBox.ControlPaint += new EventHandler(OnTextBoxPaint);
            textBox.VScrolled += new EventHandler(OnTextBoxScroll);
            textBox.VScrollEnd += new EventHandler(OnTextBoxScrollEnd);
            textBox.MouseWheel += new MouseEventHandler(OnMouseWheel);
            textBox.HScrolled += new System.EventHandler(this.OnTextBoxScroll);
            textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(OnKeyDown);
            textBox.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
            textBox.KeyUp += new System.Windows.Forms.KeyEventHandler(OnKeyUp);
            textBox.Leave += new EventHandler(OnLeave);
            textBox.Disposed += new EventHandler(OnTextBoxDisposed);
            textBox.FormatChanged += new EventHandler(OnFormatChanged);
            textBox.ScrollCaret += new EventHandler(OnScrollCaret);
            textBox.Resize += new EventHandler(OnResize);

            // The baseline for the first IdentifyChange comparison is the text at hook time, so
            // text present before the adapter existed does not count as an edit.
            oldText = textBox.Text;
            currentText = oldText;
        }

        void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (KeyPress != null)
                KeyPress(this, e);
        }

        /// <summary>
        /// TRUE if the adapter has been finished with (ie. a call to Finish has been made).
        /// </summary>
        public bool IsFinished { get { return isFinished; } }

        /// <summary>
        /// Tells the adapter to unhook all events and prepare for disposal.
        /// </summary>
        internal virtual void Finish()
        {
            // Handlers are removed with new delegate instances, which works because delegate
            // equality compares the target and the method.
            isFinished = true;
            textBox.TextChanged -= new EventHandler(this.OnTextChanged);
            textBox.MouseDown -= new MouseEventHandler(OnMousePressed);
            textBox.MouseUp -= new MouseEventHandler(OnMouseReleased);
            textBox.MouseWheel -= new MouseEventHandler(OnMouseWheel);
            textBox.ControlPaint -= new EventHandler(OnTextBoxPaint);
            textBox.VScrolled -= new EventHandler(OnTextBoxScroll);
            textBox.VScrollEnd -= new EventHandler(OnTextBoxScrollEnd);
            textBox.HScrolled -= new System.EventHandler(this.OnTextBoxScroll);
            textBox.KeyDown -= new System.Windows.Forms.KeyEventHandler(OnKeyDown);
            textBox.KeyUp -= new System.Windows.Forms.KeyEventHandler(OnKeyUp);
            textBox.KeyPress -= new KeyPressEventHandler(textBox_KeyPress);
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

        /// <summary>
        /// Underlines characters in the textbox.
        /// </summary>
        /// <param name="start">Index of the first character to be underlined.</param>
        /// <param name="end">Index of the last character underlined.</param>
        /// <param name="u">Underline style.</param>
        /// <param name="c">Underline color.</param>
        public virtual void Underline(int start, int end, UnderlineStyle u, Color c, BadWord originalBadWord)
        {
            UnderlineEventArgs e = new UnderlineEventArgs(start, end, u, c);
            OnBeforeUnderline(e);

            int pos;
            // Reuses an existing or contained underline, so repeated calls for the same word only
            // refresh its BadWord and never add a duplicate. New underlines go to the sorted
            // insertion point.
            Underline ul = FindUnderLineAt(start, end, out pos, true);
            if (ul == null)
                underlines.Insert(pos, new Underline(start, end, u, c,originalBadWord));
            else
                ul.OriginalBadWord = originalBadWord;
            

            OnAfterUnderline(e);
        }

        /// <summary>
        /// Attempts to find an underline at the given start and end position,
        /// if it does not succeed a non-negative integer is returned as an
        /// insert position.
        /// </summary>
        /// <param name="start">Starting character-position to search for</param>
        /// <param name="end">Ending character-position to search for</param>
        /// <param name="insert">Outputs the index the underline was found at, or the position it should be inserted into in order to preserve order. In this case the highest bit will not be set.</param>
        /// <param name="adjust">True finds underlines that start AND end in the range [start, end]</param>
        /// <returns>Pointer to the underline if found, null otherwise.</returns>
        internal Underline FindUnderLineAt(int start, int end, out int insert, bool adjust)
        {
            //search
            int pos = underlines.BinarySearch(new Underline(start, end, UnderlineStyle.Single, Color.Red, null), underlineComparer);
            // A negative BinarySearch result is the bitwise complement of the insertion point that
            // keeps the list sorted.
            if (pos < 0)
            {
                insert = ~pos;
                // not found, check nearby underlines
                for (int i = insert > 0 ? insert - 1 : 0; i < underlines.Count && i <= insert + 1; i++)
                {
                    Underline other = (Underline)underlines[i];
                    if (other.Start >= start && other.End <= end) // found nearby underline
                    {
                        // The contained underline takes over the new bounds, so a range is never
                        // represented by two overlapping entries.
                        if (adjust)
                        {
                            //there's already an underline, might as well use the newest one
                            other.Start = start;
                            other.End = end;
                        }
                        insert = i;
                        // Widening the bounds may move this entry out of order, so the list is
                        // sorted again.
                        underlines.Sort(underlineComparer);
                        return other;
                    }
                }
                return null;
            }
            else
            {
                insert = pos;
                return underlines[pos] as Underline;
            }
        }

        /// <summary>
        /// Attempts to unhide underlines within the range of characters.
        /// </summary>
        /// <param name="start">First character of the underline</param>
        /// <param name="end">Last character of the underline</param>
        public virtual void UnhideUnderline(int start, int end)
        {
            HideUnderline(start, end, false);
        }

        /// <summary>
        /// Attempts to hide underlines within the range of characters.
        /// </summary>
        /// <param name="start">First character of the underline</param>
        /// <param name="end">Last character of the underline</param>
        public virtual void HideUnderline(int start, int end)
        {
            HideUnderline(start, end, true);
        }

        /// <summary>
        /// Affects only underlines lying fully inside [start, end]. Underlines that merely overlap
        /// the range are left as they are.
        /// </summary>
        private void HideUnderline(int start, int end, bool hidden)
        {
            foreach (Underline current in underlines)
            {
                if (current.Start >= start && current.End <= end)
                {
                    current.Hidden = hidden;
                }
            }
        }

        /// <summary>
        /// Removes an underline at the given position in the given textbox.
        /// </summary>
        /// <param name="start">Index of the first character underlined</param>
        /// <param name="end">Index of the last character underlined</param>
        /// <param name="u">Undelined style</param>
        /// <param name="c">Underline color</param>
        public virtual bool RemoveUnderline(int start, int end, UnderlineStyle u, Color c)
        {
            return RemoveUnderline(start, end, u, c, false);
        }

        /// <summary>
        /// An overload of remove underline giving the ability to force the removal of hidden underlines.
        /// </summary>
        /// <remarks>See <see cref="TextBoxUtilityAdapter.RemoveUnderline(System.Int32, System.Int32, Zallavio.RapidSpell.UnderlineStyle, System.Drawing.Color)"/>
        /// <see cref="TextBoxUtilityAdapter.Underline(System.Int32, System.Int32, Zallavio.RapidSpell.UnderlineStyle, System.Drawing.Color, Zallavio.RapidSpell.BadWord)"/></remarks>
        internal bool RemoveUnderline(int start, int end, UnderlineStyle u, Color c, bool forceRemovalOfHidden)
        {
            bool removed = false;
            UnderlineEventArgs e = new UnderlineEventArgs(start, end, u, c);
            OnBeforeRemoveUnderline(e);
            Underline ul;
            int pos;
            // Hidden underlines are kept unless removal is forced, so words the user chose to hide
            // stay hidden until the text around them changes.
            if ((ul = FindUnderLineAt(start, end, out pos, false)) != null && pos >= 0 && (!ul.Hidden || forceRemovalOfHidden))
            {
                underlines.RemoveAt(pos);
                removed = true;
            }
            OnAfterRemoveUnderline(e);
            return removed;
        }

        /// <summary>
        /// Removes all underlines for the textbox.
        /// </summary>
        public virtual void RemoveAllUnderlines()
        {
            for (int i = 0; i < underlines.Count; i--, i++)
            {
                underlines.RemoveAt(i);
            }
            this.Refresh();
        }

        /// <summary>
        /// Tells the adapter that the underlines to the control may have moved or changed size.
        /// </summary>
        public void Refresh()
        {
            FullPaint(true);
        }

        /// <summary>
        /// Raises the TextChanged event if it has subscribers.
        /// </summary>
        internal void forceTextChangedEvent()
        {
            if (TextChanged != null)
                this.TextChanged(this, null);
        }

        /// <summary>
        /// Text changes arrive here from the control's TextChanged event.
        /// </summary>
        protected internal virtual void OnTextChanged(object sender, EventArgs evntargs)
        {
            // With no repaint timer, the underlines are updated at once. Otherwise only one timer
            // thread runs at a time, and later edits just restart its countdown.
            if (repaintTimer == 0)
                onTextChangedHandler(sender, evntargs);
            else
                if (repaintTimerThread == null || !repaintTimerThread.IsAlive)
                {
                    //start into synchronised FullPaints
                    repaintTimerThread = new Thread(new ThreadStart(startRepaintTimer));
                    repaintTimerThread.IsBackground = true;
                    repaintTimerThread.Start();
                }
                else //already repainting
                    timeSinceRepaintCall = 1;

        }

        /// <summary>
        /// Updates the underlines for a changed textbox and sends a notification about it.
        /// </summary>
        /// <param name="sender">The textbox whose text was changed.</param>
        private void onTextChangedHandler(object sender, EventArgs evntargs)
        {
            currentText = textBox.Text;
            this.DoUpdates(null);
            if (TextChanged != null)
                TextChanged(this, evntargs);
        }

        /// <summary>
        /// Updates the underlines for a new change in the loaded document
        /// </summary>
        /// <param name="newText">The new version of the text</param>
        protected internal virtual void DoUpdates(string newText)
        {
            doUpdatesMovedUnderlines = false;
            if (newText != null) currentText = newText;

            // IdentifyChange compares currentText with oldText, so it must run before oldText is
            // overwritten two lines below.
            changeIndices = IdentifyChange();
            // change is the signed length difference: positive for insertions, negative for
            // deletions. Underlines after the edit point shift by this amount.
            int change = this.currentText.Length - this.oldText.Length;
            oldText = currentText;



            Underline ul;
            bool reordered = false;
            for (int i = 0; i < underlines.Count && i >= 0; i++)
            {
                reordered = false;
                ul = (Underline)underlines[i];

                //show the underline (there was an edit werid and we need to do it)
                if (changeIndices[0] == ul.Start || changeIndices[0] == ul.End || changeIndices[1] == ul.Start || changeIndices[1] == ul.End)
                {
                    ul.Hidden = false;
                }

                //increment start
                if (changeIndices[0] <= ul.Start)
                {
                    // A deletion that swallows the start would otherwise push it before the edit
                    // point, so the start is clamped to the edit position.
                    if (ul.Start + change >= changeIndices[0])
                        ul.Start += change;
                    else
                        ul.Start = changeIndices[0];

                    doUpdatesMovedUnderlines = true;
                    reordered = true;
                }

                //increment end
                if (changeIndices[0] < ul.End)  // greater not >= for appended underlines
                {
                    if (ul.End + change >= changeIndices[0])
                        ul.End += change;
                    else
                        ul.End = changeIndices[0];

                    doUpdatesMovedUnderlines = true;
                    reordered = true;
                }

                // The names are reused here: eLength and uLength hold end indices, not lengths.
                int ePos = changeIndices[0]; int eLength = changeIndices[1];
                int uPos = ul.Start; int uLength = ul.End;
                //delete the underline
                if ((ePos >= uPos && ePos < uLength) || // edit in the middle
                    (eLength > uPos && eLength <= uLength) || // edit terminates the underline
                    (ePos <= uPos && eLength >= uLength) || // edit took over the underline entirely
                    (uPos == uLength)) // zero length underline
                {
                    // Forced removal drops hidden underlines as well. If the lookup by range
                    // fails, the entry at i is removed directly, so the list always shrinks by one
                    // here.
                    if (!RemoveUnderline(ul.Start, ul.End, ul.Style, ul.Color, true))
                        underlines.RemoveAt(i);
                    // Stepping i back re-examines the element that slid into slot i after the
                    // removal. The loop condition i >= 0 allows this when i was 0.
                    i--; // check the next underline after the remove for edge cases
                    continue;
                }
            }

            //re-sort the underlines array
            if (reordered)
                underlines.Sort(underlineComparer);
        }

        private void CallTextChanged()
        {
            if (TextChanged != null)
                TextChanged(this, null);
        }

        /// <summary>
        /// Repaints underlines of the given control.
        /// </summary>
        public virtual void FullPaint(bool refreshTextBox)
        {

            prePaint();

            if (refreshTextBox)
                textBox.Refresh();

            QuickPaint();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void QuickPaint()
        {
            // While the repaint countdown is running (timeSinceRepaintCall > 0), painting is
            // skipped so underlines are not drawn at stale positions in the middle of typing.
            // After a paint, the count is set to 0, which means idle.
            if (repaintTimer == 0 || timeSinceRepaintCall <= 0)
            {
                paint();
                timeSinceRepaintCall = 0;
                underlinesArePainted = true;
            }
        }

        /// <summary>
        /// Immediately erases the underlines without regard to the time since the last call.  Repaints are disabled
        /// until the timer re-calls paint.
        /// </summary>
        private void EraseUnderlines()
        {
            try
            {
                textBoxCanvas = Graphics.FromHwnd(textBox.Handle);
                // Fills the 15 px strip at the bottom of the control with white and clears the
                // painted flag. Repaints resume once the timer has elapsed.
                textBoxCanvas.FillRectangle(whiteBrush, 0, textBox.Height - 15, textBox.Width, 15);
            }
            finally
            {
                textBoxCanvas.Dispose();
            }
            underlinesArePainted = false;
        }

        /// <summary>
        /// Runs on a background thread as a debounce. It sleeps in 250 ms steps until
        /// timeSinceRepaintCall reaches repaintTimer, and each text change resets the count to 1,
        /// so the wait restarts. With repaintTimer = 1000 and no further typing, the loop sleeps
        /// four times (1, 251, 501, 751, 1001) and then requests one text update and one repaint.
        /// </summary>
        private void startRepaintTimer()
        {
            timeSinceRepaintCall = 1;
            // timeSinceRepaintCall is also written from the UI thread in OnTextChanged, OnLeave
            // and QuickPaint, so the wait can be cut short or extended from outside this thread.
            while (timeSinceRepaintCall < repaintTimer)
            {
                Thread.Sleep(250);
                timeSinceRepaintCall += 250;
            }
            timeSinceRepaintCall = 0;

            // BeginInvoke needs a window handle, and both queued calls must run on the UI thread
            // because they read the text box and draw on it. Without a handle, nothing is queued.
            if (textBox.IsHandleCreated)
            {
                // The two-element array supplies null for both sender and event args, which
                // onTextChangedHandler accepts because it only reads textBox.Text.
                textBox.BeginInvoke(new TwoArgsDelegate(onTextChangedHandler), new object[2]);
                textBox.BeginInvoke(new BoolArgsDelegate(FullPaint), new object[] { true });
            }
        }

        /// <summary>
        /// Repaints the underlines for a textbox when it is invalidated.
        /// </summary>
        protected void OnTextBoxInvalidated(object sender, InvalidateEventArgs e)
        {

            FullPaint(true);
        }

        /// <summary>
        /// Finishes the adapter when the textbox is disposed.
        /// </summary>
        protected void OnTextBoxDisposed(object sender, EventArgs e)
        {
            this.Finish();
        }

        delegate void BoolArgsDelegate(bool arg);

        delegate void DelayedScrollDelegate();

        delegate void TwoArgsDelegate(object sender, EventArgs evntargs);

        public static System.Windows.Forms.MouseButtons MenuMouseButton = System.Windows.Forms.MouseButtons.Right;

        /// <summary>
        /// Creates the int[] returned by <see cref="IdentifyChange"/>.
        /// </summary>
        private int[] changeIndices = new int[2];
        /// <summary>
        /// The list of underlines to be painted if visible.
        /// </summary>
        protected ArrayList underlines = new ArrayList();

        /// <summary>
        /// The list of underlines managed by this adapter.
        /// </summary>
        internal ArrayList Underlines
        {
            get { return underlines; }
            set { underlines = value; }
        }

        /// <summary>
        /// Dash pattern used for dashed underlines.
        /// </summary>
        private static float[] dashPenPattern = new float[] { 1, 1 };

        /// <summary>
        /// Determines where and if a change happened in the text.
        /// </summary>
        /// <returns>Position in string where the change happend, length of replaced text in the change.</returns>
        protected int[] IdentifyChange()
        {
            // get change position
            int change = -1;
            int min = (this.currentText.Length > this.oldText.Length) ? this.oldText.Length : this.currentText.Length;
            for (int i = 0; i < min && change < 0; i++)
            {
                if (currentText[i] != oldText[i])
                {
                    change = i;
                }
            }
            // No difference inside the common prefix means the edit is an append or a truncation
            // at the end of the shorter text. Identical texts "abc" and "abc" give change = 3.
            if (change == -1) change = (this.currentText.Length > this.oldText.Length) ? this.oldText.Length : this.currentText.Length;
            // get change length
            int length = -1;
            for (int i = 1; i <= min && length < 0; i++)
            {
                if (currentText[currentText.Length - i] != oldText[oldText.Length - i])
                {
                    length = this.currentText.Length - i + 1;
                }
            }
            // Keeps the end index from falling before the start, which happens when the common
            // prefix and suffix overlap, for example for a pure deletion or for identical texts.
            if (length < change) length = change;
            // When either text is empty, the whole new text counts as the changed run, starting at
            // 0.
            if (min == 0)
            {
                change = 0;
                length = currentText.Length;
            }

            return new int[] { change, length };
        }

        private UnderlineComparer underlineComparer = new UnderlineComparer();

        /// <summary>
        /// Orders underlines by Start, then by End. Two underlines compare equal only when both
        /// bounds match, which is what the BinarySearch in FindUnderLineAt relies on.
        /// </summary>
        private class UnderlineComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                Underline ux = x as Underline;
                Underline uy = y as Underline;

                int startComparison = ux.Start.CompareTo(uy.Start);
                if (startComparison != 0)
                    return startComparison;

                if (ux.End > uy.End)
                    return 1;
                if (ux.End == uy.End)
                    return 0;
                return -1;
            }
        }

        /// <summary>
        /// Determines the index of the first underline sitting in what is currently visible in the RichTextBox coordinate space. Note that this is a hint only,
        /// its assumed that some of the underlines in the current coordinate space might start before this index. This only works if there are more than 
        /// 100 characters of text and provides a speed boost if there are lots of underlines.
        /// </summary>
        /// <returns>Index of first visible underline</returns>
        protected int getFirstVisibleUnderline()
        {
            // The hint is only used for texts longer than 100 characters. Shorter texts always
            // start painting from the first underline.
            if (textBox.Text.Length > 100)
            {
                int pos = binarySearch(underlines, textBox.GetFirstVisibleCharIndex());
                // binarySearch returns -(low + 1) on a miss, so negating gives low + 1. The
                // decrement below then yields low, the first underline starting after the first
                // visible character. On a hit at mid, the result becomes mid - 1, which steps back
                // one entry.
                if (pos < 0)
                    pos = -pos;
                if (pos > 0)
                    pos--;
                return pos;
            }
            return 0;
        }

        /// <summary>
        /// Binary search over the underlines by their start position.
        /// </summary>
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
            return -(low + 1);  // key not found.
        }

        /// <summary>
        /// Sets up the hidden graphics object with the underlines
        /// </summary>
        protected virtual void prePaint()
        {
            // There is no buffer while the control has zero width or height, and there is then
            // nothing to prepare.
            if (bmpGraphics == null)
            {
                return;
            }

            // Caches the baseline offset for each line, keyed by pixel Y, so each text line is
            // queried only once per paint.
            Hashtable baseline = new Hashtable();
            try
            {
                // Locks the buffer's Graphics so this code does not run while OnResize or another
                // prePaint call is using it.
                lock (bmpGraphics)
                {
                    // The buffer is cleared to transparent so that paint() overlays only the
                    // underline pixels onto the control.
                    bmpGraphics.Clear(Color.Transparent);



                    int first = getFirstVisibleUnderline();
                    int start;
                    int end;
                    Point pStart;
                    Point pEnd;
                    Underline ul;
                    for (int i = first; i < underlines.Count; i++)
                    {
                        ul = underlines[i] as Underline;
                        if (ul.Hidden) continue;
                        start = ul.Start;
                        end = ul.End;

                        #region Calulate Height of Underline


                        Pen pen = new Pen(ul.Color, 1);

                        // store y position
                        pStart = textBox.GetPosFromCharIndex(start);
                        //this exception is too weird to do anything about I found that it will occur if you have a selected big chunk of text bigger than the actual box,
                        //But firts character is visible
                        if (pStart.Y < -12 || pStart.Y > textBox.Height) continue; //i.e. in the box
                        pEnd = textBox.GetPosFromCharIndex(end);

                        // Both cache entries are filled from the start character, which the
                        // single-line branch and calculateMultilineUnderlines read back.
                        if (baseline[pEnd.Y] == null) baseline[pEnd.Y] = textBox.GetBaselineOffsetAtCharIndex(start);
                        if (baseline[pStart.Y] == null) baseline[pStart.Y] = textBox.GetBaselineOffsetAtCharIndex(start);

                        if (pStart.Y != pEnd.Y) // check for multiple lines
                        {
                            calculateMultilineUnderlines(pStart, pEnd, start, end, baseline, pen, ul.Style);
                        }
                        else // single line
                        {
                            // calculate the position of the line
                            if (baseline[pStart.Y] == null) baseline[pStart.Y] = textBox.GetBaselineOffsetAtCharIndex(end);
                            // Moves the point from the top of the line to one pixel above the
                            // baseline, where the underline is drawn.
                            pStart.Y += (int)baseline[pStart.Y] - 1;
                            if (baseline[pEnd.Y] == null) baseline[pEnd.Y] = textBox.GetBaselineOffsetAtCharIndex(end);
                            pEnd.Y += (int)baseline[pEnd.Y] - 1;
                            paintUnderline(bmpGraphics, pStart, pEnd, ul.Style, pen);
                        }

                        #endregion
                    }
                }
            }
            catch(ArgumentException e)
            {
                //textBox might not be correct any more
            }

        }

        /// <summary>
        /// When the underline spans multiple lines, this method calcualtes each line's underline seperetely.
        /// </summary>
        /// <param name="pStart">Point of first character.</param>
        /// <param name="pEnd">Point of last character.</param>
        /// <param name="start">Index of first character.</param>
        /// <param name="end">Index of last character.</param>
        /// <param name="baseline">Height of the line the character sits on.</param>
        /// <param name="pen">Colour of the underline.</param>
        /// <param name="style">Underline style.</param>
        private void calculateMultilineUnderlines(Point pStart, Point pEnd, int start, int end, Hashtable baseline, Pen pen, UnderlineStyle style)
        {
            // Finds the first character after start whose Y differs from the start line. The
            // character before it ends the first segment, and the character itself starts the
            // second segment.
            Point firstEndOfLine = pEnd; // default impossiblly high value
            Point lastEndOfLine = pEnd;
            for (int i = start; i <= end; i++)
            {
                Point pTemp = firstEndOfLine = textBox.GetPosFromCharIndex(i);

                if (pTemp.Y != pStart.Y)
                {
                    if (i > start)
                        lastEndOfLine = textBox.GetPosFromCharIndex(i - 1);
                    else
                        lastEndOfLine = textBox.GetPosFromCharIndex(i);
                    // Setting i past end stops the scan at the first line break.
                    i = end + 1;
                }
            }

            // calculate the position of the line (first half of multiline)
            pStart.Y += (int)baseline[pStart.Y] - 1;
            // lastEndOfLine lies on the start line, so its Y is already in the baseline cache
            // filled by prePaint.
            lastEndOfLine.Y += (int)baseline[lastEndOfLine.Y] - 1;

            paintUnderline(bmpGraphics, pStart, lastEndOfLine, style, pen);


            pStart = firstEndOfLine;
            if (baseline[pStart.Y] == null) baseline[pStart.Y] = textBox.GetBaselineOffsetAtCharIndex(end);
            pStart.Y += (int)baseline[pStart.Y] - 1;
            if (baseline[pEnd.Y] == null) baseline[pEnd.Y] = textBox.GetBaselineOffsetAtCharIndex(end);
            pEnd.Y += (int)baseline[pEnd.Y] - 1;
            paintUnderline(bmpGraphics, pStart, pEnd, style, pen);
        }
        /// <summary>
        /// Draws the underline for the given pen according to the user's style selection
        /// </summary>
        /// <param name="g">The graphics interface for the control</param>
        /// <param name="start">The point just before the underline should beging (on the text's baseline) </param>
        /// <param name="end">The point just before the underline should end (on the text's baseline) </param>
        /// <param name="style">The style of underline to be drawn</param>
        /// <param name="pen">The pen specifying the color, width, etc.. of the underline</param>
        public static void paintUnderline(Graphics g, Point start, Point end, UnderlineStyle style, Pen pen)

        {
            // Points are swapped so that the drawing loops below always run left to right.
            if (start.X > end.X)
            {
                Point swap = start; start = end; end = swap;
            }

            switch (style)
            {
                // Any unknown style value is drawn as a single line.
                default:
                    //undefined values shpuld get single underliens
                    g.DrawLine(pen, start, end);
                    break;

                case UnderlineStyle.Single:
                    g.DrawLine(pen, start, end);
                    break;

                case UnderlineStyle.Dashed:
                    pen.DashPattern = dashPenPattern;
                    g.DrawLine(pen, start, end);
                    break;

                case UnderlineStyle.Double:
                    g.DrawLine(pen, start, end);
                    end.Y += 2;
                    start.Y = end.Y;
                    g.DrawLine(pen, start, end);
                    break;
                case UnderlineStyle.HighlightRectangle:
                    // The filled rectangle covers the 10 px above the baseline point, behind the
                    // word itself.
                    g.FillRectangle( new SolidBrush(pen.Color), start.X, start.Y - 10, end.X - start.X, 10);
                    break;
                case UnderlineStyle.Wavy:
                    // zig zag width 2, height 2, period 4

                    // base case, undelrine is too small to split up into detailed wavy one
                    if (end.X - start.X <= 4)
                    {
                        g.DrawLine(pen, start, end);
                        break;
                    }
                    // draw the zig zag for the start.Y line
                    for (int x = start.X; x <= end.X - 2; x += 4)
                    {
                        g.DrawLine(pen, x, start.Y, x + 2, start.Y + 2);
                    }
                    // draw the zag zig for the start.Y + 2 line
                    for (int x = start.X + 2; x <= end.X - 2; x += 4)
                    {
                        g.DrawLine(pen, x, start.Y + 2, x + 2, start.Y);
                    }
                    break;
                case UnderlineStyle.Wavy2:
                    // zig zag width 4, height 2, period 6

                    // base case, undelrine is too small to split up into detailed wavy one
                    if (end.X - start.X <= 4)
                    {
                        g.DrawLine(pen, start, end);
                        break;
                    }
                    // draw the zig zag for the start.Y line
                    for (int x = start.X; x <= end.X - 3; x += 6)
                    {
                        g.DrawLine(pen, x, start.Y, x + 2, start.Y + 2);
                    }
                    // draw the zag zig for the start.Y + 2 line
                    for (int x = start.X + 3; x <= end.X - 3; x += 6)
                    {
                        g.DrawLine(pen, x, start.Y + 2, x + 3, start.Y);
                    }
                    break;
                case UnderlineStyle.Wavy3:
                    // zig zag width 6, height 2, period 6

                    // base case, undelrine is too small to split up into detailed wavy one
                    if (end.X - start.X <= 4)
                    {
                        g.DrawLine(pen, start, end);
                        break;
                    }
                    // draw the zig zag for the start.Y line
                    for (int x = start.X; x <= end.X - 3; x += 6)
                    {
                        g.DrawLine(pen, x, start.Y, x + 3, start.Y + 2);
                    }
                    // draw the zag zig for the start.Y + 2 line
                    for (int x = start.X + 3; x <= end.X - 3; x += 6)
                    {
                        g.DrawLine(pen, x, start.Y + 2, x + 3, start.Y);
                    }
                    break;
                case UnderlineStyle.ThinWavy:
                    // zig zag width 2, height 1, period 4

                    // base case, undelrine is too small to split up into detailed wavy one
                    if (end.X - start.X <= 4)
                    {
                        g.DrawLine(pen, start, end);
                        break;
                    }
                    // draw the zig zag for the start.Y line
                    for (int x = start.X; x <= end.X - 2; x += 4)
                    {
                        // ThinWavy draws above the base point, between start.Y - 1 and start.Y,
                        // unlike the other wavy styles, which draw downward.
                        g.DrawLine(pen, x, start.Y - 1, x + 2, start.Y);
                    }
                    // draw the zag zig for the start.Y + 2 line
                    for (int x = start.X + 2; x <= end.X - 2; x += 4)
                    {
                        g.DrawLine(pen, x, start.Y, x + 2, start.Y - 1);
                    }
                    break;
                case UnderlineStyle.Bar:
                    g.DrawLine(pen, start, end);    // bottom underline
                    // The end bars sit one pixel outside the word and rise 5 px from just below
                    // the baseline.
                    g.DrawLine(pen, start.X - 1, start.Y + 1, start.X - 1, start.Y - 4);    // left bar
                    g.DrawLine(pen, end.X + 1, end.Y + 1, end.X + 1, end.Y - 4);    // right bar
                    break;
                case UnderlineStyle.ThinBar:
                    g.DrawLine(pen, start.X, start.Y - 1, end.X, end.Y - 1);    // bottom underline
                    g.DrawLine(pen, start.X, start.Y, start.X, start.Y - 2);    // left bar
                    g.DrawLine(pen, end.X, end.Y, end.X, end.Y - 2);    // right bar
                    break;
            }
        }

        /// <summary>
        /// Gets the bitmap holding the underline buffer, creating it if needed.
        /// </summary>
        public Bitmap BackgroundBMP
        {
            get
            {
                if (bmp == null)
                {
                    bmp = new Bitmap(textBox.Width, textBox.Height);
                }
                return bmp;
            }
        }

        /// <summary>
        /// Draws the hidden underline buffer to the visible control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected virtual void paint()
        {
            // There is nothing to draw until a buffer exists, for example while the control has
            // zero size.
            if (bmp == null)
                return;
            try
            {
                // A Graphics is taken from the handle for each paint and released in the finally
                // block, so none is held between paints.
                textBoxCanvas = Graphics.FromHwnd(textBox.Handle);
                textBoxCanvas.DrawImageUnscaled(bmp, 0, 0);
          
            }
            catch (Exception e)
            {
                //swallow this
                Console.WriteLine(e.Message);
            }
            finally
            {
                textBoxCanvas.Dispose();
            }
        }

        /// <summary>
        /// Repaints the underline buffer when the textbox scrolled by mouse.
        /// </summary>
        private void OnTextBoxPaint(object sender, System.EventArgs e)
        {
            // Paint events are ignored during keyboard or mouse scrolling, except in middle-button
            // scroll mode, where positions must be recomputed.
            if (!inScroll || middleScroll)
            {
                if (middleScroll)
                    FullPaint(false);
                else
                    QuickPaint();
            }
        }

        /// <summary>
        /// Repaints the underlines when an arrow key is presssed without letting go.
        /// </summary>
        protected virtual void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Navigation keys mark a scroll in progress. With a repaint timer, painted underlines
            // are erased at once so they do not stay at old positions while the text moves.
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.PageUp || e.KeyCode == Keys.PageDown || e.KeyCode == Keys.Enter)
            {
                inScroll = true;
                if(repaintTimer > 0 && underlinesArePainted)
                    EraseUnderlines();
            }
            else
                inScroll = false;

            // The Apps key and Shift+F10 are the Windows keyboard shortcuts for a context menu.
            // The caret position stands in for the click position.
            if (e.KeyCode == Keys.Apps || (e.KeyCode == Keys.F10 && e.Shift))
            {
                // lastRightClickChar is -1 when the position is not inside a visible underline.
                // Subscribers use it to decide whether to offer spelling suggestions.
                if (isPositionInUnderline(textBox.SelectionStart))
                    lastRightClickChar = textBox.SelectionStart;
                else
                    lastRightClickChar = -1;

                lastContextMenuFromKeyboard = true;
                if (RequestingContextMenu != null)
                    RequestingContextMenu(this, EventArgs.Empty);
            }

            if (KeyDown != null)
                KeyDown(this, e);
        }

        /// <summary>
        /// Resets notice that key is NOT in navigation mode.
        /// </summary>
        protected virtual void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (KeyUp != null)
                KeyUp(this, e);

            inScroll = false;
            // After a key is released, a repaint happens only when no countdown is pending. The
            // text box itself is refreshed only when there is no repaint timer.
            if (repaintTimer == 0 || timeSinceRepaintCall == 0)
                FullPaint(repaintTimer == 0);
        }

        /// <summary>
        /// true if this texbox or one of it's parents (recursively) is disposing
        /// </summary>
        /// <param name="c">Control to check</param>
        /// <returns>true if this texbox or one of it's parents (recursively) is disposing</returns>
        private bool GetAnyDisposingInHierarchy(IAYTTextBox c)
        {
            if (c.Disposing) return true;
            Control parent = c.Parent;
            while (parent != null)
            {
                if (parent.Disposing) return true;
                parent = parent.Parent;
            }
            return false;
        }
        
        /// <summary>
        /// Keep a lookout for the control leaving so that the repaint timer can get reset.
        /// </summary>
        protected virtual void OnLeave(object sender, EventArgs e)
        {
            // Zeroing the countdown lets QuickPaint draw immediately when focus leaves, even while
            // the timer is running.
            timeSinceRepaintCall = 0;
            QuickPaint();

            // Leave is not forwarded while the handle is being recreated or while this control or
            // any of its parents is disposing.
            if (!textBox.RecreatingHandle && !GetAnyDisposingInHierarchy(textBox) && Leave != null)
                Leave(this, e);
        }

        private void OnFormatChanged(object sender, EventArgs e)
        {
            FullPaint(true);
        }

        /// <summary>
        /// Checks if a visible underline covers the given character index
        /// </summary>
        public bool isPositionInUnderline(int index)
        {
            int end;
            bool retval = false;
            foreach (Underline u in underlines)
            {
                int start = u.Start;
                end = u.End;
                // Both bounds are inclusive, so the character at End also counts as inside. Hidden
                // underlines never match.
                if (start <= index && end >= index && !u.Hidden)
                    retval = true;
            }
            return retval;
        }

        /// <summary>
        /// Determines whether or not in scroll mode.
        /// </summary>
        protected virtual void OnMousePressed(object sender, MouseEventArgs e)
        {
            if (this.debugMessages)
                Zallavio.RapidSpell.Logger.Log(e.Button.ToString() + " clicked " + (sender == this.textBox).ToString() + " " + sender);

            // MenuMouseButton is static, so changing it affects every adapter. A press on that
            // button records the clicked character and raises RequestingContextMenu.
            if ((e.Button & MenuMouseButton) != MouseButtons.None && sender == this.textBox)
            {
                int index = textBox.GetCharIndexFromPos(new Point(e.X, e.Y));

                if (isPositionInUnderline(index))
                    lastRightClickChar = index;
                else
                    lastRightClickChar = -1;

                lastContextMenuFromKeyboard = false;

                if (RequestingContextMenu != null)
                    RequestingContextMenu(this, EventArgs.Empty);
            }
            else if (sender == this.textBox)
            {
                // Each middle-button press toggles middleScroll. While it is on, paint events
                // trigger a full re-layout instead of a buffer blit.
                if (e.Button == MouseButtons.Middle)
                    middleScroll = !middleScroll;

                lastRightClickChar = -1;
                inScroll = true;
            }

        }

        /// <summary>
        /// Repaints the underlines for the remaining mouse coordinates.
        /// </summary>
        protected virtual void OnMouseReleased(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && sender == textBox)
            {
                inScroll = false;
                // Skipping the refresh for InkEdit leaves its own drawing after a left click
                // alone.
                if (!isInkEdit)
                    FullPaint(true);
                if (MouseReleased != null)
                    MouseReleased(this, e);
            }

        }
        
        /// <summary>
        /// Repaints the underlines for the moved textbox.
        /// </summary>
        private void OnTextBoxScroll(object sender, EventArgs e)
        {
            if (repaintTimer > 0 && underlinesArePainted)
            {
                EraseUnderlines();
            }
            inScroll = true;
            FullPaint(true);
        }

        void OnTextBoxScrollEnd(object sender, EventArgs e)
        {
            if (repaintTimer > 0 && underlinesArePainted)
            {
                EraseUnderlines();
            }
            inScroll = false;
            FullPaint(true);
        }

        private void OnMouseWheel(object sender, MouseEventArgs e)
        {
            // The wheel scroll is handled three times: at once, after 200 ms and after 400 ms. The
            // last call ends scroll mode and repaints at the settled position.
            OnTextBoxScroll(this, null);
            
            Thread t = new Thread(new ThreadStart(this.DelayScroll));
            t.Start();

            Thread t2 = new Thread(new ThreadStart(this.DelayScrollEnd));
            t2.Start();
        }

        /// <summary>
        /// Delay the call to OnTextBoxScroll until any sort of scrolling has completed
        /// </summary>
        private void DelayScroll()
        {
            Thread.Sleep(200);
            if (textBox.IsHandleCreated)
                textBox.BeginInvoke(new DelayedScrollDelegate(DelayedTextBoxScroll));
        }

        private void DelayScrollEnd()
        {
            Thread.Sleep(400);
            if (textBox.IsHandleCreated)
                textBox.BeginInvoke(new DelayedScrollDelegate(DelayedTextBoxScrollEnd));

        }

        private void DelayedTextBoxScroll()
        {
            OnTextBoxScroll(this, null);

        }

        private void DelayedTextBoxScrollEnd()
        {
            OnTextBoxScrollEnd(this, null);
        }

        private void OnScrollCaret(object sender, EventArgs e)
        {
        }

        private void OnResize(Object sender, EventArgs e)
        {
            // While settingHideSelection is set, resize events do not rebuild the buffer.
            if (!settingHideSelection)
            {
                try
                {
                    // The old buffer is released before a new one matching the new size is
                    // created. A zero size leaves the buffer null, as in init.
                    if (bmpGraphics != null)
                        bmpGraphics.Dispose();
                    if (bmp != null)
                        bmp.Dispose();

                    textBoxCanvas = Graphics.FromHwnd(textBox.Handle);

                    //work around to avoid argument exception from bitmaps.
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
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
                finally
                {
                    textBoxCanvas.Dispose();
                }
                // FullPaint(false) redraws into the new buffer without forcing the text box to
                // refresh.
                FullPaint(false);
            }

        }

        /// <summary>
        /// Returns the number of spelling errors that are not hidden
        /// </summary>
        /// <returns></returns>
        internal int GetNumberOfCurrentSpellingErrors()
        {
            // Counts only visible underlines. Hidden ones are kept in the list but are not
            // reported as errors.
            int count=0;
            foreach (object o in Underlines)
            {
                if (!((Underline)o).Hidden)
                    count++;
            }
            return count;
        }
    }
}
