/*
 * Fills a dialog view's suggestion list on a background thread. Start clears the list and launches
 * a thread running Run. Run shows a "finding" status, gets suggestions from the checker engine,
 * optionally numbers them, and passes list and status updates back to the view through
 * UIThreadInvoke. Stop aborts the thread, and Run absorbs the abort. The field t is shared between
 * these calls: Run publishes only while it is the thread t currently points to.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using Zallavio.RapidSpell.DialogViews;

namespace Zallavio.RapidSpell {
	internal class SuggestionFinder {
        private Thread t;
        private IDialogView view;
        private ICheckerEngine spellChecker;
        private ArrayList s;//suggestions
        private bool isTX;
        private bool numberList;
        private string suggestionsText="Suggestions:";
        private string findingSuggestionsLabelText="";
        private string removeDuplicateWordText = "";
        private string noSuggestionsText="";
        //LanguageType now used in case where form has mixed language buttons
        //(eg. hand entered english, through culturetext dictionary for other languages)
        private LanguageType guiLanguage;

		public SuggestionFinder(IDialogView view, ICheckerEngine spellChecker,LanguageType guiLanguage,
            string findingSuggestionsLabelText,string removeDuplicateWordText,string noSuggestionsText, bool isTX, bool numberList) {
			this.view = view;
			this.spellChecker = spellChecker;
            // The view's label text is captured here, before Run overwrites it with the "finding"
            // text, so it can be restored once suggestions arrive.
            this.suggestionsText=view.SuggestionsLabelText;
            this.isTX=isTX;
            this.numberList=numberList;
            this.guiLanguage=guiLanguage;
            this.findingSuggestionsLabelText=findingSuggestionsLabelText;
            this.removeDuplicateWordText=removeDuplicateWordText;
            this.noSuggestionsText=noSuggestionsText;
		}

		public void Start () {
			string[] blank = {};
			// Clears the previous word's suggestions on the calling thread before the worker
			// starts.
			this.view.SuggestionsListItems = blank;

		t = new Thread(new ThreadStart(Run));
			t.Name="RSGUI: Suggestion Finder";
            t.Start();
		}

        public void Stop() {
            try {
                // Only a live thread is aborted; a ThreadStateException is logged rather than
                // rethrown.
                if (t!=null && t.IsAlive)
                    t.Abort();
            } catch (ThreadStateException e) {
                Console.WriteLine(e);
            }
        }

		public void Run() {
			try {
                if (!this.view.IsDisposed)
				    this.view.UIThreadInvoke(new UpdateTextDelegate(this.updateStatusText), new object[] { CultureText.Get(findingSuggestionsLabelText, guiLanguage) });

				try {
                    // A duplicate word gets one entry, the remove-duplicate text, in place of a
                    // suggestion search. With numbering on it shows as "1. " plus that text.
                    if (spellChecker.CurrentBadWord.Reason == BadWord.REASON_DUPLICATE) {
                        s = new ArrayList(1);
                        s.Add(CultureText.Get(removeDuplicateWordText, guiLanguage));
                    }
                    else
					    s = spellChecker.FindSuggestions();

                    // Numbered entries ("1. word") match the digit keys of the view.
                    if (numberList)
                        for (int i = 0; i < s.Count && i < 9; i++)
                            s[i] = (i + 1) + ". " + s[i];

                    // If Start has since replaced t with a newer thread, or Run was called
                    // directly, results are dropped so that stale suggestions never overwrite
                    // newer ones.
                    if (t != null && t == Thread.CurrentThread)
                    {
                        this.view.UIThreadInvoke(new UpdateListDelegate(this.updateList), new object[] { s });
                        
                        // An empty list shows the no-suggestions text; otherwise the captured
                        // label text is restored.
                        if (s.Count <= 0 && !this.view.IsDisposed)
                            this.view.UIThreadInvoke(new UpdateTextDelegate(this.updateStatusText), new object[] { CultureText.Get(noSuggestionsText, guiLanguage) });
                        else if (!this.view.IsDisposed)
                            this.view.UIThreadInvoke(new UpdateTextDelegate(this.updateStatusText), new object[] { CultureText.Get(suggestionsText, guiLanguage) });
                    }
				} catch (NoCurrentBadWordException e) {
					// When the engine has no current bad word, nothing is shown beyond the
					// "finding" status.
					Console.WriteLine("No current bad word " + e);
				}
			} catch (ThreadAbortException) {
				// Cancels the pending re-raise of the abort caused by Stop, so the thread ends
				// quietly.
				Thread.ResetAbort();
			}
		}

		/// <summary>
		/// The UI-thread callbacks below are invoked through these delegates.
		/// </summary>
		delegate void UpdateListDelegate(ArrayList s);
		private void updateList(ArrayList s) {
			this.view.SuggestionsListItems = s;
		}

        delegate void UpdateTextDelegate(string text);
        private void updateStatusText(string text)
        {
            this.view.SuggestionsLabelText = text;
        }
	}
}
