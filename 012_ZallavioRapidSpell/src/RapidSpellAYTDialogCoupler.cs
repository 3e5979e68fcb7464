namespace Zallavio.RapidSpell
{
	using System.ComponentModel;
	using System.Drawing;
	using Zallavio.RapidSpell;
    using Zallavio.RapidSpell.Event;
	using System.Threading;

    /// <summary>
    /// Couples RapidSpell dialog and as-you-type components
    /// </summary>
    [Designer(typeof(System.ComponentModel.Design.ComponentDesigner)), ToolboxBitmap(typeof(System.Drawing.Bitmap)), DesignTimeVisible(true), ToolboxItem(true)]
    public class RapidSpellAYTDialogCoupler : System.ComponentModel.Component
    {
		protected override void Dispose( bool disposing ) 
		{
            // Either component may be unset, so each is unhooked only when present; removing a
            // handler that was never added has no effect.
            if (this.RapidSpellDialog != null)
            {
                this.RapidSpellDialog.SpellCheckStartedTextBox -= new RapidSpellDialog.TextBoxSpellCheckEventHandler(RSDStarted);
                this.RapidSpellDialog.SpellCheckFinishedTextBox -= new RapidSpellDialog.TextBoxSpellCheckEventHandler(RSDFinished);
                this.RapidSpellDialog.WordIgnored -= new RapidSpellDialog.WordIgnoredEventHandler(RSDWordIgnored);
                this.RapidSpellDialog.WordChanged -= new RapidSpellDialog.WordChangedEventHandler(RSDWordChanged);
                this.RapidSpellDialog.WordAdded -= new RapidSpellDialog.WordAddedEventHandler(RSDWordAdded);
            }
            if (this.RapidSpellAsYouType != null)
            {
                this.RapidSpellAsYouType.WordIgnored -= new RapidSpellAsYouType.WordIgnoredEventHandler(RSAWordIgnored);
                this.RapidSpellAsYouType.WordAdded -= new RapidSpellAsYouType.WordAddedEventHandler(RSAWordAdded);
            }
			// Handlers are removed before the base disposal so neither component keeps calling
			// into this disposed coupler.
			base.Dispose( disposing );
		}
        /// <summary>
        /// The RapidSpellDialog object.
        /// </summary>
        [Category("Behavior"),Description("The RapidSpellDialog Control.")]
        public RapidSpellDialog RapidSpellDialog
        {
            get
            {
                return rapidSpellDialog;
            }
            set
            {
                rapidSpellDialog =  value;
                configure();
            }
        }

        /// <summary>
        /// The RapidSpellAsYouType object.
        /// </summary>
        [Category("Behavior"), Description("The RapidSpellAsYouType Control.")]
        public RapidSpellAsYouType RapidSpellAsYouType
        {
            get
            {
                return rapidSpellAsYouType;
            }
            set
            {
                rapidSpellAsYouType =  value;
                configure();
            }
        }

        private void configure()
        {
            // Events are wired only once both components are set, since each handler uses both.
            // Setting the second property, whichever it is, completes the coupling.
            if (this.RapidSpellDialog != null && this.RapidSpellAsYouType != null)
            {
                //dialog->as-you-type events
                this.RapidSpellDialog.SpellCheckStartedTextBox += new RapidSpellDialog.TextBoxSpellCheckEventHandler(RSDStarted);
                this.RapidSpellDialog.SpellCheckFinishedTextBox += new RapidSpellDialog.TextBoxSpellCheckEventHandler(RSDFinished);
                this.RapidSpellDialog.WordIgnored += new RapidSpellDialog.WordIgnoredEventHandler(RSDWordIgnored);
                this.RapidSpellDialog.WordChanged += new RapidSpellDialog.WordChangedEventHandler(RSDWordChanged);
                this.RapidSpellDialog.WordAdded += new RapidSpellDialog.WordAddedEventHandler(RSDWordAdded);

                //as-you-type->dialog events
                this.RapidSpellAsYouType.WordIgnored += new RapidSpellAsYouType.WordIgnoredEventHandler(RSAWordIgnored);
                this.RapidSpellAsYouType.WordAdded += new RapidSpellAsYouType.WordAddedEventHandler(RSAWordAdded);
            }
        }

        /// <summary>
        /// raised in the AsYouType object when the dialog is used to add a word.
        /// </summary>
        /// <param name="sender">The sender, which in this case will be the RapidSpellDialog object</param>
        /// <param name="e">e.BadWord.Word property holds the word that was added</param>
        protected virtual void RSDWordAdded(object sender, WordAddedEventArgs e)
        {
            this.RapidSpellAsYouType.RapidSpellChecker.IgnoreAll(e.BadWord.Word);//So far as ayt is concerned, added from dialog means ignore until next spell check.
            this.RapidSpellAsYouType.ForceCheckAll();
        }

        /// <summary>
        /// raised in the AsYouType object when the dialog is used to ignore a word
        /// </summary>
        /// <param name="sender">The sender, which in this case will be the RapidSpellDialog object</param>
        /// <param name="e">e.BadWord.Word property holds the word that was ignored</param>
        protected virtual void RSDWordIgnored(object sender, WordIgnoredEventArgs e)
        {
            // Only "ignore all" is passed to the as-you-type checker; a single ignore affects one
            // occurrence in the dialog, so here it only triggers a repaint.
            if(e.All)
            {
                this.RapidSpellAsYouType.RapidSpellChecker.IgnoreAll(e.BadWord.Word);
                this.RapidSpellAsYouType.ForceCheckAll();
            }
            delayPaint();
        }


        /// <summary>
        /// raised in the AsYouType object when the dialog is used to change a word
        /// </summary>
        /// <param name="sender">The RapidSpellDialog object raised this event</param>
        /// <param name="e">Holds details of the changed word</param>
        protected virtual void RSDWordChanged(object sender, WordChangedEventArgs e)
        {
            // A change edits the text, so every word is checked again before the underlines are
            // redrawn.
            this.RapidSpellAsYouType.ForceCheckAll();
            delayPaint();
        }

        /// <summary>
        /// Underlines are redrawn when a dialog check starts and when it finishes, so they match
        /// the text the dialog is working on.
        /// </summary>
        protected virtual void RSDStarted(object sender, TextBoxSpellCheckEventArgs e)
        {
            delayPaint();
        }

        protected virtual void RSDFinished(object sender, TextBoxSpellCheckEventArgs e)
        {
            delayPaint();
        }

        /// <summary>
        /// raised in the Dialog object when RapidSpellAsYouType is used to add a word.
        /// </summary>
        /// <param name="sender">The sender, which in this case will be the RapidSpellAsYouType object</param>
        /// <param name="e">e.BadWord.Word property holds the word that was added</param>
        protected virtual void RSAWordAdded(object sender, WordAddedEventArgs e)
        {
            // A word added through as-you-type is only ignored-all in the dialog's engine, not
            // added to its dictionary, so it is no longer offered as an error during this dialog's
            // checks.
            this.RapidSpellDialog.CheckerEngine.IgnoreAll(e.BadWord.Word);
        }

        /// <summary>
        /// raised in the Dialog object when RapidSpellAsYouType is used to ignore a word
        /// </summary>
        /// <param name="sender">The sender, which in this case will be the RapidSpellAsYouType object</param>
        /// <param name="e">e.BadWord.Word property holds the word that was ignored</param>
        protected virtual void RSAWordIgnored(object sender, WordIgnoredEventArgs e)
        {
            // A single ignore from as-you-type is not forwarded; only "ignore all" reaches the
            // dialog.
            if(e.All)
                this.RapidSpellDialog.CheckerEngine.IgnoreAll(e.BadWord.Word);
        }

        private void delayPaintThread()
        {
            // Waiting 200 ms before repainting lets the dialog finish its own update of the text
            // first, so the underlines are redrawn against the text as the dialog left it.
            Thread.Sleep(200);
            // This runs on a background thread, so the repaint goes through the dialog's
            // ProxyInvoke rather than calling the as-you-type component directly from this thread.
            this.RapidSpellDialog.ProxyInvoke(new dpDelegate(RepaintUnderlines));
        }

        private delegate void dpDelegate();

        private void RepaintUnderlines()
        {
            this.RapidSpellAsYouType.RepaintUnderlines();
        }

        /// <summary>
        /// Starts a short-lived thread that repaints the as-you-type underlines after a delay, so
        /// dialog handlers return at once instead of blocking.
        /// </summary>
        private void delayPaint()
        {
            Thread delayPaintThread = null;
            if(delayPaintThread==null || !delayPaintThread.IsAlive)
            {
                delayPaintThread = new Thread(new ThreadStart(this.delayPaintThread));
                // As a background thread, a pending repaint never keeps the process alive at exit.
                delayPaintThread.IsBackground = true;
                delayPaintThread.Start();
            }

        }

        private RapidSpellDialog rapidSpellDialog = null;

        private RapidSpellAsYouType rapidSpellAsYouType = null;




    }
}
