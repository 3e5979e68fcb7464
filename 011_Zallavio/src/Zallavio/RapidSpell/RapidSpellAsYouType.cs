using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Security;
using Zallavio.RapidSpell.Event;
using Zallavio.RapidSpell.FrameWorkSpecific;
using System.Runtime.CompilerServices;
using System.ComponentModel.Design;

namespace Zallavio.RapidSpell
{
	[System.ComponentModel.DesignTimeVisible(true)]
	[System.ComponentModel.ToolboxItem(true)]
	[System.Drawing.ToolboxBitmapAttribute(typeof(System.Drawing.Bitmap))]
	[System.ComponentModel.Designer(typeof(System.ComponentModel.Design.ComponentDesigner))]
	public class RapidSpellAsYouType : System.ComponentModel.Component
	{
		/// <summary>
		/// Static, so setting it stops scanning in every instance at once.
		/// </summary>
		internal static bool lockScanText = false;
		private RapidSpellChecker theSpellChecker = null; //allow spell checker to be reused 
		private IAYTTextBox theCurrentTextComponent = null;
		private int currentComponentIndex = 0;
		private IAYTTextBox[] theTextComponents = null;
		private string[] oldTexts = null;

		private System.Windows.Forms.MenuItem[] menuItems;
		private static int OPTIMIZE_FOR_SPEED = 1;

		private UnderlineStyle underlineStyle = UnderlineStyle.Wavy;
		/// <summary>
		/// The underline style to use with mis-spelt words.
		/// </summary>
		[System.ComponentModel.Category("Appearance"), Description("The underline style to use with mis-spelt words."), RefreshProperties(RefreshProperties.Repaint)]
		public UnderlineStyle UnderlineStyle
		{
			get
			{ 
				return underlineStyle;
			}
			set
			{			
				underlineStyle = value;
				ClearAllHighlights();
				ForceCheckAll();
			}
		}

		private System.Drawing.Color underlineColor = System.Drawing.Color.Red;
		/// <summary>
		/// The underline color to use with mis-spelt words.
		/// </summary>
		[System.ComponentModel.Category("Appearance"), Description("The underline color to use with mis-spelt words."), RefreshProperties(RefreshProperties.Repaint)]
		public System.Drawing.Color UnderlineColor
		{
			get
			{ 
				return underlineColor;
			}
			set
			{			
				underlineColor = value;
				ClearAllHighlights();
				ForceCheckAll();
			}
		}

		private bool showAddMenuOption = true;
		/// <summary>
		/// Whether to show the Add option in the context menu.
		/// </summary>
		[System.ComponentModel.Category("Behavior"), Description("Whether to show the Add option in the context menu.")]
		public bool ShowAddMenuOption
		{
			get
			{
				return this.showAddMenuOption;
			}
			set
			{
				this.showAddMenuOption = value;
			}
		}

		/// <summary>
		/// Whether to allow words spelt with mixed case, eg. MIxEd.
		/// </summary>
		[System.ComponentModel.Category("Behavior"), Description("Whether to allow words spelt with mixed case, eg. MIxEd.")]
		public bool AllowMixedCase
		{
			get
			{
				return this.RapidSpellChecker.AllowMixedCase;
			}
			set
			{
				this.RapidSpellChecker.AllowMixedCase = value;
			}
		}

		public RapidSpellChecker RapidSpellChecker
		{
			get
			{
				// Created on first use, so any property that forwards to the checker creates it.
				// After disposal sets it to null, the next read creates a fresh one.
				if (this.theSpellChecker == null)
					this.theSpellChecker = new RapidSpellChecker();
				return this.theSpellChecker;
			}
			set
			{
				this.theSpellChecker = value;
			}
		}
		/// <summary>
		/// When set, check() replaces TextComponents with the IAYTTextBox children of this control.
		/// </summary>
		private Control textComponentsUnder = null;
		public void AutoCheckAllTextComponentsUnder(Control textComponentsUnder)
		{				

			this.textComponentsUnder = textComponentsUnder;
			check();
		}

		/// <summary>
		/// Whether to ignore URLs and email addresses (requires V2Parser=true).
		/// </summary>
		[System.ComponentModel.Category("Behavior"), Description("Whether to ignore URLs and email addresses (requires V2Parser=true).")]
		public bool IgnoreURLsAndEmailAddresses
		{
			get
			{
				return this.RapidSpellChecker.IgnoreURLsAndEmailAddresses;
			}
			set
			{
				this.RapidSpellChecker.IgnoreURLsAndEmailAddresses = value;
			}
		}

		/// <summary>
		/// Whether to use parser version 2 - Set to false for backwards (pre v3.4) compatibility.
		/// </summary>
		[System.ComponentModel.Category("Behavior"), Description("Whether to use parser version 2 - Set to false for backwards (pre v3.4) compatibility.")]
		public bool V2Parser
		{
			get
			{
				return this.RapidSpellChecker.V2Parser;
			}
			set
			{
				this.RapidSpellChecker.V2Parser = value;
			}
		}

		private bool checkCompoundWords = false;

		/// <summary>
		/// Whether to check for compound words, setting this to true is essential for 
		/// languages such as German which allow for compound words.
		/// </summary>
		[System.ComponentModel.Category("Behavior"), Description("Whether to check for compound words, setting this to true is essential for languages such as German which allow for compound words.")]
		public bool CheckCompoundWords
		{
			get
			{
				return this.checkCompoundWords;
			}
			set
			{
				this.checkCompoundWords = value;
				this.RapidSpellChecker.CheckCompoundWords = value;
			}
		}
		
		private bool suggestSplitWords = true;
		/// <summary>
		/// Whether to look for connected words in suggestions. Eg.myhouse -> my house
		/// </summary>
		[System.ComponentModel.Category("Behavior"), Description("Whether to look for connected words in suggestions. Eg.myhouse -> my house")]
		public bool SuggestSplitWords
		{
			get
			{
				return this.suggestSplitWords;
			}
			set
			{
				this.suggestSplitWords = value;
				this.RapidSpellChecker.SuggestSplitWords = value;
			}
		}
		

		string snapshotText = "";
		int snapshotSelectionStartt = 0;


		private bool showSuggestionsContextMenu = true;
		/// <summary>
		/// Whether to show a context menu with suggestions when a misspelt word is right clicked,
		/// has no effect on developer set context menu.
		/// </summary>
		[System.ComponentModel.Category("Behavior"), Description("Whether to show a context menu with suggestions when a misspelt word is right clicked, has no effect on developer set context menu.")]
		public bool ShowSuggestionsContextMenu
		{
			get
			{
				return this.showSuggestionsContextMenu;
			}
			set
			{
				this.showSuggestionsContextMenu = value;
			}
		}
		
		private int optimization = OPTIMIZE_FOR_SPEED;

		private string currentOldText = "";
		
		
		/// <summary>
		/// Sets the factor for words to consider for suggestions, lower 
		/// values are faster but consider less words for suggestions.
		/// If this <= 1 this method won't do anything.
		/// </summary>
		[System.ComponentModel.Category("Advanced"), Description("Sets the factor for words to consider for suggestions, lower values are faster but consider less words for suggestions. If this <= 1 this method won't do anything.")]
		public int ConsiderationRange
		{
			get
			{
				return this.considerationRange;
			}
			set
			{
				this.considerationRange = value;
				this.RapidSpellChecker.SetConsiderationRange(considerationRange);
			}
		}
		private bool ignoreWordsWithDigits = true;
		/// <summary>
		/// Whether to ignore words with numbers in them (eg. A10 or 7-11).
		/// </summary>
		[System.ComponentModel.Category("Behavior"), Description("Whether to ignore words with numbers in them (eg. A10 or 7-11).")]
		public bool IgnoreWordsWithDigits
		{
			get
			{
				return this.ignoreWordsWithDigits;
			}
			set
			{
				this.ignoreWordsWithDigits = value;
				this.RapidSpellChecker.IgnoreWordsWithDigits = value;
			}
		}
		private Zallavio.RapidSpell.FrameWorkSpecific.AdvancedTextBoundary wordIt = new AdvancedTextBoundary();

		 string defaultIgnoreAllMenuText = "Ignore All";
		
		/// <summary>
		/// Ignore All button text.
		/// </summary>
		[System.ComponentModel.Category("Appearance"), Description("Ignore All button text.")]
		public string IgnoreAllMenuText
		{
			get
			{
				return this.ignoreAllButtonText;
			}
			set
			{
				this.ignoreAllButtonText = value;
			}
		}
		 string defaultAddMenuText = "Add";
				
		/// <summary>
		/// Add button text.
		/// </summary>
		[System.ComponentModel.Category("Appearance"), Description("Add button text.")]
		public string AddMenuText
		{
			get
			{
				return this.addButtonText;
			}
			set
			{
				this.addButtonText = value;
			}
		}
		string ignoreAllButtonText = "Ignore All";
		string addButtonText = "Add";
		
		/// <summary>
		/// (Optional) The user dictionary file path, if this file doesn't exist it will be created.
		/// </summary>
		[System.ComponentModel.Category("Behavior"), Description("(Optional) The user dictionary file path, if this file doesn't exist it will be created.")]
		public string UserDictionaryFile
		{ 
			get
			{ 
				return this.userDictionaryFile;
			}
			set
			{			
				this.userDictionaryFile = value;
				if (this.userDictionaryFile != null)
					this.RapidSpellChecker.SetUserDictionary(this.userDictionaryFile);
				else if (this.userDictionaryFile == null || this.userDictionaryFile.Equals(""))
				{
					string nullString=null;
					this.RapidSpellChecker.SetUserDictionary(nullString);
				}
				this.ForceCheckAll();
			}
		} private string userDictionaryFile = null;

		/// <summary>
		/// Whether to treat hyphenated (-) words as separate words.
		/// </summary>
		[System.ComponentModel.Category("Behavior"), Description("Whether to treat hyphenated (-) words as separate words.")]
		public bool SeparateHyphenWords
		{
			get
			{
				return this.separateHyphenWords;
			}
			set
			{
				this.separateHyphenWords = value;
				this.RapidSpellChecker.SetSeparateHyphenWords(this.separateHyphenWords);
			}
		}

		private bool separateHyphenWords = false;
	
		/// <summary>
		/// (Optional) The file path to the main dictionary .dict file to use.  This should
		/// be set if the dictionary DLL should not be used.
		/// </summary>
		[System.ComponentModel.Category("Behavior"), Description("(Optional) The file path to the main dictionary .dict file to use.  This should be set if the dictionary DLL should not be used.")]
		public string DictFilePath
		{ 
			get
			{ 
				return this.dictFilePath;
			}
			set
			{			
				// null and "" both reset the checker's path to null.
				this.dictFilePath = value;
				if ((this.dictFilePath != null) && (!this.dictFilePath.Equals("")))
				{
					this.RapidSpellChecker.DictFilePath = this.dictFilePath;
				}
				else if ((this.dictFilePath == null) || (this.dictFilePath.Equals("")))
					this.RapidSpellChecker.DictFilePath = null;
			}
		} 
		private string dictFilePath = null;


		private bool lookIntoHyphenatedText = true;
		/// <summary>
		/// Whether to 'look into' text with hyphens, if the word has hyphens in it
		/// and this is true,  the parts of the text around the hyphens will 
		/// be checked individually. 
		/// </summary>
		[System.ComponentModel.Category("Advanced"), Description("Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this is true,  the parts of the text around the hyphens will be checked individually.")]
		public bool LookIntoHyphenatedText
		{ 
			get
			{ 
				return this.lookIntoHyphenatedText;
			}
			set
			{			
				this.lookIntoHyphenatedText = value;
				if (this.RapidSpellChecker != null)
					this.RapidSpellChecker.LookIntoHyphenatedText = value;						
			}
		} 


		LanguageType languageParser = LanguageType.ENGLISH;
		/// <summary>
		/// The type of language parsing to use. Eg. If the dictionary is set to French, 
		/// you should use the French parser.
		/// </summary>
		[System.ComponentModel.Category("Behavior"), Description("The type of language parsing to use. Eg. If the dictionary is set to French, you should use the French parser.")]
		public Zallavio.RapidSpell.LanguageType LanguageParser
		{
			get
			{
				return this.languageParser;
			}
			set
			{
				this.languageParser = value;				
				this.RapidSpellChecker.LanguageParser = languageParser;
			}
		}

		[Category("Appearance"),Description("The language to show the UI in."), NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public LanguageType GUILanguage
		{
			get
			{
				return this.guiLanguage;
			}
			// A menu text is switched to the new language only if it still equals the default for
			// the old language, so custom texts are kept. guiLanguage must be updated after the
			// comparisons.
			set
			{	
				if(AddMenuText == CultureText.Get(defaultAddMenuText,guiLanguage))
					AddMenuText = CultureText.Get(defaultAddMenuText,value);
				if(IgnoreAllMenuText == CultureText.Get(defaultIgnoreAllMenuText,guiLanguage))
					IgnoreAllMenuText = CultureText.Get(defaultIgnoreAllMenuText,value);
				this.guiLanguage = value;
			}
		} private LanguageType guiLanguage = LanguageType.ENGLISH;


		private SuggestionsMethodType suggestionsMethod = SuggestionsMethodType.HashingSuggestions;
		/// <summary>
		/// The suggestions algorithm to use.
		/// </summary>
		[System.ComponentModel.Category("Behavior"), Description("The suggestions algorithm to use.")]
		public Zallavio.RapidSpell.SuggestionsMethodType SuggestionsMethod
		{
			get
			{
				return this.suggestionsMethod;
			}
			set
			{
				this.suggestionsMethod = value;
				if (this.suggestionsMethod == SuggestionsMethodType.PhoneticSuggestions)
					this.RapidSpellChecker.SetSuggestionsMethod(RapidSpellChecker.PHONETIC_SUGGESTIONS);
				else
					this.RapidSpellChecker.SetSuggestionsMethod(RapidSpellChecker.HASHING_SUGGESTIONS);
			}
		}

		private bool includeUserDictionaryInSuggestions = false;
		/// <summary>
		/// Whether the user dictionary should be used in finding suggestions for misspelt words.
		/// </summary>
		[System.ComponentModel.Category("Behavior"), Description("Whether the user dictionary should be used in finding suggestions for misspelt words.")]
		public bool IncludeUserDictionaryInSuggestions
		{
			get
			{
				return this.includeUserDictionaryInSuggestions;
			}
			set
			{
				this.includeUserDictionaryInSuggestions = value;
				this.RapidSpellChecker.SetIncludeUserDictionaryInSuggestions(includeUserDictionaryInSuggestions);
			}
		}
		
		private bool ignoreCapitalizedWords = false;
		/// <summary>
		/// Whether to ignore words with capital letters.
		/// </summary>
		[System.ComponentModel.Category("Behavior"), Description("Whether to ignore words with capital letters.")]
		public bool IgnoreCapitalizedWords
		{
			get
			{
				return this.ignoreCapitalizedWords;
			}
			set
			{
				this.ignoreCapitalizedWords = value;
				this.RapidSpellChecker.SetIgnoreCapitalizedWords(ignoreCapitalizedWords);
			}
		}

		private bool checkAsYouType = true;
		/// <summary>
		/// Whether to spell check words as the user types/modifies text. True turns spell checking on,
		/// false turns it off.
		/// </summary>
		[System.ComponentModel.Category("Behavior"), Description("Whether to spell check words as the user types/modifies text. True turns spell checking on, false turns it off.")]
		public bool CheckAsYouType
		{
			get
			{
				return this.checkAsYouType;
			}
			set
			{
				//don't do anything if we're setting the same value that it already was
				//otherwise we can get duplicate event firing.
				if (value == true && (this.checkAsYouType == false))
				{
					this.checkAsYouType = value;
					
					FireSpellCheckStarted();					
					
					this.ForceCheckAll();
				}
				else if (value == false && (this.checkAsYouType == true))
				{
					this.checkAsYouType = value;
					if (this.theCurrentTextComponent != null)
					{						
						FireSpellCheckFinished();
						this.ClearAllHighlights();
					}
				}
			}
		}		

		private int considerationRange = 80;
		
		/// <summary>
		/// The IAYTTextBox text box to check as the user types/modifies text.
		/// </summary>
		[System.ComponentModel.Category("Behavior"), Description("The IAYTTextBox text box to check as the user types/modifies text.")]
		public IAYTTextBox TextComponent
		{
			get
			{
				return this.theCurrentTextComponent;
			}
			// Clears TextComponents so check() wraps this single box in a one-element array.
			// Setting null only drops the reference.
			set
			{
				if(value!=null)
				{
					// The boxes of the earlier list are unhooked, as the list is dropped below.
					for (int i=0; theTextComponents != null && i<theTextComponents.Length; i++)
						if (theTextComponents[i] != null && tbUtilityAdapters[i] != null)
						{
							theTextComponents[i].Enter-=new EventHandler(OnFocus);
							tbUtilityAdapters[i].TextChanged-=new EventHandler(OnTextChanged);
							tbUtilityAdapters[i].KeyUp-=new KeyEventHandler(OnKeyUp);
							tbUtilityAdapters[i].Leave-=new EventHandler(OnLeave);
							tbUtilityAdapters[i].MouseReleased-=new MouseEventHandler(OnMouseUp);
							if (theTextComponents[i].ContextMenu != null)
								theTextComponents[i].ContextMenu.Popup-=new System.EventHandler(OnPopup);
						}
					this.theCurrentTextComponent = value;
					this.theTextComponents = null;
					check();
				}
				else
					this.theCurrentTextComponent = null;				
			}
		}
		

		TextBoxUtilityAdapter currentTbUtilityAdapter;
		TextBoxUtilityAdapter[] tbUtilityAdapters;

		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.Browsable(false)]		
		public IAYTTextBox[] TextComponents
		{
			get { return this.theTextComponents; }
			// Setting null only drops the reference; a non-null array is hooked up and checked at
			// once.
			set
			{
				if(value!=null)
				{
					this.theTextComponents = value;
					check();
				}
				else
					this.theTextComponents=null;				
			}
		}

		/// <summary>
		/// Highlights the misspelt word passed in.
		/// </summary>
		/// <param name="theBadWord">The word to highlight.</param>
		protected virtual void HighlightText(BadWord theBadWord)
		{			
			currentTbUtilityAdapter.Underline(theBadWord.GetStartPosition()+checkFromPosition, 
				theBadWord.GetEndPosition()+checkFromPosition, this.underlineStyle, this.underlineColor);
		}
		
		/// <summary>
		/// deHighlights the misspelt word passed in.
		/// </summary>
		/// <param name="theBadWord">The word to de-highlight.</param>
		protected virtual void DeHighlightText(BadWord theBadWord)
		{ 			
			currentTbUtilityAdapter.RemoveUnderline(theBadWord.GetStartPosition()+checkFromPosition, 
				theBadWord.GetEndPosition()+checkFromPosition, 
				this.underlineStyle, this.underlineColor);
		}

		private BadWord theBadWord;		
		
		private int checkFromPosition = 0;
		private int checkToPosition = 0;
		
		/// <summary>
		/// Forces spell checking to be performed (even in words not modified.)
		/// </summary>
		public void ForceCheckAll()
		{
			if ((this.theTextComponents != null) && checkAsYouType)
			{
				for (int i = 0; i < theTextComponents.Length; i++)
				{
					this.currentOldText = "";
					theCurrentTextComponent = theTextComponents[i];
					currentTbUtilityAdapter = tbUtilityAdapters[i];
					this.oldTexts[i] = "";
					if (theCurrentTextComponent != null)
						this.scanChange(true);
				}
				if (currentComponentIndex < theTextComponents.Length)
				{
					theCurrentTextComponent = theTextComponents[currentComponentIndex];
					currentTbUtilityAdapter = tbUtilityAdapters[currentComponentIndex];
					currentOldText = oldTexts[currentComponentIndex];
				}
			}
		}
		/// <summary>
		/// Immediately clears highlights from all text components handled
		/// by Rapid Spell As You Type.
		/// </summary>
		public void ClearAllHighlights()
		{
			if (theTextComponents != null)
			{
				for (int i = 0; i < theTextComponents.Length; i++)
					if (tbUtilityAdapters[i] != null)
						tbUtilityAdapters[i].RemoveAllUnderlines();
			}
		}
		/// <summary>
		/// Immediately re-paints underlines onto all text components handled
		/// by Rapid Spell As You Type.
		/// </summary>
		public void RepaintUnderlines()
		{
			if (theTextComponents != null)
			{
				for (int i = 0; i < theTextComponents.Length; i++)
					if (tbUtilityAdapters[i] != null)
						tbUtilityAdapters[i].FullPaint(true);
			}
		}
		/// <summary>
		/// Sets the user dictionary, which is where words that are added
		/// by the user (right click context menu) are stored.
		/// </summary>
		/// <param name="userDictionaryFile">The file path to the user dictionary, with
		/// file name.</param>
		public void SetUserDictionaryFile(string userDictionaryFile)
		{
			if (userDictionaryFile == null)
				throw new ArgumentNullException("Null file name string passed to SetUserDictionaryFile(File userDictionaryFile) - ensure userDictionaryFile parameter is not null.");
			this.RapidSpellChecker.SetUserDictionary(userDictionaryFile);
		} 
				
		private void FireSpellCheckStarted()
		{
			if(this.SpellCheckStarted!=null)
				SpellCheckStarted(this, new SpellCheckEventArgs());
		}
		private void FireSpellCheckFinished()
		{
			if(this.SpellCheckFinished!=null)
				SpellCheckFinished(this, new SpellCheckEventArgs());
		}

		#region events
		/// <summary>
		/// Fires when the spell check starts.
		/// </summary>
		[Description("Fired when spell checking starts.")]
		public event SpellCheckEventHandler SpellCheckStarted;
		/// <summary>
		/// Fires when the spell check finshes.
		/// </summary>
		[Description("Fired when spell checking finishes.")]
		public event SpellCheckEventHandler SpellCheckFinished;
		/// <summary>
		/// Fires when a word is added to the dictionary as part of a right
		/// click context menu operation.
		/// </summary>
		[Description("Fired when a word is added to user dictionary.")]
		public event WordAddedEventHandler WordAdded;
		/// <summary>
		/// Fires when a word (or all instances of that word) is ignored as part of
		/// a right-click context menu operation
		/// </summary>
		[Description("Fired when a word (or all instances of) is ignored.")]
		public event WordIgnoredEventHandler WordIgnored;
		/// <summary>
		/// Fires when a word (or all instances of that word) is changed to
		/// another word as part of a right-click context menu operation
		/// </summary>
		[Description("Fired when a word (or all instances of) is changed.")]
		public event WordChangedEventHandler WordChanged;
		/// <summary>
		/// Fires when words have been entered (typed or pasted), in the current 
		/// text component.
		/// </summary>
		[Description("Fired when words have been entered (typed or pasted).")]
		public event WordsEnteredEventHandler WordsEntered;
		 /// <summary>
		/// Fires when a right click is performed on an underlined word.
		/// </summary>
		[Description("Fired when a request is made (usually by a right click on an underlined word) for context menu.")]
		public event SpellContextMenuRequestEventHandler SpellContextMenuRequest;
		#endregion events

		/// <summary>
		/// The index of the current text component in TextComponents being checked.
		/// </summary>
		public int CurrentComponentIndex
		{
			get { return currentComponentIndex; }
		}

		
		/// <summary>
		/// Rebuilds the context menu on a misspelt word: up to 7 suggestions, a disabled separator
		/// if there are any, "Ignore All", then "Add" if shown. Example: 3 suggestions with Add
		/// gives 1 + 2 + 3 = 6 items; no suggestions without Add gives just "Ignore All".
		/// </summary>
		public void OnPopup(object sender,EventArgs e)
		{						
			//only do this if the control thats popping this up is the registered control (it raised the event)
			if (sender == this.theCurrentTextComponent.ContextMenu)
			{
				ArrayList suggestions2;
				int charIndexClosestToClick = currentTbUtilityAdapter.LastRightClickChar;
				//SelectionLength==0 check stops the menu being built while a section of text is selected
				if ((charIndexClosestToClick!=-1) && (theCurrentTextComponent.SelectionLength==0))
					if (ShowSuggestionsContextMenu || this.SpellContextMenuRequest!=null)
					{	
						int wordStart = FindWordStart(charIndexClosestToClick);
						int wordEnd = FindWordEnd(charIndexClosestToClick);
						string badWord = this.theCurrentTextComponent.Text.Substring(wordStart, wordEnd-wordStart);

						if (!badWord.Equals(""))
						{
							// Number of fixed items at the end of the menu: Ignore All, plus Add
							// when ShowAddMenuOption is set. OnPopUpClick finds them by counting
							// from the end, so the order here must stay as is.
							int adjustment = 1;
							if (ShowAddMenuOption)
								adjustment=2;
							else 
								adjustment = 1;

							suggestions2 = this.RapidSpellChecker.FindSuggestions(badWord);
							
							// Seven or more suggestions still give room for only 7, plus the
							// separator and the fixed items.
							if (suggestions2.Count >= 7)
								menuItems = new MenuItem[8+adjustment];
							else if (suggestions2.Count > 0)
								menuItems = new MenuItem[1+adjustment + suggestions2.Count];
							else
								menuItems = new MenuItem[adjustment+suggestions2.Count];
							int count2 = 0;
						
							foreach (string s in suggestions2)
							{								
								if (count2 < 7)
								{
									menuItems[count2] = new MenuItem(s, new System.EventHandler(this.OnPopUpClick));									
									count2++;
								}
							}	
							if(count2>0) //may be no suggestions .. 
							{
								menuItems[count2] = new MenuItem("-");
								menuItems[count2].Enabled = false;
								count2++;
							}							
							menuItems[count2] = new MenuItem("&"+IgnoreAllMenuText, new System.EventHandler(this.OnPopUpClick));
							if(ShowAddMenuOption)
							{
								menuItems[count2+1] = new MenuItem("&"+AddMenuText, new System.EventHandler(this.OnPopUpClick));
								// Add is shown but disabled when there is no user dictionary or it
								// is not valid.
								if (this.RapidSpellChecker.userDictionary==null
									|| (!this.RapidSpellChecker.userDictionary.IsValid()))
									menuItems[count2+1].Enabled = false;								
							}
							if(ShowSuggestionsContextMenu)
							{
								((Menu)this.theCurrentTextComponent.ContextMenu).MenuItems.Clear();
								((Menu)this.theCurrentTextComponent.ContextMenu).MenuItems.AddRange(this.menuItems);	
							}
							//we use charIndexClosestToClick,because that is the char we're actually on/owned by this context menu			
							if (this.SpellContextMenuRequest!=null)
								SpellContextMenuRequest(this, new SpellContextMenuEventArgs(menuItems, charIndexClosestToClick,wordStart,wordEnd));
						}
						// Once this branch is entered the method returns here, so a click that
						// resolves to an empty word leaves the menu as it was.
						return;
					}
					// Reached when no character was recorded for the right click or text is
					// selected: the default menu is restored. Items are cloned because a MenuItem
					// can belong to only one menu at a time.
					if (ShowSuggestionsContextMenu)
					{
						int counter3;
						((Menu)this.theCurrentTextComponent.ContextMenu).MenuItems.Clear();
						if (this.theCurrentTextComponent.DefaultContextMenu!=null)
							for (counter3 = 0; counter3 < this.theCurrentTextComponent.DefaultContextMenu.MenuItems.Count; counter3++)					
								this.theCurrentTextComponent.ContextMenu.MenuItems.Add(((Menu)this.theCurrentTextComponent.DefaultContextMenu).MenuItems[counter3].CloneMenu());
					}					
			}
		}

		/// <summary>
		/// Maps the clicked item to an action by its position: last item is Add when shown, the
		/// item before it (or the last one without Add) is Ignore All, anything earlier is a
		/// suggestion. The separator is disabled, so it is never clicked.
		/// </summary>
		private void OnPopUpClick(object sender, System.EventArgs e)
		{	
			int currentItamdex =-1;
			for (int i =0; i<menuItems.Length; i++)
			{ 
				if (sender==menuItems[i])
					currentItamdex =i;
			}

			if (currentItamdex >-1)
			{
				// The word is found again from the recorded right-click character, so the text
				// must not have changed between the popup and the click.
				int charIndexClosestToClick = currentTbUtilityAdapter.LastRightClickChar;
				if (charIndexClosestToClick!=-1)
				{
					int wordStart = FindWordStart(charIndexClosestToClick);
					int wordEnd = FindWordEnd(charIndexClosestToClick);
					string badWord = theCurrentTextComponent.Text.Substring(wordStart, wordEnd-wordStart);
					BadWord theNewBadWord = new BadWord(badWord, wordStart, wordEnd);//return BadWord found at position
	
					if (currentItamdex==menuItems.Length-1 && ShowAddMenuOption)		//ADD
					{
						// WordAdded and WordIgnored are raised before the dictionary changes;
						// WordChanged is raised after the text has been replaced.
						if(this.WordAdded!=null)
							WordAdded(this, new WordAddedEventArgs(theNewBadWord));
						this.RapidSpellChecker.AddWord(badWord);
						this.ForceCheckAll();
					}
					else if ((  ((currentItamdex==menuItems.Length-2 && ShowAddMenuOption) 
						|| (currentItamdex == menuItems.Length-1 && !ShowAddMenuOption))))
					{
						if(this.WordIgnored!=null)
							WordIgnored(this, new WordIgnoredEventArgs(true, theNewBadWord));
						this.RapidSpellChecker.IgnoreAll(badWord);
						this.ForceCheckAll();
					}		
					else //REPLACE						
					{						
							// The replacement goes through the selection so the box raises its own
							// change event and the edit is undoable as one step.
							theCurrentTextComponent.SelectionStart = wordStart;
							theCurrentTextComponent.SelectionLength = wordEnd-wordStart;												
							theCurrentTextComponent.SelectedText = (menuItems[currentItamdex].Text);
						if(this.WordChanged!=null)
							WordChanged(this, new WordChangedEventArgs(false, theNewBadWord, menuItems[currentItamdex].Text));
						
						this.ForceCheckAll();
						// Replacing through the selection does not count as a user edit, so
						// Modified is set by hand for TextBoxBase controls.
						if (theCurrentTextComponent is System.Windows.Forms.TextBoxBase)
							((System.Windows.Forms.TextBoxBase)theCurrentTextComponent).Modified = true;
					}			
				}
			}
		}
		
		protected void OnTextChanged(Object sender, EventArgs e)
		{			
			if(checkAsYouType)
				scanChange(false);
		}
		/// <summary>
		/// Only navigation keys trigger a check here; edits arrive through OnTextChanged. Moving
		/// the caret lets a word that was being typed be checked.
		/// </summary>
		protected void OnKeyUp(Object sender, KeyEventArgs e)
		{			
			if (e.KeyCode == Keys.Down || 
				e.KeyCode ==Keys.Up  || 
				e.KeyCode ==Keys.Left || 
				e.KeyCode ==Keys.Right || 
				e.KeyCode ==Keys.Home || 
				e.KeyCode ==Keys.End || 
				e.KeyCode ==Keys.PageDown || 
				e.KeyCode ==Keys.PageUp)
			if(checkAsYouType)
				scanChange(false);
		}
		
		/// <summary>
		/// Leaving the box forces the last word in, since it can no longer be unfinished.
		/// </summary>
		protected void OnLeave(Object sender, EventArgs e)
		{			
			if(checkAsYouType)
				scanChange(true);
		}
		
		/// <summary>
		/// Only left clicks recheck; right clicks go through the context menu.
		/// </summary>
		protected void OnMouseUp(Object sender, MouseEventArgs e)
		{			
			if(e.Button == MouseButtons.Left && checkAsYouType)
				scanChange(false);
		}
		/// <summary>
		/// Makes the box that received focus the current one, so right clicks and later checks use
		/// its adapter and snapshot. If the sender is not in theTextComponents the previous index
		/// is kept.
		/// </summary>
		protected void OnFocus(Object sender, EventArgs e)
		{							
			//make it so if we've moved into a text box this check object is handling, 
			//defaults to rightclicking this text box						
			theCurrentTextComponent = (IAYTTextBox)sender;
			for (int i=0; i<theTextComponents.Length; i++)
			{
				if (theTextComponents[i]==theCurrentTextComponent)
					currentComponentIndex = i;
			}
			currentTbUtilityAdapter = tbUtilityAdapters[currentComponentIndex];
			currentOldText = oldTexts[currentComponentIndex];						
			currentTbUtilityAdapter.Refresh();
		}
		
		/// <summary>
		/// Checks the words touched since the last snapshot. currentOldText only advances when a
		/// check actually runs, so edits made while the caret sits inside a word build up and are
		/// checked together once the caret leaves it.
		/// </summary>
		private void scanChange(bool forceIncludeLastWord)
		{ 
			ArrayList newWords = null;

			if (!lockScanText)
			if (!theCurrentTextComponent.IsDisposed)
			{	
				int[] positions = IdentifyChange();
				if (positions[0] > -1)
				{
					wordIt.SetText(theCurrentTextComponent.Text);
					// The last word in the range is included when the text shrank, when the caller
					// forces it, when the change ends at the start of a word, or when the caret is
					// not at the end of a word. Otherwise the word the user is still typing is
					// left out so it is not flagged half-typed.
					bool forceIncludeLastWord_final = !(
						theCurrentTextComponent.TextLength >= currentOldText.Length 
						&& !forceIncludeLastWord
						&& !wordIt.IsBoundaryLeft(positions[1]) ) 
						|| !wordIt.IsBoundaryRight(theCurrentTextComponent.SelectionStart);
					positions = AdjustAroundWords(positions, wordIt, forceIncludeLastWord_final, this.theCurrentTextComponent.SelectionStart);
					checkFromPosition = positions[0]; checkToPosition = positions[1];
					
					//only check if we have a valid word to check - this is edited to
					//fix a crash when checkToPosition = checkFromPosition = 0, and text='x'
					if ( checkToPosition > checkFromPosition || (positions[0]==positions[1]) 
							&& (this.theCurrentTextComponent.TextLength < currentOldText.Length))//"deleting"	
						if ( (checkFromPosition < theCurrentTextComponent.TextLength) //check from position not > text length, wouldn't be an error, but needless check
							&& !currentWordIsLast() 
							|| (theCurrentTextComponent.TextLength < currentOldText.Length)//"deleting"
							|| forceIncludeLastWord_final)  //words might be remove right to end of text						
						{	
							newWords = CheckNewText();						


							// The snapshot is taken only after a check has run; if the check was
							// skipped, the next event diffs against the older text again.
							currentOldText = theCurrentTextComponent.Text;	
							oldTexts[currentComponentIndex] = currentOldText;
						}										
				}
			}
			// newWords is non-null only when WordsEntered had a handler when CheckNewText ran.
			if(newWords != null)
				WordsEntered(this, new WordsEnteredEventArgs(newWords));
		} 		


		/// <summary>
		/// True when the word at checkFromPosition runs to the end of the text.
		/// </summary>
		private bool currentWordIsLast()
		{
			return wordIt.Following(checkFromPosition) == theCurrentTextComponent.TextLength;
		}
		
		/// <summary>
		/// theCurrentTextComponent.Text is the new text
		/// currentOldText is the old text
		/// </summary>
		protected int[] IdentifyChange()
		{
			string newText = theCurrentTextComponent.Text;
			int changeStart = -1;

				int min;
					if (newText.Length > currentOldText.Length)
						min = currentOldText.Length;
					else
						min= newText.Length;

				for(int i = 0; i < min && changeStart<0 ; i++) 
				{
					if(newText[i] != currentOldText[i])
					{	
						changeStart = i;																
					}													
				}	
				if (changeStart == -1)
					changeStart = min;
				int changeEnd = -1;
				int adjust;
				if (currentOldText.Length == 0 || newText.Length==0)
					adjust = 0;
				else
				{
					for(adjust = 1; (adjust <=  currentOldText.Length - changeStart) && adjust <=  newText.Length - changeStart && changeEnd<0; adjust++)
						if(newText[newText.Length - adjust] != currentOldText[currentOldText.Length - adjust]) 
							changeEnd = newText.Length - adjust + 1;
				} 
				
				if (changeEnd == -1)
					changeEnd = newText.Length - (currentOldText.Length - changeStart);
				if (changeStart >= currentOldText.Length)
					changeEnd = newText.Length;
				if (changeEnd == -1)
					if (newText.Length > currentOldText.Length)
						changeEnd = newText.Length - currentOldText.Length;
				// A deletion can put the computed end before the start; it is pulled up so the
				// range is empty rather than negative.
				if (changeEnd < changeStart)
					changeEnd = changeStart;
				// If either text is empty, the whole new text counts as changed, which is what
				// ForceCheckAll relies on after resetting the snapshot to "".
				if (min == 0)
				{
					changeStart = 0;
					changeEnd = newText.Length;
				}
			
			
			int[] toReturn = new int[2];
			toReturn[0] = changeStart;
			toReturn[1] = changeEnd;

			return toReturn;
		}

		/// <summary>
		/// Widens the changed range to whole words. The start moves back to the beginning of its
		/// word. The end moves forward to the end of its word only when the caret is right at the
		/// end of the change; otherwise it moves back to the start of that word, leaving the
		/// unfinished word out.
		/// </summary>
		private int[] AdjustAroundWords(int[] positions, SimpleTextBoundary stb, bool includeLastWord, int cursorPos)
		{ 
			int checkFromPosition = positions[0];
			int checkToPosition = positions[1];
			if (!wordIt.IsBoundaryLeft(checkFromPosition))
				checkFromPosition = FindWordStart(checkFromPosition);
			if (includeLastWord)
			{
				if(cursorPos == checkToPosition)
					checkToPosition = FindWordEnd(checkToPosition);
			}
			else
				checkToPosition = FindWordStart(checkToPosition);
			positions[0] = checkFromPosition;
			positions[1] = checkToPosition;
			return positions;
		}			
		
		/// <summary>
		/// Spell checks only the text between checkFromPosition and checkToPosition. The word
		/// positions the checker reports are relative to that substring: WordOccurrence gets the
		/// offset added here, BadWord does not, because HighlightText and DeHighlightText add it
		/// themselves.
		/// </summary>
		private ArrayList  CheckNewText()
		{			
			string newString = theCurrentTextComponent.Text.Substring(checkFromPosition, checkToPosition-checkFromPosition);
			RapidSpellChecker _rapidSpellChecker = this.RapidSpellChecker;
			lock(_rapidSpellChecker){
				this.RapidSpellChecker.Check(newString);
			}
			ArrayList newWords = null;
			if (this.WordsEntered!=null)
				newWords = new ArrayList();
			string result;
			while ((result = this.RapidSpellChecker.GetNextWord())!=null)	
			{					
				if(newWords!=null)
					newWords.Add(
						new WordOccurrence(result, 
									RapidSpellChecker.WordStart
									+checkFromPosition, 
						RapidSpellChecker.WordEnd
						+checkFromPosition));
				// Words that pass or are on the ignore list have any underline removed, so a
				// corrected word loses its old underline.
				if(!RapidSpellChecker.Flagged(result)
					|| RapidSpellChecker.IgnoreList.Contains(result))
					DeHighlightText(new BadWord(result, 
						RapidSpellChecker.WordStart, 
						RapidSpellChecker.WordEnd));
				else
					HighlightText(new BadWord(result, 
						RapidSpellChecker.WordStart,  
						RapidSpellChecker.WordEnd));
			} 		

			// Underline changes are repainted once after the whole range has been processed.
			currentTbUtilityAdapter.FullPaint(true);
			return newWords;
		}				
		//removing punctuation
		private int FindWordStart(int pos)
		{		
			int result = pos;						
			wordIt.SetText(theCurrentTextComponent.Text);		
			if (pos < this.theCurrentTextComponent.TextLength && pos >=0 )
			{
				result = wordIt.Preceding(pos); 
			}
			if(result < 0)
				result = 0;
			return result;
		}
		//removing punctuation
		private int FindWordEnd(int pos)
		{
			int result = pos;
			wordIt.SetText(theCurrentTextComponent.Text);		
			if (theCurrentTextComponent.TextLength>pos && !wordIt.IsBoundaryRight(pos)) 
			{
				result = wordIt.Following(pos);
			}
			if(result < 0)
				result = 0;
			return result;
		}

		/// <summary>
		/// Hooks up the components. textComponentsUnder takes precedence over TextComponents and
		/// TextComponent, and only its direct child controls are collected. Null or disposed
		/// entries get no adapter and no handlers.
		/// </summary>
		private void check()
		{					
			if ( theTextComponents == null || theTextComponents.Length == 0)
			{ 
				theTextComponents = new IAYTTextBox[1];
				theTextComponents[0] = theCurrentTextComponent;
			}
			if (this.textComponentsUnder!=null)
			{
				ArrayList tb2 = new ArrayList();
				foreach(Control ctrl in this.textComponentsUnder.Controls)
					if(ctrl is IAYTTextBox)
						tb2.Add(ctrl);
				theTextComponents = (IAYTTextBox[])tb2.ToArray(typeof(Zallavio.RapidSpell.IAYTTextBox));
			}
			tbUtilityAdapters = new TextBoxUtilityAdapter[theTextComponents.Length];
			if (currentComponentIndex >= theTextComponents.Length)
				currentComponentIndex = 0;
				oldTexts = new string[theTextComponents.Length];
				for (int i=0; i<theTextComponents.Length; i++)
				{	
					if(theTextComponents[i] != null && !theTextComponents[i].IsDisposed)
					{
						theTextComponents[i].Enter-=new EventHandler(OnFocus);
						theTextComponents[i].Enter+=new EventHandler(OnFocus);
						oldTexts[i] = theTextComponents[i].Text;

						tbUtilityAdapters[i] = theTextComponents[i].GetTBU();
						
						tbUtilityAdapters[i].TextChanged-=new EventHandler(OnTextChanged);
						tbUtilityAdapters[i].TextChanged+=new EventHandler(OnTextChanged);
						tbUtilityAdapters[i].KeyUp-=new KeyEventHandler(OnKeyUp);
						tbUtilityAdapters[i].KeyUp+=new KeyEventHandler(OnKeyUp);
						tbUtilityAdapters[i].Leave-=new EventHandler(OnLeave);
						tbUtilityAdapters[i].Leave+=new EventHandler(OnLeave);
						tbUtilityAdapters[i].MouseReleased-=new MouseEventHandler(OnMouseUp);
						tbUtilityAdapters[i].MouseReleased+=new MouseEventHandler(OnMouseUp);
						// A menu is created when the box has none, so OnPopup always has a Popup
						// event to hook.
						if ( theTextComponents[i].ContextMenu == null)
							theTextComponents[i].ContextMenu = new ContextMenu();
						theTextComponents[i].ContextMenu.Popup-=new System.EventHandler(OnPopup);
						theTextComponents[i].ContextMenu.Popup+=new System.EventHandler(OnPopup);
					}
				}
				if (checkAsYouType)
				{	
					FireSpellCheckStarted();			
					
					this.ForceCheckAll();
				}
		}
		
		private void OnTBDisposed(object s, EventArgs e)
		{
			((System.Windows.Forms.Control)s).Disposed-=new EventHandler(this.OnFocus);
			((System.Windows.Forms.Control)s).GotFocus-=new EventHandler(this.OnFocus);
		}


		public RapidSpellAsYouType()
		{			
			base.Disposed+=new EventHandler(this.OnDisposed);						
		}
		/// <summary>
		/// Adding to the container lets the designer's container dispose this component with the
		/// form.
		/// </summary>
		public RapidSpellAsYouType(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			base.Disposed+=new EventHandler(this.OnDisposed);
		}

		/// <summary>
		/// Unhooks every handler added in check() and finishes the adapters. Any exception is
		/// written to the console; the finally block clears the references either way.
		/// </summary>
		private void OnDisposed(object s, EventArgs e)
		{
			try
			{
			for (int i=0; i<theTextComponents.Length; i++)
			{
				theTextComponents[i].Enter -= new EventHandler(this.OnFocus);
				tbUtilityAdapters[i].TextChanged-=new EventHandler(OnTextChanged);				
				tbUtilityAdapters[i].KeyUp-=new KeyEventHandler(OnKeyUp);
				tbUtilityAdapters[i].Leave-=new EventHandler(OnLeave);
				tbUtilityAdapters[i].MouseReleased-=new MouseEventHandler(OnMouseUp);
				tbUtilityAdapters[i].Finish();
				if (theTextComponents[i].ContextMenu!=null)
					theTextComponents[i].ContextMenu.Popup-=new EventHandler(this.OnPopup);
			}
			}
			catch (Exception e2)
			{
				Console.WriteLine(e2.Message);
				Console.WriteLine(e2.StackTrace);
			}
			finally
			{
				theCurrentTextComponent = null;
				theTextComponents = null;
				tbUtilityAdapters = null;
				this.RapidSpellChecker = null;
			}					
		}

		#region EventHandlers
		public delegate void SpellCheckEventHandler(object sender, SpellCheckEventArgs e);
		public delegate void WordIgnoredEventHandler(object sender, WordIgnoredEventArgs e);
		public delegate void WordChangedEventHandler(object sender, WordChangedEventArgs e);
		public delegate void WordAddedEventHandler(object sender, WordAddedEventArgs e);
		public delegate void WordsEnteredEventHandler(object sender, WordsEnteredEventArgs e);	
		public delegate void SpellContextMenuRequestEventHandler(object sender, SpellContextMenuEventArgs e);	
		#endregion EventHandlers
	}
}
