using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

namespace Com.Zallavio.RapidSpell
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
	TypeConverter(typeof(ExpandableObjectConverter))
	]
	public class RapidSpellWebLauncher : System.Web.UI.WebControls.WebControl,System.Web.UI.INamingContainer
	{
        /// <summary>
        /// The button that is used to check spelling.
        /// </summary>
        private RSButton _button;


        public enum TextComponentInterfaceType {
            /// <summary>Standard HTML text fields.  This includes:
            ///               input type="text";
            ///               textarea.
            /// </summary>
            Standard,
            /// <summary>RichTextBox.
            /// </summary>
            RichTextBox,
            /// <summary>Custom HTML control, you implement the JavaScript required.
            /// </summary>
            Custom
        };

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
        Description("The user dictionary file on the server for the user. This should be an absolute path.")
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
        Description("(Optional) main dictionary (.dict) file on the server. This should be an absolute path.")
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


		protected override void RenderContents(HtmlTextWriter output)
		{
            String openWindowBit="";
            output.WriteLine("<!-- This page contains code (for RapidSpell) that is the copyright of Zallavio Inc. 2002-2003 -->");

            uniqueJSInterfaceObjectSuffix = this.ClientID;

            
            //render the interface object code
            if (TextComponentInterface==TextComponentInterfaceType.Standard)
            {
                output.Write("<script language='JavaScript'>"+_standardInterfaceJS+"</script>");
            }else if (TextComponentInterface==TextComponentInterfaceType.RichTextBox)
            {
                //rich text box only works in ie5.5+
                if (this.Page.Request.Browser.Browser.IndexOf("IE")>-1 && this.Page.Request.Browser.MajorVersion+this.Page.Request.Browser.MinorVersion>=5.5)
				{
					output.Write("<script language='JavaScript'>"+_richTextComponentInterfaceJS+"</script>");
				}else
				{
                    output.Write("<script language='JavaScript'>"+_standardInterfaceJS+"</script>");
				}
            }

            //escq
            output.Write("<script language='JavaScript'>"+
                "function escQuotes(text){"+
                "  var rx = new RegExp(\"\\\"\", \"g\");"+
                " return text.replace(rx,\"&#34;\");"+
                "}"+
                "</script>");
            //render open window code (for separate window)
            if (_mode.Equals("popup"))
            {
                //add open window script
                openWindowBit="popUpCheckSpelling"+this.ClientID+"('rsTCInt"+uniqueJSInterfaceObjectSuffix+"')";
                //EscText fixes a bug with quotes in the attributes
                output.Write("<script language='JavaScript'>function popUpCheckSpelling"+ this.ClientID +"(interfaceObjectName){"+
                "  var spellBoot = \"<html><body onLoad='document.forms[0].submit();'><font face='arial, helvetica' size=2>"+_spellCheckText+"</font>"+
                "<form action='"+_rapidSpellWebPage+"' method='post'>\";"+
                "  spellBoot += \"<input type='hidden' name='textToCheck' value=\\\"\"+escQuotes(eval(interfaceObjectName+'.getText()'))+\"\\\">"+
                "<input type='hidden' name='InterfaceObject' value='\"+interfaceObjectName+\"'>"+
                "<input type='hidden' name='mode' value='popup'>"+
                "<input type='hidden' name='UserDictionaryFile' value='"+escText(_userDictionaryFile)+"'>"+
                "<input type='hidden' name='DictFile' value='"+escText(_dictFile)+"'>"+
                "<input type='hidden' name='SuggestionsMethod' value='"+_suggestionsMethod+"'>"+
                "<input type='hidden' name='LanguageParser' value='"+_languageParser+"'>"+
                "<input type='hidden' name='SeparateHyphenWords' value='"+separateHyphenWords+"'>\";"+
                " spellBoot += \"<input type='hidden' name='IncludeUserDictionaryInSuggestions' value='"+_includeUserDictionaryInSuggestions+"'>"+
                "<input type='hidden' name='LookIntoHyphenatedText' value='"+_lookIntoHyphenatedText+"'>"+
                "<input type='hidden' name='FinishedListener' value='"+_finishedListener+"'>"+
                "<input type='hidden' name='GuiLanguage' value='"+_guiLanguage+"'>"+
                "<input type='hidden' name='callBack' value='"+_callBack+"'>"+
                "<input type='hidden' name='IgnoreXML' value='"+_ignoreXML+"'>"+
                "<input type='hidden' name='IgnoreCapitalizedWords' value='"+_ignoreCapitalizedWords+"'>"+
                "<input type='hidden' name='ConsiderationRange' value='"+_considerationRange+"'>"+                
                "</form></body></html>\";"+
                " var sc = window.open('', 'rspellwin', 'resizable=yes,scrollbars=auto,dependent=yes,toolbar=no"+
                ",left=100,top=100,status=no,location=no,menubar=no,width="+_windowWidth+",height="+_windowHeight+"'); "+
                "sc.focus(); sc.document.open();  sc.document.write(spellBoot); sc.document.close();}");


                if (TextComponentInterface==TextComponentInterfaceType.Standard)
                {
                    output.Write("var rsTCInt"+uniqueJSInterfaceObjectSuffix+" = new RSStandardInterface(\""+_textComponentName+"\");");
                }else if (TextComponentInterface==TextComponentInterfaceType.RichTextBox)
                {
                    //rich text box only works in ie5.5+
                    if (this.Page.Request.Browser.Browser.IndexOf("IE")>-1 && this.Page.Request.Browser.MajorVersion+this.Page.Request.Browser.MinorVersion>=5.5)
                    {
                        //strip luaDocument.myRichTextBox down to myRichTextBox;
                        _textComponentName=_textComponentName.Substring(_textComponentName.IndexOf('.')+1);
                        output.Write("var rsTCInt"+uniqueJSInterfaceObjectSuffix+" = new RSRTBInterface(\""+_textComponentName+"\");");
                    }else
                    {
                        output.Write("var rsTCInt"+uniqueJSInterfaceObjectSuffix+" = new RSStandardInterface(\""+_textComponentName+"\");");
                    }
                }else if (TextComponentInterface==TextComponentInterfaceType.Custom)
                {
                    output.Write("var rsTCInt"+uniqueJSInterfaceObjectSuffix+" = new RSCustomInterface(\""+_textComponentName+"\");");
                }
                output.Write("</script>");
            }else  //mode = separate
            {
                //add the separate window script

                output.Write("<script language='Javascript'>");

                openWindowBit="separateCheckSpelling(document."+_textComponentName.Substring(0,_textComponentName.IndexOf('.'))+", 'rsTCInt"+uniqueJSInterfaceObjectSuffix+"')";

                output.Write("function separateCheckSpelling(thisForm, interfaceObjectName){"+
                    "  thisForm.textToCheck.value=escQuotes(eval(interfaceObjectName+'.getText()'));"+
                    " thisForm.mode.value='separate';"+
                    "  thisForm.callBack.value='"+_callBack+"';"+
                    "thisForm.action='"+_rapidSpellWebPage+"';"+
                    "thisForm.submit(); } function escQuotes(text){"+
                    "  var rx = new RegExp(\"\\\"\", \"g\");"+
                    " return text.replace(rx,\"&#34;\");"+
                    "}");

                if (TextComponentInterface==TextComponentInterfaceType.Standard)
                {
                    output.Write(_standardInterfaceJS);
                    output.Write("var rsTCInt"+uniqueJSInterfaceObjectSuffix+" = new RSStandardInterface(\""+_textComponentName+"\");");
                }else if (TextComponentInterface==TextComponentInterfaceType.RichTextBox)
                {
                    //rich text box only works in ie5.5+
                    if (this.Page.Request.Browser.Browser.IndexOf("IE")>-1 && this.Page.Request.Browser.MajorVersion+this.Page.Request.Browser.MinorVersion>=5.5)
                    {
                        output.Write(_richTextComponentInterfaceJS);
                        //strip luaDocument.myRichTextBox down to myRichTextBox;
                        _textComponentName=_textComponentName.Substring(_textComponentName.IndexOf('.')+1);
                        output.Write("var rsTCInt"+uniqueJSInterfaceObjectSuffix+" = new RSRTBInterface(\""+_textComponentName+"\");");
                    }else
                    {
                        output.Write(_standardInterfaceJS);
                        output.Write("var rsTCInt"+uniqueJSInterfaceObjectSuffix+" = new RSStandardInterface(\""+_textComponentName+"\");");
                    }
                }else if (TextComponentInterface==TextComponentInterfaceType.Custom)
                {
                    output.Write("var rsTCInt"+uniqueJSInterfaceObjectSuffix+" = new RSCustomInterface(\""+_textComponentName+"\");");
                }

                output.Write("</script>");

                //render the textToCheck field as a hidden input in ASPX
                _textToCheckField.Name="textToCheck";
                _textToCheckField.ID="textToCheck";
                _textToCheckField.RenderControl(output);

                _callBackField.Name="callBack";
                _callBackField.ID="callBack";
                _callBackField.RenderControl(output);

                _modeField.Name="mode";
                _modeField.ID="mode";
                _modeField.RenderControl(output);

                //add all the other params as hidden fields here
                output.Write("<input type='hidden' name='UserDictionaryFile' value='"+escText(_userDictionaryFile)+"'><input type='hidden' name='DictFile' value='"+escText(_dictFile)+"'><input type='hidden' name='SuggestionsMethod' value='"+_suggestionsMethod+"'><input type='hidden' name='LanguageParser' value='"+_languageParser+"'><input type='hidden' name='LookIntoHyphenatedText' value='"+_lookIntoHyphenatedText+"'><input type='hidden' name='IncludeUserDictionaryInSuggestions' value='"+_includeUserDictionaryInSuggestions+"'><input type='hidden' name='SeparateHyphenWords' value='"+separateHyphenWords+"'><input type='hidden' name='GuiLanguage' value='"+_guiLanguage+"'><input type='hidden' name='IgnoreCapitalizedWords' value='"+_ignoreCapitalizedWords+"'><input type='hidden' name='IgnoreXML' value='"+_ignoreXML+"'><input type='hidden' name='ConsiderationRange' value='"+_considerationRange+"'>");   
                
            }

            //add onclick
            if (_buttonImages[0]==null)
            {
                //no images for this button
                _button.Attributes.Add("onClick", openWindowBit);
                _button.RenderControl(output);
            }else
            {
                //write out the images onto the client
                output.Write("<script>"+this.ClientID+"Out=new Image();"+this.ClientID+"Out.src=\""+_buttonImages[0]+"\";"+this.ClientID+"Over=new Image();"+this.ClientID+"Over.src=\""+((_buttonImages[1]!=null) ? _buttonImages[1] : _buttonImages[0])+"\";"+this.ClientID+"Down=new Image();"+this.ClientID+"Down.src=\""+((_buttonImages[2]!=null) ? _buttonImages[2] : _buttonImages[0])+"\";</script>");

                output.Write("<a href=\"#stayhere\" onClick=\""+openWindowBit+"\"><img border='0' src=\""+_buttonImages[0]+"\" onMouseOver=\"this.src="+this.ClientID+"Over.src\" onMouseOut=\"this.src="+this.ClientID+"Out.src\" onMouseDown=\"this.src="+this.ClientID+"Down.src\" onMouseUp=\"this.src="+this.ClientID+"Over.src\"></a>");
            }
		}
	}
}
