using System;
using System.Web;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.InteropServices;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Client-side spell checker implementation.
    /// </summary>
    [
    ToolboxData("<{0}:RapidSpellCheckerClient runat=server></{0}:RapidSpellCheckerClient>"),
    global::System.Drawing.ToolboxBitmap(typeof(System.Drawing.Bitmap)),
    Designer(typeof(Zallavio.RapidSpell.Design.RapidSpell_ClientDesigner))
    ]
    public class RapidSpellCheckerClient : WebControl
    {
        /// <summary>
        /// Captured from the shared Globals setting when the control is constructed. OnPreRender
        /// writes it back before resolving client file URLs, so this instance uses the folder that
        /// was current at its construction.
        /// </summary>
        string _clientFilesFolder = Globals.clientFilesFolder;

        /// <summary>
        /// Gets or sets a value indicating whether the control displays a themed user interface.
        /// </summary>
        [DefaultValue(false)]
        public override bool EnableTheming
        {
            // Theming is always off. The getter returns false whatever the page or skin asks, and
            // there is no setter to change it.
            get
            {
                return false;
            }
        }

        #region properties
        /// <summary>
        /// Seconds before the timeout message below is shown to the user.
        /// </summary>
        int _responseTimeout = 20;
        string _responseTimeoutMessage = "Sorry the server has failed to respond to " +
            "the spell check request.  Please check the URL set in the RapidSpellWInlineHelperPage property" +
            " in the RapidSpellWInlineHelper ctrl.";
        /// <summary>
        /// Empty by default, and Render throws until it is set. ResolveUrl turns an app-relative
        /// value such as "~/x.aspx" into a path under the application root.
        /// </summary>
        string _RapidSpellWInlineHelperPage = "";
        LanguageType _languageParser = LanguageType.ENGLISH;//parse language.
        bool separateHyphenWords = false;
        bool _lookIntoHyphenatedText = true;//default to look into hyphenated text.
        string _userDictionaryFile = "";
        string _dictFile = "";
        bool _warnDuplicates = true;
        bool _ignoreURLsAndEmailAddresses = true;
        /// <summary>
        /// This has no property, so the client config always sends 'True' for V2Parser.
        /// IgnoreURLsAndEmailAddresses is documented as requiring it.
        /// </summary>
        bool _v2Parser = true;            
        bool _allowMixedCase = false;
        bool _checkCompoundWords = false;
        bool _suggestSplitWords = true;
        bool _ignoreWordsWithDigits = true;//default true.
        /// <summary>
        /// The documented choices are PHONETIC_SUGGESTIONS and HASHING_SUGGESTIONS. The string is
        /// copied into the client config as is.
        /// </summary>
        string _suggestionsMethod = "HASHING_SUGGESTIONS";

        bool _includeUserDictionaryInSuggestions = true;
        bool _ignoreCapitalizedWords = false;
        bool _ignoreXML = false;
        /// <summary>
        /// -1 is what reaches the client unless a page sets it. The property text says values of 1
        /// or less have no effect.
        /// </summary>
        int _considerationRange = -1;

        /// <summary>
        /// (Optional) main dictionary (.dict) file on the server.  It must be inside the web application's folder.
        /// </summary>
        [Bindable(true),
        Category("Behavior"),
        Description("(Optional) main dictionary (.dict) file on the server. It must be inside the web application's folder."),
        PersistenceMode(PersistenceMode.Attribute),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        NotifyParentProperty(true)]
        public String DictFile
        {
            get { return _dictFile; }
            set {  _dictFile = value; }
        }

        /// <summary>
        /// Whether the user dictionary should be used in finding suggestions for misspelt words.
        /// </summary>
        [Category("Behavior"),
        Description("Whether the user dictionary should be used in finding suggestions for misspelt words."),
        PersistenceMode(PersistenceMode.Attribute),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        NotifyParentProperty(true)]
        public bool IncludeUserDictionaryInSuggestions
        {
            get { return _includeUserDictionaryInSuggestions; }
            set { _includeUserDictionaryInSuggestions = value; }
        }

        /// <summary>
        /// The user dictionary file on the server for the user.  It must be inside the web application's folder.
        /// </summary>
        [Bindable(true),
        PersistenceMode(PersistenceMode.Attribute),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Category("Behavior"),
        Description("The user dictionary file on the server for the user. It must be inside the web application's folder."),
        NotifyParentProperty(true)]
        public String UserDictionaryFile
        {
            get { return _userDictionaryFile; }
            set { _userDictionaryFile = value; }
        }
                
        /// <summary>
        /// Whether to look for connected words in suggestions.  Eg.myhouse -> my house.
        /// Note; ths has a slight performance penalty.
        /// </summary>
        [Category("Behavior"),
        Description("Whether to look for connected words in suggestions. Eg.myhouse -> my house. Note; ths has a slight performance penalty."),
        PersistenceMode(PersistenceMode.Attribute),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        NotifyParentProperty(true)]
        public bool SuggestSplitWords
        {
            get { return _suggestSplitWords; }
            set { _suggestSplitWords = value; }
        }

        /// <summary>
        /// Whether to ignore URLs and email addresses (requires V2Parser=true).
        /// </summary>
        [Category("Behavior"),
        Description("Whether to ignore URLs and email addresses (requires V2Parser=true).")]
        public bool IgnoreURLsAndEmailAddresses
        {
            get { return _ignoreURLsAndEmailAddresses; }
            set { _ignoreURLsAndEmailAddresses = value; }
        }

        /// <summary>
        /// Whether to allow words spelt with mixed case, eg. MIxEd.
        /// </summary>
        [Category("Behavior"),
        Description("Whether to allow words spelt with mixed case, eg. MIxEd.")]
        public bool AllowMixedCase
        {
            get { return _allowMixedCase; }
            set { _allowMixedCase = value; }
        }

        /// <summary>
        /// Whether to ignore words with numbers in them (eg. A10 or 7-11).
        /// </summary>
        [Category("Behavior"),
        Description("Whether to ignore words with numbers in them (eg. A10 or 7-11)."),
        PersistenceMode(PersistenceMode.Attribute),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        NotifyParentProperty(true)]
        public bool IgnoreWordsWithDigits
        {
            get { return _ignoreWordsWithDigits; }
            set { _ignoreWordsWithDigits = value; }
        }

        /// <summary>
        /// Whether to show duplicate words as errors (eg. 'this is is an error').
        /// </summary>
        [Category("Behavior"),
        Description("Whether to show duplicate words as errors (eg. 'this is is an error')."),
        PersistenceMode(PersistenceMode.Attribute),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        NotifyParentProperty(true)]
        public bool WarnDuplicates
        {
            get { return _warnDuplicates; }
            set { _warnDuplicates = value; }
        }

        /// <summary>
        /// Check for compound words, this is essential for languages such as German which allow for compound words.  
        /// Setting this to true will degrade lookup performance by a maximum of 
        /// approx. 100[1-1/n] percent (where n is the number of letters in the word) for misspelt words.  There is no preformance 
        /// degredation for correctly spelt words.  On average for texts with mostly correctly spelt words the performance degredation 
        /// for the Check method is roughly 25%.
        /// </summary>
        [Category("Behavior"),
        Description("Whether to check for compound words, setting this to true is essential for languages such as " +
            "German which allow for compound words. Setting this to true will degrade lookup performance by a maximum of " +
            "approx. 100[1-1/n] percent (where n is the number of letters in the word) for misspelt words.  " +
            "There is no preformance degredation for correctly spelt words.  On average for texts with mostly correctly " +
            "spelt words the performance degredation for the Check method is roughly 25%"),
        PersistenceMode(PersistenceMode.Attribute),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        NotifyParentProperty(true)]
        public bool CheckCompoundWords
        {
            get { return _checkCompoundWords; }
            set { _checkCompoundWords = value; }
        }

        /// <summary>
        /// Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this is set true (default), then the text is only OK 
        /// if all parts are spelt correctly.  Eg. 'fast-car' will be passed as OK, but 'farst-car' will not.
        /// </summary>
        [Category("Behavior"),
        DefaultValue(true),
        Description("Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this is set true (default), then the text is only OK " +
        "if all parts are spelt correctly.  Eg. 'fast-car' will be passed as OK, but 'farst-car' will not."),
        PersistenceMode(PersistenceMode.Attribute),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        NotifyParentProperty(true)]
        public bool LookIntoHyphenatedText
        {
            get { return _lookIntoHyphenatedText; }
            set { _lookIntoHyphenatedText = value; }
        }
        
        /// <summary>
        /// Whether to treat hyphenated (-) words as separate words, default is false.  For eg. if this is true text like 'cheap-deals' will be treated 
        /// as two words 'cheap' and 'deals', otherwise this will be treated as one word 'cheap-deals'.
        /// </summary>
        [Category("Behavior"),
        Description("Whether to treat hyphenated (-) words as separate words, default is false.  For eg. if this is true text like 'cheap-deals' will be treated " +
            "as two words 'cheap' and 'deals', otherwise this will be treated as one word 'cheap-deals'."),
        PersistenceMode(PersistenceMode.Attribute),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        NotifyParentProperty(true)]
        public bool SeparateHyphenWords
        {
            get { return separateHyphenWords; }
            set { separateHyphenWords = value; }
        }

        /// <summary>
        /// Suggestions method to use.  Either PHONETIC_SUGGESTIONS or HASHING_SUGGESTIONS.
        /// </summary>
        [Category("Behavior"),
        Description("Suggestions method to use.  Either PHONETIC_SUGGESTIONS or HASHING_SUGGESTIONS."),
        PersistenceMode(PersistenceMode.Attribute),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        NotifyParentProperty(true)]
        public string SuggestionsMethod
        {
            get { return _suggestionsMethod; }
            set { _suggestionsMethod = value; }
        }

        /// <summary>
        /// Whether to ignore words with capital letters.  
        /// </summary>
        [Category("Behavior"),
        Description("Whether to ignore words with capital letters. "),
        PersistenceMode(PersistenceMode.Attribute),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        NotifyParentProperty(true)]
        public bool IgnoreCapitalizedWords
        {
            get { return _ignoreCapitalizedWords; }
            set { _ignoreCapitalizedWords = value; }
        }

        /// <summary>
        /// Whether to ignore XML/HTML tags, false by default. 
        /// </summary>
        [Category("Behavior"),
        Description("Whether to ignore XML/HTML tags, false by default."),
        PersistenceMode(PersistenceMode.Attribute),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        NotifyParentProperty(true)]
        public bool IgnoreXML
        {
            get { return _ignoreXML; }
            set { _ignoreXML = value; }
        }

        /// <summary>
        /// The size factor for words to consider for suggestions, lower values are faster but consider less words for suggestions. Default is 80.  If w <= 1 this method won't do anyting.
        /// </summary>
        [Category("Behavior"),
        Description("The size factor for words to consider for suggestions, lower values are faster but consider less words for suggestions. Default is 80.  If w <= 1 this method won't do anyting."),
        PersistenceMode(PersistenceMode.Attribute),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        NotifyParentProperty(true)]
        public int ConsiderationRange
        {
            get { return _considerationRange; }
            set { _considerationRange = value; }
        }

        /// <summary>
        /// The language parser to use, this should match the language of the main dictionary where possible.
        /// </summary>
        [Category("Language"),
        Description("The language parser to use, this should match the language of the main dictionary where possible."),
        PersistenceMode(PersistenceMode.Attribute),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        NotifyParentProperty(true)]
        public LanguageType LanguageParser
        {
            get { return _languageParser; }
            set { _languageParser = value; }
        }
        
        /// <summary>
        /// The URL of the page holding the RapidSpellWInlineHelper control.
        /// </summary>
        [Category("Behavior"),
        Description("The URL of the page holding the RapidSpellWInlineHelper control."),
        PersistenceMode(PersistenceMode.Attribute),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        NotifyParentProperty(true)]
        public string RapidSpellWInlineHelperPage
        {
            get { return _RapidSpellWInlineHelperPage; }
            set { _RapidSpellWInlineHelperPage = value; }
        }

        /// <summary>
        /// Number of seconds to pass before a message is shown to the user reporting a time-out.
        /// </summary>
        [Category("Runtime Errors"),
        Description("Number of seconds to pass before a message is shown to the user reporting a time-out."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.Attribute)]
        public int ResponseTimeout
        {
            get { return _responseTimeout; }
            set { _responseTimeout = value; }
        }

        /// <summary>
        /// The message shown to the user in the event that the spell check request times-out.
        /// </summary>
        [Category("Runtime Errors"),
        Description("The message shown to the user in the event that the spell check request times-out."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.Attribute)]
        public string ResponseTimeoutMessage
        {
            get { return _responseTimeoutMessage; }
            set { _responseTimeoutMessage = value; }
        }

        /// <summary>
        /// Built on first read and then cached, so a ClientID change after the first read is not
        /// reflected.
        /// </summary>
        string _ClientSideObject = null;
        /// <summary>
        /// Get the variable name of the(Read only property) client side javascript object.
        /// </summary>
        public string ClientSideObject
        {
            get
            {
                // Turns ClientID into a script variable name by replacing characters that are not
                // valid in identifiers. Spaces become "_" and each listed symbol becomes "_" plus
                // a code, e.g. "a-b" becomes "a_Bb". Other characters pass through unchanged.
                if (_ClientSideObject == null)
                    _ClientSideObject =
                    this.ClientID.Replace(' ', '_')
                    .Replace("!", "_1").Replace("@", "_2").Replace("#", "_3").Replace("$", "_4")
                    .Replace("%", "_5").Replace("^", "_6").Replace("&", "_7").Replace("*", "_8")
                    .Replace("(", "_9").Replace(")", "_A").Replace("-", "_B").Replace("+", "_C");
                return _ClientSideObject;
            }
        }

        /// <summary>
        /// Always Internal, so every client file URL below resolves against the internally served
        /// files.
        /// </summary>
        ClientFilesLocation __EffectiveClientFilesLocation { get { return ClientFilesLocation.Internal; } }

        #endregion

        #region methods

        #region prerender
        protected override void OnPreRender(EventArgs e)
        {
            // Restores the folder captured at construction before any URL is resolved.
            // Globals.resourceURL and JSProv run after this line and use that value.
            Globals.clientFilesFolder = _clientFilesFolder;

            // This local is always null here, so the helper frame and the SSLFriendlyPage value
            // always point at blank.html from the client files.
            string inlineHelperPage = null;
            if (inlineHelperPage == null || inlineHelperPage == "")
            {
                inlineHelperPage = Globals.resourceURL(this.Page, "blank.html", __EffectiveClientFilesLocation);
            }

            // Keyed by the RapidSpellWInline type and "rsw_iframe", so a page with several spell
            // controls gets one shared hidden "rswinline" frame.
            if (!ClientScriptProxy.Current.IsStartupScriptRegistered("rsw_iframe", typeof(RapidSpellWInline)))
                ClientScriptProxy.Current.RegisterStartupScript(this, typeof(RapidSpellWInline), "rsw_iframe",
                    "<iframe style='height:0px; width:0px;visibility:hidden;' id=\"rswinline\" name=\"rswinline\" "
                        +"src=\"" + inlineHelperPage + "\"></iframe>", false, false);

            // Registered as a client script block, which ASP.NET emits near the top of the form.
            // The startup script below runs at the end of the form and can therefore call the
            // RapidSpellCheckerClient constructor these includes supply.
            if (!ClientScriptProxy.Current.IsClientScriptBlockRegistered("rsw_INLINE_includes", typeof(RapidSpellWInline)))
                ClientScriptProxy.Current.RegisterClientScriptBlock(this, typeof(RapidSpellWInline), "rsw_INLINE_includes",
                    JSProv.rsw_INLINE_includes(this.Page, __EffectiveClientFilesLocation), false, true);


            // GuiLanguage is fixed to ENGLISH. In the config below, keys[i] pairs with values[i],
            // so both lists must keep the same order and length (19 entries each). Backslashes in
            // the dictionary paths are doubled to survive the single-quoted script strings, e.g.
            // C:\d\en.dict becomes C:\\d\\en.dict. Booleans arrive as 'True'/'False' and
            // LanguageParser as its enum name, e.g. 'ENGLISH'.
            string guiLanguage = "ENGLISH";

            //start of rendering code
            string rsw_config = " {keys:["
                    + "'UserDictionaryFile', 'DictFile', 'SuggestionsMethod', 'LanguageParser','SeparateHyphenWords', 'V2Parser','"
                    + "SSLFriendlyPage', 'SuggestSplitWords','IncludeUserDictionaryInSuggestions', 'WarnDuplicates', 'IgnoreWordsWithDigits', "
                    + "'CheckCompoundWords', 'LookIntoHyphenatedText', 'GuiLanguage','IgnoreXML', 'IgnoreCapitalizedWords', 'ConsiderationRange', 'IgnoreURLsAndEmailAddresses', 'AllowMixedCase'],"
                    +"values:['"
                    +UserDictionaryFile.Replace("\\", "\\\\")
                    + "', '" + this.DictFile.Replace("\\", "\\\\")
                    + "', '" + SuggestionsMethod
                    + "', '" + LanguageParser
                    + "', '" + SeparateHyphenWords
                    + "', '" + _v2Parser
                    + "', '" + inlineHelperPage
                    + "', '" + SuggestSplitWords
                    + "', '" + IncludeUserDictionaryInSuggestions
                    + "', '" + WarnDuplicates
                    + "', '" + IgnoreWordsWithDigits
                    + "', '" + CheckCompoundWords
                    + "', '" + LookIntoHyphenatedText
                    + "', '" + guiLanguage
                    + "', '" + IgnoreXML
                    + "', '" + IgnoreCapitalizedWords
                    + "', '" + ConsiderationRange
                    + "', '" + IgnoreURLsAndEmailAddresses
                    + "', '" + AllowMixedCase                    
                    + "']};";

            // Declares a global variable named by ClientSideObject, constructs the client with the
            // resolved helper page URL, then attaches the config. The CDATA markers keep the
            // script valid when the page is served as XHTML.
            string scriptBlock =
                "<script type='text/javascript'>/*<![CDATA[*/" +
                "var " + ClientSideObject+" = new RapidSpellCheckerClient(\""+
                this.ResolveUrl(RapidSpellWInlineHelperPage) + "\");"+
                ClientSideObject + ".config = "+rsw_config+"/*]]>*/</script>";

            // Registered during PreRender, after the includes and the frame, so it goes out with
            // this request's startup scripts.
            ClientScriptProxy.Current.RegisterStartupScript(this, typeof(RapidSpellWInline),"rsw_rsc_client_" + this.ClientID,
                scriptBlock, false, true);
            // The base call comes last, so everything above is already registered when base
            // PreRender work runs.
            base.OnPreRender(e);
        }
        #endregion

        #region render
        /// <summary>
        /// Renders the control. 
        /// </summary>
        protected override void Render(HtmlTextWriter output)
        {
            // The control writes no markup of its own and only enforces this precondition. Leaving
            // RapidSpellWInlineHelperPage null or empty makes the page fail at render time.
            if ( RapidSpellWInlineHelperPage== null || RapidSpellWInlineHelperPage == "")
                throw new ArgumentException("The RapidSpellWInlineHelperPage property has not been set in RapidSpellWInline");
        }
        #endregion

        #endregion
    }

     
}
