/*
 * A Windows Forms component that walks one or more text components through a spell-check window,
 * one component at a time. The To-Check properties fill textComponents, wrapping each TextBoxBase
 * in a TextComponentProxy. Check copies every option onto a fresh RapidSpellGUI and checks
 * textComponents[cptr]. When that window reports it has finished, RSListenerEnd advances cptr and
 * calls Check again for the next component. Once the last component is done or the user cancels,
 * it resets cptr and raises SpellCheckFinished. The finished box appears only for the last
 * component, and each new window opens where the previous one was.
 */
using System;
using System.ComponentModel; 
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Com.Zallavio.RapidSpell{
		public class NoTextComponentException : System.Exception {
		public NoTextComponentException() {}
		public NoTextComponentException(string mesg) : base(mesg){}
	}

	/// <summary>
	/// These attributes let the component sit in the designer toolbox and be dropped onto a form
	/// like other non-visual components.
	/// </summary>
	[Designer(typeof(ComponentDesigner))]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Drawing.Bitmap))]
	[DesignTimeVisible(true)]
	public class RapidSpellDialog : System.ComponentModel.Component {
                                                        
		/// <summary>
		/// The window for the current component; Check replaces it with a new one for every
		/// component, so options and handlers are attached afresh each time.
		/// </summary>
		private RapidSpellGUI          rs;
		private LanguageType           guiLanguage;	//the language uses to display gui		
		private LanguageType           languageParser;
		private TextBoxBase            referenceTextBoxBase; //the actual component to spell check, need to look this up when spell checking starts
		private SuggestionsMethodType  suggestionsMethod;
		private string                 userDictionaryFile;
		private string                 dictFilePath;
		private bool                   separateHyphenWords;
 		private bool                   ignoreXML;
		private bool                   showFinishedBoxAtEnd;
		private bool                   includeUserDictionaryInSuggestions;
		private bool                   ignoreCapitalizedWords;
		private bool                   lookIntoHyphenatedText;
		private bool                   modal;
		private int                    considerationRange;
		/// <summary>
		/// Index into textComponents of the component now being checked; RSListenerEnd advances it
		/// and resets it to 0 when the run ends.
		/// </summary>
		private int                    cptr;
		private bool                   origShowMessage;				//orignal value of showFinishedBoxAtEnd, used for multi-doc spell checking		
		/// <summary>
		/// Position of the last window, captured when a check ends so the next window in a
		/// multi-component run opens in the same place.
		/// </summary>
		private Point                  guiLoc;
		private TextBoxBase[]          refComponentsToCheck;			//the actual components for spell checker to check, need to look this up when spell checking starts
		private ISpellCheckableTextComponent[] textComponents;
		private IWin32Window           modalOwner;
		private bool                   checkCompoundWords;
		private bool                   suggestSplitWords;
		/// <summary>
		/// True only while a single third-party component was assigned last; the
		/// ThirdPartyTextComponentToCheck getter depends on it.
		/// </summary>
		private bool                   isChecking3rdParty;

		public delegate void SpellCheckEventHandler(
			object sender,
			Event.SpellCheckEventArgs e);
		    
		private SpellCheckEventHandler spellCheckStartedHandler;		
		private SpellCheckEventHandler spellCheckFinishedHandler;

		[Category("Behavior"), 
		 Description("Whether the spell checker will run modally. (Modal operation blocks the parent form).")]
		public bool Modal {
			get {return modal;}
			set {modal=value;}
		}
		
		[Category("Behavior"), 
		 Description("A text component to spell check.")]
		public TextBoxBase TextBoxBaseToCheck {
			get {return referenceTextBoxBase;}
			// Turns the single text box into a one-element list through TextBoxBasesToCheck, so
			// proxies are built the same way as for several boxes.
			set {	
				TextBoxBase[] tbtc = new TextBoxBase[1];
				tbtc[0] = (TextBoxBase) value;
				referenceTextBoxBase = (TextBoxBase) value; //set first component to check on SpellCheck
				TextBoxBasesToCheck = tbtc;
				isChecking3rdParty = false;
			}
		}

		[Category("Behavior"), 
		 Description("Owner of the checker form when it is shown modally")]
		public IWin32Window ModalOwner {
			get {return modalOwner;}
			set {modalOwner = value;}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 Browsable(false)] //the client cannot set or view this via the property page, must be done via the helper methods
		public TextBoxBase[] TextBoxBasesToCheck {
			get {return refComponentsToCheck;}
			set {
				// A null array clears refComponentsToCheck but leaves textComponents as it was. A
				// null entry stays null at the same index, so positions in both arrays match.
				if (value!=null) {
					refComponentsToCheck = (TextBoxBase[]) value;	

					textComponents = new ISpellCheckableTextComponent[value.Length];
					for (int i=0; i<value.Length; i++)
						if (refComponentsToCheck[i]!=null)
							textComponents[i] = new TextComponentProxy(refComponentsToCheck[i]);
						else textComponents[i] = null;
				} else 
					refComponentsToCheck = null;
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 Browsable(false)] //the client cannot set or view this via the property page, must be done via the helper methods
		public ISpellCheckableTextComponent[] ThirdPartyTextComponentsToCheck {
			get {return textComponents;} //return the full array even if some of the components were created by proxies
			set {
				// Null is ignored, so the previous components stay in place.
				if (value!=null)
					textComponents = value;
			}
		}

		[Category("Behavior"), 
		 Description("Whether to check for compound words, setting this to true is essential for languages such as German which allow for compound words.")]
		public bool CheckCompoundWords{
			get {return checkCompoundWords;}
			set {checkCompoundWords=value;}
		}
		
		[Category("Behavior"), 
		 Description("Whether to look for connected words in suggestions. Eg.myhouse -> my house")]
		public bool SuggestSplitWords{
			get {return suggestSplitWords;}
			set {suggestSplitWords=value;}	
		}

		[Category("Behavior"), 
		 Description("A 3rd Party Component that this GUI will spell check.")]
		public ISpellCheckableTextComponent ThirdPartyTextComponentToCheck {
			get {
				// Returns the single component only when it was set through this property; after a
				// text box was assigned it yields null.
				if (isChecking3rdParty)
					return textComponents[0];
				else return null;
			}
			set {
				if (value!=null) {
					textComponents = new ISpellCheckableTextComponent[1];					
					textComponents[0]=(ISpellCheckableTextComponent) value;
					isChecking3rdParty = true;
				}
			}
		}

		[Category("Behavior"), 
		 Description("The suggestions algorithm to use.")]
		public SuggestionsMethodType SuggestionsMethod{
			get {return suggestionsMethod;}
			set {suggestionsMethod=value;}
		}
		
		[Category("Behavior"), 
		 Description("(Optional) The user dictionary file path, if this file doesn't exist it will be created.")]
		public string UserDictionaryFile{
			get {return userDictionaryFile;}
			set {userDictionaryFile=value;}
		}
		
		[Category("Behavior"), 
		 Description("Whether to treat hyphenated (-) words as separate words.")]
		public bool SeparateHyphenWords {
			get {return separateHyphenWords;}
			set {separateHyphenWords=value;}
		}

		[Category("Behavior"), 
		 Description("(Optional) The file path to the main dictionary .dict file to use.  This should be set if the dictionary DLL should not be used.")]
		public string DictFilePath{
			get {return dictFilePath;}
			set {dictFilePath=value;}
		}
		
		[Category("Behavior"), 
		 Description("The type of language parsing to use. Eg. If the dictionary is set to French, you should use the French parser.")]
		public LanguageType LanguageParser {
			get {return languageParser;}
			set {languageParser=value;}
		}

	

		[Category("Behavior"), 
		 Description("The language to show the UI in.")]
		public LanguageType GUILanguage {
			get {return guiLanguage;}
			set {guiLanguage=value;}
		}

		[Category("Behavior"), 
		 Description("Whether to ignore XML/HTML tags.  ")]
		public bool IgnoreXML {
			get {return ignoreXML;}
			set {ignoreXML=value;}
		}
		
	    [Category("Behavior"), 
		 Description("Whether to show the spell check complete dialog box at the end.")]
		public bool ShowFinishedBoxAtEnd {
			get {return showFinishedBoxAtEnd;}
			set {
				// origShowMessage keeps the user's choice because Check overwrites
				// showFinishedBoxAtEnd for each component of a multi-component run.
				showFinishedBoxAtEnd=value;
				origShowMessage = value;
			}
		}
		
		[Category("Behavior"), 
		 Description("Whether the user dictionary should be used in finding suggestions for misspelt words.")]
		public bool IncludeUserDictionaryInSuggestions {
			get {return includeUserDictionaryInSuggestions;}
			set {includeUserDictionaryInSuggestions=value;}
		}
		
		[Category("Behavior"), 
		 Description("Whether to ignore words with capital letters.")]
		public bool IgnoreCapitalizedWords {
			get {return ignoreCapitalizedWords;}
			set {ignoreCapitalizedWords=value;}
		}
		
		[Category("Advanced"),
		Description("Sets the factor for words to consider for suggestions, lower values are faster but consider less words for " +
			            "suggestions. If this <= 1 this method won't do anyting.")]
		public int ConsiderationRange {
			get {return considerationRange;}
			set {considerationRange=value;}
		}
		
		[Category("Advanced"), 
		 Description("Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this is true,  the parts of the text around the hyphens will be checked individually.")]
		public bool LookIntoHyphenatedText {
			get {return lookIntoHyphenatedText;}
			set {lookIntoHyphenatedText=value;}
		}
		
		/// <summary>
		/// Synchronized accessors lock on the instance, so handlers can be added or removed from
		/// several threads without losing updates.
		/// </summary>
		public event SpellCheckEventHandler SpellCheckStarted {			
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {spellCheckStartedHandler += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {spellCheckStartedHandler -= value;}
		}
		
		public event SpellCheckEventHandler SpellCheckFinished {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {spellCheckFinishedHandler += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {spellCheckFinishedHandler -= value;}
		}
		
		/// <summary>
		/// Starts the spell check by displaying the RapidSpell Graphical Interface
		/// </summary>
		public void Check() {
			//close current form and create a new one
			if (rs==null || rs.IsDisposed) //dispose(true) is called on close
				rs = new RapidSpellGUI();
			else {
				// A window that is still alive is passed to Remove before a new window replaces
				// it.
				rs.Remove();
				rs = new RapidSpellGUI();
			}
			
		
			//set the options
			if ((suggestionsMethod) == SuggestionsMethodType.Phonetic)
				rs.SetSuggestionsMethod(RapidSpellGUI.PHONETIC_SUGGESTIONS);
			else rs.SetSuggestionsMethod(RapidSpellGUI.HASHING_SUGGESTIONS);
			rs.SetIgnoreCapitalizedWords(ignoreCapitalizedWords);
			rs.SetConsiderationRange(considerationRange);
			rs.SetSeparateHyphenWords(separateHyphenWords);
			rs.SetIncludeUserDictionaryInSuggestions(includeUserDictionaryInSuggestions);
			rs.LookIntoHyphenatedText = lookIntoHyphenatedText;
			rs.IgnoreXML = ignoreXML;

			// An empty path leaves the new window's own default, while null is passed on
			// explicitly; any other value is used as the dictionary file.
			if (dictFilePath != null && !dictFilePath.Equals(""))
				rs.DictFilePath = dictFilePath;
			else if (dictFilePath == null)
				rs.DictFilePath = null;  
			
			rs.LanguageParser = languageParser;
			rs.GUILanguage = guiLanguage;
			
			//special case for multi-doc spell checker
			if (cptr < textComponents.Length-1)
				this.showFinishedBoxAtEnd = false;
			else
				this.showFinishedBoxAtEnd = origShowMessage;
			
			// With three components, cptr 0 and 1 get false here, and only cptr 2 gets the value
			// from origShowMessage, so the finished box shows once at the end.
			rs.SetShowFinishedMessageBox(showFinishedBoxAtEnd);
			
			// An empty or null path sets no user dictionary on the window.
			if (userDictionaryFile != null && !userDictionaryFile.Equals(""))
				rs.SetUserDictionaryFile(userDictionaryFile);

			rs.CheckCompoundWords = checkCompoundWords;	
			rs.SuggestSplitWords = suggestSplitWords;	
			rs.ModalMode = this.Modal;
			rs.ModalOwner = this.modalOwner;

			//link event handler to be notified when spell checker starts and ends
			rs.SpellCheckStarted  += new RapidSpellGUI.SpellCheckEventHandler(RSListenerStart);
			// These handlers are attached to each new window; they carry progress back to this
			// component and keep the chain of checks going.
			rs.SpellCheckFinished += new RapidSpellGUI.SpellCheckEventHandler(RSListenerEnd);
			rs.Load += new EventHandler(CheckerLoaded);
			
			// textComponents must already be set through one of the To-Check properties; a cptr
			// past the array end or a null array makes this index fail.
			rs.Check(textComponents[this.cptr]);

		}

		/// <summary>
		/// Moves the new window to the position saved from the previous one, unless either
		/// coordinate is -1.
		/// </summary>
		private void CheckerLoaded(object sender, EventArgs e){
			if (this.guiLoc.X!=-1 && this.guiLoc.Y!=-1)
				rs.Location = this.guiLoc;
		
		}

		/// <summary>
		/// Re-raises the window's event with this component as the sender, so subscribers never see
		/// the inner window.
		/// </summary>
		private void RSListenerStart(object sender, Com.Zallavio.RapidSpell.Event.SpellCheckEventArgs e){
			if(spellCheckStartedHandler !=null) spellCheckStartedHandler(this,e);
		}
		
		/// <summary>
		/// Saves the window position, then either starts the next component or ends the run.
		/// </summary>
		private void RSListenerEnd(object sender, Com.Zallavio.RapidSpell.Event.SpellCheckEventArgs e){
			guiLoc = rs.Location;
			cptr++;
			// A cancel in any window stops the run even if components remain.
			if (cptr < this.textComponents.Length && !rs.cancelled)
				Check();
			else {
				// cptr goes back to 0 so the next call to Check starts again with the first
				// component.
				cptr=0;		
				if(spellCheckFinishedHandler !=null) spellCheckFinishedHandler(this,e);				
			}
		}
		
		
		
	}


}
