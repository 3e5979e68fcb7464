using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Resources;
using System.Runtime.InteropServices;
using Zallavio.RapidSpell.Event;
namespace Zallavio.RapidSpell{
	/// <summary>
	/// 
	///  The 'RapidSpell Dialog' is the .NET WinForm used for checking spelling.  It requires a reference
	///  to the Zallavio.RapidSpell namespace.  It can be added to your current class ("RapidSpellDialog rs = new RapidSpellDialog();"),
	///  or dragged onto your form at design time.  Typically it is used like this:
		     
	///RapidSpellDialog rs = new RapidSpellDialog();
	///rs.TextBoxBaseToCheck = textBox1;
	///rs.Check();
	/// </summary>
	[LicenseProvider(typeof(Zallavio.RapidSpell.KLicenseProvider)), 
	ToolboxBitmap(typeof(Bitmap)), 
	ToolboxItem(true), 
	DesignTimeVisible(true),
	Designer(typeof(ComponentDesigner))]
	public class RapidSpellDialog : Component{
		private License license = null;
		/// <summary>
		/// Instantiates the control.
		/// </summary>
		public RapidSpellDialog(){
			// Licence validation is skipped when a COM interop key is present. A LicenseException
			// leaves license null and construction still completes.
			if(ComClientInteropSupport._key == null){
				try {
					license = LicenseManager.Validate(typeof(RapidSpellDialog), this);
				}catch(LicenseException e){

				}
			}			
		}
		/// <summary>
		/// Instantiates the control.
		/// </summary>
		public RapidSpellDialog(System.ComponentModel.IContainer container){
			if(ComClientInteropSupport._key == null){
				try {
					LicenseManager.Validate(typeof(RapidSpellAsYouType), this);
				}catch(LicenseException e){
				}
			}
			// Registering with the container ties this component's disposal to the container's.
			container.Add(this);
		}

		/// <summary>
		/// Gets or sets the provider object used to create instances of <see cref="IUserInterfaceForm"/>.
		/// This allows customization of the user interface form used and is useful for UI testing. By default, 
		/// it creates a <see cref="RapidSpellGUI"/> object, which is the default RapidSpell user interface.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IUserInterfaceFormProvider UserInterfaceFormProvider
		{
			get
			{
				return _UserInterfaceFormProvider;
			}
			set
			{
				_UserInterfaceFormProvider = value;
			}
		}

		private OperationScope _AllOperationScope = OperationScope.AllAssignedTextBoxes;

		/// <summary>
		/// The scope that ignore-all/change-all/etc should have.  Set to AllAssignedTextBoxes to perform the operation on all textboxes.
		/// </summary>
		[Category("Behavior"), 
		Description("The scope that ignore-all should have.  Set to AllAssignedTextBoxes to perform the operation on all textboxes.")]
		public OperationScope AllOperationScope {
			set { _AllOperationScope = value; }
			get { return _AllOperationScope; }
		}

		/// <summary>
		/// Whether to show duplicate words as errors (eg. 'this is is an error')
		/// </summary>
		[Category("Behavior"),Description("Whether to show duplicate words as errors (eg. 'this is is an error').")]
		public bool WarnDuplicates{
			set { warnDuplicates = value; }
			get { return warnDuplicates; }
		}

		/// <summary>
		/// Serialized as content, so the designer writes the individual texts rather than replacing
		/// the object.
		/// </summary>
		private DialogTexts texts = new DialogTexts();

		/// <summary>
		/// The UI texts
		/// </summary>
		[Category("Appearance"),Description("The UI texts."),DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DialogTexts Texts{
			set { texts = value; }
			get { return texts; }
		}
		
		/// <summary>
		/// Whether to ignore words with numbers in them (eg. A10 or 7-11)
		/// </summary>
		[Category("Behavior"),Description("Whether to ignore words with numbers in them (eg. A10 or 7-11).")]
		public bool IgnoreWordsWithDigits {
			get { return ignoreWordsWithDigits; }
			set { ignoreWordsWithDigits = value; }
		}
		
		/// <summary>
		/// Whether to show dialog even when there are no errors in the text box. If set to false causes a spell check before opening the dialog,
		/// if there are no errors a message box appears instead of the dialog.
		/// </summary>
		[Category("Behavior"),Description("Whether to show dialog even when there are no errors in the text box. If set to false causes a spell check before opening the dialog, if there are no errors a message box appears instead of the dialog.")]
		public bool AlwaysShowDialog{
			set { alwaysShowDialog = value; }
			get { return alwaysShowDialog; }
		}

		/// <summary>
		/// Whether to look for capitalized suggestions, note this will slow FindSuggestions down by about 7 times.
		/// </summary>
		[Category("Behavior"),Description("Whether to look for capitalized suggestions, note this will slow FindSuggestions down by about 7 times.")]
		public bool FindCapitalizedSuggestions{
			set { findCapitalizedSuggestions = value; }
			get { return findCapitalizedSuggestions; }
		}

		private Point dialogLocation = new Point(300, 200);
		/// <summary>
		/// Where to position dialog the first time it is opened.
		/// </summary>
		[Category("Appearance"),Description("Where to position dialog the first time it is opened.")]
		public Point Location {
			set { dialogLocation = value; }
			get { return dialogLocation; }
		}

		private bool queryTextBoxMultiline = true;

		/// <summary>
		/// Whether 'not in dictionary' text box is multiline or single line.
		/// </summary>
		[Category("Appearance"),Description("Whether 'not in dictionary' text box is multiline or single line.")]
		public bool QueryTextBoxMultiline{
			set { queryTextBoxMultiline = value; }
			get { return queryTextBoxMultiline; }
		}

		/// <summary>
		/// Gets or sets the current multiple document interface (MDI) parent form of this form.
		/// </summary>
		[Category("Appearance"),Description("Gets or sets the current multiple document interface (MDI) parent form of this form.")]
		public Form MdiParent {
			set { mdiParent = value; }
			get { return mdiParent; }
		}
		
		/// <summary>
		/// Specifies the border styles for the dialog form.
		/// </summary>
		[Category("Appearance"),
		Description("Specifies the border styles for the dialog form.")]
		public FormBorderStyle FormBorderStyle {
			set {
				// The *Set flags record an explicit assignment so Check() forwards only values the
				// user chose.
				this.formBorderStyle = value;
				formBorderStyleSet = true;
			}
			get {
				return this.formBorderStyle;
			}
		}
		
		/// <summary>
		/// Whether a control box is displayed in the caption bar of the form.
		/// </summary>
		[Category("Appearance"),Description("Whether a control box is displayed in the caption bar of the form.")]
		public bool ControlBox {
			set { controlBox = value; }
			get { return controlBox; }
		}

		/// <summary>
		/// Style of the size grip to display in the lower-right corner of the form.
		/// </summary>
		[Category("Appearance"),Description("Style of the size grip to display in the lower-right corner of the form.")]
		public SizeGripStyle SizeGripStyle {
			set {
				this.sizeGripStyle = value;
				sizeGripStyleSet = true;
			}
			get {
				return this.sizeGripStyle;
			}
		}

		/// <summary>
		/// Gets or sets the background color for the control.
		/// </summary>
		[Category("Appearance"),Description("Gets or sets the background color for the control.")]
		public Color BackColor{
			set { backColor = value; backColorSet = true; }
			get { return backColor; }
		}

		/// <summary>
		/// Gets or sets the foreground color for the control.
		/// </summary>
		[Category("Appearance"),Description("Gets or sets the foreground color for the control.")]
		public Color ForeColor{ 
			set { foreColor = value; foreColorSet = true; }
			get { return foreColor; }
		}

		bool backColorSet = false, foreColorSet = false;

		// Hide the Parent property so that users are advised not to use it
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Control Parent {
			set { parent = value; }
			get { return parent; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the form is displayed in the Windows taskbar.
		/// </summary>
		[Category("Appearance"),Description("Gets or sets a value indicating whether the form is displayed in the Windows taskbar.")]
		public bool ShowInTaskbar {
			set { showInTaskBar = value; }
			get { return showInTaskBar; }
		}

		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ICheckerEngine CheckerEngine {
			// Created lazily, so a caller can install its own engine before the first Check().
			get {
				if(theSpellChecker == null) theSpellChecker = new RapidSpellChecker();
                return theSpellChecker;
            }
            set {
                // Null is ignored, so the getter never returns null.
                if (value != null) theSpellChecker = value;
            }
        }
		
		/// <summary>
		/// Whether the spell checker will run modally. (Modal operation blocks the parent form).
		/// </summary>
		[Category("Behavior"),Description("Whether the spell checker will run modally. (Modal operation blocks the parent form).")]
		public bool Modal{
			set { modal = value; }
			get { return modal; }
		}
		
		/// <summary>
		/// If a modal form disposes of itself, there will be slight flickering on the screen, to prevent 
		/// this, set this property to false and call Dispose() when finished with this control.
		/// </summary>
		[Category("Behavior"),Description("If a modal form disposes of itself, there will be slight flickering on the screen, to prevent this, set this property to false and call Dispose() when finished with this control.")]
		public bool ModalAutoDispose{
			set { modalAutoDispose = value; }
			get { return modalAutoDispose; }
		}
		
		/// <summary>
		/// Whether the minimize button is displayed in the caption bar of the form.
		/// </summary>
		[Category("Appearance"),Description("Whether the minimize button is displayed in the caption bar of the form.")]
		public bool MinimizeBox{
			set { minimizeBox = value; }
			get { return minimizeBox; }
		}

		/// <summary>
		/// Whether to allow words spelt with incorrect case, eg. 'africa', instead of 'Africa', this is more relaxed
		/// than AllowMixedCase.
		/// </summary>
		[Category("Behavior"),Description("Whether to allow words spelt with incorrect case, eg. 'africa', instead of 'Africa', this is more relaxed than AllowMixedCase.")]
		public bool AllowAnyCase {
			set { allowAnyCase = value; }
			get { return allowAnyCase; }
		}
		
		/// <summary>
		/// Whether the form is 'always on top'.
		/// </summary>
		[Category("Appearance"),Description("Whether the form is 'always on top'.")]
		public bool TopMost{
			set { topMost = value; }
			get { return topMost; }
		}

		/// <summary>
		/// Whether to display the form as a top-level window.
		/// </summary>
		[Category("Appearance"),Description("Whether to display the form as a top-level window.")]
		public bool TopLevel{
			set { topLevel = value; }
			get { return topLevel; }
		}

		/// <summary>
		/// Gets or sets the icon for the form.
		/// </summary>
		[Category("Appearance"),Description("Gets or sets the icon for the form.")]
		public Icon Icon{
			set { icon = value; }
			get { return icon; }
		}

		/// <summary>
		/// Whether to ignore URLs and email addresses (requires V2Parser=true)
		/// </summary>
		[Category("Behavior"),Description("Whether to ignore URLs and email addresses (requires V2Parser=true).")]
		public bool IgnoreURLsAndEmailAddresses {
			set { ignoreURLsAndEmailAddresses = value; }
			get { return ignoreURLsAndEmailAddresses; }
		}

		/// <summary>
		/// Whether to use parser version 2 - Set to false for backwards (pre v3.4) compatibility.
		/// </summary>
		[Category("Behavior"),Description("Whether to use parser version 2 - Set to false for backwards (pre v3.4) compatibility.")]
		public bool V2Parser {
			set { v2Parser = value; }
			get { return v2Parser; }
		}

		/// <summary>
		/// Whether to allow words spelt with mixed case, eg. MIxEd. 
		/// </summary>
		[Category("Behavior"),Description("Whether to allow words spelt with mixed case, eg. MIxEd.")]
		public bool AllowMixedCase {
			set { allowMixedCase = value; }
			get { return allowMixedCase; }
		}

		private TextBoxBase referenceTextBoxBase = null;
		/// <summary>
		/// A text component to spell check.
		/// </summary>
		[Category("Behavior"),Description("A text component to spell check.")]
		public TextBoxBase TextBoxBaseToCheck {
			get { return referenceTextBoxBase; }
			// Wraps the single box in a one-element array and leaves third-party mode. A null
			// value gives an array holding null, and Check() then throws.
			set { 
				TextBoxBase[] array = new TextBoxBase[1];
				array[0] = value;
				referenceTextBoxBase = value;
				TextBoxBasesToCheck = array;
				isChecking3rdParty = false;
			}
		}

		private System.Windows.Forms.Control parent = null;
		private bool topMost = false, topLevel = true;
		private Form mdiParent = null;
		private bool findCapitalizedSuggestions = false;

		private Icon icon = null;
		private bool allowAnyCase = false;
		private bool allowMixedCase = false;
		private bool minimizeBox = true;
		
		private bool showInTaskBar = false;

		private bool ignoreWordsWithDigits = true;

		private System.Drawing.Color backColor, foreColor;

		/// <summary>
		/// Owner of the checker form when it is shown modally
		/// </summary>
		[Category("Behavior"),Description("Owner of the checker form when it is shown modally")]
		public System.Windows.Forms.IWin32Window ModalOwner {
			set { modalOwner = value; }
			get { return modalOwner;}
		}

		IWin32Window modalOwner = null;

		private TextBoxBase[] refComponentsToCheck = null;

		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextBoxBase[] TextBoxBasesToCheck {
			set { 
				// Each non-null box is wrapped in a TextComponentProxy. A null entry stays null
				// and stops Check() when it reaches that index.
				if(value != null){
					refComponentsToCheck = value;
					textComponents = new ISpellCheckableTextComponent[value.Length];
					for(int i=0;i<value.Length;i++){
						if(refComponentsToCheck[i] != null) 
						    textComponents[i] = new TextComponentProxy(refComponentsToCheck[i]);
						else
							textComponents[i] = null;
					}
				} else {
					refComponentsToCheck = null;
				}
			}
			get { return refComponentsToCheck; }
		}
		
		private ISpellCheckableTextComponent[] textComponents = new ISpellCheckableTextComponent[1];

		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISpellCheckableTextComponent[] ThirdPartyTextComponentsToCheck {
			set { 
				if(value == null) 
					throw new ArgumentNullException("Null argument passed to TextBoxBasesToCheck.");
				
				if(value != null) textComponents = value;
			}
			get { return textComponents; }
		}

		/// <summary>
		/// Handlers are removed before the form is disposed, so a late event cannot reach this
		/// disposed component.
		/// </summary>
		protected override void Dispose(bool disposing){
			modalOwner = null;
			_UserInterfaceFormProvider = null;	// Release, possibly removing reference to a user interface form

			if(textComponents != null){
				for(int i=0; i < textComponents.Length;i++){
					// Only proxies created here by TextBoxBasesToCheck are disposed. Third-party
					// components supplied by the caller are just released.
					if(textComponents[i] != null && textComponents[i] is TextComponentProxy){
						((TextComponentProxy)textComponents[i]).Dispose();
					}
					textComponents[i] = null;
				}
			}
			
			// textComponents is already emptied above. With null, this setter clears only the
			// TextBoxBase array.
			TextBoxBasesToCheck = null;
			textComponents = null;
			if(rs != null){
				rs.SpellCheckFinished -= new RapidSpellGUI.SpellCheckEventHandler(RSListenerEnd);
				rs.WordIgnored -= new RapidSpellGUI.WordIgnoredEventHandler(RSListenerIgnored);
				rs.WordChanged -= new RapidSpellGUI.WordChangedEventHandler(RSListenerChanged);
				rs.WordAdded -= new RapidSpellGUI.WordAddedEventHandler(RSListenerAdded);
				// modalOwner was cleared at the top, so this hands null to the form before it is
				// disposed.
				rs.ModalOwner = modalOwner;
				rs.Dispose();
			}

			if(license != null) license.Dispose();
			license = null;
			
			// Only the default RapidSpellChecker is disposed here. An engine supplied through
			// CheckerEngine is released but not disposed.
			if(theSpellChecker != null && theSpellChecker is RapidSpellChecker) 
				((RapidSpellChecker)theSpellChecker).Dispose();
			theSpellChecker = null;

			base.Dispose(disposing);
		}

		/// <summary>
		/// Whether to check for compound words, setting this to true is essential 
		/// for languages such as German which allow for compound words.
		/// </summary>
		[Category("Behavior"),Description("Whether to check for compound words, setting this to true is essential for languages such as German which allow for compound words.")]
		public bool CheckCompoundWords {
			set { checkCompoundWords = value; }
			get { return checkCompoundWords; }
		}

		/// <summary>
		/// Whether to look for connected words in suggestions. Eg.myhouse -> my house
		/// </summary>
		[Category("Behavior"),Description("Whether to look for connected words in suggestions. Eg.myhouse -> my house")]
		public bool SuggestSplitWords {
			set { suggestSplitWords = value; }
			get { return suggestSplitWords; }
		}

		private bool checkCompoundWords = false, suggestSplitWords = true, alwaysShowDialog = false;

		/// <summary>
		/// A 3rd Party Component that this GUI will spell check.
		/// </summary>
		[Category("Behavior"),Description("A 3rd Party Component that this GUI will spell check.")]    
		public ISpellCheckableTextComponent ThirdPartyTextComponentToCheck {
			set { 
				try{
					// Replaces any multi-component list with this one component. Null is ignored
					// and the existing list is kept.
					if(value != null){
						textComponents = new ISpellCheckableTextComponent[1];
						textComponents[0] = value; 
						isChecking3rdParty = true;			
					} 
				} catch(Exception e){
					MessageBox.Show(e.Message);
				}
			}
			get { 
				// Reports only a component set through this property. A TextBoxBase proxy is never
				// returned here.
				if(isChecking3rdParty)
					return textComponents[0]; 
				else return null;
			}		
		}
		
		SuggestionsMethodType suggestionsMethod = SuggestionsMethodType.HashingSuggestions;
		/// <summary>
		/// The suggestions algorithm to use.
		/// </summary>
		[Category("Behavior"),Description("The suggestions algorithm to use.")]
		public SuggestionsMethodType SuggestionsMethod{
			set { suggestionsMethod = value; }
			get { return suggestionsMethod; }
		}
		
		/// <summary>
		/// (Optional) The user dictionary file path, if this file doesn't exist it will be created.
		/// </summary>
		[Category("Behavior"),Description("(Optional) The user dictionary file path, if this file doesn't exist it will be created.")]
		public string UserDictionaryFile{
			set { userDictionaryFile = value; }
			get { return userDictionaryFile; }
		}

		/// <summary>
		/// Whether to treat hyphenated (-) words as separate words.
		/// </summary>
		[Category("Behavior"),Description("Whether to treat hyphenated (-) words as separate words.")]
		public bool SeparateHyphenWords {
			set { separateHyphenWords = value; }
			get { return separateHyphenWords; }
		}

		/// <summary>
		/// (Optional) The file path to the main dictionary .dict file to use.  This should be 
		/// set if the dictionary DLL should not be used.
		/// </summary>
		[Category("Behavior"),Description("(Optional) The file path to the main dictionary .dict file to use.  This should be set if the dictionary DLL should not be used.")]
		public string DictFilePath {
			set { dictFilePath = value; }
			get { return dictFilePath; }
		}

		/// <summary>
		/// The type of language parsing to use. Eg. If the dictionary is set to French, you should use 
		/// the French parser.
		/// </summary>
		[Category("Behavior"),Description("The type of language parsing to use. Eg. If the dictionary is set to French, you should use the French parser.")]
		public LanguageType LanguageParser {
			set { languageParser = value; }
			get { return languageParser; }
		}

		/// <summary>
		/// The language to show the UI in.
		/// </summary>
		[RefreshProperties(RefreshProperties.All),Category("Appearance"),Description("The language to show the UI in."),NotifyParentProperty(true)]
		public LanguageType GUILanguage {
			set { 
				// The previous language is passed before the field is updated, so the field must
				// be assigned after this call.
				Texts.ApplyLanguage(value,guiLanguage);
				guiLanguage = value; 
			}
			get { return guiLanguage; }
		}

		private LanguageType guiLanguage = LanguageType.ENGLISH;
		private LanguageType languageParser = LanguageType.ENGLISH;
		/// <summary>
		/// Whether to ignore XML/HTML tags.  
		/// </summary>
		[Category("Behavior"),Description("Whether to ignore XML/HTML tags.  ")]
		public bool IgnoreXML {
			set { ignoreXML = value; }
			get { return ignoreXML; }
		}

		/// <summary>
		/// Whether to show the spell check complete dialog box at the end.
		/// </summary>
		[Category("Behavior"),Description("Whether to show the spell check complete dialog box at the end.")]
		public bool ShowFinishedBoxAtEnd {
			// Both fields are written so the per-component override in Check() can restore this
			// value for the last component.
			set { showFinishedBoxAtEnd = value; origShowMessage = value;}
			get { return showFinishedBoxAtEnd; }
		}

		/// <summary>
		/// Whether the user dictionary should be used in finding suggestions for 
		/// misspelt words.
		/// </summary>
		[Category("Behavior"),Description("Whether the user dictionary should be used in finding suggestions for misspelt words.")]
		public bool IncludeUserDictionaryInSuggestions {
			set { includeUserDictionaryInSuggestions = value; }
			get { return includeUserDictionaryInSuggestions; }
		}

		/// <summary>
		/// Whether to ignore words with capital letters.
		/// </summary>
		[Category("Behavior"),Description("Whether to ignore words with capital letters.")]
		public bool IgnoreCapitalizedWords {
			set { ignoreCapitalizedWords = value; }
			get { return ignoreCapitalizedWords; }
		}

		private IUserInterfaceForm rs = null;
		private ICheckerEngine theSpellChecker = null;
		private bool showFinishedBoxAtEnd = true;
		private bool includeUserDictionaryInSuggestions = false;
		private bool ignoreCapitalizedWords = false;
		private bool ignoreXML = false;
		
		private FormBorderStyle formBorderStyle = FormBorderStyle.Sizable;
		private bool sizeGripStyleSet = false;
		private SizeGripStyle sizeGripStyle;
		private bool formBorderStyleSet = false;
		private bool controlBox = true;

		private bool lookIntoHyphenatedText = true;

		/// <summary>
		/// Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this is true, 
		/// the parts of the text around the hyphens will be checked individually.
		/// </summary>
		[Category("Advanced"),Description("Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this is true,  the parts of the text around the hyphens will be checked individually.")]
		public bool LookIntoHyphenatedText {
			set { lookIntoHyphenatedText = value; }
			get { return lookIntoHyphenatedText; }
		}
		
		private bool modal = false, modalAutoDispose = true;
		private bool separateHyphenWords = false;
		private bool warnDuplicates = true;

		private bool ignoreURLsAndEmailAddresses = true;
		private bool v2Parser = true;

		private bool isChecking3rdParty = false;
		
		private string userDictionaryFile = null;
		private string dictFilePath = null;

		/// <summary>
		/// Sets the factor for words to consider for suggestions, lower values are 
		/// faster but consider less words for suggestions. If this <= 1 this method 
		/// won't do anything.
		/// </summary>
		[Category("Advanced"),Description("Sets the factor for words to consider for suggestions, lower values are faster but consider less words for suggestions. If this <= 1 this method won't do anything.")]
		public int ConsiderationRange {
			set { considerationRange = value; }
			get { return considerationRange; }
		}

		private int considerationRange = 500;
	
		/// <summary>
		/// Fired when spell checking starts.
		/// </summary>
		[Description("Fired when spell checking starts.")]
		public event SpellCheckEventHandler SpellCheckStarted;
		/// <summary>
		/// Fired when spell checking ends.
		/// </summary>
		[Description("Fired when spell checking ends.")]
		public event SpellCheckEventHandler SpellCheckFinished;
		/// <summary>
		/// Fired when a word (or all instances of) is ignored.
		/// </summary>
		[Description("Fired when a word (or all instances of) is ignored.")]
		public event WordIgnoredEventHandler WordIgnored;
		/// <summary>
		/// Fired when a word (or all instances of) is changed.
		/// </summary>
		[Description("Fired when a word (or all instances of) is changed.")]
		public event WordChangedEventHandler WordChanged;
		/// <summary>
		/// Fired when spell check starts on a text box (used in multiple text box checking situations).
		/// </summary>
		[Description("Fired when spell check starts on a text box (used in multiple text box checking situations).")]
		public event TextBoxSpellCheckEventHandler SpellCheckStartedTextBox;
		/// <summary>
		/// Fired when spell check starts on a text box (used in multiple text box checking situations).
		/// </summary>
		[Description("Fired when spell check starts on a text box (used in multiple text box checking situations).")]
		public event TextBoxSpellCheckEventHandler SpellCheckFinishedTextBox;
		/// <summary>
		/// Fired when a word is added to user dictionary.
		/// </summary>
		[Description("Fired when a word is added to user dictionary.")]
		public event WordAddedEventHandler WordAdded;

		/// <summary>
		/// Runs the delegate on the form's UI thread. This happens only when the form is a Form
		/// whose handle exists; otherwise nothing is invoked and null is returned.
		/// </summary>
		internal Object ProxyInvoke(Delegate d){
			if((rs is Form) && ((Form)rs).Created) return ((Control)rs).Invoke(d);
			else return null;
		}

		/// <summary>
		/// Closes the dialog, regardless of whether it is modal or not.
		/// </summary>
		public void Close(){
			if(rs != null && ! rs.IsDisposed) {
				rs.Close();
			}
		}

		IUserInterfaceFormProvider _UserInterfaceFormProvider = new DefaultUserInterfaceFormProvider();

		/// <summary>
		/// Provider of new user interface forms (<see cref="IUserInterfaceForm"/>)
		/// </summary>
		private class DefaultUserInterfaceFormProvider : IUserInterfaceFormProvider
		{
			public IUserInterfaceForm CreateUserInterfaceForm()
			{
				return new RapidSpellGUI();
			}
		}
		
		/// <summary>
		/// Checks every text component supplied, firing the listener methods RSListenerEnd, 
		/// RSListenerChanged, RSListenerIgnored, RSListenerAdded and RSListenerStart.  If 
		/// no text component is supplied then it will throw an exception.
		/// </summary>
		public void Check(){
			// cptr indexes the component being checked. It is nonzero only while a multi-component
			// run is in progress, so this validates the current entry rather than the first one. A
			// null entry left by TextBoxBasesToCheck stops the run here.
			if(textComponents == null || textComponents.Length == 0 || textComponents[cptr] == null)
				throw new Exception("Cannot call RapidSpellDialog.Check() without setting a text box to check. See TextBoxBaseToCheck or ThirdPartyTextComponentToCheck properties.");
			
			// The form is created once per run and reused for every later component, because
			// DisposeAtEnd stays false until the last one. SpellCheckStarted therefore fires only
			// when a new form is built, not once per component.
			if(rs == null || rs.IsDisposed){
				rs = _UserInterfaceFormProvider.CreateUserInterfaceForm();
				// The form shares this component's engine. Engine settings applied further down,
				// and the errorsInTextBox pre-check, both act on this same instance.
				rs.CheckerEngine = CheckerEngine;
				
				rs.Icon = Icon;
				rs.ShowInTaskbar = ShowInTaskbar;
				
				if(startPositionSet) rs.StartPosition = StartPosition;

                rs.SpellCheckFinished += new RapidSpellGUI.SpellCheckEventHandler(RSListenerEnd);
                rs.WordIgnored += new RapidSpellGUI.WordIgnoredEventHandler(RSListenerIgnored);
                rs.WordChanged += new RapidSpellGUI.WordChangedEventHandler(RSListenerChanged);
                rs.WordAdded += new RapidSpellGUI.WordAddedEventHandler(RSListenerAdded);

				RSListenerStart(this, new Zallavio.RapidSpell.Event.SpellCheckEventArgs());
			}
			
			// Any value other than PhoneticSuggestions falls back to hashing suggestions.
			if(suggestionsMethod == SuggestionsMethodType.PhoneticSuggestions)
				rs.SetSuggestionsMethod(RapidSpellGUI.PHONETIC_SUGGESTIONS);
			else rs.SetSuggestionsMethod(RapidSpellGUI.HASHING_SUGGESTIONS);

			rs.WarnDuplicates = this.WarnDuplicates;
			rs.MinimizeBox = this.MinimizeBox;
			rs.TopMost = this.TopMost;
			rs.TopLevel = this.TopLevel;

			rs.SetIgnoreCapitalizedWords(ignoreCapitalizedWords);
			rs.SetConsiderationRange(considerationRange);
			rs.SetSeparateHyphenWords(separateHyphenWords);
			rs.SetIncludeUserDictionaryInSuggestions(includeUserDictionaryInSuggestions);
			rs.LookIntoHyphenatedText = lookIntoHyphenatedText;
			rs.IgnoreXML = this.ignoreXML;

			// A non-empty path is passed on and null clears the form's path. An empty string
			// leaves whatever path the form already holds.
			if(dictFilePath != null && !dictFilePath.Equals(""))
			    rs.DictFilePath = dictFilePath; 
			else if(dictFilePath == null)
				rs.DictFilePath = null;
			rs.LanguageParser = languageParser;
			rs.GUILanguage = this.guiLanguage;

			if(cptr < textComponents.Length - 1){
				// Don't show a finished box for all but the last text box.  Last is right before
				// Check() closes, and the other ones are set to false:
				showFinishedBoxAtEnd = false;
			}else {
				showFinishedBoxAtEnd = origShowMessage;
			}

			rs.SetShowFinishedMessageBox(showFinishedBoxAtEnd);
			
			if(userDictionaryFile != null && !userDictionaryFile.Equals(""))
			    rs.SetUserDictionaryFile(userDictionaryFile);

            rs.CheckerEngine.IgnoreURLsAndEmailAddresses = ignoreURLsAndEmailAddresses;
            rs.CheckerEngine.V2Parser = v2Parser;
            rs.CheckerEngine.AllowAnyCase = allowAnyCase;
            rs.CheckerEngine.AllowMixedCase = allowMixedCase;
			// With CurrentTextBox scope, words ignored with ignore-all are dropped before each
			// component, so they do not carry over to the next text box.
			if(this.AllOperationScope == OperationScope.CurrentTextBox)
				rs.CheckerEngine.IgnoreList.Clear();
            
            rs.CheckCompoundWords = checkCompoundWords;
            rs.SuggestSplitWords = suggestSplitWords;
            rs.IgnoreWordsWithDigits = IgnoreWordsWithDigits;

			rs.ModalMode = this.Modal;
			rs.ModalOwner = modalOwner;
			rs.FindCapitalizedSuggestions = FindCapitalizedSuggestions;
			
			rs.ControlBox = ControlBox;
			rs.ModalAutoDispose = this.ModalAutoDispose;
			// These four are forwarded only when set explicitly, so the form keeps its own
			// defaults otherwise.
			if(formBorderStyleSet) rs.FormBorderStyle = this.FormBorderStyle;
            if(backColorSet) rs.BackColor = this.BackColor;
            if(foreColorSet) rs.ForeColor = this.ForeColor;
            if(sizeGripStyleSet) rs.SizeGripStyle = this.SizeGripStyle;
			rs.QueryTextBoxMultiline = this.QueryTextBoxMultiline;
			
			
            if(MdiParent != null) rs.MdiParent = MdiParent;

			rs.Load += new System.EventHandler(CheckerLoaded);
			
			Texts.ApplyToRSGUI(rs);

			// Only the last component, or a lone one, lets the form dispose itself at the end.
			// Earlier components keep it alive for reuse by the next Check() call. With three
			// boxes, cptr 0 and 1 give false and cptr 2 gives true.
			if(textComponents.Length > 1 && cptr != textComponents.Length - 1) 
				rs.DisposeAtEnd = false;
			else rs.DisposeAtEnd = true;
			
			if(SpellCheckStartedTextBox != null) SpellCheckStartedTextBox(this, new TextBoxSpellCheckEventArgs(cptr));

			// Cleared on every call so that RSListenerEnd can tell whether this component was
			// shown in the dialog or skipped.
			guiSkipped = false;
			// With AlwaysShowDialog off, the text is checked first and the dialog opens only when
			// at least one bad word exists.
			if(AlwaysShowDialog){
				rs.Check(textComponents[cptr]);
			} else
			if(errorsInTextBox(textComponents[cptr],rs.CheckerEngine))
			    rs.Check(textComponents[cptr]);
			else {
				// No errors, so just call listener that gui is finished:
				guiSkipped = true;

                if (showFinishedBoxAtEnd)
                    MessageBox.Show(CultureText.Get(Texts.CheckCompletePopUpText, guiLanguage),
                                    CultureText.Get(Texts.CheckCompletePopUpTitle, guiLanguage), 
									MessageBoxButtons.OK, MessageBoxIcon.Information);

				// This is the skip path on the last component, where the form would otherwise stay
				// on screen from an earlier component.
				if(rs.DisposeAtEnd && rs.Visible)
					rs.Remove();
				// This stands in for the form's own finished event, so the run advances to the
				// next component exactly as if the dialog had closed.
				RSListenerEnd(this, new Zallavio.RapidSpell.Event.SpellCheckEventArgs(false));
			}
		}

		bool guiSkipped = false;

		/// <summary>
		/// Runs the whole text through the engine and reports whether a first bad word exists.
		/// Empty text yields no bad word and so returns false.
		/// </summary>
		private bool errorsInTextBox(ISpellCheckableTextComponent textComponent, ICheckerEngine engine){
			engine.Check(textComponent.Text);
			string str = engine.NextBadWord();
			if(str == null){
				return false;
			} else return true;
		}

		private int cptr = 0;

		/// <summary>
		/// Position is applied only when no start position was set, or when it is Manual. A guiLoc
		/// of (-1,-1) means the dialog has not yet closed once, so the configured Location is used.
		/// </summary>
		private void CheckerLoaded(object sender, EventArgs e){
			if(!startPositionSet || StartPosition==FormStartPosition.Manual){
				if(guiLoc.X != -1 && guiLoc.Y != -1) 
					rs.Location = guiLoc;
				else rs.Location = Location;
			}
		}

		/// <summary>
		/// Keeps the user's ShowFinishedBoxAtEnd choice while Check() temporarily overrides
		/// showFinishedBoxAtEnd for all but the last component.
		/// </summary>
		private bool origShowMessage = true;
		/// <summary>
		/// (-1,-1) marks "no remembered position yet".
		/// </summary>
		private Point guiLoc = new Point(-1,-1);

		private void RSListenerStart(object sender, SpellCheckEventArgs e){
			if(SpellCheckStarted != null) SpellCheckStarted(this,e);
		}
		/// <summary>
		/// Called both by the form and directly from the skip path in Check(), once per component.
		/// </summary>
		private void RSListenerEnd(object sender, SpellCheckEventArgs e){
			// Remembers where the user left the dialog, so the next component, or a later run,
			// opens it at the same spot.
			guiLoc = rs.Location;

			if(SpellCheckFinishedTextBox != null) SpellCheckFinishedTextBox(this,new TextBoxSpellCheckEventArgs(cptr));

			// Advances to the next component. A cancel in the dialog ends the run. A skipped
			// component continues regardless of the form's Cancelled flag, because that flag comes
			// from an earlier dialog step and not from this component.
			cptr++;

			if(cptr < textComponents.Length && (!rs.Cancelled || guiSkipped)){				 
			    // Recursive: each finished component starts the next one from inside the end
			    // event.
			    Check();
			}else {
				// Reset so the next Check() starts again from the first component.
				cptr = 0;
				if(SpellCheckFinished != null)  SpellCheckFinished(this,e);
			}
		}
		private void RSListenerIgnored(object sender, WordIgnoredEventArgs e){
			if(WordIgnored != null) WordIgnored(sender,e);
		}
		private void RSListenerChanged(object sender, WordChangedEventArgs e){
			if(WordChanged != null) WordChanged(sender,e);
		}
		private void RSListenerAdded(object sender, WordAddedEventArgs e){
			if(WordAdded != null) WordAdded(sender,e);
		}

		private bool startPositionSet = false;
		private System.Windows.Forms.FormStartPosition startPosition;

		/// <summary>
		/// Gets or sets the starting position of the form at run time.
		/// </summary>
		[Category("Appearance"),Description("Gets or sets the starting position of the form at run time.")]
		public FormStartPosition StartPosition {
			// Marks the position as chosen. CheckerLoaded then stops applying Location unless the
			// choice is Manual.
			set{
				startPosition = value;
				startPositionSet = true;
			}
			get {return startPosition;
			}
		}

		public delegate void SpellCheckEventHandler(object sender, SpellCheckEventArgs e);
		public delegate void TextBoxSpellCheckEventHandler(object sender, TextBoxSpellCheckEventArgs e);
		public delegate void WordAddedEventHandler(object sender, WordAddedEventArgs e);
		public delegate void WordChangedEventHandler(object sender, WordChangedEventArgs e);
		public delegate void WordIgnoredEventHandler(object sender, WordIgnoredEventArgs e);
	}
}
