using System;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI;
using Zallavio.RapidSpell;
using System.Drawing;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Client side spell checker control, registers a javascript RapidSpellCheckerClient object 
	/// (configured with this control's settings) that other javascript can use to spell check text.
	/// </summary>
	[Designer(typeof(Zallavio.RapidSpell.Design.RapidSpell_ClientDesigner))]
	[
	ToolboxBitmap(typeof(Bitmap)),
	ToolboxData("<{0}:RapidSpellCheckerClient runat=server></{0}:RapidSpellCheckerClient>")]
	public class RapidSpellCheckerClient : WebControl
	{
	
		
		/// <summary>
		/// The initial value comes from Globals. OnPreRender writes this control's value back
		/// there.
		/// </summary>
		private string _clientFilesFolder = Globals.clientFilesFolder;

		/// <summary>
		/// Where the client files are found, must be an absolute path to the
		/// directory containing the RapidSpell client files. Default=="/Zallavio_RapidSpell_Web_Common/"
		/// </summary>
		[Category("Behavior"),
		Description("Where the client files are found, must be an absolute path to the " +
		"directory containing the RapidSpell client files. Default==/Zallavio_RapidSpell_Web_Common/")]
		public string ClientFilesFolder 
		{
			get	
			{
				return _clientFilesFolder;
			}
			set	
			{
				_clientFilesFolder = value;
			}
		}
		private int _responseTimeout = 20;

		/// <summary>
		/// Number of seconds to pass before a message is shown to the user reporting a time-out.
		/// </summary>
		[NotifyParentProperty(true), 
		Category("Runtime Errors"), Description("Number of seconds to pass before a message is shown to the user reporting a time-out."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
		PersistenceMode(PersistenceMode.Attribute)]
		public int ResponseTimeout
		{
			get	
			{
				return _responseTimeout;
			}
			set	
			{
				_responseTimeout = value;
			}
		}

		private string _responseTimeoutMessage= "Sorry the server has failed to respond to the spell check request.  Please check the URL set in the RapidSpellWInlineHelperPage property in the RapidSpellWInlineHelper ctrl.";

		/// <summary>
		/// The message shown to the user in the event that the spell check request times-out.
		/// </summary>
		[NotifyParentProperty(true), 
		Category("Runtime Errors"), Description("The message shown to the user in the event that the spell check request times-out."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
		PersistenceMode(PersistenceMode.Attribute)]
		public string ResponseTimeoutMessage
		{
			get	
			{
				return _responseTimeoutMessage;
			}
			set	
			{
				_responseTimeoutMessage = value;
			}
		}

		private string _RapidSpellWInlineHelperPage = "";
		/// <summary>
		/// The URL of the page holding the RapidSpellWInlineHelper control.
		/// </summary>
		[ NotifyParentProperty(true), 
		Category("Behavior"), Description("The URL of the page holding the RapidSpellWInlineHelper control."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
		PersistenceMode(PersistenceMode.Attribute)]
		public string RapidSpellWInlineHelperPage
		{
			get	
			{
				return _RapidSpellWInlineHelperPage;
			}
			set	
			{
				_RapidSpellWInlineHelperPage = value;
			}
		}

		/// <summary>
		/// Sent to the client as the enum member name, for example 'ENGLISH' by default.
		/// </summary>
		private LanguageType _languageParser = LanguageType.ENGLISH;
		/// <summary>
		/// The language parser to use, this should match the language of the main dictionary where possible.
		/// </summary>
		[Category("Language"), Description("The language parser to use, this should match the language of the main dictionary where possible."),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
		 PersistenceMode(PersistenceMode.Attribute),
		NotifyParentProperty(true)]
		public LanguageType LanguageParser
		{
			get	
			{
				return _languageParser;
			}
			set	
			{
				_languageParser = value;
			}
		}


		private bool separateHyphenWords = false;

		/// <summary>
		/// Whether to treat hyphenated (-) words as separate words, default is false.  
		/// For eg. if this is true text like 'cheap-deals' will be treated as two words 
		/// 'cheap' and 'deals', otherwise this will be treated as one word 'cheap-deals'.
		/// </summary> 
		[NotifyParentProperty(true), 
		Category("Behavior"), Description("Whether to treat hyphenated (-) words as separate words, default is false. " +
		" For eg. if this is true text like 'cheap-deals' will be treated as two words 'cheap' and 'deals'," + 
		" otherwise this will be treated as one word 'cheap-deals'."),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
		 PersistenceMode(PersistenceMode.Attribute)]
		public bool SeparateHyphenWords
		{
			get	
			{
				return separateHyphenWords;
			}
			set	
			{
				separateHyphenWords = value;
			}
		}

		private bool _lookIntoHyphenatedText = true;
		/// <summary>
		/// Whether to 'look into' text with hyphens (-), if the word has hyphens in it 
		/// and this is set true (default), then the text is only OK if all parts are 
		/// spelt correctly.  Eg. 'fast-car' will be passed as OK, 
		/// but 'farst-car' will not.
		/// </summary>
		[Category("Behavior"), Description("Whether to 'look into' text with hyphens (-), if the word has hyphens in it " +
		"and this is set true (default), then the text is only OK if all parts are " +
		"spelt correctly.  Eg. 'fast-car' will be passed as OK, " +
		"but 'farst-car' will not."),
		DefaultValue(true), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
		PersistenceMode(PersistenceMode.Attribute),
		NotifyParentProperty(true)]
		public bool LookIntoHyphenatedText{
			get	
			{
				return _lookIntoHyphenatedText;
			}
			set	
			{
				_lookIntoHyphenatedText = value;
			}
		}

		private string _userDictionaryFile = "";
		/// <summary>
		/// The user dictionary file on the server for the user. It must be inside the web application's folder.
		/// </summary>
		[ NotifyParentProperty(true), 
		 Category("Behavior"), Description("The user dictionary file on the server for the user. It must be inside the web application's folder."),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
		 PersistenceMode(PersistenceMode.Attribute),
		 Bindable(true)]
		public string UserDictionaryFile{
			get
			{
				return _userDictionaryFile;
			}
			set
			{
				_userDictionaryFile=value;
			}
		}

		private string _dictFile = "";
		/// <summary>
		/// (Optional) main dictionary (.dict) file on the server.  It must be inside the web application's folder.
		/// </summary>
		[ NotifyParentProperty(true), 
		 Category("Behavior"), Description("(Optional) main dictionary (.dict) file on the server. It must be inside the web application's folder."),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
		 PersistenceMode(PersistenceMode.Attribute),
		 Bindable(true)]
		public string DictFile{
			get
			{
				return _dictFile;
			}
			set
			{
				_dictFile=value;
			}
		}

		private bool _warnDuplicates = true;
		/// <summary>
		/// Whether to show duplicate words as errors (eg. 'this is is an error').
		/// </summary>
		[NotifyParentProperty(true), 
		 Category("Behavior"), Description("Whether to show duplicate words as errors (eg. 'this is is an error')."),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
		 PersistenceMode(PersistenceMode.Attribute)]
		public bool WarnDuplicates{
			get
			{
				return _warnDuplicates;
			}
			set
			{
				_warnDuplicates=value;
			}
		}

		private bool _ignoreURLsAndEmailAddresses = true;
		/// <summary>
		/// Whether to ignore URLs and email addresses (requires V2Parser=true).
		/// </summary>
		[Category("Behavior"), Description("Whether to ignore URLs and email addresses (requires V2Parser=true).")]
		public bool IgnoreURLsAndEmailAddresses
		{
			get
			{
				return _ignoreURLsAndEmailAddresses;
			}
			set
			{
				_ignoreURLsAndEmailAddresses=value;
			}
		}

		/// <summary>
		/// No property on this control exposes _v2Parser, so the V2Parser entry is always sent as
		/// 'True'.
		/// </summary>
		private bool _v2Parser = true;
		private bool _allowMixedCase = false;
		private bool _checkCompoundWords = false;
		private bool _suggestSplitWords = true;
		private bool _ignoreWordsWithDigits = true;
		/// <summary>
		/// Written unchanged into the client config, so it must be spelled exactly as
		/// PHONETIC_SUGGESTIONS or HASHING_SUGGESTIONS.
		/// </summary>
		private string _suggestionsMethod ="HASHING_SUGGESTIONS";
		private bool _includeUserDictionaryInSuggestions = true;

		/// <summary>
		/// Whether to allow words spelt with mixed case, eg. MIxEd.
		/// </summary>
		[Category("Behavior"), Description("Whether to allow words spelt with mixed case, eg. MIxEd.")]
		public bool AllowMixedCase
		{
			get
			{
				return _allowMixedCase;
			}
			set
			{
				_allowMixedCase=value;
			}
		}

		/// <summary>
		/// Whether to look for connected words in suggestions, eg. myhouse -> my house.
		/// This has a slight performance penalty.
		/// </summary>
		[NotifyParentProperty(true), 
		 Category("Behavior"), Description("Whether to look for connected words in suggestions. Eg.myhouse -> my house. Note; ths has a slight performance penalty."), 
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
		 PersistenceMode(PersistenceMode.Attribute)]
		public bool SuggestSplitWords{
			get
			{
				return _suggestSplitWords;
			}
			set
			{
				_suggestSplitWords=value;
			}
		}


		/// <summary>
		/// Whether to ignore words with numbers in them (eg. A10 or 7-11).
		/// </summary>
		[NotifyParentProperty(true), 
		 Category("Behavior"), Description("Whether to ignore words with numbers in them (eg. A10 or 7-11)."), 
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
		 PersistenceMode(PersistenceMode.Attribute)]
		public bool IgnoreWordsWithDigits{
			get
			{
				return _ignoreWordsWithDigits;
			}
			set
			{
				_ignoreWordsWithDigits=value;
			}
		}

		

		/// <summary>
		/// Suggestions method to use.  Either PHONETIC_SUGGESTIONS 
		/// or HASHING_SUGGESTIONS.
		/// </summary>
		[NotifyParentProperty(true), 
		Category("Behavior"), Description("Suggestions method to use.  Either PHONETIC_SUGGESTIONS " +
		"or HASHING_SUGGESTIONS."),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
		 PersistenceMode(PersistenceMode.Attribute)]
		public string SuggestionsMethod{
			get
			{
				return _suggestionsMethod;
			}
			set
			{
				_suggestionsMethod=value;
			}
		}

		/// <summary>
		/// Whether to check for compound words, setting this to true is essential for 
		/// languages such as German which allow for compound words. Setting this to 
		/// true will degrade lookup performance by a maximum of 
		/// approx. 100[1-1/n] percent (where n is the number of letters in the word)
		/// for misspelt words.  There is no preformance degredation for 
		/// correctly spelt words.  On average for texts with mostly correctly
		/// spelt words the performance degredation for the Check method is 
		/// roughly 25%
		/// </summary>
		[NotifyParentProperty(true),  
		Category("Behavior"), Description("Whether to check for compound words, setting this to true is essential for " +
		"languages such as German which allow for compound words. Setting this to " +
		"true will degrade lookup performance by a maximum of " +
		"approx. 100[1-1/n] percent (where n is the number of letters in the word) " +
		"for misspelt words.  There is no preformance degredation for " +
		"correctly spelt words.  On average for texts with mostly correctly " +
		"spelt words the performance degredation for the Check method is " +
		"roughly 25%"),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
		 PersistenceMode(PersistenceMode.Attribute)]
		public bool CheckCompoundWords{
			get
			{
				return _checkCompoundWords;
			}
			set
			{
				_checkCompoundWords=value;
			}
		}

		/// <summary>
		/// Whether to ignore words with capital letters. 
		/// </summary>
		[Category("Behavior"), Description("Whether to ignore words with capital letters. "), 
		 NotifyParentProperty(true), 
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
		 PersistenceMode(PersistenceMode.Attribute)]
		public bool IgnoreCapitalizedWords{
			get
			{
				return _ignoreCapitalizedWords;
			}
			set
			{
				_ignoreCapitalizedWords=value;
			}
		}

		/// <summary>
		/// Whether to ignore XML/HTML tags, false by default.
		/// </summary>
		[Category("Behavior"), Description("Whether to ignore XML/HTML tags, false by default."),
		NotifyParentProperty(true), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
		PersistenceMode(PersistenceMode.Attribute)]
		public bool IgnoreXML{
			get
			{
				return _ignoreXML;
			}
			set
			{
				_ignoreXML=value;
			}
		}


		/// <summary>
		/// Whether the user dictionary should be used in finding suggestions 
		/// for misspelt words.
		/// </summary>
		[NotifyParentProperty(true), 
		 Category("Behavior"), Description("Whether the user dictionary should be used in finding suggestions " +
		"for misspelt words."),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
		 PersistenceMode(PersistenceMode.Attribute)]
		public bool IncludeUserDictionaryInSuggestions{
			get
			{
				return _includeUserDictionaryInSuggestions;
			}
			set
			{
				_includeUserDictionaryInSuggestions=value;
			}
		}

		private bool _ignoreCapitalizedWords = false;
		private bool _ignoreXML = false;
		private int _considerationRange = -1;
		
	

		/// <summary>
		/// The size factor for words to consider for suggestions, lower values are faster 
		/// but consider less words for suggestions.  Default is 80.  If w <= 1 this method won't do anyting.
		/// </summary>
		[NotifyParentProperty(true), 
		 Category("Behavior"), Description("The size factor for words to consider for suggestions, lower values are faster " +
		"but consider less words for suggestions. Default is 80.  If w <= 1 this method won't do anyting."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		PersistenceMode(PersistenceMode.Attribute)]
		public int ConsiderationRange{
			get
			{
				return _considerationRange;
			}
			set
			{
				_considerationRange=value;
			}
		}
		


		 string _ClientSideObject = null;

		/// <summary>
		/// Returns the name of the client side javascript object (but without the 'var' part), so other javascript can send data to it.
		/// </summary>
		public string ClientSideObject {
			get
			{
				// Built once from ClientID and then cached, so later reads return the same name
				// even if ClientID changes. Each listed character becomes an underscore code so
				// the result can be a JavaScript variable name: "a-b$c" becomes "a_Bb_4c".
				if (_ClientSideObject==null)
				_ClientSideObject = this.ClientID.Replace(' ', '_').Replace("!", "_1").Replace("@", "_2").Replace("#", "_3").Replace("$", "_4").Replace("%", "_5").Replace("^", "_6").Replace("&", "_7").Replace("*", "_8").Replace("(", "_9").Replace(")", "_A").Replace("-", "_B").Replace("+", "_C");
				return _ClientSideObject;
			}
		}


		/// <summary>
		/// Location of the client files, always external.
		/// </summary>
		private Zallavio.RapidSpell.ClientFilesLocation __EffectiveClientFilesLocation{
			get{
				// Always External, so every resource URL and include is built for externally
				// hosted client files.
				return ClientFilesLocation.External;
			}
	    }
		protected override void OnPreRender(System.EventArgs e)
		{
			// Copied into the shared Globals value before the client file URLs and include scripts
			// are built below.
			Globals.clientFilesFolder = _clientFilesFolder;
			
			// Always null at this point, so Globals.resourceURL always supplies it. The same URL
			// is used as the iframe src and as the SSLFriendlyPage config value.
			string resourceURL = null;

			if(resourceURL == null || resourceURL == ""){
				resourceURL = Globals.resourceURL (this.Page, "blank.html", __EffectiveClientFilesLocation);
			}

			// Keyed on "rsw_iframe" and the RapidSpellWInline type, so any number of controls
			// registering this key yield one hidden iframe named rswinline.
			if(!ClientScriptProxy.GetCurrent(this.Page).IsStartupScriptRegistered ("rsw_iframe", typeof (RapidSpellWInline))) 
				ClientScriptProxy.GetCurrent(this.Page).RegisterStartupScript (this, typeof (RapidSpellWInline), "rsw_iframe", 
					"<iframe style='height:0px; width:0px;visibility:hidden;' id=\"rswinline\" name=\"rswinline\" src=\"" + resourceURL + "\"></iframe>", 
					false,
				false);

			// The include scripts go in as a client script block, while the object is created in a
			// startup script below, so the includes are registered ahead of the code that calls
			// new RapidSpellCheckerClient.
			if(!ClientScriptProxy.GetCurrent(this.Page).IsClientScriptBlockRegistered ("rsw_INLINE_includes", typeof (RapidSpellWInline))) 
				ClientScriptProxy.GetCurrent(this.Page).RegisterClientScriptBlock (this, typeof (RapidSpellWInline), "rsw_INLINE_includes", 
					JSProv.rsw_INLINE_includes(this.Page,__EffectiveClientFilesLocation), 
					false, true);



			// GuiLanguage is always sent as 'ENGLISH', whatever LanguageParser is set to.
			string _LanguageParser = "ENGLISH";
			string script = " {keys:['UserDictionaryFile', 'DictFile', 'SuggestionsMethod', 'LanguageParser','SeparateHyphenWords', 'V2Parser','SSLFriendlyPage', 'SuggestSplitWords','IncludeUserDictionaryInSuggestions', 'WarnDuplicates', 'IgnoreWordsWithDigits', 'CheckCompoundWords', 'LookIntoHyphenatedText', 'GuiLanguage','IgnoreXML', 'IgnoreCapitalizedWords', 'ConsiderationRange', 'IgnoreURLsAndEmailAddresses', 'AllowMixedCase'],values:['" + UserDictionaryFile.Replace("\\","\\\\") + "', " +
							"'" + DictFile.Replace("\\","\\\\") + "', " + 
							"'" + SuggestionsMethod + "', " + 
							"'" + LanguageParser + "', " +
							"'" + SeparateHyphenWords + "', " + 
							"'" + _v2Parser + "', " + 
							"'" + resourceURL + "', " + 
							"'" + SuggestSplitWords + "', " + 
							"'" + IncludeUserDictionaryInSuggestions + "', " + 
							"'" + WarnDuplicates + "', " + 
							"'" + IgnoreWordsWithDigits + "', " + 
							"'" + CheckCompoundWords + "', " + 
							"'" + LookIntoHyphenatedText + "', " + 
							"'" + _LanguageParser + "', " + 
							"'" + IgnoreXML + "', " + 
							"'" + IgnoreCapitalizedWords + "', " + 
							"'" + ConsiderationRange + "', " +
							"'" + IgnoreURLsAndEmailAddresses + "', " +
							"'" + AllowMixedCase + "']};";

			// With ClientSideObject "Spell1" this emits var Spell1 = new
			// RapidSpellCheckerClient("<resolved helper URL>"); Spell1.config =
			// {keys:[...],values:[...]};. ResolveUrl turns an app-relative "~/" path into one the
			// browser can request. The CDATA markers sit inside script comments so XHTML parsers
			// do not read the script as markup.
			string script2 = "<script type='text/javascript'>/*<![CDATA[*/var "  + ClientSideObject +" = new RapidSpellCheckerClient(\"" + base.ResolveUrl(RapidSpellWInlineHelperPage)+ "\");"  + ClientSideObject +".config = " + script + "/*]]>*/</script>";
			
			ClientScriptProxy.GetCurrent(this.Page).RegisterStartupScript (this, typeof (RapidSpellWInline), "rsw_rsc_client" + ClientSideObject, 
				script2,
				false, true);
			// Runs after this control's scripts are registered.
			base.OnPreRender (e);
		}

		protected override void Render(HtmlTextWriter output)
		{
			
			// Renders no markup of its own; all output comes from the scripts registered in
			// OnPreRender. Page rendering fails when the helper page URL is null or empty.
			if(RapidSpellWInlineHelperPage == null || RapidSpellWInlineHelperPage == "")
				throw new ArgumentException("The RapidSpellWInlineHelperPage property has not been set in RapidSpellWInline");
		}
	}
}
