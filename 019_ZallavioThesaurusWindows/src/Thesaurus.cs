using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Zallavio.RapidSpell.FrameWorkSpecific;
using Zallavio.Thesaurus.Model;

namespace Zallavio.Thesaurus.Windows
{
	/// <summary>
	/// Summary description for Thesaurus.
	/// </summary>
	[ToolboxBitmap(typeof(System.Drawing.Bitmap)),
	LicenseProvider(typeof(KLicenseProvider))]
	public class Thesaurus:System.ComponentModel.Component
	{

		#region Private Data
		/// <summary>
		/// Owns designer-created child components and is disposed with this component.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private IThesaurusableTextComponent textComponent = null;
		private IThesaurusControlProvider _ThesaurusControlProvider = null;
		private IDialogFormProvider _DialogFormProvider = null;
		private System.Windows.Forms.TextBoxBase[] textBoxBases=null;
		private IThesaurusableTextComponent[] thirdPartyTextComponents=null;
		/// <summary>
		/// Character index the lookup is centred on. A context-menu key press sets it from the
		/// caret, a right click sets it from the mouse position, and Show or ShowDialog set it from
		/// their argument.
		/// </summary>
		private int charInUserFocus = 0;
		/// <summary>
		/// Guards the meanings list handler so it only shows synonyms after a lookup has been
		/// started.
		/// </summary>
		private bool foundMeanings = false;
		private IThesaurusControl _ThesaurusControl = null;
		private IThesaurusEngine _ThesaurusEngine = null;
		//So that the program knows which word was searched, and can insert from correct meaning:
		private string currentlyLookedUpTerm = null;
		/// <summary>
		/// The word as it stood in the text, with its start index. ReplaceWord uses both to select
		/// and overwrite exactly that span, even after the user has looked up other words in the
		/// dialog.
		/// </summary>
		private string lookUpTermWord = null;
		private int lookUpTermWordStart = -1;
		private KLicense license = null;
		#endregion

		#region Constructor and Dispose
		/// <summary>
		/// The licence is checked before the component joins the container, so a licence failure
		/// dialog appears before any designer wiring happens.
		/// </summary>
		public Thesaurus(System.ComponentModel.IContainer container)
		{
			checkLicense();
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		public Thesaurus()
		{
			checkLicense();
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The handlers attached by the ThesaurusControl setter are detached here so a shared
			// or longer-lived control does not keep this component alive or call into it after
			// disposal.
			if( disposing )
			{
				if(_ThesaurusControl!=null)
				{
					_ThesaurusControl.CancelButton.Click -= new EventHandler(OnCancelClick);
					_ThesaurusControl.LookUpButton.Click -= new EventHandler(OnLookUpClick);
					_ThesaurusControl.PreviousButton.Click -= new EventHandler(OnPreviousClick);
					_ThesaurusControl.ReplaceButton.Click -= new EventHandler(OnReplaceClick);
					_ThesaurusControl.ReplaceTextBox.KeyDown -= new KeyEventHandler(OnReplaceTextBoxKeyDown);
					_ThesaurusControl.MeaningsListBox.SelectedIndexChanged -= new EventHandler(OnMeaningsListBoxSelectionChanged);
					_ThesaurusControl.LookUpListComboBox.SelectedIndexChanged -= new EventHandler(OnLookUpListComboBoxSelectionChanged);
					_ThesaurusControl.SynonymsListBox.DataSourceChanged -= new EventHandler(OnSynonymsListBoxDataSourceChanged);
					_ThesaurusControl.SynonymsListBox.SelectedIndexChanged -= new EventHandler(OnSynonymsListBoxSelectedIndexChanged);
					_ThesaurusControl.SynonymsListBox.DoubleClick -= new EventHandler(OnSynonymsListBoxDoubleClick);
				}

				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		virtual public int FocusCharacterPosition
		{
			get{ return charInUserFocus;}
		}

		#region DialogForm

		/// <summary>
		/// You can access the text labels and listboxes of the DialogForm directly if
		/// you want to change things like the display language etc.
		/// </summary>
		public ThesaurusDialog DialogForm
		{
			get
			{
				// A closed form is disposed, so a fresh dialog is fetched from the provider. The
				// Load handler is attached once for each new form, which is what triggers the
				// initial lookup.
				if(dialog == null || dialog.IsDisposed)
				{
					dialog = DialogFormProvider.GetDialogForm();
					dialog.Load += new EventHandler(OnDialogLoad);
				}
				return dialog;
			}
		}

		private ThesaurusDialog dialog;
		#endregion

		#region ThesarusControl

		/// <summary>
		/// You can set your own ThesaurusControl.  Event handlers will be created for the ThesarusControl you
		/// set - be sure to copy the functionality of those to your own ThesarusControl.
		/// </summary>
		virtual public IThesaurusControl ThesaurusControl
		{
			get
			{
				// A disposed control is replaced through the setter, not the field, so the new
				// control gets its event handlers.
				if(_ThesaurusControl==null || _ThesaurusControl.IsDisposed)
					ThesaurusControl = ThesaurusControlProvider.GetThesaurusControl();
				return _ThesaurusControl;
			}
			set
			{
				// The setter subscribes on every assignment and never unsubscribes the previous
				// control, so assigning the same control twice makes each handler run twice.
				_ThesaurusControl = value;
				_ThesaurusControl.CancelButton.Click += new EventHandler(OnCancelClick);
				_ThesaurusControl.LookUpButton.Click += new EventHandler(OnLookUpClick);
				_ThesaurusControl.PreviousButton.Click += new EventHandler(OnPreviousClick);
				_ThesaurusControl.ReplaceButton.Click += new EventHandler(OnReplaceClick);
				_ThesaurusControl.ReplaceTextBox.KeyDown += new KeyEventHandler(OnReplaceTextBoxKeyDown);
				_ThesaurusControl.MeaningsListBox.SelectedIndexChanged += new EventHandler(OnMeaningsListBoxSelectionChanged);
				_ThesaurusControl.LookUpListComboBox.SelectedIndexChanged += new EventHandler(OnLookUpListComboBoxSelectionChanged);
				_ThesaurusControl.SynonymsListBox.DataSourceChanged += new EventHandler(OnSynonymsListBoxDataSourceChanged);
				_ThesaurusControl.SynonymsListBox.SelectedIndexChanged += new EventHandler(OnSynonymsListBoxSelectedIndexChanged);
				_ThesaurusControl.SynonymsListBox.DoubleClick += new EventHandler(OnSynonymsListBoxDoubleClick);
				
			}
		}

		virtual public IThesaurusControlProvider ThesaurusControlProvider
		{
			get
			{
				// Falls back to the default provider the first time it is needed, so callers only
				// set this property to customise the control.
				if(_ThesaurusControlProvider == null)
					_ThesaurusControlProvider = new DefaultThesaurusControlProvider();
				return _ThesaurusControlProvider;
			}
			set
			{
				_ThesaurusControlProvider = value;
			}
		}
		#endregion

		#region DialogFormProvider
		virtual public IDialogFormProvider DialogFormProvider
		{
			get
			{
				if(_DialogFormProvider == null)
					_DialogFormProvider = new DefaultDialogFormProvider();
				return _DialogFormProvider;
			}
			set
			{
				_DialogFormProvider = value;
			}
		}
		#endregion

		#region ThesaurusEngine
		/// <summary>
		/// Gets the ThesaurusEngine which is responsible for looking up words and finding
		/// related/synonym terms.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IThesaurusEngine ThesaurusEngine
		{
			get
			{
				if(_ThesaurusEngine==null)
				{
					// With a licence the engine is built with its key. Otherwise the keyless
					// constructor is used. The engine is created once and reused for every later
					// lookup.
					if(license!=null)
						_ThesaurusEngine = new Zallavio.Thesaurus.Model.ThesaurusEngine(license.LicenseKey);
					else
						_ThesaurusEngine = new Zallavio.Thesaurus.Model.ThesaurusEngine();
				}
				return _ThesaurusEngine;
			}
			set
			{
				_ThesaurusEngine = value;
			}
		}
		#endregion

		#region Event Handlers

		//Occurs when the cancel button is clicked.
		protected virtual void OnCancelClick(object sender, EventArgs e)
		{
			CloseDialog();
		}

		//Occurs when user double clicks on the listbox item, so that the 
		//meanings of the word in the replace textbox are looked up:
		protected virtual void OnSynonymsListBoxDoubleClick(object sender, EventArgs e)
		{
			LookUpMeanings(this.ThesaurusControl.ReplaceTextBox.Text);
		}

		//Occurs when a key is pressed into the replacetextbox
		//when user is redefining somehting:
		protected virtual void OnReplaceTextBoxKeyDown(object sender, KeyEventArgs e)
		{
			//Replacement word has new value pressed, and ENTER key is hit
			if(e.KeyCode == Keys.Return)
			{
				// An empty replace box does nothing on Enter, so a blank term never reaches the
				// engine.
				if(this.ThesaurusControl.ReplaceTextBox.Text != "")
				{
					LookUpMeanings(this.ThesaurusControl.ReplaceTextBox.Text);
				}
			}
		}

		//Occurs when the replace button in the dialog is clicked:
		//the word in the text component is replaced with the replace textbox text
		//and the dialog is closed
		protected virtual void OnReplaceClick(object sender, EventArgs e)
		{
			// Replaces the word originally looked up, not whatever is currently shown in the
			// lookup list, and keeps its position and length.
			ReplaceWord(lookUpTermWordStart,lookUpTermWord,this.ThesaurusControl.ReplaceTextBox.Text);
			CloseDialog();
		}

		protected virtual void CloseDialog()
		{
			// Reads the field rather than DialogForm, because the property getter would create a
			// new form just to close it.
			if(dialog!=null) //Ensure buttons work even if form hasn't been opened.
			{
				DialogForm.Close();
			}
		}


		/// <summary>
		/// Runs when user chooses item from the replacement list.
		/// </summary>
		public virtual void ReplaceWord(int existingWordStart, string existingWord, string newWord)
		{
			// Maps the casing of the original word onto the replacement. For a mixed-case original
			// each position is copied one by one. For example, "Big" gives [T,F,F, mixed=T], so
			// "large" becomes "Large". Extra characters take the case of the original's last
			// character. A single-case original makes the whole replacement upper or lower case:
			// "BIG" with "large" gives "LARGE". An empty original has only the mixed flag, which
			// is false, so the replacement is lower-cased.
			bool[] charCasings = getCharCasing(existingWord);
			//Capitalisation in the right places:
			if(charCasings[charCasings.Length-1]==true)
			{
				System.Text.StringBuilder capsWord = new System.Text.StringBuilder(newWord);
				for(int i=0; i<capsWord.Length;i++)
				{
					if(i<existingWord.Length)
					{
						capsWord[i]=charCasings[i]==true?Char.ToUpper(newWord[i]):newWord[i];
					}
					else //New term has more chars in it. Just uses the casing as at the end of the original term, but all the same case.
					{
						capsWord[i]=charCasings[charCasings.Length-2]==true? Char.ToUpper(newWord[i]):newWord[i];
					}
				}
				newWord = capsWord.ToString();
			}
			else
			{
				if(charCasings[0]==true)
					newWord = newWord.ToUpper();
				else
					newWord = newWord.ToLower();
			}

			// The original span is selected, and then setting SelectedText overwrites it. Any
			// descriptor text is removed before insertion.
			textComponent.SelectionStart	= existingWordStart;			// Starting position.
			textComponent.SelectionLength	= existingWord.Length;			// Length of word.
			textComponent.SelectedText = ThesaurusEngine.StripDescriptor(newWord);						// Inserts new word.
		}

		/// <summary>
		/// Returns word.Length + 1 flags. For example, "McD" gives [T,F,T, mixed=T] and "abc" gives
		/// [F,F,F, mixed=F]. Mixed means at least two neighbouring characters differ in case.
		/// </summary>
		private bool[] getCharCasing(string word)
		{
			//one element per character holding whether it is upper case,
			//the last element holds whether the word has mixed casing.
			bool[] swapCharCase = new bool[word.Length + 1];
			bool mixedCase = false;
			for(int i = 0;i< word.Length;i++)
			{
				swapCharCase[i] = Char.IsUpper(word,i);
				if(i>0 && swapCharCase[i] != swapCharCase[i-1])
					mixedCase = true;
			}
			swapCharCase[swapCharCase.Length-1] = mixedCase;
			return swapCharCase;
		}

		//occurs when the LookUp button is clicked and the replacementWordTextBox
		//isn't blank
		protected virtual void OnLookUpClick(object sender, EventArgs e)
		{
			if(this.ThesaurusControl.ReplaceTextBox.Text!="")
			{
				LookUpMeanings(this.ThesaurusControl.ReplaceTextBox.Text);
			}
		}

		//occurs when the previous button is clicked and the program switches
		//to what was looked up previously
		protected virtual void OnPreviousClick(object sender, EventArgs e)
		{
			// New terms are inserted at index 0, so higher indices are older lookups. "Previous"
			// moves one step down the list and stops at the oldest entry.
			if(this.ThesaurusControl.LookUpListComboBox.SelectedIndex < this.ThesaurusControl.LookUpListComboBox.Items.Count - 1)
			{
				this.ThesaurusControl.LookUpListComboBox.SelectedIndex++;
			}
		}

		//occurs when the LookUpListComboBox it changed and runs
		//the modified selection
		protected virtual void OnLookUpListComboBoxSelectionChanged(object sender, System.EventArgs e)
		{
			// LookUpMeanings itself changes the combo selection. This check stops that change from
			// starting a second lookup of the same term.
			if(currentlyLookedUpTerm==null || currentlyLookedUpTerm != this.ThesaurusControl.LookUpListComboBox.SelectedItem.ToString())
				LookUpMeanings(this.ThesaurusControl.LookUpListComboBox.SelectedItem.ToString());

		}

		//occurs when the item in the meaningsListBox is changed
		//and shows the synonyms for that item.
		protected virtual void OnMeaningsListBoxSelectionChanged(object sender, EventArgs e)
		{
			if(this.ThesaurusControl.MeaningsListBox.SelectedIndex >= 0)
			{
				if(foundMeanings)
					ShowSynonyms(((Meaning)this.ThesaurusControl.MeaningsListBox.SelectedItem).Term);
			}
		}

		//occurs when the SynonymsListBox data source has been changed 
		//and the selected item is displayed in the replacementWordTextBox
		protected virtual void OnSynonymsListBoxDataSourceChanged(object sender, EventArgs e)
		{
            // Assigning a new DataSource can leave the first item selected without raising
            // SelectedIndexChanged, so the replace box is filled here too.
            if (this.ThesaurusControl.SynonymsListBox.SelectedIndex >= 0)
                this.ThesaurusControl.ReplaceTextBox.Text = ThesaurusEngine.StripDescriptor(this.ThesaurusControl.SynonymsListBox.SelectedItem.ToString());

			
		}

		//occurs when selected item in the SynonymsListBox is changed and displays the selection 
		//in the replacementWordtextBox
		protected virtual void OnSynonymsListBoxSelectedIndexChanged(object sender, EventArgs e)
		{
            if (this.ThesaurusControl.SynonymsListBox.SelectedIndex >= 0)
                this.ThesaurusControl.ReplaceTextBox.Text = ThesaurusEngine.StripDescriptor(this.ThesaurusControl.SynonymsListBox.SelectedItem.ToString());
		}
		#endregion 

		#region Thesaurus Methods

		//updates the replacementListBox with synonyms of the selected item.
		public virtual void ShowSynonyms(Term term)
		{
			ArrayList synonyms = new ArrayList();
			
			// Related-word and alphabetical groups are not themselves a word, so only real terms
			// put their own value first in the list.
			if(term.Type!=Term.TermType.RelatedWords)
			{
				string firstWord = term.Value;
                // A descriptor is stripped only when "]" comes more than five characters after
                // "[". With "[" at 0, "]" must be at index 6 or later. With neither bracket
                // present both indices are -1, so the word is left as it is.
                if (firstWord.IndexOf("]") > firstWord.IndexOf("[") + 5)
                    firstWord = ThesaurusEngine.StripDescriptor(firstWord);
				synonyms.Add(firstWord);
			}
			
			if (term.Synonyms != null) 
			{
				foreach (string syn in term.Synonyms) 
				{
					string showWord = syn;
		
                    if (syn.IndexOf("]") > syn.IndexOf("[") + 5)
                        showWord = ThesaurusEngine.StripDescriptor(syn);
					synonyms.Add(showWord);
				}
			}			

			this.ThesaurusControl.SynonymsListBox.DataSource = synonyms;
		}

		/// <summary>
		/// Finds all synonyms matching the given word and displays
		/// their meanings in the meaningsListBox area of the dialog
		/// box.
		/// </summary>
		/// <param name="word">word to look up meanings for</param>
		virtual public void LookUpMeanings(string word)
		{
			// The synonyms list is cleared before the background lookup so stale synonyms are not
			// shown while it runs.
			currentlyLookedUpTerm = word;
			foundMeanings = true;
			this.ThesaurusControl.SynonymsListBox.DataSource = null;
				
			//Add text to combobox and set as selected item if it isn't in the list yet, otherwise select it:
			if(!this.ThesaurusControl.LookUpListComboBox.Items.Contains(currentlyLookedUpTerm))
			{
				this.ThesaurusControl.LookUpListComboBox.Items.Insert(0,currentlyLookedUpTerm);
				this.ThesaurusControl.LookUpListComboBox.SelectedIndex=0;

				//If greater than 1 there's more than just that one, so allow them to use the previous button
				//to go back to previous terms:
				if(this.ThesaurusControl.LookUpListComboBox.Items.Count > 1)
					this.ThesaurusControl.PreviousButton.Enabled = true;
			}
			else
				this.ThesaurusControl.LookUpListComboBox.SelectedItem = currentlyLookedUpTerm;
			
			// The engine query runs off the UI thread. Results are marshalled back by
			// RunLookUpMeanings through Invoke, because the list boxes may only be touched on the
			// thread that owns them.
			Thread thread= new Thread(new ThreadStart(RunLookUpMeanings));
			thread.Start();
		}

		private void RunLookUpMeanings()
		{								
			// Runs on a worker thread and reads currentlyLookedUpTerm when it executes, so a newer
			// lookup started meanwhile changes which term it queries.
			ArrayList meanings = new ArrayList();
            foreach (Term t in ThesaurusEngine.GetMatchingTerms(currentlyLookedUpTerm))
            { meanings.Add(new Meaning(t)); }
					
			// The fallbacks go in a fixed order: exact matches, then related words, then up to 20
			// alphabetical suggestions shown under one pseudo-term.
			if(meanings.Count==0)
			{
				//Didn't find the word! - now find related words:
				ArrayList relatedWords = ThesaurusEngine.GetRelatedWords(currentlyLookedUpTerm);
								
				if(relatedWords.Count > 0)
				{
					Term relatedWord = new Term("Related words",null,relatedWords,Term.TermType.RelatedWords);
					meanings.Add(new Meaning(relatedWord));
					foundMeanings = true;
				}
				else
				{
					//Alphabetical suggestions:
					Term relatedWord = new Term("Alphabetical list",null,ThesaurusEngine.GetAlphabeticalSuggestions(currentlyLookedUpTerm,20),Term.TermType.RelatedWords);
					meanings.Add(new Meaning(relatedWord));
					foundMeanings = true;

				}

			}

			// If the dialog was closed or never got a handle, the results are dropped, because
			// Invoke needs a live window handle.
			ThesaurusDialog form = dialog;
			if(form != null && !form.IsDisposed && form.IsHandleCreated)
			{
				try
				{
					form.Invoke(new listDelegate(showMeanings),new object[]{meanings});
				}
				catch(ObjectDisposedException){}
				catch(InvalidOperationException){}
			}
		}

		private delegate void listDelegate(ArrayList meanings);

		private void showMeanings(ArrayList meanings)
		{

			// An empty result shows a single "None found." entry and puts the searched term back
			// into the replace box.
			if(meanings.Count==0)
			{
				meanings = null;
				ArrayList list = new ArrayList();
				list.Add("None found.");
				this.ThesaurusControl.MeaningsListBox.DataSource = list;
				this.ThesaurusControl.SynonymsListBox.DataSource = null;
				this.ThesaurusControl.ReplaceTextBox.Text = currentlyLookedUpTerm;
			}
			
			if(meanings!=null)
				this.ThesaurusControl.MeaningsListBox.DataSource = meanings;
		}
		#endregion

		#region TextBoxBase
		/// <summary>
		/// Gets or sets the current text component we're to look up synonyms for.
		/// Does not accept a ThirdPartytextComponent - use ThirdPartyTextComponent
		/// for working with 3rd Party Components, i.e. ComponentOne Grid etc.
		/// </summary>
		[Description("A text component the thesaurus is currently running on."),Category("Behavior")]
		virtual public System.Windows.Forms.TextBoxBase TextBoxBase
		{
			// Only a wrapped TextBoxBase is returned. A third-party component set directly reads
			// as null here.
			get {if(this.textComponent is TextBoxBaseWrapper) return ((TextBoxBaseWrapper)this.textComponent).tb;else return null;}
			set{if(textComponent!=null){
					textComponent.KeyDown -= new KeyEventHandler(OnTextComponentKeyDown);
					textComponent.MouseDown -= new MouseEventHandler(OnTextComponentMouseDown);
				}
				// The field is cleared first so that the ThirdPartyTextComponent setter, which
				// only acts when the current component is not a wrapper, accepts the new wrapper.
				textComponent = null;
				if(value!=null)
					ThirdPartyTextComponent = new TextBoxBaseWrapper(value);
				else
					textComponent = null;
				}
		}
		#endregion

		#region TextBoxBases
		/// <summary>
		/// Gets or sets the list of TextBoxBase components we're to run over.  You can specify multiple
		/// ones and the user will be able to switch between them and the thesaurus will
		/// run over whichever one has focus when they hit the right-click context menu key
		/// or select 'show suggestions'.
		/// </summary>
		[Description("A text component array to run the thesaurus on."),Category("Behavior"),Browsable(false)]
		virtual public System.Windows.Forms.TextBoxBase[] TextBoxBases
		{ 
			get{return this.textBoxBases;}
			set
			{ 
				this.textBoxBases = value;
				if(value!=null)
				{
					// Each text box is wrapped so that the focus, mouse and key tracking runs
					// through one interface. The wrappers are handed to ThirdPartyTextComponents,
					// which does the event wiring.
					IThesaurusableTextComponent[] newComps = new IThesaurusableTextComponent[value.Length];
					for(int i=0; i<newComps.Length;i++)
					{
						newComps[i] = new TextBoxBaseWrapper(value[i]);
					}
					this.ThirdPartyTextComponents = newComps;
				}	
			}
		}
		#endregion

		#region ThirdPartyTextComponent(s)
		/// <summary>
		/// Gets or sets a single IThesaurusableTextComponent component.
		/// </summary>
		[Description("A 3rd Party Component that this GUI will run the thesaurus over."),Category("Behavior")]
		virtual public IThesaurusableTextComponent ThirdPartyTextComponent
		{ 
			get { if(!(this.textComponent is TextBoxBaseWrapper)) return textComponent;else return null;}
			set
			{
				// When the current component is a wrapper from TextBoxBase, assignments here are
				// ignored. TextBoxBase clears the field first to get past this check.
				if(! (this.textComponent is TextBoxBaseWrapper))
				{
					if(this.textComponent!=null)
					{
						this.textComponent.KeyDown -= new KeyEventHandler(OnTextComponentKeyDown);
						this.textComponent.MouseDown -= new MouseEventHandler(OnTextComponentMouseDown);
					}

					this.textComponent = value;

					if(this.textComponent!=null)
					{
						this.textComponent.KeyDown += new KeyEventHandler(OnTextComponentKeyDown);
						this.textComponent.MouseDown += new MouseEventHandler(OnTextComponentMouseDown);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a ThirdPartyComponent array.  Note this method cannot be serialized by the 
		/// designer, unlike TextBoxBases.
		/// </summary>
		[Description("A 3rd Party Component array that this GUI will run the thesaurus over."),Category("Behavior"),Browsable(false)]
		virtual public IThesaurusableTextComponent[] ThirdPartyTextComponents
		{
			get {return thirdPartyTextComponents;}
			set
			{
				// Handlers are detached from the old array before replacing it, so components that
				// are no longer listed stop switching the active component.
				if(thirdPartyTextComponents!=null)
				{
					foreach(IThesaurusableTextComponent t in this.thirdPartyTextComponents)
					{
						t.Enter -= new EventHandler(OnTextBoxEnter);
						t.MouseDown -= new MouseEventHandler(OnTextComponentMouseDown);
						t.KeyDown -= new KeyEventHandler(OnTextComponentKeyDown);
					}
				}
				thirdPartyTextComponents = value;
				if(thirdPartyTextComponents!=null)
				{
					foreach(IThesaurusableTextComponent t in this.thirdPartyTextComponents)
					{
						t.Enter += new EventHandler(OnTextBoxEnter);
						t.MouseDown += new MouseEventHandler(OnTextComponentMouseDown);
						t.KeyDown += new KeyEventHandler(OnTextComponentKeyDown);
					}
				}
			}
		}
		#endregion

		#region Functionality from IThesaurusableTextComponent methods

		//Does not check for sender being null!
		private void OnTextBoxEnter(object sender, EventArgs e)
		{
			// Focus entering any registered component makes it the target of later lookups and
			// replacements.
			switchTextBox((IThesaurusableTextComponent)sender);
		}

		//If a new text box gets focus, then switch to it:
		private void switchTextBox(IThesaurusableTextComponent textBox)
		{
			textComponent = textBox;
		}

		//If a key gets pressed in a text component, switch to it, and remember the caret
		//position when the context menu key is pressed.
		protected virtual void OnTextComponentKeyDown(object sender, KeyEventArgs e)
		{
			if(sender != textComponent)
				switchTextBox((IThesaurusableTextComponent)sender);
			// The Apps key opens the context menu without a mouse position, so the caret marks the
			// word.
			if(e.KeyCode == Keys.Apps)
				charInUserFocus = textComponent.SelectionStart;
		}

		//If the mouse is pressed in a text component, switch to it, and on a right click
		//remember the character under the mouse.
		protected virtual void OnTextComponentMouseDown(object sender, MouseEventArgs e)
		{
			if(sender != textComponent)
				switchTextBox((IThesaurusableTextComponent)sender);
			// A right click records the character under the pointer, so the menu applies to the
			// clicked word rather than the caret.
			if(e.Button == MouseButtons.Right && textComponent.Control != null)
				charInUserFocus = textComponent.GetCharIndexFromPoint(new Point(e.X, e.Y));
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// This method checks the license and if it's invalid or the trial version has expired,
		/// will pop up the appropriate form.
		/// </summary>
		private void checkLicense()
		{
			// A key set through ComClientInteropSupport is checked first. If it is valid, the
			// licence manager and every trial prompt are skipped.
			if(ComClientInteropSupport._key != null)
			{
				if(KLicenseProvider.IsKeyValid(ComClientInteropSupport._key,typeof(Thesaurus)))
				{
					license = new KLicense(ComClientInteropSupport._key,null);
                    return;
				}
			}
			try{
				license = (KLicense)System.ComponentModel.LicenseManager.Validate(typeof(Thesaurus), this);
				// The trial prompt is shown at most once per process, because the flag is static
				// on the provider, and never at design time.
				if(license.isTimeTrial && !license.designTime && !KLicenseProvider.haveShownTrialMessage)
				{
					KLicenseProvider.haveShownTrialMessage = true;
					Zallavio.Thesaurus.Windows.TrialWelcomeForm trialOkButton = new TrialWelcomeForm();
					trialOkButton.daysLeftLabel.Text = "This is an evaluation version of Thesaurus Desktop .NET - please register it." +
						"\n\n\nPlease click 'Continue' or 'Register'.";
					trialOkButton.ShowDialog();
					if(trialOkButton.registerClicked)
					{
						RegisterForm rf = new RegisterForm();
						rf.ShowDialog();
					}
				}
			}catch(System.ComponentModel.LicenseException)
			{
				// A failed validation does not throw out of the constructor. The component is
				// still built, with license left unset, so the engine is created without a key.
				if(!KLicenseProvider.haveShownTrialMessage)
				{
					KLicenseProvider.haveShownTrialMessage = true;
					Zallavio.Thesaurus.Windows.TrialWelcomeForm trialOkButton = new TrialWelcomeForm();
					trialOkButton.daysLeftLabel.Text = "You do not have a license to compile/run.";
					trialOkButton.linkLabel2.Text = "Help: http://support.example/kb/Default.aspx?ToDo=view&questId=51";
					trialOkButton.linkLabel2.Links.Add(6, trialOkButton.linkLabel2.Text.Length-6,"http://support.example/kb/Default.aspx?ToDo=view&questId=51");
					trialOkButton.ShowDialog();
					if(trialOkButton.registerClicked)
					{
						RegisterForm rf = new RegisterForm();
						rf.ShowDialog();
					}
				}
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Gets a list of MenuItem objects containing the synonyms for the word at the location
		/// of the text component's current selection start position.
		/// </summary>
		/// <returns></returns>
		virtual public MenuItem[] GetSuggestionMenuItems()
		{
			ArrayList menuItems = null;
			
			// The lookup word and its start are stored so that a later menu click can replace the
			// right span.
			object[] replacementWord = GetWord(charInUserFocus,textComponent.SelectionLength,textComponent.Text);
			currentlyLookedUpTerm=replacementWord[0].ToString();
			lookUpTermWord = currentlyLookedUpTerm;
			lookUpTermWordStart = (int)replacementWord[1];

			// The empty if-branches keep the first list that has entries: synonyms, otherwise
			// related words. If neither has any, no menu is returned.
			if((menuItems = ThesaurusEngine.GetAllSynonyms(currentlyLookedUpTerm)).Count > 0);
			else if((menuItems = ThesaurusEngine.GetRelatedWords(currentlyLookedUpTerm)).Count > 0);
			else return null;

			//Find the right number of menu items and add them:
			int numAllowed = 8;
			// At most eight items. For example, 12 synonyms give 8 items, and 3 give 3.
			MenuItem[] menus = new MenuItem[(menuItems.Count<numAllowed)?menuItems.Count:numAllowed];
			for(int i =0; i<menuItems.Count && i < numAllowed; i++)
			{
				menus[i] = new MenuItem(menuItems[i].ToString(),new EventHandler(OnSuggestionsMenuItemClick));
			}
			return menus;
		}

		/// <summary>
		/// Gets a list of ToolStripItem objects containing the synonyms for the word at the location
		/// of the text component's current selection start position.
		/// </summary>
		/// <returns></returns>
		virtual public ToolStripItem[] GetSuggestionToolStripItems()
		{
			ArrayList suggestions = null;

			object[] replacementWord = GetWord(charInUserFocus,textComponent.SelectionLength,textComponent.Text);
			currentlyLookedUpTerm=replacementWord[0].ToString();
			lookUpTermWord = currentlyLookedUpTerm;
			lookUpTermWordStart = (int)replacementWord[1];

			if((suggestions = ThesaurusEngine.GetAllSynonyms(currentlyLookedUpTerm)).Count > 0);
			else if((suggestions = ThesaurusEngine.GetRelatedWords(currentlyLookedUpTerm)).Count > 0);
			else return null;

			//Find the right number of items and add them:
			int numAllowed = 8;
			// Same eight-item limit as the MenuItem version. For example, 12 suggestions give 8
			// items.
			ToolStripItem[] items = new ToolStripItem[(suggestions.Count<numAllowed)?suggestions.Count:numAllowed];
			for(int i =0; i<suggestions.Count && i < numAllowed; i++)
			{
				items[i] = new ToolStripMenuItem(suggestions[i].ToString(),null,new EventHandler(OnSuggestionsMenuItemClick));
			}
			return items;
		}

		//Occurs when a suggestion menu item is clicked, replaces the looked up word with the suggestion.
		protected virtual void OnSuggestionsMenuItemClick(object sender, EventArgs e)
		{
			// One handler serves both the classic menu and the ToolStrip menu. The item's text is
			// the replacement word.
			if(sender is MenuItem)
				ReplaceWord(lookUpTermWordStart,lookUpTermWord,((MenuItem)sender).Text);
			else if(sender is ToolStripMenuItem)
				ReplaceWord(lookUpTermWordStart,lookUpTermWord,((ToolStripMenuItem)sender).Text);
		}

		/// <summary>
		/// Opens Thesaurus non-modally over word at given caretPosition.
		/// </summary>
		/// <param name="wordAtPosition">Word at this caret position to find synonyms for and popup with.</param>
		virtual public void Show(int wordAtPosition)
		{
			charInUserFocus = wordAtPosition;
			showForm(false);
		}
		
		/// <summary>
		/// Opens Thesaurus modally over word at given caretPosition.
		/// </summary>
		/// <param name="wordAtPosition">Word at this caret position to find synonyms for and popup with.</param>
		virtual public void ShowDialog(int wordAtPosition)
		{
			charInUserFocus = wordAtPosition;
			showForm(true);
		}

		/// <summary>
		/// Shows the Thesaurus dialog non-modally.  To popup the Thesaurus modally,
		/// use ShowDialog() instead.  Throws an exception if no text component
		/// is set.
		/// </summary>
		virtual public void Show()
		{
			// Fails early when no text component is set, because the dialog's Load handler reads
			// the component's text and selection.
			if(textComponent==null)
				throw new Exception("Null reference passed to Thesaurus for text box, please ensure TextBoxBase(s) or ThirdPartTextComponent(s) property is set.");
			Show(textComponent.SelectionStart);
		}

		/// <summary>
		/// Shows the Thesaurus dialog modally.  To popup the Thesaurus non-modally,
		/// use Show() instead.  Throws an exception if no text component
		/// is set.
		/// </summary>
		virtual public void ShowDialog()
		{
			if(textComponent==null)
				throw new Exception("Null reference passed to Thesaurus for text box, please ensure TextBoxBase(s) or ThirdPartTextComponent(s) property is set.");
			ShowDialog(textComponent.SelectionStart);
		}
		#endregion

		/// <summary>
		/// A control supplied with the dialog takes priority and is adopted so it gets the
		/// handlers. Otherwise this component's control is placed on the dialog.
		/// </summary>
		private void showForm(bool modal)
		{
			//check to see if the user passed in a custom ThesaurusControl for the DialogForm
			if(DialogForm.ThesaurusControl != null)
			{
				if(DialogForm.ThesaurusControl != _ThesaurusControl)
					this.ThesaurusControl = DialogForm.ThesaurusControl;
			}
			else
				DialogForm.ThesaurusControl = this.ThesaurusControl;

			if(modal == false)
				DialogForm.Show();
			else
			{
				// A modal dialog is disposed after it returns so the next DialogForm access builds
				// a fresh form.
				DialogForm.ShowDialog();
				if(!DialogForm.IsDisposed)
					DialogForm.Dispose();
			}
		}

		protected virtual void OnDialogLoad(object sender, EventArgs e)
		{
			// Runs when the dialog loads, so the lookup starts only once the form exists to
			// receive results.
			object[] replacementWord = GetWord(charInUserFocus,textComponent.SelectionLength,textComponent.Text);
			
			//Check that the word we're looking up isn't just symbols - otherwise, it'll
			//just find all the words containing that symbol - which is not useful, so just
			//don't do a search at all if it's symbols only.
			lookUpTermWordStart = (int)replacementWord[1];
			lookUpTermWord = (string)replacementWord[0];
			if(((string)replacementWord[0]).Length != 0 && char.IsLetterOrDigit(((string)replacementWord[0])[0]))
			{
				LookUpMeanings(lookUpTermWord);
			}
		}

		/// <summary>
		/// Returns an object array containing 2 items; the first being the word user clicked inside,
		/// the second being the character position the word starts at in the document.
		/// </summary>
		/// <param name="caretPosition"></param>
		/// <param name="text"></param>
		/// <returns></returns>
		virtual public object[] GetWord(int caretPosition,string text)
		{
			return GetWord(caretPosition,0, text);
		}

		/// <summary>
		/// Returns an object array containing 2 items; the first being the word user highlighted selectionLength or caretPosition 
		/// number of characters, the second being the character position the word (or selection) starts at in the document.  If
		/// the combination of caretPosition + selectionLength are outside the range of the current selection, then caretPosition
		/// will be used without using a selection.
		/// </summary>
		/// <param name="caretPosition"></param>
		/// <param name="selectionLength"></param>
		/// <param name="text"></param>
		/// <returns></returns>
		virtual public object[] GetWord(int caretPosition, int selectionLength, string text)
		{
			// Returns the word text and its start index. The existing selection is used only when
			// it is non-empty and contains caretPosition. Otherwise the word around caretPosition
			// is taken.
			int startCaretPosition = -1;
			int endCaretPosition = -1;
			// Empty text gives an empty word at position 0 without building a boundary scanner.
			if(text.Length==0)
				return new object[]{"",0};
			
			AdvancedTextBoundary ab = new AdvancedTextBoundary();
			ab.SetText(text);
			if(selectionLength>0 && caretPosition >= textComponent.SelectionStart && caretPosition <= textComponent.SelectionStart + textComponent.SelectionLength)
			{
				//Use the existing selection:
				if(!ab.IsBoundaryLeft(textComponent.SelectionStart))
				{					
					// A selection starting mid-word is widened back to the start of that word. If
					// there is no earlier boundary, the next one is used.
					startCaretPosition = ab.Preceding(textComponent.SelectionStart);
					if(startCaretPosition == -1)
						startCaretPosition = ab.Following(textComponent.SelectionStart);									
				}
				else
					startCaretPosition = textComponent.SelectionStart;
				// A selection ending mid-word is widened forward to the end of that word, unless
				// that point is already a word start.
				if(!ab.IsBoundaryRight(textComponent.SelectionStart + selectionLength))
				{
					if(!ab.IsBoundaryLeft(textComponent.SelectionStart+selectionLength))
						endCaretPosition = ab.Following(textComponent.SelectionStart+selectionLength);
					else
						endCaretPosition = ab.Preceding(textComponent.SelectionStart+selectionLength);				
				}
				else
					endCaretPosition = textComponent.SelectionStart + selectionLength;
			}
			else
			{
				//Use the position given as the starting point:
				if(!ab.IsBoundaryLeft(caretPosition))
				{					
					// A caret inside a word moves back to the word start, and the word runs to the
					// next boundary.
					startCaretPosition = ab.Preceding(caretPosition);
				}
				else
					startCaretPosition = caretPosition;
				if(startCaretPosition > -1)
					endCaretPosition = ab.Following(startCaretPosition);
			}
			return new object[]{text.Substring(startCaretPosition,endCaretPosition-startCaretPosition), startCaretPosition};
		}
	}
}
