/*
 * Answers spell-check requests from a client page that expects either a script callback or plain
 * markup. Render first picks a key from application settings or the LicenseKey property and asks
 * k.cLic to accept it. If accepted, it reads the request data and either adds a word to the user
 * dictionary (AddWord) or checks the text (WriteCheckResults). WriteCheckResults applies the
 * request's settings to the lazily created CheckerEngine through ReadConfigValues, wraps each
 * error in a clickable span, and writes the result. The settings fields keep their values on the
 * control instance between calls, and an absent request key leaves a field unchanged.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Collections;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Drawing.Design;
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.Design;
using System.Collections.Specialized;
using System.Xml;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Invisible control, to be used on Inline page.
    /// </summary>
    [ToolboxData("<{0}:RapidSpellWInlineHelper runat=server></{0}:RapidSpellWInlineHelper>")]
    [Designer(typeof(RapidSpellWInlineHelperDesigner))]
    [ToolboxBitmap(typeof(Bitmap))]
    public class RapidSpellWInlineHelper : WebControl
    {
        /// <summary>
        /// Defaults for the check settings. ReadConfigValues overwrites each one whose key is
        /// present in the request, and most are then pushed into CheckerEngine.
        /// </summary>
        private string userDictionaryFile = null;
        private String suggestionsMethod = "HASHING_SUGGESTIONS";
        private string dictFile = null;
        private bool includeUserDictionaryInSuggestions = false;
        private bool ignoreCapitalizedWords = false;
        private bool ignoreWordsWithDigits = false;
        private bool ignoreXML = false;
        private bool lookIntoHyphenatedText = true;
        /// <summary>
        /// With -1, the consideration range is never passed to the engine. A request value above 1
        /// is needed before SetConsiderationRange is called.
        /// </summary>
        private int considerationRange = -1;
        private bool separateHyphenWords = false;
        private String interfaceObject = "notSpecified";
        private bool showFinishedMessage = true;
        private bool showNoErrorsMessage = true;
        private bool checkCompoundWords = false;
        private bool suggestSplitWords = true;
        private bool finishClosesWindow = true;
        private bool informFinishListenerOfState = false;
        private bool warnDuplicates = true;
		private bool ignoreURLsAndEmailAddresses = true;
        private bool v2Parser = true;
		private bool allowMixedCase = false;
        private LanguageType guiLanguage = LanguageType.ENGLISH;
        private LanguageType languageParser = LanguageType.ENGLISH;
        private ICheckerEngine rapidSpellChecker = null;
        private UserDictionary userDictionary = null;

        /// <summary>
        /// Passed to the RapidSpellChecker constructor when CheckerEngine is first read without an
        /// engine set.
        /// </summary>
        private string lk = "qq98________";
        private string _licenseKey = "";
        /// <summary>
        /// Refilled with a single entry on every check. It serves as the suggestion list for every
        /// duplicate-word error, in place of calling FindSuggestions.
        /// </summary>
        private ArrayList removeDuplicateWordSuggestion = new ArrayList(1);
		private K k = new K();
		private bool _cacheDictionary = false;
        /// <summary>
        /// "iframe" makes WriteCheckResults emit a script that calls parent._rsCallBack. Any other
        /// value taken from the "resp" request key makes it emit plain divs.
        /// </summary>
        private String _ResponseType = "iframe";

        private SuggestionMenuActivationType _suggestionMenuActivation = SuggestionMenuActivationType.SingleClick;



        /// <summary>
        /// Overridden, because the parent sets this to true by default, and because it isn't a visual
        /// control, it doesn't make much sense too set it.
        /// </summary>
        [DefaultValue(false)]
        public override bool EnableTheming
        {
			// The getter always returns false, whatever the page or skin asks for.
			get 
			{
				return false;
			}
        }

        /// <summary>
        /// Occurs when the user chooses to click on an error to reveal
        /// a menu, or if they double click.
        /// </summary>
        [Category("Behavior")]
        [PersistenceMode(PersistenceMode.Attribute)]
        [Description("How the user will activate the suggestions menu.")]
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public SuggestionMenuActivationType SuggestionMenuActivation
        {
            get
            {
                return _suggestionMenuActivation;
            }

            set
            {
                _suggestionMenuActivation = value;
            }
        }

        /// <summary>
        /// Whether to cache the dictionary, this will result in large performance gains for repeated tasks.
        /// WARNING: only to be used when an application is using a single dictionary.
        /// </summary>
        [Category("Behavior")]
        [PersistenceMode(PersistenceMode.Attribute)]
        [Browsable(true)]
        [Description("Whether to cache the main dictionary, this will result in large performance gains.  WARNING, do not do this if using more than one dictionary across the application.")]
        [NotifyParentProperty(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool CacheDictionary
        {
            get
            {
                return _cacheDictionary;
            }

            set
            {
                _cacheDictionary = value;
            }
        }

		/// <summary>
		/// Created on first read when no engine has been assigned. The setter can swap in any
		/// ICheckerEngine, but ShareDictionary is only set when the engine is a RapidSpellChecker.
		/// </summary>
		public ICheckerEngine CheckerEngine
		{
			get
			{
				if (rapidSpellChecker == null)
				{
					rapidSpellChecker = new RapidSpellChecker(lk);
				}
				return rapidSpellChecker;
			}

            set
            {
                rapidSpellChecker = value;
            }
        }

        /// <summary>
        /// Our license key for deployment, given to us by the vendor.
        /// </summary>
        
        [Category("License")]
        [PersistenceMode(PersistenceMode.Attribute)]
        [Description("The deployment license key, provided by Zallavio.")]
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string LicenseKey
        {
            get
            {
                return _licenseKey;
            }

            set
            {
                _licenseKey = value;
            }
        }

        

        protected override void Render(HtmlTextWriter output)
        {
            try
            {

				//set the licence key in the control to the application key, if there is one
				string appSetting = System.Configuration.ConfigurationSettings.AppSettings["Zallavio-RapidSpellWeb-LicenseKey"];
				// An application setting, when present, replaces whatever LicenseKey was set on
				// the control. Otherwise the property value is checked as is.
				if (appSetting != null) 
					_licenseKey = appSetting;
				bool licensed = false;
				// Any exception from k.cLic counts as not licensed, so control falls through to
				// the second key rather than into the outer catch.
				try 
				{
					 licensed = k.cLic(Page.Request, _licenseKey);
				}
				catch (Exception)
				{
					licensed = false;
				}

                //try license key 2
                if (!licensed)
                {
                    // The second setting overwrites _licenseKey even when it is null. In that case
                    // no check is made and licensed stays false, which leads to RenderBadLicense.
                    _licenseKey = System.Configuration.ConfigurationSettings.AppSettings["Zallavio-RapidSpellWeb-LicenseKey2"];
                    if (_licenseKey != null)
                        licensed = k.cLic(Page.Request, _licenseKey);
                }

                if(licensed)
                {

					// Only the exact value "add" takes the add-word path. Any other request,
					// including one with no action, is treated as a check.
					NameValueCollection requestData = ReadRequestInfo(Page.Request);
                    if (requestData["action"] != null && requestData["action"] == "add")
                    {
                        AddWord(requestData["w"], output, requestData);
                    }
                    else
                    {
                        WriteCheckResults(output, requestData);
                    }
                }
                else
                    RenderBadLicense(output);
            }
            catch (Exception e)
            {
                // Backslashes are doubled so the message survives inside the JavaScript string.
                // Calling parent._rsCallBack with empty text and 0 errors lets the client's
                // callback still run after a failure.
                output.Write("<script>alert('An error occurred in RapidSpell; " + e.Message.Replace("\\", "\\\\") + "');parent._rsCallBack(\"\", 0);</script>");
            }
        }


        /// <summary>
        /// Writes an extra alert showing k.LIPS[0] when k.LSN equals "Evaluation (time limit)". It
        /// then always writes an errorContent div and an alert with the server name and local
        /// address. The "\\r\\n" text is a JavaScript escape inside the alert, and it is turned
        /// into real line breaks for the div.
        /// </summary>
        private void RenderBadLicense(HtmlTextWriter output)
        {
            String error = "";
            String info = "";
            if (k.LSN == "Evaluation (time limit)")
            {
                error = " The license key has expired.  Key details:" + k.LIPS[0];
                info += error;
                output.Write("<script>alert('" + error + "');</script>");
            }

            info += "\\r\\nSorry, RapidSpell Web is either not licensed to run on this server or it is not licensed to run on this web site.\\r\\nThis server name:" + Page.Request.ServerVariables["SERVER_NAME"] + "\\r\\nThis server IP:" + Page.Request.ServerVariables["LOCAL_ADDR"];
            output.WriteLine("<div id='errorContent'>" + info.Replace("\\r\\n", "\r\n") + "</div>");
            output.WriteLine("<script>alert('"+info+"');</script>");
        }

        /// <summary>
        /// The UserDictionaryFile from the request is used only if the engine has no user
        /// dictionary yet. It throws when there is neither one. Success writes nothing to the
        /// output, while a failure writes a div and an alert but makes no _rsCallBack call.
        /// </summary>
        private void AddWord(String word, HtmlTextWriter output, NameValueCollection submittedData)
        {
            try
            {
                String userDictionary = (String)submittedData["UserDictionaryFile"];
                if (CheckerEngine.userDictionary == null && (userDictionary == null || userDictionary == ""))
                    throw new Exception("A user dictionary file was not specified in the UserDictionaryFile property.");
                    
                if (CheckerEngine.userDictionary == null)
                    CheckerEngine.SetUserDictionary(Globals.appFilePath(Page, userDictionary));
                CheckerEngine.AddWord(word);
            }
            catch (Exception e)
            {
                String error = "An error occurred on the server whilst adding to the user dictionary: " + e.Message.Replace("\\", "\\\\");
                output.WriteLine("<div id='errorContent'>" + error + "</div>");
                output.WriteLine("<script>alert('" + error + "')</script>");
            }            
        }

        /// <summary>
        /// When Params holds textToCheck or action, the combined query, form, cookie and server
        /// variables are used directly. Otherwise the body is read as XML, and each child of the
        /// root becomes one name/value pair. For example, a body of
        /// &lt;r&gt;&lt;textToCheck&gt;teh&lt;/textToCheck&gt;&lt;resp&gt;div&lt;/resp&gt;&lt;/r&gt;
        /// gives textToCheck="teh" and resp="div".
        /// </summary>
        private NameValueCollection ReadRequestInfo(HttpRequest req)
        {
            if (Page.Request.Params["textToCheck"] != null || Page.Request.Params["action"] != null)
                return Page.Request.Params;
            else
            {
                try
                {
                    NameValueCollection requestData = new NameValueCollection(20);
                    StreamReader readInStream = new StreamReader(Page.Request.InputStream);
                    String xmlString;
                    using (readInStream)
                    {
                        xmlString = readInStream.ReadToEnd();
                    }

                    XmlDocument doc = new XmlDocument();
                    // A null resolver stops LoadXml from fetching external DTDs or entities named
                    // in the posted body.
                    doc.XmlResolver = null;

                    doc.LoadXml(xmlString);

                    foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                    {
                        requestData.Add(node.Name, node.InnerText);
                    }
                    return requestData;
                }
                catch (Exception e)
                {
                    // Wrapped with the original as its inner exception. Render's catch then
                    // reports the message as an alert.
                    throw new Exception("An error occurred reading the XML chunk sent from the client.", e);
                }
            }
            
        }

        /// <summary>
        /// Builds the checked text as HTML, copying the original text between errors and wrapping
        /// each error in a span. The number of errors found is sent alongside the text.
        /// </summary>
        private void WriteCheckResults(HtmlTextWriter output, NameValueCollection submittedData)
        {
            try
            {
                string textToCheck = (String)submittedData["textToCheck"];

				// Set from CacheDictionary on every check, before ReadConfigValues possibly
				// changes the dictionary path.
				if (CheckerEngine is RapidSpellChecker)
				{
					((RapidSpellChecker)CheckerEngine).ShareDictionary = _cacheDictionary;
				}
                // Must run before IgnoreAll and Check so that the dictionary, parser and options
                // are in place for this text.
                ReadConfigValues(submittedData);
                if(submittedData["IAW"] != null && submittedData["IAW"] != "")
                {
                    // IAW is a pipe-separated list. For example, "foo|bar" calls IgnoreAll("foo")
                    // and then IgnoreAll("bar").
                    string[] parts = submittedData["IAW"].Split('|');
                    foreach (string wordToIgnore in parts)
                    {
                        CheckerEngine.IgnoreAll(wordToIgnore);
                    }
                }

                removeDuplicateWordSuggestion.Clear();
                removeDuplicateWordSuggestion.Add("#Remove duplicate word");
                
                CheckerEngine.Check(textToCheck);

                StringBuilder result = new StringBuilder("");

                // At most 8 suggestions go into each menu, however many the engine returns.
                int maxSuggestions = 8;
                // Index in textToCheck just past the last error written. Text from here up to the
                // next error is copied as plain content.
                int beginningOfChunk = 0;

                int numberOfErrors = 0;

				// The attribute name that opens the menu. SingleClick uses onmouseup, and any
				// other activation type uses ondblclick.
				String onTriggerEvent = "onmouseup";
                if (SuggestionMenuActivation == SuggestionMenuActivationType.SingleClick)
				    onTriggerEvent = "onmouseup";
                else
                    onTriggerEvent = "ondblclick";

                // Walks the errors in the order NextBadWord returns them, stopping at the first
                // null. With no errors the loop body never runs.
                while (true)
                {
					BadWord badWord = CheckerEngine.NextBadWord();
                    if (badWord == null)
                        break;

                    numberOfErrors++;


                    //The duplicate word checker returns the the location of the white space between a duplicated word and the next,
                    //so the start position must be edited.
                    if (badWord.Reason == BadWord.REASON_DUPLICATE)
                        badWord.StartPosition -= 1;
                    //end duplicate word edit
					string stringBeforeSpan;
					// With IgnoreXML the text is copied raw so its markup still renders. Otherwise
					// &, < and > are escaped, & first so the entities just added aren't escaped a
					// second time.
					if (ignoreXML)
						stringBeforeSpan = textToCheck.Substring(beginningOfChunk, badWord.StartPosition - beginningOfChunk);
					else
						stringBeforeSpan = textToCheck.Substring(beginningOfChunk, badWord.StartPosition - beginningOfChunk).Replace("&","&amp;").Replace("<","&lt;").Replace(">","&gt;");
                    
                    result.Append(stringBeforeSpan);
                    // The next plain chunk starts where this error ends, so the error's own text
                    // is not copied twice.
                    beginningOfChunk = badWord.EndPosition;

                    result.Append("<span class=rs_err_hl "+onTriggerEvent+"=\"rsw_showMenu([");
                    ArrayList suggestions;
                    if (badWord.Reason == BadWord.REASON_DUPLICATE)
                    {
                        suggestions = removeDuplicateWordSuggestion;
                    }
                    else
                        suggestions = CheckerEngine.FindSuggestions();
                    // The comma is skipped after the last suggestion and after the eighth. For
                    // example, 3 suggestions give 'a','b','c', and 10 give the first 8 with no
                    // trailing comma.
                    for (int i = 0; i < suggestions.Count && i < maxSuggestions; i++)
                    {
                        // Apostrophes and double quotes become the ^apos^ and ^qt^ tokens, so a
                        // suggestion cannot end the JavaScript string or the HTML attribute.
                        result.Append("'"+((String)suggestions[i]).Replace("'", "^apos^").Replace("\"", "^qt^") + "'");
                        if (i < suggestions.Count - 1 && i != maxSuggestions - 1)
                            result.Append(",");
                    }
                    // The context-menu handler stops the browser's own menu from opening on an
                    // error span.
                    result.Append("],this,event)\" oncontextmenu=\"try{event.cancelBubble=true;event.preventDefault();}catch(e){}return false;\">");
                    

                    //if it is duplicate word, then prepend with a space character
                    if (badWord.Reason == BadWord.REASON_DUPLICATE)
                        result.Append(textToCheck[badWord.StartPosition]);
                    //end duplicate word edit
                    result.Append(badWord.Word);

                    result.Append("</span>");

                }
				// The remainder after the last error, escaped the same way. When there are no
				// errors this is the whole text.
				String stringAfterSpan;
				if (ignoreXML)
					stringAfterSpan = textToCheck.Substring(beginningOfChunk, textToCheck.Length - beginningOfChunk);
				else
					stringAfterSpan = textToCheck.Substring(beginningOfChunk, textToCheck.Length - beginningOfChunk).Replace("&","&amp;").Replace("<","&lt;").Replace(">","&gt;");
                result.Append(stringAfterSpan);

                // Backslashes are escaped first, so the escapes added afterwards are not doubled.
                // Quotes and line breaks are escaped, and < becomes \x3c so that no "</script>"
                // can appear inside the script. For example, a"b is written as a\"b.
                if (_ResponseType == "iframe")
                {
                    result.Replace("\\", "\\\\");
                    result.Replace("\"", "\\\"");
                    result.Replace("\r", "\\r");
                    result.Replace("\n", "\\n");
                    result.Replace("<", "\\x3c");
                    output.Write("<script type=\"text/javascript\">parent._rsCallBack(\"" + result.ToString() + "\", " + numberOfErrors + ");</script>");
                }
                else
                {
                    // The div form carries the same HTML unescaped, with the error count in its
                    // own element.
                    output.Write("<div id='resultContent'>" + result.ToString() + "</div><div id='numberOfErrors'>" + numberOfErrors + "</div>");
                }

            }
            catch (Exception e)
            {
                // Any failure, including parse errors from ReadConfigValues, reports an alert. It
                // then calls the callback with empty text and 0 errors.
                String error = "An error occurred in RapidSpell; " + e.Message.Replace("\\", "\\\\");
                output.WriteLine("<div id='errorContent'>" + error + "</div>");
                output.Write("<script>alert('" + error + "');parent._rsCallBack(\"\", 0);</script>");
            }
            
        }

        /// <summary>
        /// For each flag, the value is compared to "true" ignoring case. Any other present value
        /// gives false, and an absent key keeps the field's current value, which is then re-applied
        /// to the engine. Some settings, such as ShowFinishedMessage and GuiLanguage, are only
        /// stored on fields.
        /// </summary>
        private void ReadConfigValues(NameValueCollection requestData) 
        {

            if (requestData["V2Parser"] != null)
                v2Parser = requestData["V2Parser"].ToLower().Equals("true");
            CheckerEngine.V2Parser = v2Parser;

            // An empty or missing DictFile leaves the engine's current dictionary path as it is.
            dictFile = requestData["DictFile"];
            if (dictFile != null && !dictFile.Equals(""))
                CheckerEngine.DictFilePath = Globals.appFilePath(Page, dictFile);

            // A file named in the request is set first. If the userDictionary field holds a valid
            // object, it is set afterwards and so takes its place.
            userDictionaryFile = requestData["UserDictionaryFile"];
            if (userDictionaryFile == null)
                userDictionaryFile = "";
            if (!userDictionaryFile.Equals(""))
                CheckerEngine.SetUserDictionary(Globals.appFilePath(Page, userDictionaryFile));
            if (userDictionary != null && userDictionary.IsValid())
                CheckerEngine.SetUserDictionary(userDictionary);
            
            // Only the exact string "PHONETIC_SUGGESTIONS" selects phonetic suggestions. Anything
            // else, including a missing key, selects hashing.
            suggestionsMethod = requestData["SuggestionsMethod"];
            if (suggestionsMethod != null && suggestionsMethod.Equals("PHONETIC_SUGGESTIONS"))
                CheckerEngine.SetSuggestionsMethod(RapidSpellChecker.PHONETIC_SUGGESTIONS);
            else
                CheckerEngine.SetSuggestionsMethod(RapidSpellChecker.HASHING_SUGGESTIONS);

            if (requestData["IgnoreCapitalizedWords"] != null)
                ignoreCapitalizedWords = requestData["IgnoreCapitalizedWords"].ToLower().Equals("true");
            CheckerEngine.SetIgnoreCapitalizedWords(ignoreCapitalizedWords);

            if (requestData["IgnoreXML"] != null)
                ignoreXML = requestData["IgnoreXML"].ToLower().Equals("true");
            CheckerEngine.IgnoreXML = ignoreXML;

            if (requestData["LookIntoHyphenatedText"] != null)
                lookIntoHyphenatedText = requestData["LookIntoHyphenatedText"].ToLower().Equals("true");
            CheckerEngine.LookIntoHyphenatedText = lookIntoHyphenatedText;

            if (requestData["InterfaceObject"] != null)
                interfaceObject = (String)requestData["InterfaceObject"];

            // Enum.Parse matches names case-sensitively and throws on an unknown name. That
            // exception surfaces through WriteCheckResults' catch.
            if (requestData["GuiLanguage"] != null && !requestData["GuiLanguage"].Equals(""))
                guiLanguage = (LanguageType)Enum.Parse(LanguageType.ENGLISH.GetType(), requestData["GuiLanguage"]);

            if (requestData["LanguageParser"] != null && !requestData["LanguageParser"].Equals(""))
                languageParser = (LanguageType)Enum.Parse(LanguageType.ENGLISH.GetType(), requestData["LanguageParser"]);
            CheckerEngine.LanguageParser = languageParser;

            // Int16.Parse throws on non-numeric text or values outside -32768 to 32767. A value of
            // 1 or less, such as "1" or the default -1, leaves the engine's range unchanged.
            if (requestData["ConsiderationRange"] != null)
                considerationRange = Int16.Parse(requestData["ConsiderationRange"]);
            if (considerationRange > 1)
                CheckerEngine.SetConsiderationRange(considerationRange);

            if (requestData["SeparateHyphenWords"] != null)
                separateHyphenWords = requestData["SeparateHyphenWords"].ToLower().Equals("true");
            CheckerEngine.SetSeparateHyphenWords(separateHyphenWords);

            if (requestData["ShowFinishedMessage"] != null)
                showFinishedMessage = requestData["ShowFinishedMessage"].ToLower().Equals("true") ;

            if (requestData["ShowNoErrorsMessage"] != null)
                showNoErrorsMessage = requestData["ShowNoErrorsMessage"].ToLower().Equals("true") ;

            if (requestData["SuggestSplitWords"] != null)
                suggestSplitWords = requestData["SuggestSplitWords"].ToLower().Equals("true");
            CheckerEngine.SuggestSplitWords = suggestSplitWords;

            if (requestData["CheckCompoundWords"] != null)
                checkCompoundWords = requestData["CheckCompoundWords"].ToLower().Equals("true");
            CheckerEngine.CheckCompoundWords = checkCompoundWords;

            if (requestData["FinishClosesWindow"] != null)
                finishClosesWindow = requestData["FinishClosesWindow"].ToLower().Equals("true");

            if (requestData["InformFinishListenerOfState"] != null)
                informFinishListenerOfState = requestData["InformFinishListenerOfState"].ToLower().Equals("true");

            if (requestData["WarnDuplicates"] != null)
                warnDuplicates = requestData["WarnDuplicates"].ToLower().Equals("true");
            CheckerEngine.WarnDuplicates = warnDuplicates;

            if (requestData["IgnoreWordsWithDigits"] != null)
                ignoreWordsWithDigits = requestData["IgnoreWordsWithDigits"].ToLower().Equals("true") ;
            CheckerEngine.IgnoreWordsWithDigits = ignoreWordsWithDigits;

            if (requestData["IncludeUserDictionaryInSuggestions"] != null)
                includeUserDictionaryInSuggestions = requestData["IncludeUserDictionaryInSuggestions"].ToLower().Equals("true");
            CheckerEngine.SetIncludeUserDictionaryInSuggestions(includeUserDictionaryInSuggestions);

            if (requestData["IgnoreURLsAndEmailAddresses"] != null)
                ignoreURLsAndEmailAddresses = requestData["IgnoreURLsAndEmailAddresses"].ToLower().Equals("true");
            CheckerEngine.IgnoreURLsAndEmailAddresses = ignoreURLsAndEmailAddresses;

            // Lowercased, so "IFRAME" still selects the script callback output.
            if (requestData["resp"] != null)
                _ResponseType = requestData["resp"].ToLower();

            if (requestData["AllowMixedCase"] != null)
                allowMixedCase = requestData["AllowMixedCase"].ToLower().Equals("true");
            CheckerEngine.AllowMixedCase = allowMixedCase;
        }

        /// <summary>
        /// Linear scan that returns true at the first match. An empty builder returns false.
        /// </summary>
        private bool contains(StringBuilder b, char c)
        {
            for (int i = 0; i < b.Length; i++)
            {
                if (c == b[i])
                    return true;
            }
            return false;
        }
    }
}
