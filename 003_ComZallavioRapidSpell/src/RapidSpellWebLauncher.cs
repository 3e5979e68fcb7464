using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Demonstrates how to launch spell check pages that the programmer customizes herself.
	/// <br></br><br>This control is used to produce check spelling buttons with the RapidSpell Web functionality,
	/// or a HTML link. When the browser user clicks the control created, a spell checking page for example,
    /// RapidSpellWeb.aspx will be launched that checks the spelling of the text in the 
	/// text box as specified by the <see cref="TextComponentName"/> property.</br>
    ///</summary>
	[
	PersistChildren(false),
	ParseChildren(true),
	TypeConverter(typeof(ExpandableObjectConverter)),
	Designer(typeof(Zallavio.RapidSpell.Design.RapidSpellWebLauncherDesigner))
	]
	public class RapidSpellWebLauncher : System.Web.UI.WebControls.WebControl,System.Web.UI.INamingContainer
	{
        /// <summary>
        /// The button that is used to check spelling.
        /// </summary>
        private RSButton _button;



        /// <summary>
        /// Constructor of this class.
        /// </summary>
        public RapidSpellWebLauncher():base()
        {
            _button = new RSButton("button");
            updateUIText();
            this.Controls.Add(_button);
        }


        /// <summary>
        /// Gets or Sets the Spell Check pop up message (spell check custom message).
        /// </summary>
        [
        Category("Appearance"),
        Description("The text displayed when the pop up is first opened..")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public String SpellCheckText
        {
            get
            {
                return _spellCheckText;
            }
            set
            {
                _spellCheckText=value;
            }
        }
         
        

        [
        Category("Behavior"),
        DefaultValue(TextComponentInterfaceType.Standard),
        Description("Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this is set true (default), then the text is only OK if all parts are spelt correctly.  Eg. 'fast-car' will be passed as OK, but 'farst-car' will not."),
        NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        PersistenceMode(PersistenceMode.Attribute)
        ]
        public bool LookIntoHyphenatedText
        {
            get
            {
                return _lookIntoHyphenatedText;
            }
            set
            {
               _lookIntoHyphenatedText=value;                
            }
        }

        [
        Category("Behavior"),
        DefaultValue(TextComponentInterfaceType.Standard),
        Description("Use 'Standard' for regular HTML text boxes (input type='text' and textarea). Use 'RichTextBox' for RichTextBox.com text boxes. Use 'Custom' to define your own interface."),
        NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        PersistenceMode(PersistenceMode.Attribute)
        ]
        public TextComponentInterfaceType TextComponentInterface
        {
            get
            {
                return textComponentInterface;
            }
            set
            {
                textComponentInterface=value;                
            }
        }

        /// <summary>
        /// Gets or Sets the button image, this is optional.
        /// </summary>
        [
        Category("Appearance"),
        Description("The button image URL. This is for mouse out (ie. not mouse over) and is optional.")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public String ButtonImageMouseOut
        {
            get
            {
                return _buttonImages[0];
            }
            set
            {
                _buttonImages[0]=value;
            }
        }
        /// <summary>
        /// Gets or Sets the button image, this is optional.
        /// </summary>
        [
        Category("Appearance"),
        Description("The button image URL. This is for mouse over and is optional.")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public String ButtonImageMouseOver
        {
            get
            {
                return _buttonImages[1];
            }
            set
            {
                _buttonImages[1]=value;
            }
        }
        /// <summary>
        /// Gets or Sets the button image, this is optional.
        /// </summary>
        [
        Category("Appearance"),
        Description("The button image URL. This is for mouse down (click) and is optional.")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public String ButtonImageMouseDown
        {
            get
            {
                return _buttonImages[2];
            }
            set
            {
                _buttonImages[2]=value;
            }
        }

        /// <summary>
        /// This property is used to set the suggestions appaoch to be used. The valid 
        /// values are PHONETIC_SUGGESTIONS and HASHING_SUGGESTIONS. 
        /// </summary>
        [
        Category("Behavior"),
        Description("Suggestions method to use.  Either PHONETIC_SUGGESTIONS or HASHING_SUGGESTIONS.")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public String SuggestionsMethod
        {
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
        /// This property is used to turn off or on the separating of hyphenated words.
        /// </summary>
        [
        Category("Behavior"),
        Description("Whether to treat hyphenated (-) words as separate words, default is false.  For eg. if this is true text like 'cheap-deals' will be treated as two words 'cheap' and 'deals', otherwise this will be treated as one word 'cheap-deals'.")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool SeparateHyphenWords
        {
            get
            {
                return separateHyphenWords;
            }
            set
            {
                separateHyphenWords=value;
            }
        }

        /// <summary>
        /// This property is used to set whether the user dictionary should be used in finding suggestions 
        /// for misspelt words. Default is false
        /// </summary>
        [
        Category("Behavior"),
        Description("Whether the user dictionary should be used in finding suggestions for misspelt words.")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool IncludeUserDictionaryInSuggestions
        {
            get
            {
                return _includeUserDictionaryInSuggestions;
            }
            set
            {
                _includeUserDictionaryInSuggestions=value;
            }
        }

        [
        Category("Behavior"),
        Description("Whether to ignore words with capital letters. ")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool IgnoreCapitalizedWords
        {
            get
            {
                return _ignoreCapitalizedWords;
            }
            set
            {
                _ignoreCapitalizedWords=value;
            }
        }

        [
        Category("Behavior"),
        Description("Whether to ignore XML/HTML tags, false by default.")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool IgnoreXML
        {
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
        /// Gets or Sets whether the check dialog shows its Undo button. Default is false.
        /// </summary>
        [
        Category("Behavior"),
        Description("Whether the check dialog shows its Undo button, false by default.")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool EnableUndo
        {
            get
            {
                return _enableUndo;
            }
            set
            {
                _enableUndo=value;
            }
        }


        /// <summary>
        /// Gets or Sets the ConsiderationRange property.
        /// </summary>
        [
        Category("Behavior"),
        Description("The size factor for words to consider for suggestions, lower values are faster but consider less words for suggestions. Default is 80.  If w <= 1 this method won't do anyting.")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int ConsiderationRange
        {
            get
            {
                return _considerationRange;
            }
            set
            {
                _considerationRange=value;
            }
        }

        /// <summary>
        /// Gets or Sets the tab index of the check spelling button.
        /// </summary>
        [
        Category("Behavior"),
        Description("The tab order of the control.")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public override short TabIndex
        {
            get
            {
                return _tabIndex;
            }
            set
            {
                _tabIndex=value;
                _button.TabIndex=value;
            }
        }

        /// <summary>
        /// Gets or Sets the Mode property.  
        /// </summary>
        [
        Category("Behavior"),
        Description("The mode to use RapidSpell Web in, can be 'popup' or 'separate'.  popup - opens a new window with the URL in RapidSpellWebPage property, and sets the spell checker to popup mode. separate - opens a new page in the same window with the URL in RapidSpellWebPage property, and sets the spell checker to separate mode.")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public String Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                _mode=value;
            }
        }

        /// <summary>
        /// Gets or Sets the user dictionary file path.
        /// </summary>
        [
        Category("Behavior"),
        Bindable(true),
        Description("The user dictionary file on the server for the user. It must be inside the web application's folder.")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public String UserDictionaryFile
        {
            get
            {
                return _userDictionaryFile;
            }
            set
            {
                _userDictionaryFile=value;
            }
        }

        /// <summary>
        /// Gets or Sets the main dictionary file path.
        /// </summary>
        [
        Category("Behavior"),
        Bindable(true),
        Description("(Optional) main dictionary (.dict) file on the server. It must be inside the web application's folder.")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public String DictFile
        {
            get
            {
                return _dictFile;
            }
            set
            {
                _dictFile=value;
            }
        }

        /// <summary>
        /// Gets or Sets the window width (in pixels) for the popup window. Default is 370 pixels.
        /// </summary>
        [
        Category("Layout"),
        Description("Sets the window width (in pixels), when used in Mode=popup.")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int WindowWidth
        {
            get
            {
                return _windowWidth;
            }
            set
            {
                _windowWidth=value;
            }
        }

        /// <summary>
        /// Gets or Sets the window height (in pixels) for the popup window. Default is 400 pixels.
        /// </summary>
        [
        Category("Layout"),
        Description("Sets the window height (in pixels), when used in Mode=popup.")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int WindowHeight
        {
            get
            {
                return _windowHeight;
            }
            set
            {
                _windowHeight=value;
            }
        }

        /// <summary>
        /// Gets or Sets the spell check web page URL (pop up URL).
        /// </summary>
        [
        Category("Behavior"),
        Description("The URL of the page holding the RapidSpellWeb control.")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public String RapidSpellWebPage
        {
            get
            {
                return _rapidSpellWebPage;
            }
            set
            {
                _rapidSpellWebPage=value;
            }
        }
        /// <summary>
        /// Gets or Sets the callback URL.
        /// </summary>
        [
        Category("Behavior"),
        Description("The callBack URL or text box name.  If Mode=='popup' then this should be set to the form element name in the main window, using Javascript notation, relative to the document, e.g; myFormName.textAreaName  If Mode=='separate' then this should be set to the URL of the page to send the form parameter 'CorrectedText' to, this can of course be the original page.")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public String CallBack
        {
            get
            {
                return _callBack;
            }
            set
            {
                _callBack=value;
            }
        }
        
        /// <summary>
        /// Text component or text area interface object
        /// </summary>
        [
        Category("Behavior"),
        Description("The form and name of the text component to be checked on the form.  This should be set to the form element name in the main window, using Javascript notation, relative to the document, e.g; myFormName.textAreaName")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public String TextComponentName
        {
            get
            {
                return _textComponentName;
            }
            set
            {
                _textComponentName=value;
            }
        }

        /// <summary>
        /// Exposes the RSButton control used in the webControl.
        /// </summary>
        [
        Description("The check spelling button."),
        PersistenceMode(PersistenceMode.InnerProperty),
        NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public RSButton Button
        {
            get
            {
                return _button;
            }
        }

        /// <summary>
        /// The name of a JavaScript function (without brackets) that should be called when pop up spell checking is finished (optional).
        /// </summary>
        /// <value>The name of a JavaScript function (without brackets) that should be called when pop up spell checking is finished (optional).</value>
        [Description("The name of a JavaScript function (without brackets) that should be called when pop up spell checking is finished (optional).")]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.Attribute)]
        public string FinishedListener
        {
            get
            {
                return _finishedListener;
            }
            set
            {
                _finishedListener=value;
            }
        }

        /// <summary>
        /// Gets or sets the language to use for the UI.
        /// </summary>
        [Description("The UI language.")]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Appearance")]
        [PersistenceMode(PersistenceMode.Attribute)]
        public LanguageType GuiLanguage
        {
            get
            {
                return _guiLanguage;
            }
            set
            {
                _guiLanguage=value;
                updateUIText();
            }
        }

        /// <summary>
        /// Gets or sets the language to use for the parsing of the text.
        /// </summary>
        [Description("The language parser to use, this should match the language of the main dictionary where possible.")]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Behavior")]
        [PersistenceMode(PersistenceMode.Attribute)]
        public LanguageType LanguageParser
        {
            get
            {
                return _languageParser;
            }
            set
            {
                _languageParser=value;
            }
        }

        // private
        private LanguageType _guiLanguage = LanguageType.ENGLISH;
        private LanguageType _languageParser = LanguageType.ENGLISH;

        private void updateUIText(){
            _button.Value=CultureText.Get("Check Spelling", _guiLanguage);
            _spellCheckText=CultureText.Get("Spell checking document...",_guiLanguage);
        }

        /// <summary>
        /// Escapes backslashes and double quotes with a backslash.
        /// </summary>
        private String escText(String t)
        {
            int pos = -2;
            while ((pos = t.IndexOf("\\", pos + 2)) > -1)
            {
                t = t.Substring(0, pos) + "\\" + t.Substring(pos);
            }
            pos = -2;
            while ((pos = t.IndexOf("\"", pos + 2)) > -1)
            {
                t = t.Substring(0, pos) + "\\" + t.Substring(pos);
            }
            return t;
        }
        
        private bool _lookIntoHyphenatedText=true;
        private TextComponentInterfaceType textComponentInterface=TextComponentInterfaceType.Standard;
        private String _mode = "popup";
        private String _callBack = null;
        private String _textComponentName = null;
        private String _spellCheckText = "Spell checking document...";
        private String _rapidSpellWebPage = "";
		private bool separateHyphenWords = false;
		private int _windowWidth = 370;
		private int _windowHeight = 400;
		private String _userDictionaryFile = "";
		private String _dictFile = "";
        private HtmlInputHidden _textToCheckField = new HtmlInputHidden();
        private HtmlInputHidden _callBackField = new HtmlInputHidden();
        private HtmlInputHidden _modeField = new HtmlInputHidden();
        private String _suggestionsMethod = "HASHING_SUGGESTIONS";
		private bool _includeUserDictionaryInSuggestions = false;
        private bool _ignoreCapitalizedWords = false;
        private bool _ignoreXML = false;
        private bool _enableUndo = false;
        private int _considerationRange = -1;
        private short _tabIndex = 0;
        private String uniqueJSInterfaceObjectSuffix = "";
        private string _finishedListener = "";
        private string[] _buttonImages = new string[3];
        
        /// <summary>
        /// JavaScript getText and setText functions for a RichTextBox.
        /// </summary>
        private string _richTextComponentInterfaceJS="function RSRTBInterface(rtbElementName){"+
        "this.rtbName = rtbElementName;"+
        "this.getText = getText;"+
        "this.setText = setText;"+
        ""+
        "function getText(){"+
        "\treturn eval(this.rtbName+\"_x5\").document.body.innerHTML;"+
        "}"+
        "function setText(text){"+
        "\teval(this.rtbName+\"_x5\").document.body.innerHTML = text;"+
        "}"+
        "}";

        /// <summary>
        /// JavaScript getText and setText functions for a standard HTML UI, such as input type='text'.
        /// </summary>
        private string _standardInterfaceJS="function RSStandardInterface(tbElementName){"+
        "this.tbName = tbElementName;"+
        "this.getText = getText;"+
        "this.setText = setText;"+
        ""+
        "function getText(){"+
        "\treturn eval('document.'+this.tbName+'.value');"+
        "}"+
        "function setText(text){"+
        "\teval('document.'+this.tbName+'.value = text') ;"+
        "}"+
        "}";


        /// <summary>
        /// Gets or Sets the ID of the RapidSpellWebMultiple control that starts this launcher, if any.
        /// </summary>
        [
        Category("Behavior"),
        Description("The ID of the RapidSpellWebMultiple control that starts this launcher (optional).")
        ]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string RSMultipleID
        {
            get
            {
                return _rsMultipleID;
            }
            set
            {
                _rsMultipleID=value;
            }
        }
        private string _rsMultipleID = "";

        /// <summary>
        /// Registers launcher.js and the text component interface class once per page.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ClientScriptProxy proxy = ClientScriptProxy.GetCurrent(Page);
            if (!proxy.IsClientScriptBlockRegistered("rsw_Launcher_includes", typeof(RapidSpellWebLauncher)))
                proxy.RegisterClientScriptBlock(this, typeof(RapidSpellWebLauncher), "rsw_Launcher_includes", JSProv.rsw_Launcher_includes(Page), false, true);
            string classDef = new TextBoxHtmlInterfaceFactory(TextComponentInterface, _textComponentName, NamingContainer).GetHtmlInterfaceClassDef();
            if (classDef != "" && !proxy.IsClientScriptBlockRegistered("rsw_TCInt" + TextComponentInterface, typeof(RapidSpellWebLauncher)))
                proxy.RegisterClientScriptBlock(this, typeof(RapidSpellWebLauncher), "rsw_TCInt" + TextComponentInterface, "<script type='text/javascript'>" + classDef + "</script>", false, true);
        }

        /// <summary>
        /// The fields posted to the RapidSpellWeb page, as a {keys, values} object for launcher.js.
        /// </summary>
        private string getPostedFieldsJS()
        {
            string finishedListener = _finishedListener;
            bool inMultiple = _rsMultipleID != null && _rsMultipleID != "";
            // Started by RapidSpellWebMultiple: the popup stays open between text boxes and reports
            // whether the check finished to <RSMultipleID>_NotifyDone, which shows the finished message.
            if (inMultiple)
                finishedListener = _rsMultipleID + "_NotifyDone";
            string[,] fields = {
                {"mode", _mode}, {"callBack", _callBack}, {"UserDictionaryFile", _userDictionaryFile}, {"DictFile", _dictFile},
                {"SuggestionsMethod", _suggestionsMethod}, {"LanguageParser", _languageParser.ToString()},
                {"SeparateHyphenWords", separateHyphenWords.ToString()}, {"IncludeUserDictionaryInSuggestions", _includeUserDictionaryInSuggestions.ToString()},
                {"LookIntoHyphenatedText", _lookIntoHyphenatedText.ToString()}, {"FinishedListener", finishedListener},
                {"GuiLanguage", _guiLanguage.ToString()}, {"IgnoreXML", _ignoreXML.ToString()},
                {"IgnoreCapitalizedWords", _ignoreCapitalizedWords.ToString()}, {"ConsiderationRange", _considerationRange.ToString()},
                {"EscRswlClientID", ClientID}, {"InformFinishListenerOfState", inMultiple.ToString()},
                {"CreatePopUpWindow", (!inMultiple).ToString()}, {"ShowFinishedMessage", (!inMultiple).ToString()},
                {"ShowNoErrorsMessage", (!inMultiple).ToString()}, {"EnableUndo", _enableUndo.ToString()}
            };
            string keys = "", values = "";
            for (int i = 0; i < fields.GetLength(0); i++)
            {
                keys += (i > 0 ? "," : "") + "\"" + fields[i, 0] + "\"";
                values += (i > 0 ? "," : "") + "\"" + escText(fields[i, 1] == null ? "" : fields[i, 1]) + "\"";
            }
            return "{keys:[" + keys + "],values:[" + values + "]}";
        }

		protected override void RenderContents(HtmlTextWriter output)
		{
            output.WriteLine("<!-- This page contains code (for RapidSpell) that is the copyright of Zallavio Inc. 2002-2003 -->");

            uniqueJSInterfaceObjectSuffix = this.ClientID;
            TextBoxHtmlInterfaceFactory factory = new TextBoxHtmlInterfaceFactory(TextComponentInterface, _textComponentName, NamingContainer);

            //the interface object (rsTCInt<ClientID>) and the launcher object (RSWL_<ClientID>) that launcher.js defines
            output.Write("<script type='text/javascript'>" + factory.GetHtmlInterfaceObjectInstanceDef(uniqueJSInterfaceObjectSuffix) +
                "var RSWL_" + ClientID + " = new RapidSpellWebLauncher(\"" + ClientID + "\", \"" + escText(ResolveUrl(_rapidSpellWebPage)) + "\", \"" +
                escText(_spellCheckText) + "\", " + _windowWidth + ", " + _windowHeight + ", " + getPostedFieldsJS() + ");</script>");
            string openWindowBit = "RSWL_" + ClientID + ".OnSpellButtonClicked()";

            //add onclick
            if (_buttonImages[0]==null)
            {
                //no images for this button
                _button.Attributes["onClick"] = openWindowBit;
                _button.RenderControl(output);
            }else
            {
                //write out the images onto the client
                output.Write("<script>"+this.ClientID+"Out=new Image();"+this.ClientID+"Out.src=\""+_buttonImages[0]+"\";"+this.ClientID+"Over=new Image();"+this.ClientID+"Over.src=\""+((_buttonImages[1]!=null) ? _buttonImages[1] : _buttonImages[0])+"\";"+this.ClientID+"Down=new Image();"+this.ClientID+"Down.src=\""+((_buttonImages[2]!=null) ? _buttonImages[2] : _buttonImages[0])+"\";</script>");

                output.Write("<a href=\"#stayhere\" onClick=\""+(_button.Enabled ? openWindowBit : "")+"\"><img border='0' src=\""+_buttonImages[0]+"\" onMouseOver=\"this.src="+this.ClientID+"Over.src\" onMouseOut=\"this.src="+this.ClientID+"Out.src\" onMouseDown=\"this.src="+this.ClientID+"Down.src\" onMouseUp=\"this.src="+this.ClientID+"Over.src\"></a>");
            }
		}

        /// <summary>
        /// Writes the button (or image) to output at design time, without script.
        /// </summary>
        public void RenderForDesign(HtmlTextWriter output)
        {
            if (_buttonImages[0]==null)
                _button.RenderControl(output);
            else
                output.Write("<a href=\"#stayhere\"><img border='0' src=\""+_buttonImages[0]+"\"></a>");
        }
	}
}
