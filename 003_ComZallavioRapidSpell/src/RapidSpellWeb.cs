/*
 * Renders a server-side spell check dialog. On each request it reads the options and the text from
 * the posted form, configures an ICheckerEngine, runs the check and writes a page whose inline
 * JavaScript walks the user through each misspelled word. The generated script holds the text, a
 * badWords array of offsets and suggestions, and functions that edit the text in the browser and
 * finally hand it back through finish(), either to the opener window or by posting a form. A
 * second kind of request, marked fMessage=addWord and sent from a hidden frame by the Add button,
 * only adds one word to a user dictionary and answers with a tiny page that re-enables that
 * button. The controls built in the constructor carry fixed names that the script looks up, and
 * they are placed either in a built-in table or into a custom HTML layout through placeholder
 * tags.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Com.Zallavio.RapidSpell
{
	/// <summary>
	/// Web control that spell checks posted text and renders the spell check dialog.
	/// </summary>
	[
	ToolboxBitmap(typeof(System.Drawing.Bitmap)), 
	TypeConverter(typeof(ExpandableObjectConverter)), 
	PersistChildren(false), 
	ParseChildren(true), 
	Designer(typeof(RapidSpellWebDesigner))
	] 
	 public class RapidSpellWeb : WebControl, INamingContainer
	{
		/// <summary>
		/// Text box for the replacement word; the script reads and writes it as
		/// document.forms[0].word.
		/// </summary>
		private RSText _changeToBox;
		private RSButton _ignoreAllButton=new RSButton("button");
		private RSButton _ignoreButton=new RSButton("button");
		private RSButton _changeButton=new RSButton("button");
		private RSButton _changeAllButton=new RSButton("button");
		private RSButton _finishButton=new RSButton("button");
		private RSButton _addButton=new RSButton("button");
		/// <summary>
		/// Custom layout; when it is null or its Html is empty, both renderers fall back to the
		/// built-in table.
		/// </summary>
		private Layout _layout=new Layout();
		private PreviewPaneStyle _previewPaneStyle=null;
		private RSLabel _changeToLabel=new RSLabel();
		private RSLabel _suggestionsLabel=new RSLabel();
		private HtmlSelect _suggestionsBox=new HtmlSelect();
		/// <summary>
		/// Holds the posted textToCheck value, or "NULL" when nothing was posted, so the check and
		/// the generated script always get a string.
		/// </summary>
		private string text=null;
		/// <summary>
		/// In the script, "popup" makes finish() write back to the opener and close the window; any
		/// other value, including the default "separate", posts CorrectedText through the form.
		/// </summary>
		private string mode=null;
		/// <summary>
		/// In popup mode this is a dotted path to the opener element that receives the text; it is
		/// also written, HTML-encoded, as the form action.
		/// </summary>
		private string callBack=null;
		private string userDictionaryFile=null;
		/// <summary>
		/// Replaced from the form on each check; only the exact value PHONETIC_SUGGESTIONS selects
		/// phonetic suggestions.
		/// </summary>
		private string suggestionsMethod="HASHING_SUGGESTIONS";
		private string dictFile=null;
		/// <summary>
		/// Dotted path to a function on the opener that is called when the dialog unloads; empty
		/// means no unload handler is written.
		/// </summary>
		private string finishedListener="";
        /// <summary>
        /// These option fields hold defaults that a posted form field of the same name replaces; a
        /// present field counts as true only when it equals "true" ignoring case, so "TRUE" gives
        /// true and "yes" gives false.
        /// </summary>
        private bool includeUserDictionaryInSuggestions = false;
        private bool ignoreCapitalizedWords = false;
        private bool ignoreXML = false;
        private bool lookIntoHyphenatedText = true;
        /// <summary>
        /// -1 leaves the engine's own consideration range in place; only posted values above 1 are
        /// passed on.
        /// </summary>
        private int considerationRange = -1;
        private bool separateHyphenWords = false;
        /// <summary>
        /// Dotted path on the opener to an object whose setText receives the text in popup mode
        /// when callBack is empty.
        /// </summary>
        private string interfaceObject = "notSpecified";
        private UserDictionary userDictionary=null;
        /// <summary>
        /// Stays null until a caller sets CheckerEngine; RenderContents creates a default engine
        /// when it is still null.
        /// </summary>
        private ICheckerEngine rapidSpellChecker = null;
        private LanguageType guiLanguage=LanguageType.ENGLISH;
        private LanguageType languageParser = LanguageType.ENGLISH;
		/// <summary>
		/// Client script text; updateUIText replaces it and RenderContents then appends finish(),
		/// so that order must hold.
		/// </summary>
		private string javascript="";

		/// <summary>
		/// Sets English captions, fixed fonts and widths, then the names, IDs and onclick handlers
		/// that the generated script depends on; updateUIText later translates these captions.
		/// </summary>
		public RapidSpellWeb()
		{
            //SETUP UI FOR ENGLISH DEFAULT
            _changeToLabel.Text = "Change To:";
			_suggestionsLabel.Text = "Suggestions:";
			_addButton.Value = "Add";
			_ignoreButton.Value="Ignore";
			_ignoreAllButton.Value="Ignore All";
			_changeButton.Value="Change";
			_changeAllButton.Value="Change All";
			_finishButton.Value="Finish";

			_previewPaneStyle=new PreviewPaneStyle();

			_changeToBox = new RSText();
			_changeToBox.Size=16;
			_changeToBox.Style.Add("font-family", "sans-serif, arial, helvetica");
			_changeToBox.Style.Add("font-size", "10pt");
			_changeToBox.Style.Add("width", "200px");

			_suggestionsBox.Style.Add("font-family", "sans-serif, arial, helvetica");
			_suggestionsBox.Style.Add("font-size", "10pt");
			_suggestionsBox.Style.Add("width", "200px");

			_ignoreButton.Style.Add("font-family", "sans-serif, arial, helvetica");
			_ignoreButton.Style.Add("font-size", "9pt");
			_ignoreButton.Style.Add("width", "100px");

			_ignoreAllButton.Style.Add("font-family", "sans-serif, arial, helvetica");
			_ignoreAllButton.Style.Add("font-size", "9pt");
			_ignoreAllButton.Style.Add("width", "100px");

			_changeButton.Style.Add("font-family", "sans-serif, arial, helvetica");
			_changeButton.Style.Add("font-size", "9pt");
			_changeButton.Style.Add("width", "100px");

			_changeAllButton.Style.Add("font-family", "sans-serif, arial, helvetica");
			_changeAllButton.Style.Add("font-size", "9pt");
			_changeAllButton.Style.Add("width", "100px");

			_finishButton.Style.Add("font-family", "sans-serif, arial, helvetica");
			_finishButton.Style.Add("font-size", "9pt");
			_finishButton.Style.Add("width", "100px");

			_addButton.Style.Add("font-family", "sans-serif, arial, helvetica");
			_addButton.Style.Add("font-size", "9pt");
			_addButton.Style.Add("width", "100px");

			// The script addresses these controls by name (word, suggestions, addButton,
			// changeButton and so on), so changing the names breaks the dialog.
			_changeToBox.Name = "word";
            _changeToBox.ID = "word";

			_suggestionsBox.Name="suggestions";
            _suggestionsBox.ID="suggestions";
			_suggestionsBox.Size=6;
			_suggestionsBox.Multiple=false;
			// changeSuggestions copies the selected option into the word box unless it is the
			// no-suggestions placeholder.
			_suggestionsBox.Attributes.Add("onChange", "changeSuggestions()");

			_changeToLabel.Font.Name="sans-serif, Arial, Helvetica";
			_changeToLabel.Font.Size=new FontUnit(10);
			_suggestionsLabel.Font.Name="sans-serif, Arial, Helvetica";
			_suggestionsLabel.Font.Size=new FontUnit(10);

			_addButton.Attributes.Add("onclick", "addCurrent()");
			_addButton.Name = "addButton";
            _addButton.ID = "addButton";
			_ignoreButton.Attributes.Add("onclick", "ignoreCurrent()");
			_ignoreButton.Name = "ignoreButton";
            _ignoreButton.ID = "ignoreButton";
			_ignoreAllButton.Attributes.Add("onclick", "ignoreAll()");
			_ignoreAllButton.Name = "ignoreAllButton";
            _ignoreAllButton.ID = "ignoreAllButton";
			_changeButton.Attributes.Add("onclick", "change()");
			_changeButton.Name = "changeButton";
            _changeButton.ID = "changeButton";
			_changeAllButton.Attributes.Add("onclick", "changeAll()");
			_changeAllButton.Name = "changeAllButton";
            _changeAllButton.ID = "changeAllButton";
			// The finish button is named cancelButton; the script reaches it only through its
			// onclick handler, never by name.
			_finishButton.Attributes.Add("onclick", "finish()");
			_finishButton.Name = "cancelButton";
            _finishButton.ID = "cancelButton";
		}

        /*
         * 
         * API Methods
         * 
         * */

		/// <summary>
		/// Gets or sets the checker engine used by this control.
		/// </summary>
		public ICheckerEngine CheckerEngine
		{
			get
			{
				return rapidSpellChecker;
			}
			// Set this before rendering to replace the default engine; if it is left null,
			// RenderContents creates one on the first render.
			set
			{
				rapidSpellChecker = value;
			}
		}

		/// <summary>
		/// Gets or sets the user dictionary used by this control.
		/// </summary>
		/// <seealso cref="UserDictionary"/>
        public UserDictionary UserDictionary
        {
            get { return userDictionary; }
            // A valid dictionary set here wins over any UserDictionaryFile sent by the client,
            // both when adding a word and when checking.
            set { userDictionary = value; }
        }
        /// <summary>
        /// The text box where the 'change to' word is displayed.
        /// </summary>
        /// <seealso cref="RSText"/>
        /// <seealso cref="AddButton"/>
        [
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description(" The text box where the 'change to' word is displayed. ")
        ]
        public RSText ChangeToBox
        {
            // Read-only; markup and the designer edit the properties of this instance rather than
            // replacing it.
            get { return _changeToBox; }
        }
        /// <summary>
        /// The 'add' word button.  
        /// </summary>
        /// <seealso cref="RSButton"/>
        /// <seealso cref="ChangeToBox"/>
        [
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description(" The 'add' word button.  ")
        ]
        public RSButton AddButton
        {
            // Rendered only when the engine holds a valid user dictionary, both in the built-in
            // table and for the AddButton placeholder.
            get { return _addButton; }
        }

        /// <summary>
        /// The 'ignore' word button.  
        /// </summary>
        /// <seealso cref="RSButton"/>
        /// <seealso cref="IgnoreAllButton"/>
        [
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        RefreshProperties(RefreshProperties.All),
        Description(" The 'ignore' word button.  ")
        ]
        public RSButton IgnoreButton
        {
            get { return _ignoreButton; }
        }

        /// <summary>
        /// The 'ignore all' button.  
        /// </summary>
        /// <seealso cref="RSButton"/>
        /// <seealso cref="IgnoreButton"/>
        /// <seealso cref="ChangeButton"/>
        [
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description(" The 'ignore all' button.  ")
        ]
        public RSButton IgnoreAllButton
        {
            get { return _ignoreAllButton; }
        }

        /// <summary>
        /// The 'change' word button.  
        /// </summary>
        /// <seealso cref="RSButton"/>
        /// <seealso cref="IgnoreAllButton"/>
        /// <seealso cref="ChangeAllButton"/>
        [
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description(" The 'change' word button.  ")
        ]
        public RSButton ChangeButton
        {
            get { return _changeButton; }
        }

        /// <summary>
        /// The 'change all' button.  
        /// </summary>
        /// <seealso cref="RSButton"/>
        /// <seealso cref="ChangeButton"/>
        /// <seealso cref="FinishButton"/>
        [
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description(" The 'change all' button.  ")
        ]
        public RSButton ChangeAllButton
        {
            get { return _changeAllButton; }
        }

        /// <summary>
        /// The 'finish' button.  
        /// </summary>
        /// <seealso cref="RSButton"/>
        /// <seealso cref="ChangeAllButton"/>
        /// <seealso cref="ChangeToLabel"/>
        [
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description(" The 'finish' button.  ")
        ]
        public RSButton FinishButton
        {
            // Its click runs finish(), which hands the current text back without visiting the
            // remaining words.
            get { return _finishButton; }
        }

        /// <summary>
        /// Change to text box label.  
        /// </summary>
        /// <seealso cref="RSLabel"/>
        /// <seealso cref="FinishButton"/>
        /// <seealso cref="SuggestionsLabel"/>
        [
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description(" Change to text box label.  ")
        ]
        public RSLabel ChangeToLabel
        {
            get { return _changeToLabel; }
        }
        /// <summary>
        /// Suggestions box label.  
        /// </summary>
        /// <seealso cref="RSLabel"/>
        /// <seealso cref="ChangeToLabel"/>
        /// <seealso cref="SuggestionsBox"/>
        [
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description(" Suggestions box label.  ")
        ]
        public RSLabel SuggestionsLabel
        {
            get { return _suggestionsLabel; }
        }

        /// <summary>
        /// Suggestions list box where suggestions are shown to the user.  
        /// </summary>
        /// <seealso cref="System.Web.UI.HtmlControls.HtmlControl"/>
        /// <seealso cref="SuggestionsLabel"/>
        /// <seealso cref="PreviewPaneStyle"/>
        [
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description(" Suggestions list box where suggestions are shown to the user.  ")
        ]
        public HtmlSelect SuggestionsBox
        {
            // The constructor gives the list 6 rows and single selection; updateUIText adds a
            // translated "No Suggestions." item that the script treats as a placeholder.
            get { return _suggestionsBox; }
        }

        /// <summary>
        /// The 'preview pane' style, this defines the style of the inner frame that shows the document preview during spell checking. This is an extension of the Style class.
        /// </summary>
        /// <seealso cref="SuggestionsBox"/>
        /// <seealso cref="Layout"/>
        [
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description("The 'preview pane' style, this defines the style of the inner frame that shows the document preview during spell checking. This is an extension of the Style class.")
        ]
        public PreviewPaneStyle PreviewPaneStyle
        {
            // Its Width and Height size the preview iframe, and the attributes it renders are
            // written into the script as the documentTextBoxStyle string.
            get { return _previewPaneStyle; }
        }

        /// <summary>
        /// The Html layout template used to layout this control. Typically the Layout.Html property is used  
        /// </summary>
        /// <seealso cref="SuggestionsBox"/>
        /// <seealso cref="PreviewPaneStyle"/>
        [
        Category("Layout"),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        TypeConverter(typeof(ExpandableObjectConverter)),
        Browsable(true),
        Description("The Html layout template used to layout this control. Typically the Layout.Html property is used  ")
        ]
        public Layout Layout
        {
            get { return _layout; }
            // Null is accepted here; rendering then uses the built-in table.
            set { _layout = value; }
        }

        /*
         * 
         * End of API Methods
         * 
         * 
         * Inner workings below 
         * 
         * 
         * */
        
        private string lineEnd(string t, bool useBackSlashR)
		{
			// Turns each newline into a JavaScript escape plus a line continuation, so the text
			// fits in one double-quoted literal while the emitted source keeps its line breaks.
			// Each newline becomes backslash, n, backslash, then the real newline, and step jumps
			// past the three inserted characters to the next search start.
			int step = 4;
			if(useBackSlashR)step=5;
			// Example without useBackSlashR: for "a\nb" the newline is at 1, Substring(0,1) keeps
			// "a" and the result reads a, \n, backslash, newline, b. With useBackSlashR the
			// character before every newline is dropped and written as \r instead: for "a\r\nb"
			// the newline is at 2, Substring(0,1) keeps "a", and step 5 covers the net four
			// characters added.
			for(int index=-step;(index=t.IndexOf("\n",index+step))>-1;t=t.Substring(0,index-step+4)+(useBackSlashR?"\\r":"")+"\\n\\"+t.Substring(index))
				;
			return t;
		}
		
		private string escText(string t)
		{
			// Backslashes are doubled first and quotes escaped second, so the backslashes added
			// before quotes are not doubled again; each search resumes two characters on, after
			// the pair just made. Example: a\b"c becomes a\\b"c and then a\\b\"c.
			for(int index=-2;(index=t.IndexOf("\\",index+2))>-1;t=t.Substring(0,index)+"\\"+t.Substring(index))
				;
			for(int index=-2;(index=t.IndexOf("\"",index+2))>-1;t=t.Substring(0,index)+"\\"+t.Substring(index))
				;
			
			// A literal "<script" or "</script" inside the text would open or close a script block
			// in the emitted page, so it is split as <scr"+"ipt, a string concatenation inside the
			// JavaScript literal. The match ignores case, but the replacement is always lowercase.
			for(int index=0;(index=t.ToLower().IndexOf("<script",index))>-1;t=t.Substring(0,index)+"<scr\"+\"ipt"+t.Substring(index+7))
				;
			for(int index=0;(index=t.ToLower().IndexOf("</script",index))>-1;t=t.Substring(0,index)+"</scr\"+\"ipt"+t.Substring(index+8))
				;
			return t;
		}

		private static string jsString(string s)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
			foreach(char c in s)
			{
				if((c>='a' && c<='z') || (c>='A' && c<='Z') || (c>='0' && c<='9') || " ._-,:/".IndexOf(c)>-1)
					sb.Append(c);
				else
					sb.Append("\\u").Append(((int)c).ToString("x4"));
			}
			return sb.ToString();
		}

		/// <summary>
		/// The full path of a dictionary file named by the client; it must lie inside the web application's folder.
		/// </summary>
		private static string appFilePath(Page page, string path)
		{
			// The application folder is normalised to end in exactly one separator, so a sibling
			// folder such as app2 does not pass as a prefix of app. The requested path goes
			// through GetFullPath, which resolves .. segments and resolves relative paths against
			// the process's current directory, before the ordinal, case-sensitive prefix test; a
			// path outside the folder throws.
			string appFolder = System.IO.Path.GetFullPath(page.Request.PhysicalApplicationPath).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
			if(!System.IO.Path.GetFullPath(path).StartsWith(appFolder, StringComparison.Ordinal))
				throw new Exception("The dictionary file must be inside the folder of the web application.");
			return System.IO.Path.GetFullPath(path);
		}

		/// <summary>
		/// Left empty so that no span, which WebControl would otherwise write, wraps the dialog
		/// page.
		/// </summary>
		public override void RenderBeginTag(HtmlTextWriter writer)
		{
			//Do not render the outer tag
		}
		
		public override void RenderEndTag(HtmlTextWriter writer)
		{
			//Do not render the outer tag
		}
        
		protected override void RenderContents(HtmlTextWriter output)
		{
            // Every request needs an engine; a default one is created here only when none was
            // supplied, so a caller-supplied CheckerEngine is kept.
            if (rapidSpellChecker == null)
                rapidSpellChecker = new RapidSpellChecker();

            // Read from the posted form only, so the addWord request, which carries its values in
            // the query string, always keeps the field value.
            if (Page.Request.Form.Get("IncludeUserDictionaryInSuggestions") != null)
                includeUserDictionaryInSuggestions = Page.Request.Form.Get("IncludeUserDictionaryInSuggestions").ToLower().Equals("true");
            rapidSpellChecker.SetIncludeUserDictionaryInSuggestions(includeUserDictionaryInSuggestions);
			/*
			 * Check for an incoming request to add a word, handle that first and then exit the function. (This is so 
			 * the corresponding control in the calling page can be asynchronously notified of the addition. 
			*/
			if(Page.Request.Params["fMessage"]!=null && Page.Request.Params["fMessage"].Equals("addWord"))
			{
                // A language is needed here only to translate the Add caption that inform()
                // restores; Enum.Parse throws for a name that is not in LanguageType.
                if (Page.Request.Params["GuiLanguage"] != null && !Page.Request.Params["GuiLanguage"].Equals(""))
                {
                    //To parse an enum from a string , you just need to pass the Type object and the value to the Parse method like so:
                    guiLanguage = (LanguageType)Enum.Parse(LanguageType.ENGLISH.GetType(), Page.Request.Params["GuiLanguage"]);
                    updateUIText();
                }

                userDictionaryFile = Page.Request.Params["UserDictionaryFile"];
				
                //If there is no custom dictionary specified, don't try to add to it!
				if(userDictionaryFile==null)
					userDictionaryFile="";

				//A user dictionary object set directly takes precedence over a user dictionary file.
				if(userDictionary!=null && userDictionary.IsValid())
				{
					rapidSpellChecker.SetUserDictionary(userDictionary);
					rapidSpellChecker.AddWord(Page.Request.Params["word"]);
					// Clearing the file name skips the file branch below, so the word is added
					// only once.
					userDictionaryFile="";
				}

				if(!userDictionaryFile.Equals(""))
				{
					// The client-named file goes through appFilePath, which throws when it lies
					// outside the application folder.
					rapidSpellChecker.SetUserDictionary(appFilePath(Page, userDictionaryFile));
					rapidSpellChecker.AddWord(Page.Request.Params["word"]);
				}
				
				//Write the 'inform' function that re-enables the add button in the parent page.
				output.Write("<html><head><script>function inform(){parent.document.RapidSpellCheckerForm.addButton.value='"+_addButton.Value+"';parent.document.RapidSpellCheckerForm.addButton.disabled=false;}</script></head><body onLoad='inform();'></body></html>");
			}
			else //otherwise this is a request to spell check text
			{
				//get the text passed in to be spellchecked, "NULL" is shown if none was posted.
				text=Page.Request.Form.Get("textToCheck");
                if (text == null)
                    text = "NULL";

				//set the mode of popup or not. This determines if the finished text is returned to the
				//opener window or posted back through the form.
				mode=Page.Request.Form.Get("mode");
				if(mode==null)
					mode="separate";

				// Used twice: as the dotted opener path in popup mode and, HTML-encoded, as the
				// form action for the posted mode, where an empty action posts back to the current
				// URL.
				callBack=Page.Request.Form.Get("callBack");
				if (callBack==null)
					callBack = "";

				// An empty or absent value keeps the engine's current dictionary; any other path
				// is checked by appFilePath before the engine sees it.
				dictFile=Page.Request.Form.Get("DictFile");
				if(dictFile!=null && !dictFile.Equals(""))
					rapidSpellChecker.DictFilePath=appFilePath(Page, dictFile);

				userDictionaryFile=Page.Request.Form.Get("UserDictionaryFile");
				if(userDictionaryFile==null)
					userDictionaryFile="";

				if(!userDictionaryFile.Equals(""))
				{
					rapidSpellChecker.SetUserDictionary(appFilePath(Page, userDictionaryFile));
				}

                //And if a user dictionary was set programmatically, set it
                if (userDictionary != null && userDictionary.IsValid())
                    rapidSpellChecker.SetUserDictionary(userDictionary);

				// Any other value, including none, selects hashing suggestions.
				suggestionsMethod = Page.Request.Form.Get("SuggestionsMethod");
				if(suggestionsMethod!=null && suggestionsMethod.Equals("PHONETIC_SUGGESTIONS"))
					rapidSpellChecker.SetSuggestionsMethod(RapidSpellChecker.PHONETIC_SUGGESTIONS);
				else
					rapidSpellChecker.SetSuggestionsMethod(RapidSpellChecker.HASHING_SUGGESTIONS);

                if (Page.Request.Form.Get("IgnoreCapitalizedWords") != null)
                    ignoreCapitalizedWords = Page.Request.Form.Get("IgnoreCapitalizedWords").ToLower().Equals("true");
                rapidSpellChecker.SetIgnoreCapitalizedWords(ignoreCapitalizedWords);

                if (Page.Request.Form.Get("IgnoreXML") != null)
                    ignoreXML = Page.Request.Form.Get("IgnoreXML").ToLower().Equals("true");
                rapidSpellChecker.IgnoreXML = ignoreXML;

                if (Page.Request.Form.Get("LookIntoHyphenatedText") != null)
                    lookIntoHyphenatedText = Page.Request.Form.Get("LookIntoHyphenatedText").ToLower().Equals("true");
                rapidSpellChecker.LookIntoHyphenatedText = lookIntoHyphenatedText;

				// Kept exactly as posted; jsString escapes it before it enters the script.
				if(Page.Request.Form.Get("InterfaceObject")!=null)
					interfaceObject = Page.Request.Form.Get("InterfaceObject");

				if(Page.Request.Form.Get("FinishedListener")!=null)
					finishedListener = Page.Request.Form.Get("FinishedListener");

				if(Page.Request.Form.Get("GuiLanguage")!=null && !Page.Request.Form.Get("GuiLanguage").Equals(""))
                {
                    //To parse an enum from a string , you just need to pass the Type object and the value to the Parse method like so:
                    guiLanguage = (LanguageType) Enum.Parse(LanguageType.ENGLISH.GetType(), Page.Request.Form.Get("GuiLanguage"));
                }
                // Runs on every check, even without GuiLanguage: it rebuilds javascript from
                // scratch, so it must come before finish() is appended below, and it adds the
                // no-suggestions item to the list.
                updateUIText();

                // Sets the language the engine parses text with, separate from the GUI language;
                // Enum.Parse throws for names not in LanguageType.
                if (Page.Request.Form.Get("LanguageParser") != null && !Page.Request.Form.Get("LanguageParser").Equals(""))
                    languageParser = (LanguageType)Enum.Parse(LanguageType.ENGLISH.GetType(), Page.Request.Form.Get("LanguageParser"));
                rapidSpellChecker.LanguageParser = languageParser;

				// short.Parse throws on text that is not a number or on values outside
				// -32768..32767. For example, 3 is passed on, while 1, 0 and the default -1 leave
				// the engine's setting.
				if(Page.Request.Form.Get("ConsiderationRange")!=null)
					considerationRange = short.Parse(Page.Request.Form.Get("ConsiderationRange"));

                if (considerationRange > 1)
                    rapidSpellChecker.SetConsiderationRange(considerationRange);

				if(Page.Request.Form.Get("SeparateHyphenWords")!=null)
					separateHyphenWords = Page.Request.Form.Get("SeparateHyphenWords").ToLower().Equals("true");
                rapidSpellChecker.SetSeparateHyphenWords(separateHyphenWords);

				//Append the finish function, which returns the corrected text to the caller.
				javascript=javascript +
					"function rsResolve(o,p){if(p!=''){var s=p.split('.');for(var k=0;k<s.length;k++){o=o[s[k]];}}return o;}"+
					"function finish()"+ 
					"{ "+
					"if(mode == \"popup\"){ "+
                    "if(callBack==\"\"){rsResolve(window.opener,\""+jsString(interfaceObject)+"\").setText(text);}"+
					" else {" +						
                        "if(document.all){rsResolve(window.opener,callBack).value= text;}"+
                        "else{rsResolve(window.opener.document,callBack).value= text;}"+ 	
					"}"+
					"this.close();"+
					"}else{document.RapidSpellCheckerForm.CorrectedText.value = text;" +
					"document.RapidSpellCheckerForm.submit();" +
					 "}"+
					 "}";
				
				//All we do here is write out the javascript for this page 
                output.WriteLine("<!-- This page contains code that is the copyright of Zallavio Inc. 2002-2003 -->");
                output.Write("<script>"+
							  javascript+"</script>");
								
				// The documentTextBoxStyle literal is closed only after the preview pane style has
				// written its attributes, so that output becomes part of the string, which
				// refresh() places in the preview frame's head. These assignments override the
				// defaults declared by the first script, which has to be written before this one.
				output.Write("    <script language=\"JavaScript\">" );
                output.Write("     documentTextBoxStyle = \"    \\");
                
					_previewPaneStyle.AddAttributesToRender(output);

					// showXMLTags is the inverse of ignoreXML: when XML is checked, textToHtml
					// escapes angle brackets so that tags show as text in the preview.
					output.Write("    \";mode='"+jsString(mode)+"';" +
						"showXMLTags="+(!ignoreXML).ToString().ToLower()+";" +
						"callBack='"+jsString(callBack)+"';" +
						"userDicFile='"+jsString(userDictionaryFile)+"'");
			
				output.Write("    </script>");
				//Function to get page coordinates of an element (only written to work with modern Mozilla, NS6 and IE5)
				output.Write("    <script language=\"JavaScript1.5\">\n");
				// Adds page-coordinate and scrollIntoView helpers to HTMLElement. The coordinates
				// are summed over offsetLeft and offsetTop up the offsetParent chain, and
				// scrollIntoView is replaced by a scroll of the window to that point.
				output.Write("    function HTMLElement_getPageCoords () {");
				output.Write("      var coords = {x: 0, y: 0};");
				output.Write("      var el = this;");
				output.Write("      do {");
				output.Write("        coords.x += el.offsetLeft;");
				output.Write("        coords.y += el.offsetTop;");
				output.Write("      } while ((el = el.offsetParent));");
				output.Write("      return coords;");
				output.Write("    }\n");
				output.Write("    HTMLElement.prototype.getPageCoords = HTMLElement_getPageCoords;\n");
				output.Write("    function HTMLElement_scrollIntoView () {");
				output.Write("      var coords = this.getPageCoords();");
				output.Write("      window.scrollTo (coords.x, coords.y);");
				output.Write("    }\n");
				output.Write("    HTMLElement.prototype.scrollIntoView = HTMLElement_scrollIntoView;");
				output.Write("    </script>    ");
				// refresh() on load shows the first bad word; with an empty badWords list it goes
				// straight to the no-errors alert and finish().
				output.Write("    <script language=\"JavaScript\"> window.onload=refresh;");   //for our updating the page
  			
				// On unload the dotted listener path is split, its last part is taken as the
				// function name and the rest is resolved on the opener; "app.done" calls
				// window.opener.app.done().
				if(!finishedListener.Equals(""))
					output.Write("\t  window.onunload=postFinishedEventToOpener;function postFinishedEventToOpener(){ var p=\""+jsString(finishedListener)+"\".split('.');var f=p.pop();rsResolve(window.opener,p.join('.'))[f](); }");
				// Escaping comes first so that the backslashes lineEnd adds are not doubled; the
				// \r mode is chosen when the text contains any carriage return.
				output.Write("    var text = \""+lineEnd(escText(text),(text.IndexOf('\r')>-1))+"\";");
				//Initialise the array of bad words found in the text. 
				output.Write("    var badWords = [");
				
				BadWord badWord;
			    // Check must run before NextBadWord, which then yields one bad word per call until
			    // it returns null.
			    rapidSpellChecker.Check(text);
				int i=0;
				try
				{
                    while ((badWord = rapidSpellChecker.NextBadWord()) != null)
                    {
                        // A comma goes before every entry except the first, so three words give
                        // {..},{..},{..}.
                        if (i > 0)
                            output.Write(",");
                        i++;
                        // start and end are the engine's positions in text; the script slices
                        // text.substring(start,end) for the highlight and shifts both values as
                        // earlier words are changed.
                        output.Write("{text:\""+jsString(badWord.GetWord())+"\",start:"+
						badWord.GetStartPosition()+",end:"+badWord.GetEndPosition()+",suggestions:[");
			
					//Note: This is done here, within this loop, for each badword. This is because the method
					//findSuggestions depends on the one from nextBadWord.
						System.Collections.ArrayList suggestions = rapidSpellChecker.FindSuggestions();
										
					//Output the suggestions in a comma-seperated list string in javascript
						for(int j=0;j<suggestions.Count;j++)
						{
							output.Write("\""+jsString((string)suggestions[j])+"\"");
							if(j< suggestions.Count-1)
								output.Write(",");
						}
						
						output.Write("]}");
					}
				}catch(Exception e)
				{
					// A failure during the check writes the exception text at this point, and the
					// array is still closed below, so the entries already written remain.
					output.Write(e);
				}

				output.Write("    ]; ");
				output.Write("    </script>");

				//Write the start of the form which holds the RapidSpell controls
				output.Write("    <form name='RapidSpellCheckerForm' method='POST' action='"+HttpUtility.HtmlAttributeEncode(callBack)+"'>");
				output.Write("    <input type='hidden' name='RSCallBack' value='true'>");
				output.Write("    <input type='hidden' name='CorrectedText' value=''>");
			
			
			
				// Built-in layout: the preview frame on top, then the captions, box and list on
				// the left and the buttons in a column on the right.
				if(_layout==null || _layout.Html.Equals(""))
				{
					output.Write("    <table cellSpacing=0 cellPadding=1 width=330 border=0>");
					output.Write("            <tr>");
					output.Write("            <td vAlign=top height=170 width=330 colspan=2 align=center>");
					output.Write("                    <table border=0 width=330 height=170 cellpadding=1>");
					output.Write("                            <tr><td width=318 align=center>");
					// The script writes each preview into this frame, which it finds by the name
					// documentTextPanel.
					output.Write("    <iframe name='documentTextPanel' width="+_previewPaneStyle.Width+" height="+_previewPaneStyle.Height+"></iframe>");
					output.Write("                            </td>");
					output.Write("                    </table>");
					output.Write("            </td>");
					output.Write("            <tr>");
					output.Write("            <td>");
					_changeToLabel.RenderControl(output);
					output.Write("            </td><td rowspan=4 align=center>");
					output.Write("            <table border=0 cellpadding=2 width=100% height=170>");
					output.Write("                    <tr><td>");
					_ignoreButton.RenderControl(output);
					output.Write("                    </td></tr>");
					output.Write("                    <tr><td>");
					_ignoreAllButton.RenderControl(output);
					output.Write("                    </td></tr>");
					output.Write("                    <tr><td>");
                    // The Add button and its row appear only when the engine holds a valid user
                    // dictionary, since the addWord request adds only to a dictionary.
                    if (rapidSpellChecker.userDictionary != null && rapidSpellChecker.userDictionary.IsValid())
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
				else//there is a layout, meaning a custom gui layout has been written by the user
				{
					// Each fragment that contains a placeholder tag is replaced whole by its
					// control. The tags are tested in this order, the first match wins, and the
					// rest of that fragment is not written.
					string[] layout = _layout.HtmlArray;
					foreach(string fragment in layout)
					{
						if(fragment.IndexOf("<PreviewPane/>")>-1)
						{
							output.Write("<iframe name='documentTextPanel' width="+
								_previewPaneStyle.Width+
								" height="+
								_previewPaneStyle.Height+"></iframe>");
						}
						else 
							if(fragment.IndexOf("<IgnoreButton/>")>-1)
							_ignoreButton.RenderControl(output);
						else 
							if(fragment.IndexOf("<IgnoreAllButton/>")>-1)
							_ignoreAllButton.RenderControl(output);
						else 
							if(fragment.IndexOf("<ChangeButton/>")>-1)
							_changeButton.RenderControl(output);
						else 
							if(fragment.IndexOf("<ChangeAllButton/>")>-1)
							_changeAllButton.RenderControl(output);
						else 
							if(fragment.IndexOf("<FinishButton/>")>-1)
							_finishButton.RenderControl(output);
						else 
							if(fragment.IndexOf("<ChangeToLabel/>")>-1)
							_changeToLabel.RenderControl(output);
						else 
							if(fragment.IndexOf("<ChangeToBox/>")>-1)
							_changeToBox.RenderControl(output);
						else 
							if(fragment.IndexOf("<SuggestionsLabel/>")>-1)
							_suggestionsLabel.RenderControl(output);
						else
							if(fragment.IndexOf("<SuggestionsBox/>")>-1)
							_suggestionsBox.RenderControl(output);
						else 
							if(fragment.IndexOf("<AddButton/>")>-1 && rapidSpellChecker.userDictionary != null && rapidSpellChecker.userDictionary.IsValid())
							_addButton.RenderControl(output);
						else
							output.Write(fragment);
					}
				}
				output.Write("    </form>");
                // Hidden target for the addWord request that addCurrent makes; its reply page
                // calls back into the dialog through parent.
                output.Write("     <iframe width=0 height=0 name='addWordFrame' style='border: none;'></iframe>");
            }
            
		}

        /// <summary>
        /// Rebuilds javascript with the GUI language's strings spliced into its literals. The
        /// script shares currentWordIndex, ignoreWordIndexes (later indexes to skip), badWords and
        /// text. nextWord steps past ignored indexes, calls refresh and disables four buttons at
        /// the end. refresh either previews the current word inside a highlight span and fills the
        /// list, or, past the last word, shows the whole text, alerts and calls finish().
        /// </summary>
        private void updateUIText()
        {
            // changeWord splices the word box into text and shifts every later word's offsets by
            // the length difference, so replacing helo with hello moves each later start and end
            // by 1. changeAll and ignoreAll act on later words whose text matches and mark them
            // ignored. addCurrent disables the Add button, loads addWordFrame with this page's URL
            // plus the addWord query, and then ignores all copies of the word.
            javascript = @"//Copyright 2002-2003 Zallavio - This code may not be redistributed without a purchased license.
var showXMLTags=true;var userDicFile='';var mode='popup';var callBack='';var currentWordIndex=0;var ignoreWordIndexes=new Object();var documentTextBoxStyle=""<style></style>"";function change(){if(currentWordIndex<badWords.length){changeWord(currentWordIndex);nextWord();}}function changeAll() { if (currentWordIndex < badWords.length) { var currentWord = badWords[currentWordIndex].text; changeWord(currentWordIndex); for (var i = currentWordIndex + 1; i < badWords.length; i++) { if (!ignoreWordIndexes[i] && badWords[i].text == currentWord) { changeWord(i); ignoreWordIndexes[i] = true; } } nextWord(); }}function ignoreCurrent(){if(currentWordIndex<badWords.length){nextWord();}}function ignoreAll(){ if (currentWordIndex < badWords.length) { var currentWord = badWords[currentWordIndex].text; for (var i = currentWordIndex + 1; i < badWords.length; i++) {  if (!ignoreWordIndexes[i] && badWords[i].text == currentWord) {  ignoreWordIndexes[i] = true;  } } nextWord(); }}function changeSuggestions(){var suggestion=document.forms[0].suggestions.options[document.forms[0].suggestions.selectedIndex].text;if(suggestion!=""" + CultureText.Get("No Suggestions.", guiLanguage) + @"""){document.forms[0].word.value=suggestion;}}function nextWord(){while(currentWordIndex++<badWords.length&&ignoreWordIndexes[currentWordIndex]);refresh();if(currentWordIndex>=badWords.length){document.forms[0].changeButton.disabled=true;document.forms[0].changeAllButton.disabled=true;document.forms[0].ignoreButton.disabled=true;document.forms[0].ignoreAllButton.disabled=true;}}function textToHtml(t){ if(showXMLTags){ var ltexp = new RegExp(/</); while(ltexp.test(t))t = t.replace(ltexp, ""&lt;""); 	var gtexp = new RegExp(/>/);	while(gtexp.test(t)) t = t.replace(gtexp, ""&gt;""); } var newlineexp = new RegExp(/\n/);while(newlineexp.test(t))t = t.replace(newlineexp, ""<br>"");return t; }
function refresh(){if(currentWordIndex<badWords.length){var html=""<html>"";html+='<head>';html+=documentTextBoxStyle;html+=""<""+""script language='JavaScript1.5'""+"">\n"";html+=""function HTMLElement_getPageCoords () {\n"";html+=""  var coords = {x: 0, y: 0};\n"";html+=""  var el = this;\n"";html+=""  do {\n"";html+=""    coords.x += el.offsetLeft;\n"";html+=""    coords.y += el.offsetTop;\n"";html+=""  }\n"";html+=""  while ((el = el.offsetParent));\n"";html+=""  return coords;\n"";html+=""}\n"";html+=""HTMLElement.prototype.getPageCoords = HTMLElement_getPageCoords;\n"";html+=""function HTMLElement_scrollIntoView () {\n"";html+=""  var coords = this.getPageCoords();\n"";html+=""  window.scrollTo (coords.x, coords.y);\n"";html+=""}\n"";html+=""HTMLElement.prototype.scrollIntoView = HTMLElement_scrollIntoView;\n"";html+=""<""+""/script""+"">"";html+='</head>';html+='<body marginwidth=4 marginheight=4 topmargin=4 leftmargin=4>';html+=textToHtml(text.substring(0,badWords[currentWordIndex].start));html+='<span id=""highlight"" class=""badWordHighlight"">';html+=text.substring(badWords[currentWordIndex].start,badWords[currentWordIndex].end);html+='</span>';html+=textToHtml(text.substring(badWords[currentWordIndex].end,text.length));html+='</body></html>';documentTextPanel.document.open();documentTextPanel.document.write(html);documentTextPanel.document.close();documentTextPanel.document.getElementById(""highlight"").scrollIntoView();document.forms[0].suggestions.options.length=0;var n=badWords[currentWordIndex].suggestions.length;if(n==0){document.forms[0].word.value=badWords[currentWordIndex].text;document.forms[0].suggestions.options[0]=new Option(""" + CultureText.Get("No Suggestions.", guiLanguage) + @""");}else{document.forms[0].word.value=badWords[currentWordIndex].suggestions[0];for(var i=0;i<n;i++){document.forms[0].suggestions.options[i]=new Option(badWords[currentWordIndex].suggestions[i]);}document.forms[0].suggestions.selectedIndex=0;}document.forms[0].word.select();}else{var html="""";html+='<head>';html+=documentTextBoxStyle;html+='</head>';html+='<body marginwidth=4 marginheight=4 topmargin=4 leftmargin=4>';html+=textToHtml(text);html+='</body>';documentTextPanel.document.open();documentTextPanel.document.write(html);documentTextPanel.document.close();document.forms[0].word.value="""";document.forms[0].suggestions.options.length=0;document.forms[0].suggestions.options[0]=new Option(""" + CultureText.Get("No Suggestions.", guiLanguage) + @""");if(badWords.length>0){alert(""" + CultureText.Get("The spelling check is complete.", guiLanguage) + @""");} else {alert(""" + CultureText.Get("No Spelling Errors In Text.", guiLanguage) + @""");}finish();	}}function changeWord(index){var newText="""";newText+=text.substring(0,badWords[index].start);newText+=document.forms[0].word.value;newText+=text.substring(badWords[index].end,text.length);moveWordOffsets(document.forms[0].word.value.length-text.substring(badWords[index].start,badWords[index].end).length,index+1);text=newText;}function moveWordOffsets(delta,start){for(i=start;i<badWords.length;i++){badWords[i].start+=delta;badWords[i].end+=delta;}}
function addCurrent(){var currentWord = badWords[currentWordIndex].text;document.RapidSpellCheckerForm.addButton.value=""" + CultureText.Get("Adding...", guiLanguage) + @""";document.RapidSpellCheckerForm.addButton.disabled=true; addWordFrame.location.href=document.location.href + ""?fMessage=addWord&UserDictionaryFile="" + escape(userDicFile) + ""&word="" + currentWord + ""&GuiLanguage=" + guiLanguage + @""";ignoreAll();}";

            // Each call adds one more item; refresh clears the list before filling it, and
            // changeSuggestions compares against this same translated text.
            _suggestionsBox.Items.Add(CultureText.Get("No Suggestions.", guiLanguage));

            /*
             * Switch the UI-dependent text to the GUI language
             */
            _changeToLabel.Text = CultureText.Get(_changeToLabel.Text, guiLanguage);
            _suggestionsLabel.Text = CultureText.Get(_suggestionsLabel.Text, guiLanguage);
            _addButton.Value = CultureText.Get(_addButton.Value, guiLanguage);
            _ignoreButton.Value = CultureText.Get(_ignoreButton.Value, guiLanguage);
            _ignoreAllButton.Value = CultureText.Get(_ignoreAllButton.Value, guiLanguage);
            _changeButton.Value = CultureText.Get(_changeButton.Value, guiLanguage);
            _changeAllButton.Value = CultureText.Get(_changeAllButton.Value, guiLanguage);
            _finishButton.Value = CultureText.Get(_finishButton.Value, guiLanguage);

        }

		/// <summary>
		/// Draws the dialog for a designer surface. It reapplies the names, IDs and handlers, fills
		/// the list with three sample items and restores default captions only where they are
		/// empty, then writes a static bordered table with a sample highlighted word in place of
		/// the preview iframe.
		/// </summary>
		public void RenderForDesign(HtmlTextWriter output)
		{
			_changeToBox.Name = "word";
			_changeToBox.ID = "word";

			_suggestionsBox.Name="suggestions";
			_suggestionsBox.ID = "suggestions";
			_suggestionsBox.Items.Clear();
			_suggestionsBox.Items.Add("Suggestions");
			_suggestionsBox.Items.Add("Go");
			_suggestionsBox.Items.Add("Here");
			_suggestionsBox.Size=6;
			_suggestionsBox.Multiple=false;
			_suggestionsBox.Attributes.Add("onChange", "changeSuggestions()");

			if(_changeToLabel.Text.Equals(""))
				_changeToLabel.Text="Change To:";
			if(_changeToLabel.Font.Name.Equals(""))
				_changeToLabel.Font.Name="sans-serif, Arial, Helvetica";
			_changeToLabel.Font.Size=new FontUnit(10);

			if(_suggestionsLabel.Text.Equals(""))
				_suggestionsLabel.Text="Suggestions:";
			if(_suggestionsLabel.Font.Name.Equals(""))
				_suggestionsLabel.Font.Name="sans-serif, Arial, Helvetica";
			_suggestionsLabel.Font.Size=new FontUnit(10);
			if(_addButton.Value.Equals(""))
				_addButton.Value="Add";
			_addButton.Attributes.Add("onclick", "addCurrent()");
			_addButton.Name = "addButton";
			_addButton.ID = "addButton";
			if(_ignoreButton.Value.Equals(""))
				_ignoreButton.Value="Ignore";
			_ignoreButton.Attributes.Add("onclick", "ignoreCurrent()");
			_ignoreButton.Name = "ignoreButton";
			_ignoreButton.ID = "ignoreButton";
			if(_ignoreAllButton.Value.Equals(""))
				_ignoreAllButton.Value="Ignore All";
			_ignoreAllButton.Attributes.Add("onclick", "ignoreAll()");
			_ignoreAllButton.Name = "ignoreAllButton";
			_ignoreAllButton.ID = "ignoreAllButton";
			if(_changeButton.Value.Equals(""))
				_changeButton.Value="Change";
			_changeButton.Attributes.Add("onclick", "change()");
			_changeButton.Name = "changeButton";
			_changeButton.ID = "changeButton";
			if(_changeAllButton.Value.Equals(""))
				_changeAllButton.Value = "Change All";
			_changeAllButton.Attributes.Add("onclick", "changeAll()");
			_changeAllButton.Name = "changeAllButton";
			_changeAllButton.ID = "changeAllButton";
			if(_finishButton.Value.Equals(""))
				_finishButton.Value = "Finish";
			_finishButton.Attributes.Add("onclick", "finish()");
			_finishButton.Name = "cancelButton";
			_finishButton.ID = "cancelButton";

			// The built-in design table has no Add row, and the custom layout branch has no
			// AddButton case, so that fragment is written as it stands.
			if(_layout==null || _layout.Html.Equals(""))
			{
				output.Write("    <table cellSpacing=0 cellPadding=1 width=330 border=0>");
				output.Write("            <tr>");
				output.Write("            <td vAlign=top height=170 width=330 colspan=2 align=center>");
				output.Write("                    <table border=0 width=330 height=170 cellpadding=1>");
				output.Write("                            <tr><td width=318 align=center>");
				// GetStyleOfBody and BadWordHighlightStyle supply the sample's inline styles, so
				// style edits show in the designer.
				output.Write("    <table border=1 cellpadding=0 cellspacing=0 width="+_previewPaneStyle.Width+" height="+_previewPaneStyle.Height+"><tr><td valign=top align=left style='"+_previewPaneStyle.GetStyleOfBody()+"'>This is <font style='"+_previewPaneStyle.BadWordHighlightStyle+"'>highlighted</font>.</td></tr></table>");
				output.Write("                            </td>");
				output.Write("                    </table>");
				output.Write("            </td>");
				output.Write("            <tr>");
				output.Write("            <td>");
				_changeToLabel.RenderControl(output);
				output.Write("            </td><td rowspan=4 align=center>");
				output.Write("            <table border=0 cellpadding=2 width=100% height=170>");
				output.Write("                    <tr><td>");
				_ignoreButton.RenderControl(output);
				output.Write("                    </td></tr>");
				output.Write("                    <tr><td>");
				_ignoreAllButton.RenderControl(output);
				output.Write("                    </td></tr>");
				
				output.Write("                    <tr><td>");
				_changeButton.RenderControl(output);
				output.Write("                    </td></tr>");
				output.Write("                    <tr><td>");
				_changeAllButton.RenderControl(output);
				output.Write("                    </td></tr>    ");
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
			else//there is a layout
			{
				string[] layout = _layout.HtmlArray;
				foreach(string fragment in layout)
				{
					if(fragment.IndexOf("<PreviewPane/>")>-1)
						output.Write("<table border=1 cellpadding=0 cellspacing=0 width="+_previewPaneStyle.Width+" height="+_previewPaneStyle.Height+"><tr><td valign=top align=left style='"+_previewPaneStyle.GetStyleOfBody()+"'>This is <font style='"+_previewPaneStyle.BadWordHighlightStyle+"'>highlighted</font>.</td></tr></table>");
					else 
						if(fragment.IndexOf("<IgnoreButton/>")>-1)
						_ignoreButton.RenderControl(output);
					else 
						if(fragment.IndexOf("<IgnoreAllButton/>")>-1)
						_ignoreAllButton.RenderControl(output);
					else 
						if(fragment.IndexOf("<ChangeButton/>")>-1)
						_changeButton.RenderControl(output);
					else 
						if(fragment.IndexOf("<ChangeAllButton/>")>-1)
						_changeAllButton.RenderControl(output);
					else 
						if(fragment.IndexOf("<FinishButton/>")>-1)
						_finishButton.RenderControl(output);
					else 
						if(fragment.IndexOf("<ChangeToLabel/>")>-1)
						_changeToLabel.RenderControl(output);
					else 
						if(fragment.IndexOf("<ChangeToBox/>")>-1)
						_changeToBox.RenderControl(output);
					else 
						if(fragment.IndexOf("<SuggestionsLabel/>")>-1)
						_suggestionsLabel.RenderControl(output);
					else 
						if(fragment.IndexOf("<SuggestionsBox/>")>-1)
						_suggestionsBox.RenderControl(output);
					else
						output.Write(fragment);
				}
			}
		}
	}
 }
