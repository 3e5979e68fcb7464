namespace Com.Zallavio.RapidSpell
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Collections;
	using System.Threading;
	using Com.Zallavio.RapidSpell.FrameWorkSpecific;
	using Com.Zallavio.RapidSpell.Event;
    
    /// <summary>
    /// GUI class - You may want to copy and paste the source code for this class into
    /// your own source code, then edit it to customise it to your own needs.  This will
    /// also allow you to change the look of the dialog, and have your own images etc.
    /// 
    /// The text to check is checked in a background thread, to keep the GUI responsive,
    /// and suggestions are also found in the background.
    /// </summary>
    [ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class RapidSpellGUI : Form
	{
        /// <summary>
        /// Fired when the check is starting.
        /// </summary>
        public event SpellCheckEventHandler SpellCheckStarted;

        /// <summary>
        /// Fired when the check is finished.
        /// </summary>
        public event SpellCheckEventHandler SpellCheckFinished;

        /// <summary>
        /// 
        /// </summary>
        protected ICheckerEngine theSpellChecker = new RapidSpellChecker();        

        /// <summary>
        /// 
        /// </summary>
        protected bool active;

        /// <summary>
        /// 
        /// </summary>
        protected bool checkingSelection;

        /// <summary>
        /// 
        /// </summary>
        protected bool wrapped;

        /// <summary>
        /// 
        /// </summary>
        protected bool findSuggestions=true;

        /// <summary>
        /// 
        /// </summary>
        protected BadWord theBadWord;

        /// <summary>
        /// 
        /// </summary>
        protected int fromPosition;

        /// <summary>
        /// 
        /// </summary>
        protected int toPosition;

        /// <summary>
        /// 
        /// </summary>
        protected int subFromPosition;

        /// <summary>
        /// 
        /// </summary>
        protected int subToPosition;

        /// <summary>
        /// 
        /// </summary>
        private AdvancedTextBoundary wordIt=new AdvancedTextBoundary();

        /// <summary>
        /// 
        /// </summary>
        protected Button changeButton = new Button();

        /// <summary>
        /// 
        /// </summary>
        protected Button ignoreButton = new Button();

        /// <summary>
        /// 
        /// </summary>
        protected Button ignoreAllButton = new Button();

        /// <summary>
        /// 
        /// </summary>
        protected Button addButton = new Button();

        /// <summary>
        /// 
        /// </summary>
        protected Button changeAllButton = new Button();

        /// <summary>
        /// 
        /// </summary>
        protected Button cancelButton = new Button();

        /// <summary>
        /// 
        /// </summary>
        protected CheckBox suggestionFinderCheckBox = new CheckBox();

        /// <summary>
        /// 
        /// </summary>
        protected TextBox queryWordPane = new TextBox();

        /// <summary>
        /// 
        /// </summary>
        protected ListBox suggestionsList = new ListBox();

        /// <summary>
        /// 
        /// </summary>
        protected Label suggestionsLabel = new Label();

        /// <summary>
        /// 
        /// </summary>
        protected Label notInDictionaryLabel = new Label();

        /// <summary>
        /// 
        /// </summary>
        private SuggestionFinder suggestionFinder;

        /// <summary>
        /// 
        /// </summary>
        private Thread preCheckThread;

        /// <summary>
        /// Set to false if no EndMessageBox
        /// </summary>
        private bool showMessageBoxAtEnd = true;

        /// <summary>
        /// 
        /// </summary>
        internal bool cancelled = false;

        /// <summary>
        /// 
        /// </summary>
        private bool firedFinishedEvent = false;

        /// <summary>
        /// 
        /// </summary>
        private bool messageBoxOpen = false;

        /// <summary>
        /// 
        /// </summary>
        internal bool suppressEvalMesg = false;

        /// <summary>
        /// RapidSpellGUI constructor.
        /// </summary>
        public RapidSpellGUI():base()
        {
            this.Location=new System.Drawing.Point(-1,-1);
            this.ignoreButton.Click+= new EventHandler(ActionPerformed);
            this.ignoreAllButton.Click+= new EventHandler(ActionPerformed);
            this.addButton.Click+= new EventHandler(ActionPerformed);
            this.changeButton.Click+= new EventHandler(ActionPerformed);
            this.changeAllButton.Click+= new EventHandler(ActionPerformed);
            this.cancelButton.Click+= new EventHandler(ActionPerformed);
            this.queryWordPane.TextChanged+= new EventHandler(OnQueryPaneTextChanged);
            this.Closing+= new System.ComponentModel.CancelEventHandler(CancelActionPerformed);
            this.suggestionFinderCheckBox.CheckedChanged+= new EventHandler(ItemStateChanged);
            this.queryWordPane.Enter+= new EventHandler(FocusGained);
            this.SuggestSplitWords=true;
		}

        /// <summary>
        /// 
        /// </summary>
        public bool CheckCompoundWords
        {
            get {return this.theSpellChecker.CheckCompoundWords;}
            set {this.theSpellChecker.CheckCompoundWords=value;}
        }

        /// <summary>
        /// 
        /// </summary>
        public bool SuggestSplitWords
        {
            get {return this.theSpellChecker.SuggestSplitWords;}
            set {this.theSpellChecker.SuggestSplitWords=value;}
        }

        /// <summary>
        /// get/set the check engine you wish to use. You can use this
        /// to plug your own engine into the RapidSpellGUI component.
        /// </summary>
        public ICheckerEngine CheckerEngine
        {
            get{return this.theSpellChecker;}
            set
            {
                // A null engine is ignored, so theSpellChecker is never null before Remove.
                if (value!=null)                
                    this.theSpellChecker=value;                
            }            
        }

        /// <summary>
        /// you can choose the suggestions method you wish to use
        /// if you use the default checker.
        /// </summary>
        /// <param name="method"></param>
        public void SetSuggestionsMethod(int method)
        {
            // Any other value is ignored without error.
            if (method==PHONETIC_SUGGESTIONS || method==HASHING_SUGGESTIONS)                
                theSpellChecker.SetSuggestionsMethod(method);
        }

        /// <summary>
        /// 
        /// </summary>
        private bool modalMode=false;

        /// <summary>
        /// allows you to change the RapidSpellGUI mode (between normal, and modal dialog). You
        /// may wish to combine non-modal mode with doevents() calls.</summary>
        /// <param name="b">true = modal, false = not modal</param>
        public bool ModalMode
        {
            get{return this.modalMode;}
            set{this.modalMode=value;}
        }

        /// <summary>
        /// for splitting hyphenated words
        /// </summary>
        /// <param name="f"></param>
        public void SetSeparateHyphenWords(bool f)
        {
            this.theSpellChecker.SetSeparateHyphenWords(f);
            wordIt.SeparateHyphenWords=f;
            return;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool GetSeparateHyphenWords()
        {
            return this.wordIt.SeparateHyphenWords;
        }

		/// <summary>
		/// Called when a control is clicked - logic determines the action to take (Change, Ignore, etc).
		/// </summary>
		protected void ActionPerformed(object sender, EventArgs e)
        {
            if (sender==this.cancelButton)//cancel
            {
                this.cancelled=true;
                this.End();
            }

            if (sender==this.changeButton)//change
                this.ChangeWord();

            if (sender==this.changeAllButton)//change all
                this.ChangeAll();

            if (sender==this.ignoreButton) //ignore/resume
            {
                if (active) this.Ignore();
                else
                {
                    this.SetEnterState();
                    this.RSActivate();
                }
            }
            
            if (sender==this.addButton) //add
                this.AddWord();
            
            if (sender==this.ignoreAllButton) // ignore all
                this.IgnoreAll();

            return;
		}
		
        /// <summary>
        /// Called when the dialog box is closed (pressing cancel button, or clicking x button in top right corner).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelActionPerformed(object sender, CancelEventArgs e)
        {
            this.cancelled=true;
            this.End();
        }

        /// <summary>
        /// called when query box is edited by user after a word is found to be a misspelling.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnQueryPaneTextChanged(object sender, EventArgs e)
        {
            if (sender==this.queryWordPane)
            { 
                if (theSpellChecker.LookUp(this.queryWordPane.Text))
                    notInDictionaryLabel.Text=CultureText.Get("In Dictionary:",this.guiLanguage);
                else
                    notInDictionaryLabel.Text=CultureText.Get("Not in Dictionary:",this.guiLanguage);
            }
        }

	    /// <summary> 
        /// This method:
		/// -builds the graphical user interface.
		/// -Selects the first bad word in the text that is being checked.
		/// -shows the GUI.
	    /// </summary>
        public void Check()
        {
            if (this.theTextComponent==null)
                throw new  NoTextComponentException("Use SetTextComponentToCheck() before calling check().");

            this.wrapped=false;
            this.cancelled=false;
            // (-1,-1) is the sentinel set in the constructor, meaning no location was chosen, so a
            // default position is used.
            if (this.Location.X==-1)
                if (this.Location.Y==-1)
                    this.Location=new System.Drawing.Point(300,200);

            this.suggestionFinder=new SuggestionFinder(this.suggestionsList,this.theSpellChecker,this.suggestionsLabel, this.guiLanguage);             
            FireSpellCheckStarted();
            try
            {
                this.BuildGUI();
            }
            catch(Exception e)
            {
                System.Console.WriteLine("Problem building GUI: "+e);
            }
            this.SetEnterState();

            // Checking starts only once the form has loaded, so Invoke in RunCheck has a window
            // handle to marshal to.
            this.Load +=  new EventHandler(FormLoaded);
            
            if (this.modalMode && modalOwner == null)
                this.ShowDialog();
            else if (this.modalMode && modalOwner!=null)
                this.ShowDialog(this.modalOwner);
            else
                this.Show();
        }

        /// <summary>
        /// If you are checking in modal mode, set the modalOwner parameter (subclass of Form) so it will
        /// not be treated as a top-level window.
        /// </summary>
        public IWin32Window ModalOwner
        {
            set { modalOwner = value; }
            get { return modalOwner; }
        }

        private IWin32Window modalOwner = null;

        private void FormLoaded(object sender, EventArgs e)
        {
            this.RSActivate();
        }

        /// <summary>
        /// Exactly the same as above check() method, but first attaches RapidSpell to the passed TextBoxBase text box to spell check, by
        /// calling function SetTextComponentToCheck(textBox);
        /// </summary>
        /// <param name="textComponent">The TextBoxBase (instance of TextBox or RichTextBox) to be spell checked.</param>
        public void Check(TextBoxBase textComponent)
        {
            SetTextComponentToCheck(textComponent);
            try 
            {
                Check();
            }
            catch(NoTextComponentException e)
            {
                throw new ArgumentNullException("Null text component set to check."+e);
            }            
        }


        /// <summary>
        /// Exactly the same as above check() method, but first attaches RapidSpell to the ISpellCheckableTextComponent passed in
        /// as textComponent to spell check, by calling function SetTextComponentToCheck(textComponent);
        /// </summary>
        /// <param name="textComponent">The text component to be spell checked.</param>
        public void Check(ISpellCheckableTextComponent textComponent)
        {
            SetTextComponentToCheck(textComponent);
            try 
            {
                Check();
            }
            catch(NoTextComponentException e)
            {
                throw new ArgumentNullException("Null text component set to check."+e);
            }            
        }

        /// <summary>
        /// 
        /// </summary>
        public string DictFilePath
        {
            set{this.theSpellChecker.DictFilePath=value;}
            get{return this.theSpellChecker.DictFilePath;}
        }

        /// <summary>
        /// 
        /// </summary>
        public LanguageType LanguageParser
        {
            set
            {
                if (value== LanguageType.ENGLISH)
                    this.wordIt.LanguageParsing =SimpleTextBoundary.ENGLISH;
                if (value == LanguageType.FRENCH)
                    this.wordIt.LanguageParsing= SimpleTextBoundary.FRENCH;
                theSpellChecker.LanguageParser=value;
            }
            get{return this.theSpellChecker.LanguageParser;}
        }

        /// <summary>
        /// 
        /// </summary>
        public bool LookIntoHyphenatedText
        {
            set{this.theSpellChecker.LookIntoHyphenatedText=value;}
            get{return this.theSpellChecker.LookIntoHyphenatedText;}
        }

        /// <summary>
        /// sets the language used for all text displayed in the RapidSpellGUI
        /// </summary>
        /// <param name="selection"></param>
        public LanguageType GUILanguage 
        {
            set { this.guiLanguage = value; }
            get { return this.guiLanguage; }
        }

        /// <summary>
        /// 
        /// </summary>
        private LanguageType guiLanguage = LanguageType.ENGLISH;        

        /// <summary>
        /// 
        /// </summary>
        public bool IgnoreXML
        {
            get{return this.theSpellChecker.IgnoreXML;}
            set
            {
                this.theSpellChecker.IgnoreXML=value;
                this.wordIt.IgnoreXML=value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="b"></param>
        public void SetShowFinishedMessageBox(bool b)
        {
            showMessageBoxAtEnd=b;
        }                
        
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool IsShowFinishedMessageBox()
        {
            return this.showMessageBoxAtEnd;
        }

        /// <summary>
        /// 
        /// </summary>
        private ISpellCheckableTextComponent theTextComponent=null;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="textComponent"></param>
        public void SetTextComponentToCheck(TextBoxBase textComponent)
        {
            if (textComponent==null)
                throw new  ArgumentNullException("Null TextBoxBase passed to SetTextComponentToCheck() - ensure textComponent parameter is not null.");

            this.SetTextComponentToCheck(new TextComponentProxy(textComponent)); 
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="textComponent"></param>
        public void SetTextComponentToCheck(ISpellCheckableTextComponent textComponent)
        {
            if (textComponent==null)
                throw new  ArgumentNullException("Null ISpellCheckableTextComponent passed to SetTextComponentToCheck() - ensure textComponent parameter is not null.");

 
            this.theTextComponent=textComponent;
            // The previous HideSelection value is saved, and selection is kept visible so the
            // highlighted bad word shows while focus is on the dialog.
            this.oldHideSelection=this.theTextComponent.HideSelection;
            this.theTextComponent.HideSelection=false;
            // Focus returning to the text box puts the dialog into edit mode, and Resume then
            // re-reads the selection.
            this.theTextComponent.GotFocus+= new EventHandler(FocusGained);
            this.toPosition=this.theTextComponent.Text.Length;
            this.wrapped=false;
        }

        /// <summary>
		/// set the user dictionary, pass full path+filename of the file you want to be your user dictionary
        /// </summary>
        /// <param name="userDictionaryFile"></param>
        public void SetUserDictionaryFile(string userDictionaryFile)
		{
			if (userDictionaryFile==null)
				throw new  ArgumentNullException("Null file name string passed to SetUserDictionaryFile(File userDictionaryFile) - ensure userDictionaryFile parameter is not null.");

			theSpellChecker.SetUserDictionary(userDictionaryFile);

			if (theSpellChecker.userDictionary.IsValid())
				this.addButton.Visible=true;

			if (this.active)
				this.addButton.Enabled=true;
		}

        /// <summary>
		/// use a user dictionary you have created yourself (note that you must give the spell checker access
		/// to the dictionary files first).
        /// </summary>
        /// <param name="userDictionary"></param>
        public void SetUserDictionary(UserDictionary userDictionary)
		{
			if (userDictionary==null)
				throw new  ArgumentNullException("Null file name string passed to SetUserDictionary(UserDictionary userDictionary) - ensure userDictionary parameter is not null.");

			theSpellChecker.SetUserDictionary(userDictionary);

			if (theSpellChecker.userDictionary.IsValid())
                this.addButton.Visible=true;

			if (this.active)
                this.addButton.Enabled=true;
		}

        /// <summary>
        /// 
        /// </summary>
        private void ChangeWord()
        {
            this.MakeChange();
            this.Resume();
        }

        /// <summary>
        /// 
        /// </summary>
        private void ChangeAll()
        {
            string oldWord = this.theBadWord.GetWord();
            string word = this.MakeChange();
            // After MakeChange the caret sits just past the replacement, and that spot is where
            // checking resumes once the scan below has run.
            int oldPos = this.theTextComponent.SelectionStart;

            // Scans ahead through every remaining bad word in the checked range and replaces only
            // those that equal the original word exactly, so the comparison is case-sensitive.
            while ((this.theBadWord = this.theSpellChecker.NextBadWord()) != null)
            {
                this.SelectText(theBadWord);
                if (oldWord.Equals(this.theBadWord.GetWord()))
                    this.MakeChange();
            }

            // Restore wrecked selection
            this.theTextComponent.SelectionStart=oldPos;
            // The engine works in substring coordinates, so the absolute caret position is shifted
            // back by subFromPosition before it is handed over.
            this.theSpellChecker.SetPosition(oldPos - this.subFromPosition);

            // The replacement word is ignored for the rest of the session, so a change-all result
            // is not flagged again later.
            this.theSpellChecker.IgnoreAll(word);
            this.Resume();            
        }

        /// <summary>
        /// 
        /// </summary>
        private void Ignore()
        {
            this.Resume();
        }

        /// <summary>
        /// 
        /// </summary>
        private void MoveCaretToWordStart()
        {
            this.wordIt.SetText(this.theTextComponent.Text);
            // At the end of the text there is no character to test for a boundary, so the caret is
            // left where it is.
            if (theTextComponent.Text.Length > theTextComponent.SelectionStart)
                if(!this.wordIt.IsBoundary(this.theTextComponent.SelectionStart))
                    this.theTextComponent.SelectionStart=this.wordIt.Preceding(this.theTextComponent.SelectionStart);
        }

        /// <summary>
        /// 
        /// </summary>
        private void MoveCaretToWordEnd()
        {
            this.theTextComponent.SelectionStart=FindWordEnd(this.theTextComponent.SelectionStart);                
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="fromPos"></param>
        /// <returns></returns>
        private int FindWordEnd(int fromPos)
        {
            this.wordIt.SetText(this.theTextComponent.Text);
            // A position at or beyond the text length is returned unchanged. The same happens when
            // fromPos already sits on a word boundary.
            if (this.theTextComponent.Text.Length > fromPos)
                if(!this.wordIt.IsBoundary(fromPos))
                    return this.wordIt.Following(fromPos);
            return fromPos;
        }

        /// <summary>
        /// 
        /// </summary>
        private void Resume()
        {
            this.ResetTextComponents();
            if((theBadWord=theSpellChecker.NextBadWord())!=null)
            {
                this.SelectText(theBadWord);
                int position=this.theTextComponent.SelectionStart;
                // A bad word that starts past subToPosition lies outside the range being checked
                // and is treated as the end of this pass.
                if(position<=subToPosition)
                {              
                    this.queryWordPane.Text=theBadWord.GetWord();
                    if (this.findSuggestions)
                        suggestionFinder.Start();
                }
                else
                    this.ProceedFromEnd();                
            }
            else 
                this.ProceedFromEnd();            
        }

        /// <summary>
        /// 
        /// </summary>
        private void ProceedFromEnd()
        {
            if (this.checkingSelection)//if we are in selection mode
            {
                if (MessageBox.Show(CultureText.Get("Finished checking selection, would you like to check the rest of the text?",guiLanguage),
                    CultureText.Get("Finished Checking Selection",guiLanguage),MessageBoxButtons.YesNo)==DialogResult.Yes)
                {
                    // Change the selection around to the rest of the document
                    int tmp = this.fromPosition;
                    // Extends the end of the selection out to the end of its word, so the part of
                    // a word that was only half selected is not checked twice.
                    this.MoveCaretToWordEnd();
                    // Swaps the range: checking now runs from the selection end to the end of the
                    // text, and the later wrap covers 0 up to the old selection start.
                    this.fromPosition = this.toPosition;
                    this.toPosition = tmp;
                    this.subFromPosition = this.fromPosition;
                    this.subToPosition = this.theTextComponent.Text.Length;                            
                    this.wrapped = false;
                    this.checkingSelection = false;
                    this.textToCheck=this.theTextComponent.Text.Substring(subFromPosition,subToPosition-subFromPosition);
                    this.theTextComponent.SelectionStart=this.fromPosition;
                    this.RSActivate();
                }                    
                else
                    this.End();                
            }
            else
            {
                // The first time the end of the text is reached, checking wraps to the start and
                // continues up to toPosition. The second time, the check ends.
                if(!this.wrapped)
                    this.Wrap();
                else                                        
                    this.End();                
            }           
        }

        /// <summary>
        /// 
        /// </summary>
        private void Wrap()
        {
            this.wrapped=true;
            this.subFromPosition=0;
            // In full-text mode toPosition is still the caret position where the check began.
            this.subToPosition=this.toPosition;
            try
            {
                this.theSpellChecker.Check(
                    this.theTextComponent.Text.Substring(subFromPosition,subToPosition-subFromPosition));
            }
            catch(ArgumentOutOfRangeException a)
            {
                System.Console.WriteLine("Argument out of range exception occured in RapidSpellGUI.Wrap "+a);
                End();
                return;
            }
            // Resume runs only when the substring succeeded, since End clears the state it needs.
            Resume();
        }

        /// <summary>
        /// 
        /// </summary>
        private void IgnoreAll()
        {
            theSpellChecker.IgnoreAll(theBadWord.GetWord());
            Resume();
        }

        /// <summary>
        /// 
        /// </summary>
        private void AddWord()
        {
            theSpellChecker.AddWord(theBadWord.GetWord());
            Resume();
        }

        /// <summary>
        /// 
        /// </summary>
        private void End()
        {
            // In modal mode the dialog is left visible here, and Dispose below closes it.
            if (!this.modalMode)
                this.Visible=false;                

            if (this.showMessageBoxAtEnd && !this.cancelled)
            {
                // Guards against a second completion box appearing if End is re-entered while the
                // first one is still open.
                if (!this.messageBoxOpen)
                {
                    this.messageBoxOpen=true;
                    MessageBox.Show(CultureText.Get("The spelling check is complete.",this.guiLanguage),
                        CultureText.Get("Spelling",this.guiLanguage),MessageBoxButtons.OK,MessageBoxIcon.Information);
                    this.messageBoxOpen=false;
                }
            }
            this.Remove();
        }

        /// <summary>
        /// 
        /// </summary>
        public void Remove()
        {
            if (suggestionFinder!=null)
                suggestionFinder.Stop();

            if (preCheckThread!=null)
                if (preCheckThread.IsAlive)
                {
                    if (System.Threading.Thread.CurrentThread!=preCheckThread)
                        preCheckThread.Abort();
                }
            
            //release caret selection
            if (theTextComponent!=null)
            {
                theTextComponent.GotFocus-= new EventHandler(FocusGained);
                lock (theTextComponent)
                {						
                    // The text may have become shorter during the check, so toPosition is clamped
                    // before it is used to place the caret.
                    if (this.toPosition > theTextComponent.Text.Length)
                        this.toPosition = theTextComponent.Text.Length;
                    theTextComponent.SelectionStart=toPosition;
                    theTextComponent.SelectionLength=0;
                }
            }

            // Remove can run more than once, for example from the cancel button and then from the
            // Closing event triggered by Dispose, but the finished event fires only once.
            if (!this.firedFinishedEvent)
            {
                this.firedFinishedEvent=true;
                FireSpellCheckFinished();
            }
            suggestionFinder=null;
            theSpellChecker=null;
            this.Dispose();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemStateChanged(object sender, EventArgs e)
        {
            if (sender==this.suggestionFinderCheckBox && this.suggestionFinderCheckBox.Checked)
            {
                this.findSuggestions=true;
                this.suggestionsList.Enabled=true;
                this.suggestionsLabel.Enabled=true;
                if (this.active)
                    this.suggestionFinder.Start();
            }
            else if (sender == this.suggestionFinderCheckBox && !this.suggestionFinderCheckBox.Checked)
            {
                this.findSuggestions=false;
                this.suggestionsList.Enabled=false;
                this.suggestionsLabel.Enabled=false;
            }            
        }

        /// <summary>
        /// set the gui state to start spell checking
        /// </summary>
        private void RSActivate()
        {
            this.active=true;
            this.notInDictionaryLabel.Text=CultureText.Get("Checking Document...",this.guiLanguage);
            this.ignoreButton.Enabled=false;
            try
            {
			    this.preCheckThread = new Thread(new ThreadStart(this.RunCheck));
                this.preCheckThread.Name="RSGUI:PreCheck Thread";
			    this.preCheckThread.Start();                
            }
            catch(Exception e)
            {
                System.Console.WriteLine("RapidSpellGUI Error: "+e);
            }            
        }

        /// <summary>
        /// 
        /// </summary>
        private void RSEndActivation()
        {            
            this.notInDictionaryLabel.Text=CultureText.Get("Not in Dictionary:",this.guiLanguage);
            this.ignoreButton.Enabled=true;
            this.changeButton.Enabled=true;
            this.changeAllButton.Enabled=true;
            if (this.theSpellChecker.userDictionary!=null)
                if (this.theSpellChecker.userDictionary.IsValid())
                    this.addButton.Enabled=true;
            this.ignoreAllButton.Enabled=true;            
            this.ignoreButton.Text=CultureText.Get("Ignore",this.guiLanguage);
            this.suggestionFinderCheckBox.Enabled=true;
            this.Resume();
        }

        /// <summary>
        /// set the gui state to deactivated (eg enter edit mode/start editing), except of course its not actually an edit box.
        /// </summary>
        private void RSDeactivate()
        {
            this.active=false;
			this.changeButton.Enabled=false;
			this.changeAllButton.Enabled=false;
			this.addButton.Enabled=false;
			this.ignoreAllButton.Enabled=false;
			this.ignoreButton.Text=CultureText.Get("Resume",this.guiLanguage);
            this.ResetTextComponents();
        }

        /// <summary>
        /// 
        /// </summary>
        protected virtual void BuildGUI()
        {
            this.Size=new System.Drawing.Size( 320, 270 );
            this.MinimumSize=this.Size;
            this.MaximizeBox=false;

            this.Text=CultureText.Get("Spelling",this.guiLanguage);

            this.notInDictionaryLabel.Text=CultureText.Get("Not in Dictionary:",this.guiLanguage);
            this.notInDictionaryLabel.Location=new System.Drawing.Point(0,5);
            this.notInDictionaryLabel.AutoSize=true;
            this.Controls.Add(this.notInDictionaryLabel);

            this.ignoreButton.Text=CultureText.Get("Ignore",this.guiLanguage);
            this.ignoreButton.Enabled=false;
            this.ignoreButton.Size=new System.Drawing.Size( 80, 22 );
            this.ignoreButton.Select();
            this.ignoreButton.Location=new System.Drawing.Point(225,20);
            this.Controls.Add(ignoreButton);


            this.ignoreAllButton.Text=CultureText.Get("Ignore All",this.guiLanguage);
            this.ignoreAllButton.Enabled=false;
            this.ignoreAllButton.Size=new System.Drawing.Size( 80, 22 );
            this.ignoreAllButton.Location=new System.Drawing.Point(225,50);
            this.Controls.Add(ignoreAllButton);


            this.addButton.Text=CultureText.Get("Add",this.guiLanguage);
            this.addButton.Enabled=false;
            this.addButton.Size=new System.Drawing.Size(80,22);
            this.addButton.Location=new System.Drawing.Point(225,80);
            this.Controls.Add(addButton);

            this.queryWordPane.AutoSize=false;
            this.queryWordPane.Size=new System.Drawing.Size( 210, 82 );
            this.queryWordPane.Location=new System.Drawing.Point(3,20);          
            this.queryWordPane.AcceptsReturn=true;
            this.queryWordPane.Multiline=true;
            this.queryWordPane.ScrollBars=ScrollBars.Vertical;
            this.Controls.Add(this.queryWordPane);

            this.suggestionsLabel.Text=CultureText.Get("Suggestions:",this.guiLanguage);
            this.suggestionsLabel.Location=new System.Drawing.Point(0,114);
            this.suggestionsLabel.AutoSize=true;
            this.Controls.Add(this.suggestionsLabel);

			this.suggestionsList.Size=new System.Drawing.Size( 210, 82 );
            this.suggestionsList.Location=new System.Drawing.Point(3,129);         
            this.Controls.Add(this.suggestionsList);

            this.changeButton.Text=CultureText.Get("Change",this.guiLanguage);
            this.changeButton.Enabled=false;
            this.changeButton.Size=new System.Drawing.Size(80,22);
            this.changeButton.Location=new System.Drawing.Point(225,129);
            this.Controls.Add(this.changeButton);

            this.changeAllButton.Text=CultureText.Get("Change All",this.guiLanguage);
            this.changeAllButton.Enabled=false;
            this.changeAllButton.Size=new System.Drawing.Size(80,22);
            this.changeAllButton.Location=new System.Drawing.Point(225,159);
            this.Controls.Add(this.changeAllButton);

            this.cancelButton.Text=CultureText.Get("Cancel",this.guiLanguage);
            this.cancelButton.Enabled=true;
            this.cancelButton.Size=new System.Drawing.Size(80,22);
            this.cancelButton.Select();
            this.cancelButton.Location=new System.Drawing.Point(225,189);
            this.Controls.Add(this.cancelButton);

            this.suggestionFinderCheckBox.Text=CultureText.Get("Find Suggestions?",this.guiLanguage);
            this.suggestionFinderCheckBox.Checked=this.findSuggestions;
            this.suggestionFinderCheckBox.Location=new System.Drawing.Point(3,211);
            this.suggestionFinderCheckBox.Width=200;
            this.Controls.Add(this.suggestionFinderCheckBox);
		}

        /// <summary>
        /// 
        /// </summary>
        /// <param name="e"></param>
        private void FocusGained(object sender, EventArgs e)
        {
            if (sender==this.queryWordPane)
            {
                //unHighligh suggestions list (I know, this looks crazy but it works)
                this.suggestionsList.SelectedIndex=-1;
                this.suggestionsList.SelectedIndex=-1;
            }

            if (sender==this.theTextComponent)
                this.RSDeactivate();
        }  
  
        /// <summary>
        /// 
        /// </summary>
        private void FireSpellCheckStarted()
        {
            SpellCheckEventHandler listeners=this.SpellCheckStarted;
            if (listeners!=null)
                listeners(this, new SpellCheckEventArgs());                
        }

        /// <summary>
        /// 
        /// </summary>
        private void FireSpellCheckFinished()
        {
            SpellCheckEventHandler listeners=this.SpellCheckFinished;
            if (listeners!=null)
                listeners(this, new SpellCheckEventArgs());
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="v"></param>
        public void SetIncludeUserDictionaryInSuggestions(bool v)
        {
            this.theSpellChecker.SetIncludeUserDictionaryInSuggestions(v);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool GetIncludeUserDictionaryInSuggestions()
        {
            return this.theSpellChecker.GetIncludeUserDictionaryInSuggestions();
        }
        
        /// <summary>
        /// 
        /// </summary>
        /// <param name="v"></param>
        public void SetIgnoreCapitalizedWords(bool v)
        {
            this.theSpellChecker.SetIgnoreCapitalizedWords(v);            
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool GetIgnoreCapitalizedWords()
        {
            return this.theSpellChecker.GetIgnoreCapitalizedWords();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="w"></param>
        public void SetConsiderationRange(int w)
        {
            this.theSpellChecker.SetConsiderationRange(w);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public int GetConsiderationRange()
        {
            return this.theSpellChecker.GetConsiderationRange();
        }

        /// <summary>
        /// 
        /// </summary>
        private void ResetTextComponents()
        {
            this.queryWordPane.Text = "";
            String [] temp=new String[0];
            suggestionsList.DataSource=temp;
        }

        /// <summary>
        /// 
        /// </summary>
        private void SetEnterState()
        {
            // The absolute end of the user's selection is captured before MoveCaretToWordStart
            // moves SelectionStart, since that move also changes what the selection covers.
            int tmp = this.theTextComponent.SelectionStart+this.theTextComponent.SelectionLength;
            this.MoveCaretToWordStart();
            int selStart = this.theTextComponent.SelectionStart;
            int selLength = this.theTextComponent.SelectionLength;
            int txtLength = this.theTextComponent.Text.Length;
            this.fromPosition = selStart;
            // With a selection, the checked range is widened out to whole words at both ends.
            // Without one, checking runs from the caret's word to the end of the text, and
            // toPosition records the start point so Wrap can later check from 0 up to it.
            if (selLength > 0)
            {
                toPosition = FindWordEnd(tmp);
                selLength = this.toPosition - this.fromPosition;
                this.subFromPosition = this.fromPosition;
                this.subToPosition = this.toPosition;
                this.checkingSelection = true;
            }
            else
            {
                this.toPosition = this.fromPosition;
                this.subFromPosition = this.fromPosition;
                this.subToPosition = txtLength;
                this.checkingSelection = false;
                this.wrapped = false;
            }
            // Only this substring is given to the engine, so every position the engine reports is
            // relative to subFromPosition.
            this.textToCheck=this.theTextComponent.Text.Substring(subFromPosition,subToPosition-subFromPosition);
        }

        private string textToCheck;

        /// <summary>
        /// 
        /// </summary>
        private void RunCheck()
        {            
            // Runs on a worker thread. The GUI update is marshalled back through Invoke, which
            // needs the form's handle to exist; RSActivate is first reached from the Load handler
            // or from Resume.
            this.theSpellChecker.Check(textToCheck);            
            this.Invoke(new ActivationEndDelegate(RSEndActivation));                                
        }

        private delegate void ActivationEndDelegate();

        /// <summary>
        /// 
        /// </summary>
        public delegate void SpellCheckEventHandler(object sender, SpellCheckEventArgs e);

        /// <summary>
        /// Override in subclasses to change the selection effect.
        /// 
        /// Remember that the positions of the start and end of the "bad word" may not be the
        /// positions in the text component where the word actually exists.  In the GUI the checking
        /// text can be smaller than the whole text.
        /// </summary>
        /// <param name="theBadWord"></param>
        protected virtual void SelectText(BadWord theBadWord)
        {
            // The engine's positions are relative to the substring being checked, which starts at
            // subFromPosition in the full text, so that offset is added back. Example:
            // subFromPosition 40 and a bad word at 3..8 select from 43 with length 5.
            theTextComponent.SelectionStart=theBadWord.GetStartPosition()+subFromPosition;
            theTextComponent.SelectionLength=theBadWord.GetEndPosition()-theBadWord.GetStartPosition();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private string MakeChange()
        {
            // The old length is read before the change, because ChangeBadWord may alter what
            // theBadWord reports.
            int l=theBadWord.GetWord().Length;
            // A highlighted suggestion takes priority. With none highlighted, whatever the user
            // typed into the query box is used.
            string newWord=(string) suggestionsList.SelectedItem;
            if (newWord==null)
                newWord=queryWordPane.Text;

            try
            {
                theSpellChecker.ChangeBadWord(newWord);
                // Replaces the current selection, which SelectText set to the bad word, so the
                // selection must still cover that word at this point.
                theTextComponent.SelectedText=newWord;
                // Keeps the end of the checked range in step with the text after a replacement of
                // a different length. Example: replacing "teh" (3) with "these" (5) moves
                // subToPosition 2 to the right.
                this.subToPosition+=newWord.Length - l;
                // In selection mode toPosition is the selection end, so it moves with the edit
                // too. Outside selection mode toPosition marks where the check began and lies
                // before the edit, so it stays where it is.
                if(this.checkingSelection)
                    this.toPosition+=newWord.Length - l;								
            }
            catch(NoCurrentBadWordException e)
            {
                System.Console.WriteLine("NoCurrentBadWordException: "+e);
            }
            return newWord;
        }

        public static int PHONETIC_SUGGESTIONS=1;
        public static int HASHING_SUGGESTIONS=2;

        private bool oldHideSelection;
    }	
	
	/// <summary>
	/// 
	/// </summary>
	class SuggestionFinder
	{
        /// <summary>
        /// 
        /// </summary>
        private Thread t;

        /// <summary>
        /// 
        /// </summary>
        private ListBox jList;

        /// <summary>
        /// 
        /// </summary>
        private ICheckerEngine spellChecker;

        /// <summary>
        /// 
        /// </summary>
        private ArrayList s;

        /// <summary>
        /// 
        /// </summary>
        private Label status;

        /// <summary>
        /// 
        /// </summary>
        private LanguageType guiLanguage;

        /// <summary>
        /// SuggestionFinder constructor.
        /// </summary>
        /// <param name="jList"></param>
        /// <param name="spellChecker"></param>
        public SuggestionFinder(ListBox jList, ICheckerEngine spellChecker,Label status, LanguageType guiLanguage)
        {
            this.jList=jList;
            this.spellChecker=spellChecker;
            this.status=status;
            this.guiLanguage = guiLanguage;
        }

        /// <summary>
        /// 
        /// </summary>
        public void Start()
        {            
            // Clears the previous suggestions before searching for new ones.
            string [] temp=new String[0];
            this.jList.DataSource=temp;
            t=new Thread(new ThreadStart(this.Run));
            t.Name="RSGUI: Suggestion Finder";
            t.Start();                        
        }

        /// <summary>
        /// 
        /// </summary>
        public void Stop()
        {
            try
            {
                if (t!=null)
                    if (t.IsAlive)
                        t.Abort();
            }
            catch (System.Threading.ThreadStateException e)
            {
                System.Console.WriteLine(e);
            }
            return;
        }

        /// <summary>
        /// 
        /// </summary>
        public void Run()
        {
            if (!this.status.IsDisposed)
                status.Invoke(new MethodInvoker(delegate { status.Text=(CultureText.Get("Finding Suggestions...",guiLanguage)); }));
            try
            {
                s = spellChecker.FindSuggestions();                
                // Only the most recently started finder thread publishes its results. Results from
                // an older thread that a newer Start replaced are thrown away.
                if (t!=null)   
                    if (t==System.Threading.Thread.CurrentThread)        
                    {
                        // The list and label are updated on the GUI thread through Invoke.
                        this.jList.Invoke(new MethodInvoker(ShowSuggestions));
                    }
            }
            catch(NoCurrentBadWordException e)
            {
                System.Console.WriteLine("No current bad word "+e);
            }
        }

        private void ShowSuggestions()
        {
            this.jList.DataSource=s;
            if (s.Count <= 0)
            {
                if (!this.status.IsDisposed)
                    status.Text=(CultureText.Get("No Suggestions.",guiLanguage));
            }
            else
                if (!this.status.IsDisposed)
                    status.Text=(CultureText.Get("Suggestions:",guiLanguage));
        }
    }

	namespace Event
	{
        /// <summary>
        /// Event data for the spell check started and finished events.
        /// </summary>
        public class SpellCheckEventArgs : EventArgs
        {
            public SpellCheckEventArgs():base()
            {          
            }     
        }
	}

    /// <summary>
    /// 
    /// </summary>
    [Serializable]
    class TextComponentProxy : ISpellCheckableTextComponent
    {
        private TextBoxBase tbb;

        public TextComponentProxy(TextBoxBase textBox)
        { 
            tbb=textBox;
            // GotFocus is re-raised with this proxy as the sender, so the GUI's sender comparison
            // against theTextComponent succeeds.
            tbb.GotFocus+=new EventHandler(FocusPiper);
        }

        #region ISpellCheckableTextComponent Members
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
		
		public Control Parent
		{
			get{return tbb.Parent;}
			set{tbb.Parent=value;}
		}		

        //The EventHandler that will pass focus on to eventual listeners
        private EventHandler ft;

        //The event, should fire if tbb gets focus
        public event EventHandler GotFocus
        { 
            add{ft +=value;}
            remove{ft -=value;}
        }

        //Pipe GotFocus events
        public void FocusPiper(Object sndr, EventArgs args)
        {
            if (ft!=null)
                ft(this, args);
        }

        #endregion
    }
}
