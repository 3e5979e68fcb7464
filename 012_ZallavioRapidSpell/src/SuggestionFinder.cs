using System;
using System.Collections;
using System.Windows.Forms;
using System.Threading;

namespace Zallavio.RapidSpell {
	/// <summary>
	/// Looks up suggestions for the checker's current bad word on a worker thread, and marshals
	/// every list and label update back to the UI thread through Invoke.
	/// </summary>
	internal class SuggestionFinder {
        private Thread t;
        private ListBox jList;
        private ICheckerEngine spellChecker;
        private ArrayList s;//suggestions
        private Label status;
        private string suggestionsText="Suggestions:";
        private string findingSuggestionsLabelText="";
        private string removeDuplicateWordText = "";
        private string noSuggestionsText="";
        //LanguageType now used in case where form has mixed language buttons
        //(eg. hand entered english, through culturetext dictionary for other languages)
        private LanguageType guiLanguage;

		public SuggestionFinder(ListBox list, ICheckerEngine spellChecker,Label status,LanguageType guiLanguage,
            string findingSuggestionsLabelText,string removeDuplicateWordText,string noSuggestionsText	) {
			this.jList = list;
			this.spellChecker = spellChecker;
            this.status = status;
            // The label's initial text is kept so it can be restored once suggestions are shown.
            this.suggestionsText=status.Text;
            this.guiLanguage=guiLanguage;
            this.findingSuggestionsLabelText=findingSuggestionsLabelText;
            this.removeDuplicateWordText=removeDuplicateWordText;
            this.noSuggestionsText=noSuggestionsText;
		}

		public void Start () {
			// Clears the list before the worker starts, so suggestions for the previous word never
			// stay visible while the lookup runs.
			string[] blank = {};
			this.jList.DataSource = blank;

		t = new Thread(new ThreadStart(Run));
			t.Name="RSGUI: Suggestion Finder";
            t.Start();
		}

        public void Stop() {
            try {
                if (t!=null && t.IsAlive)
                    t.Abort();
            } catch (ThreadStateException e) {
                Console.WriteLine(e);
            }
        }

		public void Run() {
			try {
                if (!this.status.IsDisposed)
				    this.status.Invoke(new UpdateTextDelegate(this.updateStatusText), CultureText.Get(findingSuggestionsLabelText, guiLanguage));

				try {
                    // A duplicate word gets a single entry offering its removal instead of
                    // dictionary suggestions.
                    if (spellChecker.CurrentBadWord.Reason == BadWord.REASON_DUPLICATE) {
                        s = new ArrayList(1);
                        s.Add(CultureText.Get(removeDuplicateWordText, guiLanguage));
                    }
                    else
					    s = spellChecker.FindSuggestions();

                    // Only the most recent worker may publish results; a thread replaced by a
                    // later Start sees t pointing elsewhere and drops its list.
                    if (t != null && t == Thread.CurrentThread)
                    {
                        this.jList.Invoke(new UpdateListDelegate(this.updateList),s );
                        
                        // An empty result shows the no-suggestions text instead of the suggestions
                        // heading.
                        if (s.Count <= 0 && !this.status.IsDisposed)
                            this.status.Invoke(new UpdateTextDelegate(this.updateStatusText), CultureText.Get(noSuggestionsText, guiLanguage));
                        else if (!this.status.IsDisposed)
                            this.status.Invoke(new UpdateTextDelegate(this.updateStatusText), CultureText.Get(suggestionsText, guiLanguage));
                    }
				} catch (NoCurrentBadWordException e) {
					Console.WriteLine("No current bad word " + e);
				}
			} catch (ThreadAbortException) {
				// Cancels the abort raised by Stop, so the thread ends quietly instead of
				// rethrowing at the end of the catch.
				Thread.ResetAbort();
			}
		}

		delegate void UpdateListDelegate(ArrayList s);
		private void updateList(ArrayList s) {
			this.jList.DataSource = s;
		}

        delegate void UpdateTextDelegate(string text);
        private void updateStatusText(string text)
        {
            this.status.Text = text;
        }
	}
}
