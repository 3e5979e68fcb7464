using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using Zallavio.RapidSpell;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Links a dialog checker and an as-you-type checker, keeping their ignored words in step and
    /// refreshing the as-you-type underlines after dialog activity.
    /// </summary>
    [Designer(typeof(System.ComponentModel.Design.ComponentDesigner))]
    [ToolboxBitmap(typeof(System.Drawing.Bitmap))]
    [DesignTimeVisible(true)]
    [ToolboxItem(true)]
    public class RapidSpellAYTDialogCoupler : System.ComponentModel.Component
    {

        RapidSpellDialog rapidSpellDialog = null;
        RapidSpellAsYouType rapidSpellAsYouType = null;

        /// <summary>
        /// The main Dialog object which this as you type will work with
        /// </summary>
        [Category("Behavior"),
        Description("The RapidSpellDialog Control.")]
        public RapidSpellDialog RapidSpellDialog
        {
            get
            {
                return rapidSpellDialog;
            }

            set
            {
                rapidSpellDialog = value;
                // The order in which the two properties are assigned does not matter, because
                // configure runs from both setters.
                configure();
            }
        }
        /// <summary>
        /// The As You Type object which this as you type will work with
        /// </summary>
        [Category("Behavior"),
        Description("The RapidSpellAsYouType Control.")]
        public RapidSpellAsYouType RapidSpellAsYouType
        {
            get
            {
                return rapidSpellAsYouType;
            }

            set
            {
                rapidSpellAsYouType = value;
                configure();

            }
        }

        /// <summary>
        /// Wires events only once both components are set. Each call adds the handlers again, so
        /// setting either property more than once after both are assigned subscribes duplicates and
        /// every event is handled several times.
        /// </summary>
        void configure()
        {
            
            if (RapidSpellDialog!=null && RapidSpellAsYouType!=null)
            {
                
                //Setup RSD to make AYT repaint/hide bad words
                this.RapidSpellDialog.SpellCheckStartedTextBox+=new RapidSpellDialog.TextBoxSpellCheckEventHandler(RSDStarted);
                this.RapidSpellDialog.SpellCheckFinishedTextBox+=new RapidSpellDialog.TextBoxSpellCheckEventHandler(RSDFinished);
                this.RapidSpellDialog.WordIgnored+=new RapidSpellDialog.WordIgnoredEventHandler(RSDWordIgnored);
                this.RapidSpellDialog.WordChanged+=new RapidSpellDialog.WordChangedEventHandler(RSDWordChanged);
                this.RapidSpellDialog.WordAdded+=new RapidSpellDialog.WordAddedEventHandler(RSDWordAdded);
            
                //Setup AYT to update RSD ignore list
                this.RapidSpellAsYouType.WordIgnored+=new RapidSpellAsYouType.WordIgnoredEventHandler(RSAWordIgnored);
                this.RapidSpellAsYouType.WordAdded+=new RapidSpellAsYouType.WordAddedEventHandler(RSAWordAdded);
            }
        }

        /// <summary>
        /// RSD changed - recheck AYT words
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RSDWordAdded(object sender, Zallavio.RapidSpell.Event.WordAddedEventArgs e)
        {
            //Tell RapidSpellChecker to ignore this word
            this.RapidSpellAsYouType.RapidSpellChecker.IgnoreAll(e.BadWord.Word);

            //force AYT to recheck all text 

            this.RapidSpellAsYouType.ForceCheckAll();
        }

        /// <summary>
        /// RSD changed - recheck AYT words
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RSDWordIgnored(object sender, Zallavio.RapidSpell.Event.WordIgnoredEventArgs e)
        {

            // Only "ignore all" is passed on to the as-you-type checker; a single ignore affects
            // just that occurrence in the dialog, so only a repaint follows.
            if (e.All)
            {
                //Tell RapidSpellChecker to ignore this word
                this.RapidSpellAsYouType.RapidSpellChecker.IgnoreAll(e.BadWord.Word);
                //force AYT to recheck all text 
                this.RapidSpellAsYouType.ForceCheckAll();
            }

            delayPaint();
        }



        /// <summary>
        /// RSD changed - recheck AYT words
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RSDWordChanged(object sender, Zallavio.RapidSpell.Event.WordChangedEventArgs e)
        {
            // The replaced text changes what the as-you-type checker sees, so everything is
            // checked again before the delayed repaint.
            this.RapidSpellAsYouType.ForceCheckAll();
            delayPaint();
        }

        /// <summary>
        /// RSD started - repaint AYT underlines
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RSDStarted(object sender, Zallavio.RapidSpell.Event.TextBoxSpellCheckEventArgs e)
        {
            delayPaint();
        }

        /// <summary>
        /// RSD finished - repaint AYT underlines
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RSDFinished(object sender, Zallavio.RapidSpell.Event.TextBoxSpellCheckEventArgs e)
        {
            delayPaint();
        }
                
        /// <summary>
        /// Word Added to AYT, add same word to RSD
        /// so when user uses RSD, the word will be ignored
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        public void RSAWordAdded(object sender, Zallavio.RapidSpell.Event.WordAddedEventArgs e)
        {
            // Added words are shared as ignore-all in the dialog's engine rather than added to its
            // dictionary, so the dialog skips them from then on.
            this.RapidSpellDialog.CheckerEngine.IgnoreAll(e.BadWord.Word);
        }

        /// <summary>
        /// Word ignored in AYT, ignore same word in RSD
        /// so when user uses RSD, the word will be ignored
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        public void RSAWordIgnored(object sender, Zallavio.RapidSpell.Event.WordIgnoredEventArgs e)
        {
            //Tell RapidSpellDialog to ignore word
            if (e.All)
                rapidSpellDialog.CheckerEngine.IgnoreAll(e.BadWord.Word);
        }



        /// <summary>
        /// Parameterless delegate used to hand RepaintUnderlines to ProxyInvoke.
        /// </summary>
        delegate void dpDelegate();
        private void delayPaintThread()
        {
            // The 200 ms sleep lets the dialog finish its own update before the underlines are
            // redrawn; it runs on the worker thread, so the UI thread is not blocked.
            System.Threading.Thread.Sleep(200);
            // The repaint touches controls, so it is marshalled back through the dialog's
            // ProxyInvoke rather than run on this worker thread.
            rapidSpellDialog.ProxyInvoke(new dpDelegate(RepaintUnderlines));
        }

        private void RepaintUnderlines()
        {
            this.RapidSpellAsYouType.RepaintUnderlines();
        }
        private void delayPaint()
        {
            // delayThread is a local that starts as null, so the check below always passes and
            // every call starts a new thread; calls made close together are not merged into one
            // repaint.
            System.Threading.Thread delayThread = null;

            if (delayThread == null || !delayThread.IsAlive)
            {
                delayThread = new System.Threading.Thread(new System.Threading.ThreadStart(delayPaintThread));

                // As a background thread it does not keep the process alive if the application
                // exits during the delay.
                delayThread.IsBackground = true;

                delayThread.Start();
            }           
        }
    }
}
