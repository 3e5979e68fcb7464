/*
 * Renders a spell-checker dialog as a server control. It reads the text and options from the
 * posted form, configures an ICheckerEngine with them, runs the check, and writes the text plus
 * each reported bad word with its suggestions as client script, followed by the buttons, labels,
 * suggestion list and preview frame. OnPreRender decides whether the include script is registered
 * or written inline. RenderContents then sends the request either to DoRender or to a license
 * error message. A request with fMessage=addWord takes a short path that adds one word to the user
 * dictionary and answers with a small script. Options start at field defaults, are overwritten by
 * posted fields, and must be parsed before updateUIText runs, because it reads them;
 * RenderForDesign draws a static version of the same layout.
 */
namespace Zallavio.RapidSpell
{
    using System;
    using System.Collections;
    using System.Configuration;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Zallavio.RapidSpell;
    using System.Drawing;


    // Need this or the designer will show the attributes of WebControl
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [System.ComponentModel.Designer(typeof(Zallavio.RapidSpell.RapidSpellWebDesigner))]
    [ToolboxBitmapAttribute(typeof(Bitmap))]
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class RapidSpellWeb : WebControl ,  INamingContainer
    {
       /// <summary>
        /// Whether to update an already open checker instead of rendering a new one.
        /// </summary>
        bool useUpdate = false;

        /// <summary>
        /// The 'ignore all' button.
        /// </summary>
        private RSButton _ignoreAllButton;

        /// <summary>
        /// The 'ignore' word button
        /// </summary>
        private RSButton _ignoreButton;

        /// <summary>
        /// The 'change' word button.
        /// </summary>
        private RSButton _changeButton;

        /// <summary>
        /// The 'change all' button
        /// </summary>
        private RSButton _changeAllButton;

        /// <summary>
        /// The 'finish' button
        /// </summary>
        private RSButton _finishButton;

        /// <summary>
        /// The 'add' button
        /// </summary>
        private RSButton _addButton;

        /// <summary>
        /// The 'undo' button
        /// </summary>
        private RSButton _undoButton;

        /// <summary>
        /// The data member for the 'layout'
        /// </summary>
        private Layout _layout = new Layout();

        /// <summary>
        /// The 'preview pane' style, show the style used in the preview pane.
        /// </summary>
        private PreviewPaneStyle _previewPaneStyle = null;

        /// <summary>
        /// The text box that contains the 'change to' word.
        /// </summary>
        private RSText _changeToBox;

        /// <summary>
        /// The label for the changeToBox.
        /// </summary>
        private RSLabel _changeToLabel;

        /// <summary>
        /// The label for the suggestions list box.
        /// </summary>
        private RSLabel _suggestionsLabel;

        /// <summary>
        /// The label showing which field is being checked.
        /// </summary>
        private RSLabel _fieldDisplayTextLabel;

        /// <summary>
        /// The list box of suggestions.
        /// </summary>
        private RSSelect _suggestionsBox;

        /// <summary>
        /// For compatibility with version 2.7, sets document.domain to the specified string, if not null.
        /// </summary>
        string _documentDomain=null;

        /// <summary>
        /// If true, the checker runs in sub domain operation.
        /// </summary>
        bool subDomainOperation = false;

        /// <summary>
        /// Location of the RapidSpell client side files (blank.html, etc.).
        /// </summary>
        string _clientFilesFolder = Globals.clientFilesFolder;

        // For the state based javascript version only.
        private string text ;
        /// <summary>
        /// The ssl friendly page to choose
        /// </summary>
        private string sslFriendlyPage;
        /// <summary>
        /// Set by OnPreRender when the include block was not registered there, either because it
        /// was already registered or because mode is 'separate'; DoRender then writes the include
        /// markup inline near the start of its output.
        /// </summary>
        private bool needToHardcodeScriptTag = false;

        /// <summary>
        /// Whether the checked text uses '\r' line endings.
        /// </summary>
        private bool useBackSlashR;

        /// <summary>
        /// Whether the checked text uses '\n' line endings.
        /// </summary>
        private bool useBackSlashN;

        #region options

        /// <summary>
        /// The argument handed to the RapidSpellChecker constructor when the CheckerEngine getter
        /// creates the default engine; it is read nowhere else in this class.
        /// </summary>
        string lk = "qq98________";

        /// <summary>
        /// Used for return in case of 'remove duplicate word'.
        /// </summary>
        ArrayList removeDuplicateWordSuggestion = new ArrayList(1);

        /// <summary>
        /// The mode of this control, default should state.
        /// </summary>
        private string mode=null;

        /// <summary>
        /// The call back file (page name)
        /// </summary>
        private string callBack=null;

        /// <summary>
        /// Listener on the opener that gets informed of the finish event.
        /// </summary>
        private string finishedListener = "";

        /// <summary>
        /// Id of RSWL control.
        /// </summary>
        private string rswlEscClientID = "";

        /// <summary>
        /// Post back on finish or submit to call back file.  Only used in SUBMIT mode.
        /// </summary>
        private bool postBackOnFinish = false;

        /// <summary>
        /// For including user dictionary in default suggestions.
        /// </summary>
        private bool includeUserDictionaryInSuggestions = false;

        /// <summary>
        /// The user dictionary file path.
        /// </summary>
        private string userDictionaryFile= null;

        /// <summary>
        /// Specifies what kind of suggestions the check will use
        /// </summary>
        private string suggestionsMethod ="HASHING_SUGGESTIONS";

        /// <summary>
        /// The dictionary to use for checking.
        /// </summary>
        private string dictFile = null;

        /// <summary>
        /// The text used to describe 'remove duplicate word'
        /// </summary>
        private string _RemoveDuplicateText = "Remove duplicate word";

        /// <summary>
        /// The text displayed in the suggestions box if there are no suggestions.
        /// </summary>
        private string _NoSuggestionsText = "No Suggestions.";

        /// <summary>
        /// Ignore capitalized words.
        /// </summary>
        bool ignoreCapitalizedWords = false;

        /// <summary>
        /// Ignore words with digits.
        /// </summary>
        bool ignoreWordsWithDigits = false;

        /// <summary>
        /// Ignore XML.
        /// </summary>
        bool ignoreXML = false;

        /// <summary>
        /// Look into hyphenated words
        /// </summary>
        bool lookIntoHyphenatedText = true;

        /// <summary>
        /// The word consideration range, or -1 if not to be used.
        /// </summary>
        int considerationRange = -1;

        /// <summary>
        /// Whether hyphenated words have their parts considered seperatly.
        /// </summary>
        bool separateHyphenWords = false;

        /// <summary>
        /// Whether to run in ssl friendly mode.
        /// </summary>
        bool sslFriendly = false;

        /// <summary>
        /// Which object of the opener page to call back to.
        /// </summary>
        string interfaceObject = "notSpecified";

        /// <summary>
        /// Whether to show the finish message or not.
        /// </summary>
        bool showFinishedMessage = true;

        /// <summary>
        /// whether to show no errors message, false = button stays greyed out.
        /// </summary>
        bool showNoErrorsMessage = true;

        /// <summary>
        /// Check joined words.
        /// </summary>
        bool checkCompoundWords = false;

        /// <summary>
        /// Suggest split words.
        /// </summary>
        bool suggestSplitWords = true;

        /// <summary>
        /// Finish closes window.
        /// </summary>
        bool finishClosesWindow =true;

        /// <summary>
        /// Inform finish listener of state.
        /// </summary>
        bool informFinishListenerOfState = false;

        /// <summary>
        /// Warn about duplicates in text.
        /// </summary>
        bool warnDuplicates = true;

        /// <summary>
        /// Ignore URL's and email address
        /// </summary>
        bool ignoreURLsAndEmailAddresses = true;

        /// <summary>
        /// turn v2  0=uses v1.
        /// </summary>
        bool v2Parser = true;

        /// <summary>
        /// The parser language.
        /// </summary>
        private LanguageType languageParser = LanguageType.ENGLISH;

        /// <summary>
        /// The language of the user interface text.
        /// </summary>
        private LanguageType guiLanguage = LanguageType.ENGLISH;

        /// <summary>
        /// Whether to filter mixed case words...
        /// </summary>
        bool allowMixedCase = false;

        /// <summary>
        /// Whether to hide user dictionary errors.
        /// </summary>
        bool hideUserDictionaryErrors = false;

        /// <summary>
        /// The cache dictionary, normally switched off for 2.7 compatibility.
        /// </summary>
        bool _cacheDictionary=false;

        /// <summary>
        /// Function on the opener that is told about each correction.
        /// </summary>
        private string correctionNotifyListener = null;

        /// <summary>
        /// Whether the undo button is enabled.
        /// </summary>
        private bool _enableUndo = false;

        /// <summary>
        /// Whether the checker runs in a modal window.
        /// </summary>
        private bool modal = false;

        /// <summary>
        /// The client side reference to the window that opened the checker.
        /// </summary>
        private string openerWindow = "window.opener";

        #endregion


        /// <summary>
        /// Starts as whatever the LicenseKey property was given, but RenderContents replaces it
        /// with the first license-key app setting when that setting exists, and with the second
        /// setting if the first check fails.
        /// </summary>
        string licenseKey = "";

        /// <summary>
        /// The user dictionary object, used instead of a file-based dictionary.
        /// </summary>
        private UserDictionary userDictionary = null;

        /// <summary>
        /// The checker engine.
        /// </summary>
        private ICheckerEngine rapidSpellChecker = null;

        /// <summary>
        /// The script written to the page.
        /// </summary>
        private string javascript = "";

        /// <summary>
        /// The license checker.
        /// </summary>
        K k = new K();

        #region get and setters

        /// <summary>
        /// Gets and sets the scriptFilterLevel for the preview pane.
        /// </summary>
        int scriptFilterLevel = 15;

        /// <summary>
        /// Whether to hide errors that occur with the user dictionary.
        /// </summary>	
        [Browsable(true), NotifyParentProperty(true),Description("When errors occur with the user dictionary, they are reported to the user if this==false."), Category("Behavior"),System.Web.UI.PersistenceMode(PersistenceMode.Attribute), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool HideUserDictionaryErrors
        {
            get { return hideUserDictionaryErrors; }
            set { hideUserDictionaryErrors = value; }
        }


        /// <summary>
        /// The level at which scripting elements are filtered from the preview pane.
        /// </summary>	
        [Browsable(true), NotifyParentProperty(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("Script filter level; 0=none 15=all. Whether to filter scripting elements from the preview pane and at what level."), Category("Behavior"), System.Web.UI.PersistenceMode(PersistenceMode.Attribute)]
        public int ScriptFilterLevel
        {
            // No range check is made here; the value goes unchanged to JSProv.getMainBodyJS each
            // time updateUIText runs.
            get { return scriptFilterLevel; }
            set { scriptFilterLevel = value; }
        }

        /// <summary>
        /// Whether to cache the main dictionary.
        /// </summary>	
        [Browsable(true), NotifyParentProperty(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("Whether to cache the main dictionary, this will result in large performance gains.  WARNING, do not do this if using more than one dictionary across the application."), Category("Behavior"), System.Web.UI.PersistenceMode(PersistenceMode.Attribute)]
        public bool CacheDictionary
        {
            // DoRender copies this to RapidSpellChecker.ShareDictionary only when the engine is of
            // that type, so other ICheckerEngine implementations never receive it.
            get { return _cacheDictionary; }
            set { _cacheDictionary = value; }
        }

        /// <summary>
        /// The license key for this installation.
        /// </summary>	
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("The license key, provided by Zallavio."), Category("License"), System.Web.UI.PersistenceMode(PersistenceMode.Attribute)]
        public string LicenseKey
        {
            // Used by RenderContents only as a fallback: an app setting with the first license-key
            // name replaces whatever value is set here.
            get { return licenseKey; }
            set { licenseKey = value; }
        }


        /// <summary>
        /// The 'finished text' displayed at the end of the check.
        /// </summary>
        string _finishedText = "The Spelling Check Is Complete.";

        /// <summary>
        /// The 'finished text' displayed at the end of the check, when there are no errors.
        /// </summary>
        string _noErrorsText = "No Spelling Errors In Text.";

        /// <summary>
        /// Gets or sets _finishedText, used to show 'The Spell Check Is Complete'  <see cref="string"/>.
        /// </summary>
        [System.Web.UI.PersistenceMode(PersistenceMode.Attribute), NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("The text displayed when the spell check finishes."), Category("Appearance-Text")]
        public string FinishedText
        {
            // updateUIText passes this string to CultureText.Get with the GUI language, so the
            // value set here is the text that gets looked up for translation.
            get { return _finishedText; }
            set { _finishedText = value; }
        }


        /// <summary>
        /// Remove duplicate word text, default is 'Remove duplicate word' <see cref="string"/>.
        /// </summary>
        [System.Web.UI.PersistenceMode(PersistenceMode.Attribute), NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("The text displayed when the spell check finds a duplicate word error. "), Category("Appearance-Text")]
        public string RemoveDuplicateText
        {
            // Also becomes the single suggestion offered for duplicate-word errors, because
            // updateUIText rebuilds removeDuplicateWordSuggestion from it.
            get { return _RemoveDuplicateText; }
            set { _RemoveDuplicateText = value; }
        }

        /// <summary>
        /// Get or set _noSuggestions.  <see cref="string"/>
        /// </summary>
        [System.Web.UI.PersistenceMode(PersistenceMode.Attribute), NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("The text displayed when the spell check has no suggestions."), Category("Appearance-Text")]
        public string NoSuggestionsText
        {
            // Besides being handed to the main script, this text is added as an entry of the
            // suggestions box by updateUIText.
            get { return _NoSuggestionsText; }
            set { _NoSuggestionsText = value; }
        }


        /// <summary>
        /// The URL of the preview pane stylesheet.
        /// </summary>
        string _cssLinkURL = "";
        /// <summary>
        /// The stylesheet link tag for the preview pane.
        /// </summary>
        string _cssLink = "";

        /// <summary>
        /// Whether the checker was opened in a pop up window.
        /// </summary>
        bool createdPopUpWindow=true;

        /// <summary>
        /// Get or set _cssLinkURL.  <see cref="string"/>
        /// </summary>
        [System.Web.UI.PersistenceMode(PersistenceMode.Attribute), NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("The URL of the stylesheet to use in the preview pane."),Category("Appearance")]
        public string PreviewPaneCSSLinkURL
        {
            get { return _cssLinkURL; }
            // Setting the URL also builds the link tag in _cssLink, which updateUIText passes into
            // the main script. The URL is inserted without quotes, so 'a.css' gives <link
            // rel=stylesheet href=a.css type=text/css>.
            set { _cssLinkURL = value; _cssLink = "<link rel=stylesheet href=" + _cssLinkURL + " type=text/css>"; }
        }


        /// <summary>
        /// View state not needed.
        /// </summary>
        public override bool EnableViewState
        {
            get
            {
                // Violation of constant return value rule; yikes!  :-)
                return false;
            }
        }

        /// <summary>
        /// Themes are not used.
        /// </summary>
        [DefaultValue(false)]
        public override bool EnableTheming
        {
            get
            {
                return false;
            }
            // The setter discards the value, so theming stays off whatever the page or a skin
            // assigns.
            set
            {
            }
        }

        /// <summary>
        /// Get or set _noErrorsText.  <see cref="string"/>
        /// </summary>
        [System.Web.UI.PersistenceMode(PersistenceMode.Attribute), NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("The text displayed when the spell check finishes with no spelling errors."), Category("Appearance-Text")]
        public string NoErrorsText
        {
            get { return _noErrorsText; }
            set { _noErrorsText = value; }
        }

        /// <summary>
        /// Gets or sets the CheckerEngine to be used.
        /// </summary>
        public ICheckerEngine CheckerEngine
        {
            get
            {
                // Creates the default RapidSpellChecker on first read. Every later read returns
                // the same instance, and each DoRender call configures whatever instance is held
                // here, so an engine assigned before rendering receives all posted options.
                if (rapidSpellChecker == null) rapidSpellChecker = new RapidSpellChecker(lk);
                return rapidSpellChecker;
            }
            set
            {
                rapidSpellChecker = value;
            }
        }

        /// <summary>
        /// Gets or sets the UserDictionary object to be used instead of a file-based dictionary.
        /// </summary>
        public UserDictionary UserDictionary
        {
            // When set and IsValid() returns true, DoRender gives this object to the engine after
            // any file-based user dictionary, so it is the last user dictionary the engine
            // receives.
            get { return this.userDictionary; }
            set { this.userDictionary = value; }
        }

		
		/// <summary>
		/// Gets or sets the '_changeToBox'.  <see cref=" RSText"/> <see cref="IHtmlControl"/>
		/// </summary>
		[Category("Appearance"), Description(" The text box where the 'change to' word is displayed. ")]
		[System.Web.UI.PersistenceMode(PersistenceMode.InnerProperty)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public RSText ChangeToBox{	get{ return _changeToBox; }}

		/// <summary>
		/// Gets or sets the '_addButton'.  <see cref=" RSButton"/> <see cref="IHtmlControl"/>
		/// </summary>
		[Category("Appearance"), Description(" The 'add' word button.  ")]
		[System.Web.UI.PersistenceMode(PersistenceMode.InnerProperty)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),NotifyParentProperty(true)]
		public  RSButton AddButton{	get{ return _addButton; }}

		/// <summary>
		/// Gets or sets the '_undoButton'.  <see cref=" RSButton"/> <see cref="IHtmlControl"/>
		/// </summary>
		[Category("Appearance"), Description(" The 'undo' button.  ")]
		[System.Web.UI.PersistenceMode(PersistenceMode.InnerProperty)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),NotifyParentProperty(true)]
		public  RSButton UndoButton{	get{ return _undoButton; }}


		/// <summary>
		/// Gets or sets the '_ignoreButton'.  <see cref=" RSButton"/> <see cref="IHtmlControl"/>
		/// </summary>
		[Category("Appearance"), Description(" The 'ignore' word button.  "), RefreshProperties(RefreshProperties.All)]
		[System.Web.UI.PersistenceMode(PersistenceMode.InnerProperty)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),NotifyParentProperty(true)]
		public  RSButton IgnoreButton{	get{ return _ignoreButton; }}


		/// <summary>
		/// Gets or sets the '_ignoreAllButton'.  <see cref=" RSButton"/> <see cref="IHtmlControl"/>
		/// </summary>
		[Category("Appearance"), Description(" The 'ignore all' button.  ")]
		[System.Web.UI.PersistenceMode(PersistenceMode.InnerProperty)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),NotifyParentProperty(true)]
		public  RSButton IgnoreAllButton{	get{ return _ignoreAllButton; }}

		/// <summary>
		/// Gets or sets the '_changeButton'. <see cref=" RSButton"/> <see cref="IHtmlControl"/>
		/// </summary>
		[Category("Appearance"), Description(" The 'change' word button.  ")]
		[System.Web.UI.PersistenceMode(PersistenceMode.InnerProperty)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),NotifyParentProperty(true)]
		public  RSButton ChangeButton{	get{ return _changeButton; }}

		/// <summary>
		/// Gets or sets the '_changeAllButton'.  <see cref=" RSButton"/> <see cref="IHtmlControl"/>
		/// </summary>
		[Category("Appearance"), Description(" The 'change all' button.  ")]
		[System.Web.UI.PersistenceMode(PersistenceMode.InnerProperty)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),NotifyParentProperty(true)]
		public  RSButton ChangeAllButton{ get{ return _changeAllButton; }}

		/// <summary>
		/// Gets or sets the '_finishButton'.  <see cref=" RSButton"/> <see cref="IHtmlControl"/>
		/// </summary>
		[Category("Appearance"), Description(" The 'finish' button.  ")]
		[System.Web.UI.PersistenceMode(PersistenceMode.InnerProperty)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),NotifyParentProperty(true)]
		public  RSButton FinishButton{	get{ return _finishButton; }}


		/// <summary>
		/// Gets or sets the '_changeToLabel'.  <see cref=" RSLabel"/> <see cref="IHtmlControl"/>
		/// </summary>
		[Category("Appearance"), Description(" Change to text box label.  ")]
		[System.Web.UI.PersistenceMode(PersistenceMode.InnerProperty)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),NotifyParentProperty(true)]
		public  RSLabel ChangeToLabel{	get{ return _changeToLabel; }}

		/// <summary>
		/// Gets or sets the '_suggestionsLabel'.  <see cref=" RSLabel"/> <see cref="IHtmlControl"/>
		/// </summary>
		[Category("Appearance"), Description(" Suggestions box label.  ")]
		[System.Web.UI.PersistenceMode(PersistenceMode.InnerProperty)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),NotifyParentProperty(true)]
		public  RSLabel SuggestionsLabel{	get{ return _suggestionsLabel; }}

        /// <summary>
        /// Gets or sets the _fieldDisplayTextLabel.  <see cref=" RSLabel"/> <see cref="IHtmlControl"/>
        /// </summary>
        [Category("Appearance"), Description("The field being checked label")]
        [System.Web.UI.PersistenceMode(PersistenceMode.InnerProperty)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [NotifyParentProperty(true)]
        public RSLabel FieldDisplayTextLabel { get { return _fieldDisplayTextLabel; } }
        /// <summary>
        /// Gets or sets the '_suggestionsBox'.  <see cref=" RSSelect"/> <see cref="IHtmlControl"/>
        /// </summary>
        [Category("Appearance"), Description(" Suggestions list box where suggestions are shown to the user.  ")]
		[System.Web.UI.PersistenceMode(PersistenceMode.InnerProperty)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),NotifyParentProperty(true)]
		public   RSSelect SuggestionsBox{	get{ return _suggestionsBox; }}

		/// <summary>
		/// Gets or sets the previewPaneStyle. <see cref="setTextBoxStyle"/> <see cref="PreviewPaneStyle"/>
		/// </summary>
		[Category("Appearance"), Description("The 'preview pane' style, this defines the style of the inner frame that shows the document preview during spell checking. This is an extension of the Style class."), NotifyParentProperty(true), System.Web.UI.PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public PreviewPaneStyle PreviewPaneStyle
			{   
			// There is no setter, and the field is assigned only in the constructor, so the render
			// paths always have a style object to read Width, Height and the highlight style from.
			get{   return _previewPaneStyle;  }
			}

        /// <summary>
        /// When Html is empty, or Layout is null, both render paths write the built-in table.
        /// Otherwise each entry of HtmlArray is written in turn, with placeholder tags such as
        /// &lt;IgnoreButton/&gt; replaced by the matching control.
        /// </summary>
        [Browsable(true), Category("Layout"), Description("The Html layout template used to layout this control. Typically the Layout.Html property is used  "), TypeConverter(typeof(ExpandableObjectConverter)),NotifyParentProperty(true), System.Web.UI.PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Layout Layout
        {
            get { return _layout; }
            set { _layout = value; }
        }

		/// <summary>
		/// Gets or sets whether the interface is 'ssl friendly'.  <see cref="bool"/>
		/// </summary>
		[Browsable(true), Category("Behavior"), Description("Whether to run in SSL friendly mode.  Requires a file called 'blank.html' in the same folder as the RapidSpell checker page  "),NotifyParentProperty(true), System.Web.UI.PersistenceMode(PersistenceMode.Attribute), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool SSLFriendly
			{   
			// When true and subDomainOperation is false, DoRender gives both iframes a src of
			// sslFriendlyPage (the blank.html resource by default); otherwise that page is not
			// used.
			get{   return sslFriendly;  }
			set{   sslFriendly = value;}
			}

		#endregion

        /// <summary>
        /// Builds every child control with English default texts. updateUIText later feeds each of
        /// these texts to CultureText.Get, so changing one here or through the properties changes
        /// what gets translated.
        /// </summary>
        public RapidSpellWeb()
		{
			
            this._changeToLabel=new RSLabel();
            _changeToLabel.Text = "Change To:";
            this._suggestionsLabel = new RSLabel();
            _suggestionsLabel.Text = "Suggestions:";
            _fieldDisplayTextLabel = new RSLabel();
            _fieldDisplayTextLabel.Text = "";
            // This label's ClientID is emitted as rsw_fieldDisplayTextLabelID, and the update-mode
            // refresh script uses the same ID to find the label in the parent window.
            _fieldDisplayTextLabel.ID = "fdtl";

            // Each button is created with the argument 'button'; all seven later share the font
            // and width set on the ignore button.
            this._addButton = new RSButton("button");
            this._ignoreButton = new RSButton("button");
            this._ignoreAllButton = new RSButton("button");
            this._changeButton = new RSButton("button");
            this._changeAllButton = new RSButton("button");
            this._finishButton = new RSButton("button");
            this._undoButton = new RSButton("button");

            _addButton.Value = "Add";
            _ignoreButton.Value = "Ignore";
            _ignoreAllButton.Value = "Ignore All";
            _changeButton.Value = "Change";
            _changeAllButton.Value = "Change All";
            _finishButton.Value = "Finish";
            _undoButton.Value = "Undo";

            _previewPaneStyle = new PreviewPaneStyle();
            _changeToBox = new RSText();
            _changeToBox.Size = 16;
           // The whole family list sits in a single array element, so it is carried as one
           // font-family value rather than three separate names.
           _changeToBox.Font.Names = new string[] { "sans-serif, arial, helvetica" };
            _changeToBox.Font.Size= new FontUnit(new Unit(10, UnitType.Point));
            _changeToBox.Width = new Unit(200, UnitType.Pixel);

            _suggestionsBox= new  RSSelect();
            _suggestionsBox.Font.Names = new string[] { "sans-serif, arial, helvetica" };
            _suggestionsBox.Font.Size= new FontUnit(new Unit(10, UnitType.Point));
            _suggestionsBox.Width = new Unit(200, UnitType.Pixel);
            _ignoreButton.Font.Names = new string[] { "sans-serif, arial, helvetica" };
            _ignoreButton.Font.Size= new FontUnit(new Unit(9, UnitType.Point));
            _ignoreButton.Width = new Unit(100, UnitType.Pixel);
            // Copies the ignore button's font names, size and width to every other button so the
            // button column lines up.
            _ignoreAllButton.Font.Names = _ignoreButton.Font.Names;
            _ignoreAllButton.Font.Size = _ignoreButton.Font.Size;
            _ignoreAllButton.Width = this._ignoreButton.Width;
            _changeButton.Font.Names = _ignoreButton.Font.Names;
            _changeButton.Font.Size = _ignoreButton.Font.Size;
            _changeButton.Width = this._ignoreButton.Width;
            _changeAllButton.Font.Names = _ignoreButton.Font.Names;
            _changeAllButton.Font.Size = _ignoreButton.Font.Size;
            _changeAllButton.Width = this._ignoreButton.Width;
            _finishButton.Font.Names = _ignoreButton.Font.Names;
            _finishButton.Font.Size = _ignoreButton.Font.Size;
            _finishButton.Width = this._ignoreButton.Width;
            _addButton.Font.Names = _ignoreButton.Font.Names;
            _addButton.Font.Size = _ignoreButton.Font.Size;
            _addButton.Width = this._ignoreButton.Width;
            _undoButton.Font.Names = _ignoreButton.Font.Names;
            _undoButton.Font.Size = _ignoreButton.Font.Size;
            _undoButton.Width = this._ignoreButton.Width;

            // The name 'word' is what the correction-notify script reads through
            // document.forms[0].word.value, so renaming the box breaks that callback.
            _changeToBox.Name = "word";
            _changeToBox.ID = "word";
            _suggestionsBox.Name = "suggestions";
            _suggestionsBox.ID = "suggestions";

            // Shows six rows with single selection. Changing the selection calls
            // changeSuggestions(), and a double-click calls change(), the same client function the
            // change button uses.
            _suggestionsBox.Size = 6;
			_suggestionsBox.Multiple =false;
            _suggestionsBox.Attributes.Add("onChange", "changeSuggestions()");
            _suggestionsBox.Attributes.Add("onDblClick", "change()");
			

            _changeToLabel.Font.Name = "sans-serif, Arial, Helvetica";
            _changeToLabel.Font.Size= new FontUnit(new Unit(10, UnitType.Point));
            _suggestionsLabel.Font.Name = "sans-serif, Arial, Helvetica";
            _suggestionsLabel.Font.Size= new FontUnit(new Unit(10, UnitType.Point));
            _fieldDisplayTextLabel.Font.Name = "sans-serif, Arial, Helvetica";
            _fieldDisplayTextLabel.Font.Size = new FontUnit(new Unit(10, UnitType.Point));

			
            // Each onclick names a client function expected in the emitted checker script.
            // RenderForDesign assigns the same names and IDs, so the two render paths stay
            // consistent.
            _addButton.Attributes.Add("onclick", "addCurrent()");
            _addButton.Name="addButton";
            _addButton.ID="addButton";

            _ignoreButton.Attributes.Add("onclick", "ignoreCurrent()");
            _ignoreButton.Name = "ignoreButton";
             _ignoreButton.ID="ignoreButton";

            _ignoreAllButton.Attributes.Add("onclick", "ignoreAll()");
            _ignoreAllButton.Name = "ignoreAllButton";
            this._ignoreAllButton.ID="ignoreAllButton";
			
            _changeButton.Attributes.Add("onclick", "change()");
            _changeButton.Name = "changeButton";
             _changeButton.ID="changeButton";

            _changeAllButton.Attributes.Add("onclick", "changeAll()");
            _changeAllButton.Name = "changeAllButton";
             _changeAllButton.ID="changeAllButton";

           // The finish button keeps the name and ID 'cancelButton' while its handler calls
           // finish(true).
           _finishButton.Attributes.Add("onclick", "finish(true)");
            _finishButton.Name = "cancelButton";
             _finishButton.ID="cancelButton";

            _undoButton.Attributes.Add("onclick", "undoChange()");
            _undoButton.Name = "undoButton";
             _undoButton.ID="undoButton";

            // These sizes become the width and height attributes of the built-in layout table in
            // both render paths.
            this.Width = 330;
            this.Height = 170;
        }

        /// <summary>
        /// Translates the interface text into the GUI language and builds the main script.
        /// </summary>
        private void updateUIText()
        {
            string correctionNotifyJS = "";
            // The listener name must pass isJSName before it is spliced into the script. The
            // generated call passes the current bad word's start offset, its text taken from text
            // by start and end, and the current value of the 'word' box.
            if (correctionNotifyListener != null && isJSName(correctionNotifyListener))
                correctionNotifyJS = openerWindow + "." + correctionNotifyListener + "(badWords[index].start, text.substring(badWords[index].start,badWords[index].end), document.forms[0].word.value);";

            // Both messages are translated before being wrapped in script. The flags below may
            // then blank them, in which case the client shows no message.
            string finishedMessageJS = JSProv.getFinishedMessageJS(CultureText.Get(_finishedText, guiLanguage));
            string noErrorsMessageJS = JSProv.getNoErrorsMessageJS(CultureText.Get(_noErrorsText, guiLanguage));

            // Cleared and refilled on every call, so it holds exactly one translated entry, which
            // DoRender uses for every duplicate-word error.
            removeDuplicateWordSuggestion.Clear();
            removeDuplicateWordSuggestion.Add(CultureText.Get(RemoveDuplicateText, guiLanguage));

            if (!showFinishedMessage) finishedMessageJS = "";
            if (!showNoErrorsMessage) noErrorsMessageJS = "";

            // This overwrites javascript completely. DoRender relies on that order and appends the
            // finish function only after its own call to this method.
            javascript = JSProv.getMainBodyJS(CultureText.Get(NoSuggestionsText, guiLanguage), useBackSlashR, useBackSlashN, ScriptFilterLevel,
                CultureText.Get(RemoveDuplicateText, guiLanguage), finishedMessageJS, noErrorsMessageJS, correctionNotifyJS,
                CultureText.Get("Adding...", guiLanguage), guiLanguage, subDomainOperation, openerWindow, _enableUndo, _cssLink);

            // Gives the suggestions box an initial entry carrying the translated no-suggestions
            // text.
            _suggestionsBox.Items.Add(CultureText.Get(NoSuggestionsText, guiLanguage));
            // The current texts themselves are translated, so a custom label or button value is
            // what gets looked up, not the English default.
            _changeToLabel.Text = CultureText.Get(_changeToLabel.Text, guiLanguage);
            _suggestionsLabel.Text = CultureText.Get(_suggestionsLabel.Text, guiLanguage);
            _addButton.Value = CultureText.Get(_addButton.Value, guiLanguage);
            _ignoreButton.Value = CultureText.Get(_ignoreButton.Value, guiLanguage);
            _ignoreAllButton.Value = CultureText.Get(_ignoreAllButton.Value, guiLanguage);
            _changeButton.Value = CultureText.Get(_changeButton.Value, guiLanguage);
            _changeAllButton.Value = CultureText.Get(_changeAllButton.Value, guiLanguage);
            _finishButton.Value = CultureText.Get(_finishButton.Value, guiLanguage);
            _undoButton.Value = CultureText.Get(_undoButton.Value, guiLanguage);
        }

        /// <summary>
        /// Registers the client script before rendering.
        /// </summary>
        /// <param name="e"></param>
		protected override void OnPreRender(EventArgs e)
		{
			// hack holds the raw 'mode' value from Request.Params, which spans query string, form,
			// cookies and server variables. It is read here because the include decision is made
			// before DoRender parses the form.
			base.OnPreRender (e);

            string hack = this.Page.Request.Params["mode"];

            // clientFilesFolder is a static member of Globals, so this value is shared across
            // requests rather than kept per control.
            Globals.clientFilesFolder = _clientFilesFolder;

            // The include block is registered when it is not already registered and mode is
            // anything other than 'separate'. In every other case the flag tells DoRender to write
            // the includes inline.
            if (!this.Page.IsClientScriptBlockRegistered("rsw_Web_includes") && (hack == null || hack != "separate"))
            {
                Page.RegisterClientScriptBlock("rsw_Web_includes", JSProv.rsw_Web_includes(Page));
            }
            else
            {
                //This is required because the registration didnt work when the context of 
                //the page didnt support it, but you'll still need the script tag later inside body.
                needToHardcodeScriptTag = true;
                
            }
           
    
            //Need to force safari to treat it as 'block'.
            if (this.Page.Request.Headers["User-Agent"] != null &&
                this.Page.Request.Headers["User-Agent"].ToUpper().IndexOf("SAFARI") > -1
                )
            {
                // A user agent containing 'SAFARI' in any case gets display:block on the control's
                // outer element.
                this.Style["display"] = "block";
          
            }
	
		}

        /// <summary>
        /// Turns real CR and LF characters into the two-character sequences \r and \n, so the text
        /// fits on one line of a JavaScript literal. For example, a, CR, LF, b becomes the six
        /// visible characters a\r\nb.
        /// </summary>
        string lineEnd(string t)
        {
            t = t.Replace("\r", "\\r");
            t = t.Replace("\n", "\\n");
            return t;
        }

        /// <summary>
        /// Prepares text for a double-quoted JavaScript literal inside an HTML script block.
        /// Backslashes are doubled first, then quotes get a backslash, then opening and closing
        /// script tags are split.
        /// </summary>
        string escText(string t)
        {
            // Starting at -2 makes the first search begin at 0. After a backslash is inserted at
            // i, the found character sits at i+1, so the next search starts at i+2 and never
            // rescans it; a\b becomes a\\b.
            int i = -2;
            while ((i = t.IndexOf("\\", i + 2)) > -1) { t = t.Substring(0, i) + "\\" + t.Substring(i); }
            i = -2;
            // This must run after the backslash pass. Otherwise the escape added before each quote
            // would itself be doubled and the quote would end the literal; he said "x" becomes he
            // said \"x\".
            while ((i = t.IndexOf("\"", i + 2)) > -1) { t = t.Substring(0, i) + "\\" + t.Substring(i); }
            i = 0;
            // Any case of <script (7 characters) becomes <scr"+"ipt, which closes the literal,
            // concatenates and reopens it. The page markup then never contains the tag while the
            // string value is unchanged. These quotes are added after the quote pass, so they stay
            // unescaped, and the search can restart at i because the replaced text no longer
            // matches.
            while ((i = t.ToLower().IndexOf("<script", i)) > -1) { t = t.Substring(0, i) + "<scr\"+\"ipt" + t.Substring(i + 7); }
            i = 0;
            // The same split is applied to closing tags (8 characters), which would otherwise end
            // the surrounding script element early.
            while ((i = t.ToLower().IndexOf("</script", i)) > -1) { t = t.Substring(0, i) + "</scr\"+\"ipt" + t.Substring(i + 8); }
            return t;
        }

        /// <summary>
        /// Accepts only a non-empty string made of letters, digits, '_', '$' and '.'. For example,
        /// 'window.opener' passes while 'f()' and the empty string fail; it is applied to posted
        /// names before they are placed into generated script.
        /// </summary>
        private static bool isJSName(string s)
        {
            if (s.Length == 0) return false;
            foreach (char c in s)
                if (!(char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '.')) return false;
            return true;
        }

        /// <summary>
        /// HTML-encodes the value and also turns apostrophes into &amp;#39;, because the attributes
        /// it fills (form action and iframe src) are written in single quotes.
        /// </summary>
        private static string attrEncode(string s)
        {
            return HttpUtility.HtmlEncode(s).Replace("'", "&#39;");
        }

        protected override void RenderContents(HtmlTextWriter output)
        {
            // An app setting with the first key name replaces licenseKey whenever it exists, so
            // the LicenseKey property only counts when that setting is absent.
            string a = ConfigurationSettings.AppSettings["Zallavio-RapidSpellWeb-LicenseKey"];
            if (a != null) licenseKey = a;
            bool b = k.cLic(this.Page.Request, licenseKey);
            if (!b)
            {
                // Tried only after a failed check. When the second setting is absent, licenseKey
                // becomes null and the result stays false, leading to the error output.
                licenseKey = ConfigurationSettings.AppSettings["Zallavio-RapidSpellWeb-LicenseKey2"];
                if (licenseKey != null) b = k.cLic(this.Page.Request, licenseKey);
            }
            if (b)
            {   
                    DoRender(output);
            }
            else
            {                
                    RenderBadLicense(output);              
            }
        }

        /// <summary>
        /// Writes only an error block. When k.LSN equals the evaluation text, an extra line with
        /// k.LIPS[0] comes first, followed by the generic message and this server's SERVER_NAME and
        /// LOCAL_ADDR values.
        /// </summary>
        private void RenderBadLicense(HtmlTextWriter output)
        {
            string msg = "";
            if (k.LSN == "Evaluation (time limit)")
            {
                msg = " This key has expired.  Key details:" + k.LIPS[0];
                output.Write("<br><Br>"+msg+"<br><br>");
            }
            output.Write("<span style='font-size:14pt; color: red;'>Sorry, RapidSpell Web is either not licensed to run on this server or this web site.</span><br>Please double check your license key and ensure it is set in the <b>RapidSpellWeb</b> control (that's in the popup page).");
            output.Write("<br><br>This server name:" + this.Page.Request.ServerVariables["SERVER_NAME"] + "<Br>This server IP:" + this.Page.Request.ServerVariables["LOCAL_ADDR"]);
        }

		ClientFilesLocation __EffectiveClientFilesLocation
		{get{ 
            // Fixed to Internal, so DoRender always resolves blank.html through
            // Globals.resourceURL with that location.
            return ClientFilesLocation.Internal;
			}
		}


        /// <summary>
        /// Runs for the checker page's own request. It parses the posted form, configures
        /// CheckerEngine, translates the UI, writes script holding the text and bad words, then
        /// writes the layout; an add-word request returns early after one dictionary write.
        /// </summary>
        private void DoRender(HtmlTextWriter output)
        {

            // A blank value falls back to the blank.html resource URL; a posted SSLFriendlyPage
            // further down replaces it.
            if (sslFriendlyPage == null || sslFriendlyPage=="")
                sslFriendlyPage = Globals.resourceURL(Page, "blank.html", __EffectiveClientFilesLocation);
            


            // Uses the same pattern as the option block below: an absent field keeps the current
            // value, and a present one counts as true only when it equals 'true' ignoring case.
            if (this.Page.Request.Form.Get("IncludeUserDictionaryInSuggestions") != null)
                includeUserDictionaryInSuggestions = this.Page.Request.Form.Get("IncludeUserDictionaryInSuggestions").ToLower().Equals("true");
            CheckerEngine.SetIncludeUserDictionaryInSuggestions(includeUserDictionaryInSuggestions);

            // Only RapidSpellChecker has ShareDictionary, so CacheDictionary reaches no other
            // engine type.
            if(CheckerEngine is RapidSpellChecker)
                ((RapidSpellChecker)CheckerEngine).ShareDictionary = _cacheDictionary;

            // On an add-word request, one word is written to a user dictionary and a small script
            // is returned instead of the dialog.
            if (this.Page.Request.Params["fMessage"] != null && this.Page.Request.Params["fMessage"].Equals("addWord"))
            {
                try
                {
                    // The language is parsed and updateUIText run first, so _addButton.Value is
                    // already translated when it is passed to getAddButtonInformJS. An unknown
                    // name makes Enum.Parse throw, and the catch reports that like a dictionary
                    // error.
                    if (this.Page.Request.Params["GuiLanguage"] != null && !this.Page.Request.Params["GuiLanguage"].Equals(""))
                    {
                   
                        guiLanguage = (LanguageType)Enum.Parse(LanguageType.ENGLISH.GetType(), Page.Request.Params["GuiLanguage"]);
                        updateUIText();
                    }
                    // Read from Params rather than Form, so in this branch the file name may also
                    // come from the query string.
                    userDictionaryFile = this.Page.Request.Params["UserDictionaryFile"];
            if (userDictionaryFile == null) userDictionaryFile = "";


            // A valid UserDictionary object takes precedence: the word goes to it, and the file
            // name is cleared so the file branch below is skipped.
            if (userDictionary!=null && userDictionary.IsValid())
            {
                CheckerEngine.SetUserDictionary(userDictionary);
                CheckerEngine.AddWord(Page.Request.Params["word"]);
                userDictionaryFile = "";
            }

            // Otherwise a non-empty file name is mapped with Globals.appFilePath and the word is
            // added there. With neither, no word is added but the inform script is still written.
            if (!userDictionaryFile.Equals(""))
            {
                CheckerEngine.SetUserDictionary(Globals.appFilePath(Page, userDictionaryFile));
                CheckerEngine.AddWord(Page.Request.Params["word"]);
            }
			
                    output.Write(JSProv.getAddButtonInformJS(_addButton.Value));

                }
                catch (Exception e)
                {
                    // The message goes into a double-quoted alert string, so its double quotes
                    // become apostrophes and its backslashes are doubled; the escaped \r\n shows
                    // as a line break in the alert.
                    if(!HideUserDictionaryErrors)
                    output.Write("<script>function inform(){alert(\"An error occured writing to the user dictionary:\\r\\n" + e.Message.Replace('"', '\'').Replace("\\", "\\\\") + "\");}window.onload=inform;</script>");
                }
                // Returns after both success and failure, so an add-word response never contains
                // the checker layout.
                return;
            }
           

           // Pairs with OnPreRender: when the includes were not registered there, they are written
           // inline at the start of the output.
           if (needToHardcodeScriptTag)
                output.Write(JSProv.rsw_Web_includes(Page));


            // A missing field yields the four-character text NULL, which is then checked like any
            // other text.
            text = this.Page.Request.Form.Get("textToCheck");
            if (text == null) text = "NULL";
           
            // Records which line-ending characters the text contains; updateUIText passes both
            // flags to the main script.
            useBackSlashR = text.IndexOf('\r')>-1;
            useBackSlashN = text.IndexOf('\n')>-1;
            if (this.Page.Request.Headers["User-Agent"] != null &&
                this.Page.Request.Headers["User-Agent"].ToUpper().IndexOf("SAFARI") > -1
                )
            {
                // For Safari the text is reduced to CR line endings by removing every LF, so a,
                // CR, LF, b becomes a, CR, b, and the flags are set to match.
                useBackSlashN = false;
                useBackSlashR = true;
                text = text.Replace("\n", "");
            }
            // A missing mode means 'separate', which selects the callBack form action and the
            // inline include path below.
            mode = this.Page.Request.Form.Get("mode");
            if (mode == null) mode = "separate";
            
            callBack = this.Page.Request.Form.Get("callBack");
            if (callBack == null) callBack = "";

            // UseUpdate=true makes the output refresh a checker already shown in the parent window
            // instead of building a new dialog.
            useUpdate = ( Page.Request.Params["UseUpdate"] != null && Page.Request.Params["UseUpdate"].Equals("true"));

           
            // A non-empty DictFile replaces the engine's dictionary path, resolved through
            // Globals.appFilePath; otherwise the engine keeps whatever path it already has.
            dictFile = this.Page.Request.Form.Get("DictFile");

            if (dictFile != null && !dictFile.Equals(""))
            {
                CheckerEngine.DictFilePath = Globals.appFilePath(Page, dictFile);
            }



            // A file-based user dictionary is set first and a valid UserDictionary object after
            // it, so when both are present the object is the last one the engine receives.
            userDictionaryFile = this.Page.Request.Form.Get("UserDictionaryFile");

            if (userDictionaryFile == null) userDictionaryFile = "";

            if (!userDictionaryFile.Equals(""))
                CheckerEngine.SetUserDictionary(Globals.appFilePath(Page, userDictionaryFile));

            if (userDictionary != null && userDictionary.IsValid())
                CheckerEngine.SetUserDictionary(userDictionary);

                // Only the exact text PHONETIC_SUGGESTIONS selects phonetic suggestions. Anything
                // else, including a missing field, selects hashing, and the posted value
                // overwrites the field's default.
                suggestionsMethod = this.Page.Request.Form.Get("SuggestionsMethod");
                if (suggestionsMethod != null && suggestionsMethod.Equals("PHONETIC_SUGGESTIONS"))
                    CheckerEngine.SetSuggestionsMethod(RapidSpellChecker.PHONETIC_SUGGESTIONS);
                else CheckerEngine.SetSuggestionsMethod(RapidSpellChecker.HASHING_SUGGESTIONS);
            
            



            // From here most options follow one pattern: a posted field overrides the field
            // default (true only for 'true' in any case), and the result is then pushed to the
            // engine, so defaults still reach the engine when a field is absent.
            if (this.Page.Request.Form.Get("IgnoreCapitalizedWords") != null)
                ignoreCapitalizedWords = this.Page.Request.Form.Get("IgnoreCapitalizedWords").ToLower().Equals("true");
            CheckerEngine.SetIgnoreCapitalizedWords(ignoreCapitalizedWords);

            if (this.Page.Request.Form.Get("IgnoreXML") != null)
                ignoreXML = this.Page.Request.Form.Get("IgnoreXML").ToLower().Equals("true");
            CheckerEngine.IgnoreXML = ignoreXML;

            if (this.Page.Request.Form.Get("LookIntoHyphenatedText") != null)
                lookIntoHyphenatedText = this.Page.Request.Form.Get("LookIntoHyphenatedText").ToLower().Equals("true");
            CheckerEngine.LookIntoHyphenatedText = lookIntoHyphenatedText;

            // A posted interface object name is used only if it passes isJSName; otherwise
            // 'notSpecified' stays in place.
            if (this.Page.Request.Form.Get("InterfaceObject") != null && isJSName(this.Page.Request.Form.Get("InterfaceObject")))
                interfaceObject = this.Page.Request.Form.Get("InterfaceObject");

            // Stored as posted, with no name check, and later handed to getGlobalFuncsJS.
            if (this.Page.Request.Form.Get("FinishedListener") != null)
                finishedListener = this.Page.Request.Form.Get("FinishedListener");

            // Enum.Parse is case-sensitive and throws on an unknown name, and nothing catches that
            // here; an empty or absent value keeps the current language.
            if (this.Page.Request.Form.Get("GuiLanguage") != null && !this.Page.Request.Form.Get("GuiLanguage").Equals(""))
                guiLanguage = (LanguageType)Enum.Parse(LanguageType.ENGLISH.GetType(), Page.Request.Form.Get("GuiLanguage"));

            if (this.Page.Request.Form.Get("LanguageParser") != null && !this.Page.Request.Form.Get("LanguageParser").Equals(""))
                languageParser = (LanguageType)Enum.Parse(LanguageType.ENGLISH.GetType(), Page.Request.Form.Get("LanguageParser"));

            CheckerEngine.LanguageParser = languageParser;

            // short.Parse throws on non-numeric or out-of-range text, for example 40000. Only
            // values above 1 reach the engine, so the default -1 as well as 0 and 1 leave the
            // engine's setting untouched.
            if (this.Page.Request.Form.Get("ConsiderationRange") != null)
                considerationRange = short.Parse(this.Page.Request.Form.Get("ConsiderationRange"));
            if (considerationRange > 1)
                CheckerEngine.SetConsiderationRange(considerationRange);


            if (this.Page.Request.Form.Get("SeparateHyphenWords") != null)
                separateHyphenWords = this.Page.Request.Form.Get("SeparateHyphenWords").ToLower().Equals("true");
            CheckerEngine.SetSeparateHyphenWords(separateHyphenWords);


            // These three flags never go to the engine. They shape the generated script through
            // updateUIText and getFinishFunctionJS.
            if (this.Page.Request.Form.Get("ShowFinishedMessage") != null)
                showFinishedMessage = this.Page.Request.Form.Get("ShowFinishedMessage").ToLower().Equals("true");
            if (this.Page.Request.Form.Get("ShowNoErrorsMessage") != null)
                showNoErrorsMessage = this.Page.Request.Form.Get("ShowNoErrorsMessage").ToLower().Equals("true");
            if (this.Page.Request.Form.Get("CreatePopUpWindow") != null)
                createdPopUpWindow = this.Page.Request.Form.Get("CreatePopUpWindow").ToLower().Equals("true");



            // Split-word suggestions and compound-word checking are separate engine switches, each
            // pushed right after it is read.
            if (this.Page.Request.Form.Get("SuggestSplitWords") != null)
                suggestSplitWords = this.Page.Request.Form.Get("SuggestSplitWords").ToLower().Equals("true");
            CheckerEngine.SuggestSplitWords = suggestSplitWords;

            if (this.Page.Request.Form.Get("CheckCompoundWords") != null)
                checkCompoundWords = this.Page.Request.Form.Get("CheckCompoundWords").ToLower().Equals("true");
            CheckerEngine.CheckCompoundWords = checkCompoundWords;


            // Stored as posted; updateUIText only uses it if it passes isJSName.
            if (this.Page.Request.Form.Get("CorrectionNotifyListener") != null && !this.Page.Request.Form.Get("CorrectionNotifyListener").Equals(""))
                correctionNotifyListener = this.Page.Request.Form.Get("CorrectionNotifyListener");

            // Read here and passed to getFinishFunctionJS along with createdPopUpWindow.
            if (this.Page.Request.Form.Get("FinishClosesWindow") != null)
                finishClosesWindow = this.Page.Request.Form.Get("FinishClosesWindow").ToLower().Equals("true");

            if (this.Page.Request.Form.Get("Modal") != null)
                modal = this.Page.Request.Form.Get("Modal").ToLower().Equals("true");

            // A modal checker reaches its opener through parent.o instead of window.opener. This
            // has to happen before updateUIText and the finish function are built, because both
            // embed openerWindow.
            if (modal)
            {
                openerWindow = "parent.o";
            }

            // Passed to getGlobalFuncsJS together with finishedListener; it is not an engine
            // setting.
            if (this.Page.Request.Form.Get("InformFinishListenerOfState") != null)
                informFinishListenerOfState = this.Page.Request.Form.Get("InformFinishListenerOfState").ToLower().Equals("true");

            if (this.Page.Request.Form.Get("WarnDuplicates") != null)
                warnDuplicates = this.Page.Request.Form.Get("WarnDuplicates").ToLower().Equals("true");
            CheckerEngine.WarnDuplicates = warnDuplicates;



            if (this.Page.Request.Form.Get("IgnoreWordsWithDigits") != null)
                ignoreWordsWithDigits = this.Page.Request.Form.Get("IgnoreWordsWithDigits").ToLower().Equals("true");
            CheckerEngine.IgnoreWordsWithDigits = ignoreWordsWithDigits;



            // Kept as posted and handed to getGlobalFuncsJS; an empty value keeps the empty
            // default.
            if (this.Page.Request.Form.Get("EscRswlClientID") != null && !this.Page.Request.Form.Get("EscRswlClientID").Equals(""))
                rswlEscClientID = this.Page.Request.Form.Get("EscRswlClientID");


            // Passed to getGlobalFuncsJS; the field's default is false.
            if (this.Page.Request.Form.Get("PostBackOnFinish") != null)
                postBackOnFinish = this.Page.Request.Form.Get("PostBackOnFinish").ToLower().Equals("true");

            if (this.Page.Request.Form.Get("IgnoreURLsAndEmailAddresses") != null)
                ignoreURLsAndEmailAddresses = this.Page.Request.Form.Get("IgnoreURLsAndEmailAddresses").ToLower().Equals("true");
            CheckerEngine.IgnoreURLsAndEmailAddresses = ignoreURLsAndEmailAddresses;

            if (this.Page.Request.Form.Get("V2Parser") != null)
                v2Parser = this.Page.Request.Form.Get("V2Parser").ToLower().Equals("true");
            CheckerEngine.V2Parser = v2Parser;

            if (this.Page.Request.Form.Get("AllowMixedCase") != null)
                allowMixedCase = this.Page.Request.Form.Get("AllowMixedCase").ToLower().Equals("true");
            CheckerEngine.AllowMixedCase = allowMixedCase;



            // Overrides the blank.html default chosen at the top; it is used as an iframe src only
            // in SSL friendly mode.
            if (this.Page.Request.Form.Get("SSLFriendlyPage") != null && !this.Page.Request.Form.Get("SSLFriendlyPage").Equals(""))
                sslFriendlyPage = this.Page.Request.Form.Get("SSLFriendlyPage");



            // Appended to the label's current text after HTML encoding, so markup in the posted
            // text shows literally. A non-empty label also makes the built-in layout add its label
            // row.
            if (this.Page.Request.Form.Get("FieldDisplayText") != null && !this.Page.Request.Form.Get("FieldDisplayText").Equals(""))
                _fieldDisplayTextLabel.Text += HttpUtility.HtmlEncode(this.Page.Request.Form.Get("FieldDisplayText"));

            // Any posted value other than 'true' (ignoring case) turns undo off. The button's
            // Visible flag then decides whether the built-in layout draws its row.
            if (this.Page.Request.Form.Get("EnableUndo") != null && !this.Page.Request.Form.Get("EnableUndo").Equals(""))
                this._enableUndo = this.Page.Request.Form.Get("EnableUndo").ToLower() == "true";
            this.UndoButton.Visible = _enableUndo;



            // mode cannot be null here after the default above. Outside separate mode the include
            // block is registered unless it already is; otherwise the includes are written inline
            // at this point.
            if (!this.Page.IsClientScriptBlockRegistered("rsw_Web_includes") && (mode == null || mode != "separate"))
            {
                Page.RegisterClientScriptBlock("rsw_Web_includes", JSProv.rsw_Web_includes(Page));
            }
            else
            {

                output.Write(JSProv.rsw_Web_includes(Page));
            }
			



            // Runs only after all options are parsed, because it reads the language, the message
            // flags, the line-ending flags, the opener and the undo setting; it also replaces
            // javascript.
            updateUIText();

            // This is for cross compatibility between languages encoded with different encodings
            // Of course this requires that client and server are using same encoding eg ISO8859-1,
            // for this to work
            if (ignoreXML) text = RapidSpellChecker.convertHtmlEntities(text, false);

            // Begin check system
            BadWord bw;
            // Filled either with the single remove-duplicate entry or with the engine's
            // suggestions for the current bad word.
            ArrayList suggestions;
            // First counts the bad words written so far, to place commas; later it serves as the
            // template loop index.
            int i;

            // Fixup
            if (useUpdate)
            {
                // Update mode replaces the whole script with a refresh function run on load. It
                // copies the field label, bad words, text and settings into the parent window and
                // calls the parent's refresh and activateButtons; the label text has backslashes
                // and apostrophes escaped for the single-quoted literal. Otherwise the finish
                // function is appended, receiving interfaceObject only in popup mode and a flag
                // for a browser name containing IE.
                this.javascript = "function refresh(){if(parent.document.getElementById('" +
                this._fieldDisplayTextLabel.ClientID + "')){parent.document.getElementById('" +
                this._fieldDisplayTextLabel.ClientID + "').innerHTML='" + lineEnd(_fieldDisplayTextLabel.Text.Replace("\\", "\\\\").Replace("'", "\\'")) +
                "';}parent.badWords = badWords; parent.interfaceObject = parent." + openerWindow + "." + interfaceObject +
                "; parent.currentWordIndex=0; parent.text = text; parent.showXMLTags = showXMLTags; parent.userDicFile = userDicFile; parent.refresh();parent.activateButtons();}window.onload=refresh;";
            }
            else
            javascript += JSProv.getFinishFunctionJS(openerWindow, mode.ToLower() != "popup" ? null : interfaceObject, createdPopUpWindow, finishClosesWindow, (this.Page.Request.Browser.Browser.ToUpper().IndexOf("IE") > -1));




            output.WriteLine("<!-- This page contains code that is the copyright of Zallavio Inc. 2002-2007 -->");
            output.WriteLine("<!-- RapidSpell Web, licensed for domain:" + k.LSN + " servers:" + string.Join(", ", k.LIPS) + " -->");

            // javascript now holds either the main body plus the finish function, or, in update
            // mode, only the refresh function.
            output.Write("<script type=text/javascript>" + javascript + "</script>");

            // for backwards compatibility.
            if (_documentDomain != null)
                output.Write("<script language='Javascript'>document.domain='" + _documentDomain + "'</script>");


            output.Write("    <script language=\"JavaScript\">");
            // Lets the client script find the field label by its generated ClientID.
            output.Write("var rsw_fieldDisplayTextLabelID='" + this._fieldDisplayTextLabel.ClientID + "';");
            output.Write(JSProv.getDocumentTextBoxStyleJS());

            _previewPaneStyle.AddAttributesToRender(output);
           

            // The user dictionary path has its backslashes doubled because it is written into a
            // script string.
            output.Write(JSProv.getGlobalVarsJS(mode, ignoreXML, callBack, userDictionaryFile.Replace("\\", "\\\\")));

            output.Write("    </script>");

            output.Write("    <script type=\"text/javascript\"> ");
            


            // In update mode the parent window already has these functions, so they are left out.
            if (!useUpdate)
                output.Write(JSProv.getGlobalFuncsJS(subDomainOperation, postBackOnFinish, openerWindow, rswlEscClientID, finishedListener, informFinishListenerOfState, (this.Page.Request.Browser.Browser.ToUpper().IndexOf("IE") > -1)));

           
            // escText runs before lineEnd, so the backslashes lineEnd adds are not doubled again.
            // The result is one double-quoted literal holding exactly the text that gets checked.
            output.Write("    var text = \"" + lineEnd(escText(text)) + "\";");

            output.Write("    badWords = [");

            // The engine checks the same text value written into the literal, so the start and end
            // offsets below index into the client's text variable.
            CheckerEngine.Check(text);
            i = 0;
            try
            {
                // Reads bad words until NextBadWord returns null, writing each as an object, for
                // example {text:"teh",e:"teh",start:0,end:3,suggestions:["the"]}. A comma goes
                // before every entry except the first.
                while ((bw = CheckerEngine.NextBadWord()) != null)
                {
                    if (i > 0) output.Write(",");
                    i++;
                    
                    // text is escaped for the double-quoted literal, e is the URL-encoded word,
                    // and start and end come straight from the engine.
                    output.Write("{text:\"" + bw.GetWord().Replace("\\", "\\\\").Replace("\"", "\\\"") + "\",e:\"" + Page.Server.UrlEncode(bw.GetWord()) + "\",start:" + bw.GetStartPosition() + ",end:" + bw.GetEndPosition() + ",suggestions:[");
                    // Duplicate-word errors get the single translated remove-duplicate entry
                    // instead of a suggestion search.
                    if (bw.Reason.Equals(BadWord.REASON_DUPLICATE)) suggestions = removeDuplicateWordSuggestion;
                    else suggestions = CheckerEngine.FindSuggestions();
                    for (int j = 0; j < suggestions.Count; j++)
                    {
                        // In suggestions only double quotes are escaped. The j < Count - 1 test
                        // keeps a comma off the last entry, and an empty list gives
                        // suggestions:[].
                        output.Write("\"" + suggestions[j].ToString().Replace("\"", "\\\"") + "\"");
                        if (j < suggestions.Count - 1)
                            output.Write(",");
                    }
                    output.Write("]}");
                }
               
            }
            catch (Exception e)
            {
                // The exception's text is written at this point inside the array and the loop
                // ends; the closing bracket and script tag below are still written.
                output.Write(e);
            }

            output.Write("    ]; ");
            output.Write("    </script>");
            // End check system

            if (!useUpdate)
            {


            // The search starts from the control's Parent. When a server HtmlForm encloses the
            // control, no form tag is written and the onsubmit script is injected instead.
            bool hasAForm = (getParentForm(Parent) != null);
            if (!hasAForm)
            {
                // Only separate mode posts to callBack. Both variants cancel the normal submit and
                // call change(), so pressing Enter applies the current correction.
                if (mode.Equals("separate"))
                    output.Write("    <form name='RapidSpellCheckerForm' method='POST' action='" + attrEncode(callBack) + "' onsubmit='change();return false;'>");
                else
                    output.Write("    <form name='RapidSpellCheckerForm' method='POST' action='' onsubmit='change();return false;'>");
            }
            else
            {
                output.Write("<script type=text/javascript>" + JSProv.getFormOnSubmitJS() + "</script>");
            }

            // These hidden fields travel with the form: RSCallBack is always 'true', and
            // CorrectedText starts empty for the client script to fill.
            output.Write("    <input type='hidden' name='RSCallBack' value='true'>");
            output.Write("    <input type='hidden' name='CorrectedText' value=''>");




            // exSrc is shared by the preview iframe and the hidden add-word iframe. It holds the
            // SSL friendly page when SSLFriendly is set and sub-domain operation is off,
            // RSWifboot.html in sub-domain operation, and no src otherwise.
            string exSrc = "";
            //Added for safari compatibility
            if (sslFriendly && !subDomainOperation)
                exSrc = "src='" + attrEncode(sslFriendlyPage) + "' ";
            else if (subDomainOperation)
                exSrc = "src='RSWifboot.html' ";

            // An empty Layout.Html selects the built-in table sized from Width and Height;
            // anything else goes to the template branch below.
            if (_layout == null || _layout.Html.Equals(""))
            {
                output.Write("    <table cellSpacing=0 cellPadding=1 width=" + Width + " height=" + Height + " border=0>");

                // The label row appears only when FieldDisplayText put text into the label.
                if (this._fieldDisplayTextLabel.Text != "") {
                    output.Write("            <tr><td colspan=2>");
                    _fieldDisplayTextLabel.RenderControl(output);
                    output.Write("</td></tr>");
                }

                output.Write("            <tr>");

                output.Write("            <td valign=top width=" + Width + " colspan=2 align=center>");
                output.Write("                    <table border=0 width=" + Width + " height=" + Height + "  cellpadding=1>");
                output.Write("                            <tr><td width=" + _previewPaneStyle.Width + " align=center>");
                // The preview iframe keeps the name and ID documentTextPanel, and its size comes
                // from PreviewPaneStyle.
                output.Write("    <iframe " + exSrc + "name='documentTextPanel' id='documentTextPanel' width=" + _previewPaneStyle.Width + " height=" + _previewPaneStyle.Height + "></iframe>");
                output.Write("                            </td>");

                output.Write("                    </table>");
                output.Write("            </td>");
                output.Write("            <tr>");
                output.Write("            <td>");
                _changeToLabel.RenderControl(output);
                output.Write("            </td><td rowspan=4 align=right>");
                output.Write("            <table border=0 cellpadding=2 height=170>");
                output.Write("                    <tr><td>");
                _ignoreButton.RenderControl(output);
                output.Write("                    </td></tr>");
                output.Write("                    <tr><td>");
                _ignoreAllButton.RenderControl(output);
                output.Write("                    </td></tr>");
                output.Write("                    <tr><td>");
                // The Add button is drawn only when the engine holds a valid user dictionary at
                // this point; without one the button column has one row fewer.
                if (CheckerEngine.userDictionary != null && CheckerEngine.userDictionary.IsValid())
                {
                    _addButton.RenderControl(output);
                    output.Write("                    </td></tr>");
                    output.Write("                    <tr><td>");
                }
                _changeButton.RenderControl(output);
                output.Write("                    </td></tr>");
                output.Write("                    <tr><td>");
                _changeAllButton.RenderControl(output);
                output.Write("                    </td></tr>    ");

                // This row appears only when EnableUndo made the undo button visible.
                if (this._undoButton.Visible)
                {
                    output.Write("                    <tr><td>");
                    _undoButton.RenderControl(output);
                    output.Write("                    </td></tr>    ");
                }

                output.Write("                    <tr><td>");
                _finishButton.RenderControl(output);
                output.Write("                    </td></tr>");
                output.Write("            </table>");
                output.Write("            </td>");
                output.Write("            </tr>");
                output.Write("                    <tr><td>");
                _changeToBox.RenderControl(output);
                output.Write("                    </td></tr><tr><td>");
                _suggestionsLabel.RenderControl(output);
                output.Write("                    </td></tr><tr><td>");
                _suggestionsBox.RenderControl(output);
                output.Write("            </td></tr>");

                output.Write("    </table>");


            }
            else
            {
                // Template lines are handled one at a time, and the first placeholder found
                // decides the whole line. That line is replaced by the control, so other markup on
                // it is not written; '<td><IgnoreButton/></td>' renders only the button. A line
                // with no placeholder is copied as it is.
                string[] layoutData = _layout.HtmlArray;
                string lineData;
                for (i = 0; i < layoutData.Length; i++)
                {
                    lineData = layoutData[i];
                    // The template's preview pane uses the same iframe markup and exSrc as the
                    // built-in table.
                    if (lineData.IndexOf("<PreviewPane/>") > -1)
                        output.Write("<iframe " + exSrc + " name='documentTextPanel' id='documentTextPanel' width=" + _previewPaneStyle.Width + " height=" + _previewPaneStyle.Height + "></iframe>");
                    else if (lineData.IndexOf("<IgnoreButton/>") > -1)
                        _ignoreButton.RenderControl(output);
                    else if (lineData.IndexOf("<IgnoreAllButton/>") > -1)
                        _ignoreAllButton.RenderControl(output);
                    else if (lineData.IndexOf("<ChangeButton/>") > -1)
                        _changeButton.RenderControl(output);
                    else if (lineData.IndexOf("<ChangeAllButton/>") > -1)
                        _changeAllButton.RenderControl(output);
                    else if (lineData.IndexOf("<FinishButton/>") > -1)
                        _finishButton.RenderControl(output);
                    else if (lineData.IndexOf("<UndoButton/>") > -1)
                        _undoButton.RenderControl(output);
                    else if (lineData.IndexOf("<ChangeToLabel/>") > -1)
                        _changeToLabel.RenderControl(output);
                    else if (lineData.IndexOf("<ChangeToBox/>") > -1)
                        _changeToBox.RenderControl(output);
                    else if (lineData.IndexOf("<SuggestionsLabel/>") > -1)
                        _suggestionsLabel.RenderControl(output);
                    else if (lineData.IndexOf("<SuggestionsBox/>") > -1)
                        _suggestionsBox.RenderControl(output);
                    else if (lineData.IndexOf("<AddButton/>") > -1 && CheckerEngine.userDictionary != null && CheckerEngine.userDictionary.IsValid())
                        _addButton.RenderControl(output);
                    else if (lineData.IndexOf("<FieldDisplayLabel/>") > -1)
                        _fieldDisplayTextLabel.RenderControl(output);
                    else
                        output.Write(lineData);
                }
            }

            // Closes the form only when this control opened it.
            if (!hasAForm)
                output.Write("    </form>");

            // Hidden frame used for adding words to the user dictionary
             output.Write("     <iframe " + exSrc + " width=0 height=0 name='addWordFrame' id='addWordFrame' style='border: none;'></iframe>");
         
          }	
        }

		/// <summary>
		/// Walks up the Parent chain and returns the first HtmlForm found, or null once a control
		/// without a parent is reached.
		/// </summary>
		private static HtmlForm getParentForm(Control ctrlIn)
		{
			return getParentForm(ctrlIn, 0);
		}
        
		private static HtmlForm getParentForm(Control ctrlIn, int iCount)
		{
			// Returns the control itself when it is an HtmlForm; otherwise each step recurses on
			// ctrlIn.Parent.
			if(ctrlIn is HtmlForm) return (HtmlForm) ctrlIn ;

			iCount ++;

			if(iCount < 100 && ctrlIn.Parent != null)
				return getParentForm(ctrlIn.Parent);

			return null;
		}


        /// <summary>
        /// Draws a static design-time picture of the dialog. No engine, license or request is used:
        /// the preview pane is a bordered table with sample highlighted text styled from
        /// PreviewPaneStyle, and the suggestions box shows three sample items.
        /// </summary>
        public void RenderForDesign(HtmlTextWriter output)
        {
         
            // Names, IDs and handlers are set again as in the constructor. Empty texts fall back
            // to the English defaults so no button is drawn blank.
            this._changeToBox.Name = "word";
            this._changeToBox.ID = "word";
            this._suggestionsBox.Name = "suggestions";
            this._suggestionsBox.ID = "suggestions";
            // The list is cleared first, so repeated design renders show exactly these three
            // items.
            _suggestionsBox.Items.Clear();
            _suggestionsBox.Items.Add("Suggestions");
            _suggestionsBox.Items.Add("Go");
            _suggestionsBox.Items.Add("Here");
            this._suggestionsBox.Size = 6;
            this._suggestionsBox.Multiple = false;
            this._suggestionsBox.Attributes.Add("onChange", "changeSuggestions()");
            if(_changeToLabel.Text.Equals(""))
                _changeToLabel.Text = "Change To:";
            if(_suggestionsLabel.Text.Equals(""))
                        _suggestionsLabel.Text = "Suggestions:";
        

            if(_addButton.Value.Equals(""))
                        _addButton.Value = "Add";
            this._addButton.Attributes.Add("onclick", "addCurrent()");
            this._addButton.Name = "addButton";
            this._addButton.ID = "addButton";


            if(_ignoreButton.Value.Equals(""))
                _ignoreButton.Value = "Ignore";
         
            this._ignoreButton.Attributes.Add("onclick", "ignoreCurrent()");
            this._ignoreButton.Name = "ignoreButton";
            this._ignoreButton.ID = "ignoreButton";
           if(_ignoreAllButton.Value.Equals(""))
                _ignoreAllButton.Value = "Ignore All";

            this._ignoreAllButton.Attributes.Add("onclick", "ignoreAll()");
            this._ignoreAllButton.Name = "ignoreAllButton";
            this._ignoreAllButton.ID = "ignoreAllButton";
           if(_changeButton.Value.Equals(""))
                _changeButton.Value = "Change";

            this._changeButton.Attributes.Add("onclick", "change()");
            this._changeButton.Name = "changeButton";
            this._changeButton.ID = "changeButton";
            	if(_changeAllButton.Value.Equals(""))
                    _changeAllButton.Value = "Change All";

            this._changeAllButton.Attributes.Add("onclick", "changeAll()");
            this._changeAllButton.Name = "changeAllButton";
            this._changeAllButton.ID = "changeAllButton";
             if(_finishButton.Value.Equals(""))
                    _finishButton.Value = "Finish";
            this._finishButton.Attributes.Add("onclick", "finish(true);");
            this._finishButton.Name = "cancelButton";
            this._finishButton.ID = "cancelButton";
				 if(_undoButton.Value.Equals(""))
                    _undoButton.Value = "Undo";

            _undoButton.Attributes.Add("onclick", "undoChange();");
            _undoButton.Name = "undoButton";
            _undoButton.ID = "undoButton";

            if (_layout == null || _layout.Html.Equals(""))
            {
                output.Write("    <table cellspacing=0 cellpadding=1 width=" + Width + " height=" + Height + " border=0>");
                // An empty label shows placeholder text for the drawing and is reset to empty
                // right after, so design rendering leaves the control's value unchanged.
                bool temporaryDesignLabel = false;
                if (_fieldDisplayTextLabel.Text == "")
                {
                    temporaryDesignLabel = true;
                    _fieldDisplayTextLabel.Text = "Text field label";
                }
                output.Write("            <tr><td colspan=2>");
                _fieldDisplayTextLabel.RenderControl(output);
                output.Write("</td></tr>");
                if (temporaryDesignLabel) _fieldDisplayTextLabel.Text = "";

                output.Write("            <tr>");

                output.Write("            <td valign=top width=" + Width + " colspan=2 align=center height=100%>");

                output.Write("                    <table border=0 width=" + Width + " height=100% cellpadding=1>");

                output.Write("                            <tr><td width=" + _previewPaneStyle.Width + " align=center>");


                // The preview pane is drawn as a table whose cell uses the body style and whose
                // sample word uses the highlight style, both taken from PreviewPaneStyle.
                output.Write("    <table border=1 cellpadding=0 cellspacing=0 id='documentTextPanel' width=" + _previewPaneStyle.Width + " height=" + _previewPaneStyle.Height + "><tr><td valign=top align=left style='" + _previewPaneStyle.GetStyleOfBody() + "'>This is <font style='" + _previewPaneStyle.BadWordHighlightStyle + "'>highlighted</font>.</td></tr></table>");
                output.Write("                            </td>");
                output.Write("                    </table>");
                output.Write("            </td>");
                output.Write("            <tr>");
                output.Write("            <td>");
                _changeToLabel.RenderControl(output);
                output.Write("            </td><td rowspan=4 align=right>");
                output.Write("            <table border=0 cellpadding=2  height=170>");
                output.Write("                    <tr><td>");
                _ignoreButton.RenderControl(output);
                output.Write("                    </td></tr>");
                // Unlike DoRender, the built-in design table has no Add button row.
                output.Write("                    <tr><td>");
                _ignoreAllButton.RenderControl(output);
                output.Write("                    </td></tr>");

                output.Write("                    <tr><td>");
                _changeButton.RenderControl(output);
                output.Write("                    </td></tr>");
                output.Write("                    <tr><td>");
                _changeAllButton.RenderControl(output);
                output.Write("                    </td></tr>    ");
                if (this._undoButton.Visible)
                {
                    output.Write("                    <tr><td>");
                    _undoButton.RenderControl(output);
                    output.Write("                    </td></tr>    ");
                }
                output.Write("                    <tr><td>");
                _finishButton.RenderControl(output);
                output.Write("                    </td></tr>");
                output.Write("            </table>");
                output.Write("            </td>");
                output.Write("            </tr>");
                output.Write("                    <tr><td>");
                _changeToBox.RenderControl(output);
                output.Write("                    </td></tr><tr><td>");
                _suggestionsLabel.RenderControl(output);
                output.Write("                    </td></tr><tr><td>");
                _suggestionsBox.RenderControl(output);
                output.Write("            </td></tr>");

                output.Write("    </table>");
            }
            else // Layout with controls and preview pane placement in Layout.Html
            {
                // Uses the same first-match scan as DoRender's template branch, except that
                // <AddButton/> always renders and <FieldDisplayLabel/> is not recognised, so such
                // a line is copied as written.
                string[] layoutData = _layout.HtmlArray;
                string lineData;
                for (int i = 0; i < layoutData.Length; i++)
                {
                    lineData = layoutData[i];
                    if (lineData.IndexOf("<PreviewPane/>") > -1)
                        output.Write("<table border=1 cellpadding=0 cellspacing=0 width=" + _previewPaneStyle.Width + " height=" + _previewPaneStyle.Height + "><tr><td valign=top align=left style='" + _previewPaneStyle.GetStyleOfBody() + "'>This is <font style='" + _previewPaneStyle.BadWordHighlightStyle + "'>highlighted</font>.</td></tr></table>");
                    else if (lineData.IndexOf("<IgnoreButton/>") > -1)
                        _ignoreButton.RenderControl(output);
                    else if (lineData.IndexOf("<IgnoreAllButton/>") > -1)
                        _ignoreAllButton.RenderControl(output);
                    else if (lineData.IndexOf("<ChangeButton/>") > -1)
                        _changeButton.RenderControl(output);
                    else if (lineData.IndexOf("<ChangeAllButton/>") > -1)
                        _changeAllButton.RenderControl(output);
                    else if (lineData.IndexOf("<FinishButton/>") > -1)
                        _finishButton.RenderControl(output);
                    else if (lineData.IndexOf("<ChangeToLabel/>") > -1)
                        _changeToLabel.RenderControl(output);
                    else if (lineData.IndexOf("<ChangeToBox/>") > -1)
                        _changeToBox.RenderControl(output);
                    else if (lineData.IndexOf("<SuggestionsLabel/>") > -1)
                        _suggestionsLabel.RenderControl(output);
                    else if (lineData.IndexOf("<SuggestionsBox/>") > -1)
                        _suggestionsBox.RenderControl(output);
                    else if (lineData.IndexOf("<AddButton/>") > -1)
                        _addButton.RenderControl(output);
                    else if (lineData.IndexOf("<UndoButton/>") > -1)
                        _undoButton.RenderControl(output);
                    else
                        output.Write(lineData);
                }
            }
        }
    }
}
