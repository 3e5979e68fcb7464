/*
 * Keeps a dialog spell checker and a check-as-you-type control in step. Once both properties are
 * set, it subscribes to each control's events and copies ignores, additions, removals, undos and
 * changes into the other control. It also makes the dialog use the as-you-type control's options
 * object. The dialog's start and finish events turn as-you-type auto-correct off and then back on,
 * with the earlier setting kept in a field between the two calls. After most dialog actions the
 * underlines are repainted at once and again after a short delay, and a flag stops dialog ignores
 * from echoing back into the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.Options;
using Zallavio.RapidSpell.WinForms.Event;
using System.Threading;
using Zallavio.RapidSpell.Event;

namespace Zallavio.RapidSpell
{
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(Bitmap))]
    [DesignTimeVisible(true)]
    /// <summary>
    /// RapidSpell control to avoid increased coupling between the RapidSpellDialog and RapidSpellAsYouType controls.
    /// </summary>
    [Designer("System.ComponentModel.Design.ComponentDesigner, System.Design")]
    public class RapidSpellAYTDialogCoupler : Component
    {
        /// <summary>
        /// Whether AutoCorrect is enabled in check-as-you-type control, to reset back to in dialog after dialog begins, as 
        /// otherwise changed words would tick red.
        /// </summary>
        private bool rsayt_AutoCorrect;

        /// <summary>
        /// The RapidSpellDialog to be coupled with RapidSpellAsYouType.
        /// </summary>
        private RapidSpellDialog rapidSpellDialog;

       /// <summary>
        /// The RapidSpellAsYouType control to be coupled with RapidSpellDialog.
        /// </summary>
        private RapidSpellAsYouType rapidSpellAsYouType;

        /// <summary>
        /// To avoid IgnoreOnce being called twice when IgnoreAll hit.
        /// </summary>
        private bool blockIgnoreEvents;

        /// <summary>
        /// Initializes a new instance
        /// </summary>
        public RapidSpellAYTDialogCoupler()
            : base()
        {
        }

        /// <summary>
        /// Unhook these events otherwise can have ram leak
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            //Unassigned events
            if (RapidSpellDialog != null)
            {
                // Removal works with new delegate instances because delegates compare equal by
                // target and method, so each one matches a handler added in configure.
                this.RapidSpellDialog.SpellCheckStartedTextBox -= new RapidSpellDialog.TextBoxSpellCheckEventHandler(RSDStarted);
                this.RapidSpellDialog.SpellCheckFinishedTextBox -= new RapidSpellDialog.TextBoxSpellCheckEventHandler(RSDFinished);
                this.RapidSpellDialog.WordIgnored -= new Zallavio.RapidSpell.WordIgnoredEventHandler(RSDWordIgnored);
                this.RapidSpellDialog.WordChanged -= new Zallavio.RapidSpell.WordChangedEventHandler(RSDWordChanged);
                this.RapidSpellDialog.WordAdded -= new Zallavio.RapidSpell.WordAddedEventHandler(RSDWordAdded);
                this.RapidSpellDialog.Ready -= new EventHandler(RSDReady);
                this.RapidSpellDialog.Undone -= new UndoEventHandler(RSDUndone);
                // When configure has run, this Options object is the one shared with the
                // as-you-type control, so this detaches from that shared object.
                this.RapidSpellDialog.Options.UserDictionaryDefaultChanged -= new Options.UserOptions.UserDictionaryDefaultChangeEventHandler(Options_UserDictionaryDefaultChanged);
            }
            // Checked separately from the dialog, so the as-you-type handlers are removed even
            // when no dialog is set.
            if (RapidSpellAsYouType != null)
            {
                this.RapidSpellAsYouType.WordIgnored -= new Zallavio.RapidSpell.WordIgnoredEventHandler(RSAWordIgnored);
                this.RapidSpellAsYouType.WordAdded -= new Zallavio.RapidSpell.WordAddedEventHandler(RSAWordAdded);
            }
        }

        /// <summary>
        /// The RapidSpellDialog to couple with the RapidSpellAsYouType control to have interactive debate about how things should go.
        /// </summary>
        [Category("Behavior")]
        [Description("The RapidSpellDialog Control.")]
        public RapidSpellDialog RapidSpellDialog
        {
            get { return rapidSpellDialog; }
            // Every assignment calls configure, which does nothing until both references are
            // non-null, so whichever property is set second does the hooking, in either order.
            set { rapidSpellDialog = value; configure(); }
        }

        /// <summary>
        /// The RapidSpellAsYouType control to couple with the RapidSpellDialog control to have interactive debate about how things should go.
        /// </summary>
        [Category("Behavior")]
        [Description("The RapidSpellAsYouType Control.")]
        public RapidSpellAsYouType RapidSpellAsYouType
        {
            get { return rapidSpellAsYouType; }
            // Same as the dialog setter: configure only acts once the dialog has also been set.
            set { rapidSpellAsYouType = value; configure(); }
        }

        /// <summary>
        /// Hooks up events between the two controls.
        /// </summary>
        private void configure()
        {
            // Both controls are required because every handler below calls into the other control
            // without its own null check.
            if (RapidSpellDialog != null && RapidSpellAsYouType != null)
            {
                //hook up to keep things responsive.
                //RSD to RSA
                this.RapidSpellDialog.SpellCheckStartedTextBox += new RapidSpellDialog.TextBoxSpellCheckEventHandler(RSDStarted);
                // Dialog-to-as-you-type direction: session start and finish, ignore, change, add,
                // remove, ready and undo.
                this.RapidSpellDialog.SpellCheckFinishedTextBox += new RapidSpellDialog.TextBoxSpellCheckEventHandler(RSDFinished);
                this.RapidSpellDialog.WordIgnored += new Zallavio.RapidSpell.WordIgnoredEventHandler(RSDWordIgnored);
                this.RapidSpellDialog.WordChanged += new Zallavio.RapidSpell.WordChangedEventHandler(RSDWordChanged);
                this.RapidSpellDialog.WordAdded += new Zallavio.RapidSpell.WordAddedEventHandler(RSDWordAdded);
                this.RapidSpellDialog.WordRemoved += new WordRemovedEventHandler(RSDWordRemoved);
                this.RapidSpellDialog.Ready += new EventHandler(RSDReady);
                this.RapidSpellDialog.Undone += new UndoEventHandler(RSDUndone);

                //RSA to RSD
                this.RapidSpellAsYouType.WordIgnored += new Zallavio.RapidSpell.WordIgnoredEventHandler(RSAWordIgnored);
                this.RapidSpellAsYouType.WordAdded += new Zallavio.RapidSpell.WordAddedEventHandler(RSAWordAdded);

                // Replaces the dialog's options with the as-you-type control's object so both read
                // the same settings. The two option handlers are hooked after this assignment, so
                // they attach to the shared object.
                RapidSpellDialog.Options = RapidSpellAsYouType.Options;
                this.RapidSpellDialog.Options.UserDictionaryDefaultChanged += new Options.UserOptions.UserDictionaryDefaultChangeEventHandler(Options_UserDictionaryDefaultChanged);
                this.RapidSpellDialog.Options.UserDictionaryContentChanged += new Options.UserOptions.UserDictionaryContentChangeEventHandler(Options_UserDictionaryContentChanged);
                // Now that an as-you-type control is attached, the dialog is told to show its
                // check-as-you-type option.
                this.RapidSpellDialog.ShowOptionForCheckAsYouType = true;
            }
        }

        private void RSDWordRemoved(object sender, WordRemovedEventArgs e)
        {
            // Passes the removed word to the as-you-type control's DeIgnoreWord. Unlike the other
            // dialog handlers, no repaint follows.
            RapidSpellAsYouType.DeIgnoreWord(e.Word);
        }

        private void Options_UserDictionaryContentChanged(object sender, Options.UserDictionaryContentChangedEventArgs e)
        {

        }

        /// <summary>
        /// Each engine holds its own user dictionary reference. Each one that is a
        /// MultiFileUserDictionary is switched to the new default file, and any other kind is left
        /// unchanged.
        /// </summary>
        private void Options_UserDictionaryDefaultChanged(object sender, Options.UserDictionaryDefaultChangeEventArgs e)
        {
            if (RapidSpellAsYouType != null)
            {
                if(RapidSpellAsYouType.RapidSpellChecker.userDictionary is MultiFileUserDictionary)
                    ((MultiFileUserDictionary)RapidSpellAsYouType.RapidSpellChecker.userDictionary).SetDefaultUserDictionaryFile(e.DefaultUserDictionaryItem);
            }
            if (RapidSpellDialog != null)
            {
                if(RapidSpellDialog.CheckerEngine.userDictionary is MultiFileUserDictionary)
                    ((MultiFileUserDictionary)RapidSpellDialog.CheckerEngine.userDictionary).SetDefaultUserDictionaryFile(e.DefaultUserDictionaryItem);
            }
        }

        /// <summary>
        /// Resolves an event's text box to IAYTTextBox in one of three ways: the object itself, the
        /// tbb field of a TextComponentProxy, or the inner component of a
        /// SpellCheckableTextComponentWrapper. It returns null when none of these apply or the
        /// inner object lacks the interface.
        /// </summary>
        private IAYTTextBox FindIAYT(object textBox)
        {
            if (textBox is IAYTTextBox)
                return (IAYTTextBox)textBox;
            
            if(textBox is TextComponentProxy)
                return ((TextComponentProxy)textBox).tbb as IAYTTextBox;

            if (textBox is SpellCheckableTextComponentWrapper)
                return ((SpellCheckableTextComponentWrapper)textBox).InnerSpellCheckableTextComponent as IAYTTextBox;

            return null;
        }
        private void RSDUndone(object sender, UndoEventArgs e)
        {
            switch (e.UndoneOperation.OperationType)
            {
                case UndoableOperation.Operation.Ignore:
                    // Undoing a single ignore un-ignores the word only in the text box where it
                    // was ignored.
                    IAYTTextBox tb = FindIAYT(((WordIgnoredEventArgs)e.UndoneOperation.SourceEvent).TextBox);
                    // If a TextComponentProxy's tbb does not implement IAYTTextBox, the raw tbb is
                    // passed instead. Otherwise tb is passed, even when it is null.
                    if (tb == null && ((WordIgnoredEventArgs)e.UndoneOperation.SourceEvent).TextBox is TextComponentProxy)
                        RapidSpellAsYouType.UnignoreWord(e.UndoneOperation.SourceEvent.BadWord, ((TextComponentProxy)((WordIgnoredEventArgs)e.UndoneOperation.SourceEvent).TextBox).tbb);
                    else
                        RapidSpellAsYouType.UnignoreWord(e.UndoneOperation.SourceEvent.BadWord, tb);
                    break;
                case UndoableOperation.Operation.IgnoreAll:
                    // Takes the word off the as-you-type ignore list, then rechecks every box so
                    // its occurrences are underlined again.
                    RapidSpellAsYouType.RapidSpellChecker.IgnoreList.Remove(e.UndoneOperation.SourceEvent.BadWord.Word);
                    RapidSpellAsYouType.ForceCheckAll();//repaintUnderlines
                    break;
                case UndoableOperation.Operation.Change:
                case UndoableOperation.Operation.ChangeAll:
                    // A change undone in the dialog needs only a repaint here; a second repaint
                    // follows after the switch.
                    RepaintUnderlines();
                    break;
                case UndoableOperation.Operation.Add:
                    // Undoing an add also removes the word from the ignore list and reloads the
                    // user dictionary before the full recheck.
                    RapidSpellAsYouType.RapidSpellChecker.IgnoreList.Remove(e.UndoneOperation.SourceEvent.BadWord.Word);
                    RapidSpellAsYouType.RapidSpellChecker.ReloadUserDictionary();
                    RapidSpellAsYouType.ForceCheckAll();
                    break;
            }
            // After any undo, underlines are repainted now and again after the default 300 ms
            // delay.
            RepaintUnderlines();
            delayPaint();
        }
        private void RSDReady(object sender, EventArgs e)
        {
            // Refreshes the underlines whenever the dialog reports it is ready.
            RepaintUnderlines();
        }

        protected virtual void RSDWordAdded(object sender, WordAddedEventArgs e)
        {
            // A word added in the dialog is added to the as-you-type checker too, and the forced
            // recheck clears its underline in every box.
            RapidSpellAsYouType.RapidSpellChecker.AddWord(e.BadWord.Word);
            RapidSpellAsYouType.ForceCheckAll();
        }

        protected virtual void RSDWordIgnored(object sender, WordIgnoredEventArgs e)
        {
            // Stays true across the whole forwarding, repaints included, so RSAWordIgnored ignores
            // any ignore the as-you-type side raises during this call.
            blockIgnoreEvents = true;
            if (e.All)
            {
                // Ignore All goes to the as-you-type ignore list and rechecks everything. Ignore
                // Once reaches only the occurrence in the box the dialog was checking.
                RapidSpellAsYouType.RapidSpellChecker.IgnoreAll(e.BadWord.Word);
                RapidSpellAsYouType.ForceCheckAll();
            }
            else
            {
                IAYTTextBox tb = FindIAYT(e.TextBox);
                
                if(tb == null && e.TextBox is TextComponentProxy)
                    RapidSpellAsYouType.ProcessIgnoreOnce(e.BadWord, ((TextComponentProxy)e.TextBox).tbb);
                else
                    RapidSpellAsYouType.ProcessIgnoreOnce(e.BadWord, tb);
            }
            RepaintUnderlines();
            delayPaint();
            blockIgnoreEvents = false;
        }

        protected virtual void RSDWordChanged(object sender, WordChangedEventArgs e)
        {
            // A changed word only triggers repaints, once now and once after 300 ms.
            RepaintUnderlines();
            delayPaint();
        }
        protected virtual void RSDStarted(object sender, Event.TextBoxSpellCheckEventArgs e)
        {
            // Saves the current setting before disabling it, and RSDFinished restores it. For
            // example, true is saved here and auto-correct is set to false; Finished sets it back
            // to true. This relies on each Started being followed by its Finished.
            rsayt_AutoCorrect = RapidSpellAsYouType.AutoCorrectEnabled;
            RapidSpellAsYouType.AutoCorrectEnabled = false;//Would be bad if changed words were ticked red
            // The start of a session uses a longer delay of 500 ms.
            delayPaint(500);
        }

        protected virtual void RSDFinished(object sender, Event.TextBoxSpellCheckEventArgs e)
        {
            RapidSpellAsYouType.AutoCorrectEnabled = rsayt_AutoCorrect;
            // After restoring auto-correct, a full recheck refreshes underlines in every box.
            RapidSpellAsYouType.ForceCheckAll();
        }
       
        protected virtual void RSAWordAdded(object sender, WordAddedEventArgs e)
        {
            // A word added from the as-you-type side goes into the dialog's engine so the dialog
            // stops flagging it.
            RapidSpellDialog.CheckerEngine.AddWord(e.BadWord.Word);
        }

        protected virtual void RSAWordIgnored(object sender, WordIgnoredEventArgs e)
        {
            // Returns early while RSDWordIgnored is forwarding, so an ignore raised during that
            // call is not sent back into the dialog.
            if (blockIgnoreEvents)
                return;

            if (e.All)
            {
                RapidSpellDialog.CheckerEngine.IgnoreAll(e.BadWord.Word);
            }
            else
            {
                // For Ignore Once the whole event args are passed to the dialog, including the
                // text box they carry.
                RapidSpellDialog.ProcessIgnoreOnce(e);
            }
            RepaintUnderlines();
        }

        private void delayPaintThread()
        {
            // Runs on the background thread started by delayPaint. It sleeps for delayTime
            // milliseconds, then hands RepaintUnderlines to the dialog's ProxyInvoke instead of
            // calling it on this thread.
            Thread.Sleep(delayTime);
            RapidSpellDialog.ProxyInvoke(new dpDelegate(RepaintUnderlines));
        }

        private void RepaintUnderlines()
        {
            // Every repaint goes through the as-you-type control, which the handlers assume has
            // been set.
            RapidSpellAsYouType.RepaintUnderlines();
        }

        private void delayPaint()
        {
            // The default delay is 300 ms.
            delayPaint(300);
        }

        private void delayPaint(int time)
        {
            // The delay goes into a shared field that the thread reads after it starts.
            delayTime = time;
            Thread t = null;
            if(t == null || !t.IsAlive)
            {
                t = new Thread(new ThreadStart(delayPaintThread));
                // As a background thread, a pending delayed repaint does not keep the process
                // alive on exit.
                t.IsBackground = true;
                t.Start();
            }
        }

        /// <summary>
        /// Delay in milliseconds for the deferred repaint. It starts at 300 and is overwritten by
        /// each delayPaint call.
        /// </summary>
        int delayTime = 300;

        /// <summary>
        /// Parameterless delegate matching RepaintUnderlines, used to pass it to ProxyInvoke.
        /// </summary>
        delegate void dpDelegate();
    }
}
