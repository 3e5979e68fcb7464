using Zallavio.RapidSpell;
using System;
using System.Collections;
using System.Windows.Forms;
using System.Threading;

namespace Zallavio.RapidSpell
{

	/// <summary>
	/// Class to allow the suggestion finding to run in the background while user looks at GUI
	/// </summary>
	internal class SuggestionFinder    
	{
        #region Private Members
        /// <summary>
        /// Set on each Start; Run compares it with Thread.CurrentThread so only the most recently
        /// started search writes its results.
        /// </summary>
        private Thread t; //thread handling finding suggestions
        private ListBox jList; //the listbox on teh form to dispplay suggestions on
        private ICheckerEngine spellChecker; //the specified spellchecker to use
        private ArrayList s; //the arraylist to hold suggestions
        private Label status; //teh label to update the status label
        private LanguageType guiLanguage;
		private string suggestionsText="Suggestions:";
		private string findingSuggestionsLabelText="";
		private string removeDuplicateWordText="";
		private string noSuggestionsText="";
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a SuggestionFinder
        /// </summary>
        /// <param name="list">the Listbox in which to display teh suggestions - on the thread after they have been found</param>
        /// <param name="spellChecker">the spellchecker with which to find suggestions</param>
        /// <param name="status">Label on the form informing user that suggestions are being searched for</param>
        public SuggestionFinder(ListBox list, ICheckerEngine spellChecker, Label status, LanguageType guiLanguage,string findingSuggestionsLabelText,string removeDuplicateWordText, string noSuggestionsText)
		{	
			jList=list;
			this.spellChecker=spellChecker;
			this.status=status;
			// The label text on entry is kept so the same text can be restored once suggestions
			// arrive.
			suggestionsText=status.Text;
			this.guiLanguage=guiLanguage;
			this.findingSuggestionsLabelText=findingSuggestionsLabelText;
			this.removeDuplicateWordText=removeDuplicateWordText;
			this.noSuggestionsText=noSuggestionsText;
		}
        #endregion

        #region Public Methods
        /// <summary>
        /// Starts searching for suggestions by instantiating a new Thread on the local method run().
        /// </summary>
        public void Start() 
		{
			//clear the list while we wait for the suggestions
			string[] a;
			string[] b={};

			a=b;
			// An empty array as DataSource clears the list from the previous word before the new
			// search begins.
			jList.DataSource=a;
			
			t=new Thread(new ThreadStart(Run));
			t.Name="RSGUI: Suggestion Finder";
			t.Start();

		}//method

        /// <summary>
        /// Safely kills the thread that's running
        /// </summary>
		public void Stop()
		{
			try
			{
				// Abort is only tried on a live thread; a thread that has already finished or
				// never started is left alone.
				if (t!=null && t.IsAlive)
					t.Abort();
			}
			catch (ThreadStateException tse)
			{
				Console.WriteLine(tse);
			}

		}//method
        #endregion

        #region Private Methods
        /// <summary>
        /// The RUN method uses the spellchecker to find suggestions, and when teh set is returned from
        /// teh spellchecker, teh items are inserted into the listbox.
        /// </summary>
        public void Run()
		{
			//inform user that suggestions are being search for
			if (!status.IsDisposed)
				status.BeginInvoke(new MethodInvoker(delegate { if (!status.IsDisposed) status.Text=CultureText.Get(findingSuggestionsLabelText,guiLanguage); }));

			try
			{
                // A duplicated word gets one fixed instruction instead of dictionary suggestions.
                if (spellChecker.CurrentBadWord.Reason == BadWord.REASON_DUPLICATE)
				{
					s=new ArrayList(1);
					s.Add(CultureText.Get(removeDuplicateWordText,guiLanguage));

				}else{
					s=spellChecker.FindSuggestions();
				}
			


			// A search that a later Start has replaced does not overwrite the list or the label.
			Thread self=Thread.CurrentThread;
			ArrayList found=s;
			if (!jList.IsDisposed) jList.BeginInvoke(new MethodInvoker(delegate {
			if (t!=null && t==self)
			{
				jList.DataSource=found;
				if (found.Count<=0)
				{
					if (!status.IsDisposed)
						status.Text=CultureText.Get(noSuggestionsText,guiLanguage);

					}
				else
				{
					if (!status.IsDisposed)
						status.Text=CultureText.Get(suggestionsText,guiLanguage);
					}
				}
				}));
			}
		
			catch (NoCurrentBadWordException nce)
			{
				Console.WriteLine("No current bad word "+nce);
			}

		}//method
        #endregion
	}//class
}//namespace
