/*
 * Renders a server-side spell-checking dialog for an ASP.NET page as a WebControl. It reads its
 * options from posted form fields, runs the checker engine on the posted text, and writes
 * generated JavaScript plus HTML for the preview pane, buttons, change-to box and suggestions
 * list. RenderContents gates everything on a license check, then DoRender takes one of two paths:
 * a small add-word request that writes one word to a user dictionary, or a full check that emits
 * the text and a badWords array for the client script to walk. Every option field has to be set
 * before updateUIText composes the main script, because that script embeds them. RenderForDesign
 * draws a static mock-up of the same layout for the designer.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Collections;
using System.Text.RegularExpressions;
using Zallavio.RapidSpell;


namespace Zallavio.RapidSpell{
    /// <summary>
    /// Child controls live in fields and are never added to Controls, so they appear only where
    /// DoRender or RenderForDesign calls RenderControl on them. ParseChildren(true) maps inner
    /// markup onto properties such as Layout, PreviewPaneStyle and the button properties.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(System.Drawing.Bitmap)),PersistChildren(false), ParseChildren(true),TypeConverter(typeof(ExpandableObjectConverter)),Designer(typeof(RapidSpellWebDesigner))]
    public class RapidSpellWeb : WebControl , INamingContainer {

        /// <summary>
        /// Passed to JSProv.getMainBodyJS as the preview pane's script filter level. The property
        /// description gives the range as 0 for no filtering up to 15 for all.
        /// </summary>
        int scriptFilterLevel = 15;
        /// <summary>
        /// Both captions pass through CultureText.Get with guiLanguage in updateUIText. They are
        /// blanked there when ShowFinishedMessage or ShowNoErrorsMessage is posted as false.
        /// </summary>
        string _finishedText = "The Spelling Check Is Complete.";
        string _noErrorsText = "No Spelling Errors In Text.";
        /// <summary>
        /// Set only through the UserDictionary property. When it reports IsValid it takes
        /// precedence over a posted UserDictionaryFile path, both for add-word requests and for a
        /// full check.
        /// </summary>
        UserDictionary userDictionary=null;
        /// <summary>
        /// Created lazily by the CheckerEngine getter. Every engine call in DoRender goes through
        /// that getter, so an engine assigned before rendering is used instead of the default one.
        /// </summary>
        ICheckerEngine rapidSpellChecker = null;
        /// <summary>
        /// Posted name of a function on the opener window. updateUIText splices it into script only
        /// when isJsName accepts it, so a value containing parentheses, spaces or quotes is
        /// dropped.
        /// </summary>
        string correctionNotifyListener = null;


        /// <summary>
        /// Kept in step with _cssLink by the PreviewPaneCSSLinkURL setter. With the empty defaults,
        /// an empty link string goes to the main script.
        /// </summary>
        string _cssLinkURL="";

        string _cssLink="";

        /// <summary>
        /// Taken from the posted CreatePopUpWindow flag and handed to getFinishFunctionJS.
        /// </summary>
        bool createdPopUpWindow = true;

        /// <summary>
        /// Set from the posted EnableUndo field. It controls the undo support passed into the main
        /// script and whether the Undo button is rendered.
        /// </summary>
        bool _enableUndo = false;

        bool modal = false;

        /// <summary>
        /// Script expression placed in front of calls back into the page that opened the checker.
        /// DoRender swaps it to parent.o when Modal is posted as true. It must be settled before
        /// updateUIText runs, because the main script, the correction notifier and the finish
        /// function all embed it.
        /// </summary>
        string openerWindow = "window.opener";


        /// <summary>
        /// Selects the language for caption translation via CultureText.Get. It is parsed from a
        /// posted enum name.
        /// </summary>
        LanguageType guiLanguage = LanguageType.ENGLISH;

        /// <summary>
        /// Handed to the engine's LanguageParser. It is parsed from the posted LanguageParser enum
        /// name.
        /// </summary>
        LanguageType languageParser = LanguageType.ENGLISH;

        /// <summary>
        /// Built by updateUIText. DoRender then either replaces it outright (update mode) or
        /// appends the finish function before writing it into the first script block.
        /// </summary>
        string javascript = "";

        /// <summary>
        /// Sets default English captions, fonts, widths and fixed names and IDs for the child
        /// controls. The fixed names matter because generated script refers to them: for example,
        /// the correction notifier reads document.forms[0].word.value, which is the change-to box
        /// named word.
        /// </summary>
        public RapidSpellWeb(){
            _changeToLabel.Text = "Change To:";
            _suggestionsLabel.Text = "Suggestions:";
            _fieldDisplayTextLabel.Text = "";
            _fieldDisplayTextLabel.ID = "fdtl";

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
            _changeToBox.Font.Names = new string[]{"sans-serif, arial, helvetica"};
            _changeToBox.Font.Size = new FontUnit(new Unit(10.0,UnitType.Point));
            _changeToBox.Width = new Unit(200,UnitType.Pixel);

            _suggestionsBox.Font.Names = new string[]{"sans-serif, arial, helvetica"};
            _suggestionsBox.Font.Size = new FontUnit(new Unit(10.0,UnitType.Point));
            _suggestionsBox.Width = new Unit(200,UnitType.Pixel);

            _ignoreButton.Font.Names = new string[]{"sans-serif, arial, helvetica"};
            _ignoreButton.Font.Size = new FontUnit(new Unit(9.0,UnitType.Point));
            _ignoreButton.Width = new Unit(100,UnitType.Pixel);

            // The other buttons reuse the ignore button's font names array, font size and width,
            // so they all render alike. Editing only the ignore button's values beforehand changes
            // them all.
            _ignoreAllButton.Font.Names = _ignoreButton.Font.Names;
            _ignoreAllButton.Font.Size = _ignoreButton.Font.Size;
            _ignoreAllButton.Width = _ignoreButton.Width;

            _changeButton.Font.Names = _ignoreButton.Font.Names;
            _changeButton.Font.Size = _ignoreButton.Font.Size;
            _changeButton.Width = _ignoreButton.Width;

            _changeAllButton.Font.Names = _ignoreButton.Font.Names;
            _changeAllButton.Font.Size = _ignoreButton.Font.Size;
            _changeAllButton.Width = _ignoreButton.Width;

            _finishButton.Font.Names = _ignoreButton.Font.Names;
            _finishButton.Font.Size = _ignoreButton.Font.Size;
            _finishButton.Width = _ignoreButton.Width;

            _addButton.Font.Names = _ignoreButton.Font.Names;
            _addButton.Font.Size = _ignoreButton.Font.Size;
            _addButton.Width = _ignoreButton.Width;

            _undoButton.Font.Names = _ignoreButton.Font.Names;
            _undoButton.Font.Size = _ignoreButton.Font.Size;
            _undoButton.Width = _ignoreButton.Width;

            _changeToBox.Name = "word";
            _changeToBox.ID = "word";
            _suggestionsBox.Name = "suggestions";
            _suggestionsBox.ID = "suggestions";
            _suggestionsBox.Size = 6;
            _suggestionsBox.Multiple = false;
            // Picking a suggestion calls changeSuggestions(), and a double-click applies it
            // through change(), the same handler the Change button uses.
            _suggestionsBox.Attributes.Add("onChange","changeSuggestions()");
            _suggestionsBox.Attributes.Add("onDblClick","change()");

            _changeToLabel.Font.Name = "sans-serif, Arial, Helvetica";
            _changeToLabel.Font.Size = new FontUnit(new Unit(10.0,UnitType.Point));
            _suggestionsLabel.Font.Name = "sans-serif, Arial, Helvetica";
            _suggestionsLabel.Font.Size = new FontUnit(new Unit(10.0,UnitType.Point));
            _fieldDisplayTextLabel.Font.Name = "sans-serif, Arial, Helvetica";
            _fieldDisplayTextLabel.Font.Size = new FontUnit(new Unit(10.0,UnitType.Point));

            _addButton.Attributes.Add("onclick","addCurrent()");
            _addButton.Name = "addButton";
            _addButton.ID = "addButton";

            _ignoreButton.Attributes.Add("onclick","ignoreCurrent()");
            _ignoreButton.Name = "ignoreButton";
            _ignoreButton.ID = "ignoreButton";

            _ignoreAllButton.Attributes.Add("onclick","ignoreAll()");
            _ignoreAllButton.Name = "ignoreAllButton";
            _ignoreAllButton.ID = "ignoreAllButton";

            _changeButton.Attributes.Add("onclick","change()");
            _changeButton.Name = "changeButton";
            _changeButton.ID = "changeButton";

            _changeAllButton.Attributes.Add("onclick","changeAll()");
            _changeAllButton.Name = "changeAllButton";
            _changeAllButton.ID = "changeAllButton";

            // The Finish button carries the name and ID cancelButton rather than finishButton.
            // RenderForDesign sets the same values.
            _finishButton.Attributes.Add("onclick","finish(true)");
            _finishButton.Name = "cancelButton";
            _finishButton.ID = "cancelButton";

            _undoButton.Attributes.Add("onclick","undoChange()");
            _undoButton.Name = "undoButton";
            _undoButton.ID = "undoButton";

            // The default size is 330 by 170. The built-in layout writes these into its outer
            // table's width and height.
            this.Width = 330;
            this.Height = 170;

        }

        /// <summary>
        /// Posted UseUpdate flag. When it is true, DoRender emits only a refresh function and the
        /// data, and skips the global functions, the form and the layout.
        /// </summary>
        bool useUpdate = false;


        /// <summary>
        /// Copies this control's client files folder into the static Globals.clientFilesFolder,
        /// which is shared across the application, and registers the include script once per page.
        /// When the request's mode parameter is separate, registration is skipped and
        /// needToHardcodeScriptTag makes DoRender write the includes inline instead.
        /// </summary>
        protected override void OnPreRender(EventArgs e){
            base.OnPreRender(e);

            string mode = this.Page.Request.Params["mode"];

            Globals.clientFilesFolder = _clientFilesFolder;

            if (!this.Page.IsClientScriptBlockRegistered("rsw_Web_includes")){
                if (mode==null || mode!="separate") this.Page.RegisterClientScriptBlock("rsw_Web_includes",JSProv.rsw_Web_includes(this.Page)); 
                else needToHardcodeScriptTag = true;
            }
            // For Safari user agents, forces display:block on the control's own style. The test is
            // a case-insensitive substring match on the User-Agent header.
            if (Page.Request.Headers["User-Agent"]!=null && Page.Request.Headers["User-Agent"].ToUpper().IndexOf("SAFARI")>-1) Style["display"] = "block";
        }



        /// <summary>
        /// These buttons are plain HTML input controls created as type button. Their click handlers
        /// come only from the onclick attributes set in the constructor and RenderForDesign.
        /// </summary>
        RSButton _ignoreAllButton = new RSButton("button");
        RSButton _ignoreButton = new RSButton("button");
        RSButton _changeButton = new RSButton("button");
        RSButton _changeAllButton = new RSButton("button");
        RSButton _finishButton = new RSButton("button");
        RSButton _addButton = new RSButton("button");
        RSButton _undoButton = new RSButton("button");
        /// <summary>
        /// Empty Html selects the built-in table layout; otherwise the HtmlArray segments with
        /// placeholder tags drive rendering. A null Layout is treated like an empty one in both
        /// render methods.
        /// </summary>
        Layout _layout=new Layout();
        PreviewPaneStyle _previewPaneStyle =null;
        RSText _changeToBox;
        RSLabel _changeToLabel = new RSLabel();
        RSLabel _suggestionsLabel = new RSLabel();
        RSLabel _fieldDisplayTextLabel = new RSLabel();
        RSSelect _suggestionsBox = new RSSelect();
        /// <summary>
        /// When non-null, DoRender writes a script setting document.domain to this value.
        /// </summary>
        string _documentDomain=null;

        bool subDomainOperation = false;
        /// <summary>
        /// Copied back to Globals.clientFilesFolder in OnPreRender, so the last control to
        /// pre-render sets the shared value.
        /// </summary>
        string _clientFilesFolder = Globals.clientFilesFolder;
        /// <summary>
        /// Passed unchanged to the RapidSpellChecker constructor when CheckerEngine creates the
        /// default engine.
        /// </summary>
        string lk="qq98________";

        /// <summary>
        /// Holds one entry, the localized remove-duplicate caption, refilled by updateUIText.
        /// DoRender uses it as the entire suggestion list for any bad word whose Reason is
        /// REASON_DUPLICATE.
        /// </summary>
        ArrayList removeDuplicateWordSuggestion = new ArrayList(1);
        /// <summary>
        /// Posted mode, defaulting to separate in DoRender. It decides where the include script
        /// goes and what the generated form's action is, and the finish function receives
        /// interfaceObject only when mode is popup.
        /// </summary>
        string mode = null;
        /// <summary>
        /// Posted callback URL. It is used, attribute-encoded, as the generated form's action in
        /// separate mode, and is also passed to the global variables script.
        /// </summary>
        string callBack=null;
        string finishedListener = "";
        /// <summary>
        /// Forwarded to getGlobalFuncsJS; it changes only when a non-empty EscRswlClientID is
        /// posted.
        /// </summary>
        string rswlEscClientID = "";

        bool postBackOnFinish=false;
        string userDictionaryFile = null;
        string suggestionsMethod = "HASHING_SUGGESTIONS";
        string dictFile = null;
        /// <summary>
        /// Posted textToCheck. When the field is absent, the four-letter text NULL is checked
        /// instead.
        /// </summary>
        string text;
        string _RemoveDuplicateText = "Remove duplicate word";
        string _NoSuggestionsText = "No Suggestions.";
        /// <summary>
        /// Falls back to blank.html resolved through Globals.resourceURL. A posted SSLFriendlyPage
        /// overrides it, and in SSL-friendly mode it becomes the src of both iframes.
        /// </summary>
        string sslFriendlyPage;
        /// <summary>
        /// Set by OnPreRender in separate mode so that DoRender writes the include script inline.
        /// </summary>
        bool needToHardcodeScriptTag = false;
        /// <summary>
        /// Record whether the posted text contained CR and LF characters. Both flags go into the
        /// main script, and Safari requests are forced to CR only.
        /// </summary>
        bool useBackSlashR = false;
        bool useBackSlashN = false;

        /// <summary>
        /// These defaults hold only when the matching form field is absent. A present field is
        /// compared case-insensitively to true, so any other value, including 1 or yes, means
        /// false.
        /// </summary>
        bool includeUserDictionaryInSuggestions = false;
        bool ignoreCapitalizedWords = false;
        bool ignoreWordsWithDigits = false;
        bool ignoreXML = false;
        bool lookIntoHyphenatedText = true;
        /// <summary>
        /// Defaults to -1. A posted value is parsed as Int16 and handed to the engine only when it
        /// is above 1, so 0 and 1 leave the engine's own range in place.
        /// </summary>
        int considerationRange = -1;
        bool separateHyphenWords = false;
        bool sslFriendly = false;
        /// <summary>
        /// Posted name of the client object that owns the checked field, accepted only when
        /// isJsName matches. It stays notSpecified otherwise.
        /// </summary>
        string interfaceObject="notSpecified";
        bool showFinishedMessage = true;
        bool showNoErrorsMessage = true;
        bool checkCompoundWords = false;
        bool suggestSplitWords = true;
        bool finishClosesWindow = true;
        bool informFinishListenerOfState = false;
        bool warnDuplicates = true;
        bool ignoreURLsAndEmailAddresses=true;
        bool v2Parser = true;
        bool allowMixedCase = false;
        bool hideUserDictionaryErrors =  false;
        bool _cacheDictionary = false;
        /// <summary>
        /// Replaced at render by the first license app setting when that is present, and by the
        /// second setting when the first key fails.
        /// </summary>
        string licenseKey = "";
        /// <summary>
        /// Consulted by RenderContents for the license decision. Its LSN and LIPS values appear in
        /// RenderBadLicense and in an HTML comment written by DoRender.
        /// </summary>
        K k = new K();

        /// <summary>
        /// Composes the main client script from the current option fields and localizes every
        /// caption through CultureText.Get for guiLanguage. It must run after all posted options
        /// are read, because the messages, line-ending flags, openerWindow, undo flag and CSS link
        /// are baked into the script here. Each call adds one more no-suggestions item to the
        /// suggestions box and translates captions from their current values.
        /// </summary>
        private void updateUIText(){
            string cml = "";
            if(correctionNotifyListener!=null && isJsName(correctionNotifyListener))
                cml = openerWindow+"."+correctionNotifyListener+"(badWords[index].start, text.substring(badWords[index].start,badWords[index].end), document.forms[0].word.value);";
            string finishedText=JSProv.getFinishedMessageJS(CultureText.Get(_finishedText,guiLanguage));
            string noErrorsText=JSProv.getNoErrorsMessageJS(CultureText.Get(_noErrorsText,guiLanguage));

            //setup the suggestion offered for duplicate words
            removeDuplicateWordSuggestion.Clear();
            removeDuplicateWordSuggestion.Add(CultureText.Get(RemoveDuplicateText,guiLanguage));
            
            // Blanking after localization passes empty messages to the main script when the posted
            // Show flags are false.
            if (showFinishedMessage==false) finishedText="";
            if (showNoErrorsMessage==false) noErrorsText="";
            javascript = JSProv.getMainBodyJS(CultureText.Get(NoSuggestionsText,guiLanguage), useBackSlashR, useBackSlashN, ScriptFilterLevel,CultureText.Get(RemoveDuplicateText,guiLanguage),finishedText,noErrorsText,cml,CultureText.Get("Adding...",guiLanguage), guiLanguage,subDomainOperation,openerWindow,_enableUndo, _cssLink);
            //add the no suggestions item to the suggestion box
            this._suggestionsBox.Items.Add(CultureText.Get(NoSuggestionsText,guiLanguage));
            //translate the change to label text
            _changeToLabel.Text = CultureText.Get(_changeToLabel.Text, guiLanguage);
            //translate the suggestions label text
            _suggestionsLabel.Text = CultureText.Get(_suggestionsLabel.Text, guiLanguage);
            //translate the add button text
            this.AddButton.Value = CultureText.Get(this.AddButton.Value, guiLanguage);
            //translate the ignore button text
            this.IgnoreButton.Value = CultureText.Get(this.IgnoreButton.Value, guiLanguage);
            //translate the ignore all button text
            this.IgnoreAllButton.Value = CultureText.Get(this.IgnoreAllButton.Value, guiLanguage);
            //translate the change button text
            this.ChangeButton.Value = CultureText.Get(this.ChangeButton.Value, guiLanguage);
            //translate the change all button text
            this.ChangeAllButton.Value = CultureText.Get(this.ChangeAllButton.Value, guiLanguage);
            //translate the finish button text
            this.FinishButton.Value = CultureText.Get(this.FinishButton.Value, guiLanguage);
            //translate the undo button text
            this.UndoButton.Value = CultureText.Get(this.UndoButton.Value, guiLanguage);
        }

        /// <summary>
        /// Decides whether a failure in the add-word path is reported to the user as an alert
        /// written on window load.
        /// </summary>
        [NotifyParentProperty(true), Browsable(true), PersistenceMode(PersistenceMode.Attribute),
        Description("When errors occur with the user dictionary, they are reported to the user if this==false."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Behavior")]
        public bool HideUserDictionaryErrors{
            get{return hideUserDictionaryErrors;}
            set{hideUserDictionaryErrors = value;}
        }

        /// <summary>
        /// Copied into the shared Globals.clientFilesFolder during OnPreRender.
        /// </summary>
        [Category("Behavior"),Description("Where the client files are found, must be an absolute path to the directory containing the RapidSpell client files. Default==/Zallavio_RapidSpell_Web_Common/")]
        public string ClientFilesFolder{
            get{
                return _clientFilesFolder;
            }
            set{
                _clientFilesFolder = value;
            }
        }
        [Category("Behavior"),Description("Script filter level; 0=none 15=all. Whether to filter scripting elements from the preview pane and at what level."), NotifyParentProperty(false), PersistenceMode(PersistenceMode.Attribute), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int ScriptFilterLevel{
            get{
                return scriptFilterLevel;
            }
            set{
                scriptFilterLevel = value;
            }
        }

        /// <summary>
        /// Applied to the engine as ShareDictionary, but only when the engine is a
        /// RapidSpellChecker.
        /// </summary>
        [NotifyParentProperty(false), Description("Whether to cache the main dictionary, this will result in large performance gains.  WARNING, do not do this if using more than one dictionary across the application."), PersistenceMode(PersistenceMode.Attribute), Browsable(true), Category("Behavior"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool CacheDictionary{
            get{
                return _cacheDictionary;
            }
            set{
                _cacheDictionary = value;
            }
        }

        /// <summary>
        /// Overridden at render time by the license app settings whenever those are present.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), NotifyParentProperty(true), PersistenceMode(PersistenceMode.Attribute), Description("The license key, provided by Zallavio."), Category("License")]
        public string LicenseKey{
            get{return licenseKey;}
            set{licenseKey = value;}
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), NotifyParentProperty(true), PersistenceMode(PersistenceMode.Attribute), Description("The text displayed when the spell check finishes."), Category("Appearance-Text")]
        public string FinishedText{
            get{return _finishedText;}
            set{_finishedText = value;}
        }
        /// <summary>
        /// Localized into both the duplicate-word suggestion list and the main script.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), NotifyParentProperty(true), PersistenceMode(PersistenceMode.Attribute), Description("The text displayed when the spell check finds a duplicate word error. "), Category("Appearance-Text")]
        public string RemoveDuplicateText{
            get{return _RemoveDuplicateText;}
            set{_RemoveDuplicateText = value;}
        }
        /// <summary>
        /// Localized into the main script and into the no-suggestions item added to the suggestions
        /// box.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), NotifyParentProperty(true), PersistenceMode(PersistenceMode.Attribute), Description("The text displayed when the spell check has no suggestions."), Category("Appearance-Text")]
        public string NoSuggestionsText{
            get{return _NoSuggestionsText;}
            set{_NoSuggestionsText = value;}
        }
        /// <summary>
        /// The setter also rebuilds the link tag that updateUIText hands to the main script; the
        /// getter returns only the URL.
        /// </summary>
        [NotifyParentProperty(true), PersistenceMode(PersistenceMode.Attribute), Description("The URL of the stylesheet to use in the preview pane."), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible) ]
        public string PreviewPaneCSSLinkURL{
            get{
                return _cssLinkURL;
            }
            set{
                _cssLinkURL=value;
                _cssLink="<link rel=stylesheet href="+_cssLinkURL+" type=text/css>";
            }
        }
    
        /// <summary>
        /// Reading this always yields false, so nothing carries across postbacks and every option
        /// is re-read from the posted form on each request.
        /// </summary>
        public override bool EnableViewState{
            get{return false;}
        }
        /// <summary>
        /// Localized by updateUIText and blanked when ShowNoErrorsMessage is posted as false.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), NotifyParentProperty(true), PersistenceMode(PersistenceMode.Attribute), Description("The text displayed when the spell check finishes with no spelling errors."), Category("Appearance-Text")]
        public string NoErrorsText{
            get{return _noErrorsText;}
            set{_noErrorsText = value;}
        }

        /// <summary>
        /// The first read creates a RapidSpellChecker from lk. The setter lets another
        /// ICheckerEngine be substituted; assigning null makes the next read create a fresh default
        /// engine.
        /// </summary>
        public  ICheckerEngine CheckerEngine{
            get{
                if (rapidSpellChecker==null){
                    rapidSpellChecker = new RapidSpellChecker(lk);
                }
                return rapidSpellChecker;
            }
            set{
                rapidSpellChecker = value;    
            }
        }
        /// <summary>
        /// Only a dictionary whose IsValid returns true is used, and then it is preferred over a
        /// file path.
        /// </summary>
        public UserDictionary UserDictionary{
            get{
                return userDictionary;
            }
            set{
                userDictionary = value;
            }
        }
        /// <summary>
        /// Getter-only: the instance made in the constructor is permanent, and markup or the
        /// designer edits its inner properties.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), PersistenceMode(PersistenceMode.InnerProperty), Description(" The text box where the 'change to' word is displayed. "), Category("Appearance")]
            public RSText ChangeToBox{
                get{
                    return _changeToBox;
                }
            }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), PersistenceMode(PersistenceMode.InnerProperty), Description(" The 'add' word button.  "), Category("Appearance"),NotifyParentProperty(true)]
        public RSButton AddButton{
            get{
                return _addButton;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), PersistenceMode(PersistenceMode.InnerProperty), Description(" The 'undo' button.  "), Category("Appearance"),NotifyParentProperty(true)]
        public RSButton UndoButton{
            get{
                return _undoButton;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), PersistenceMode(PersistenceMode.InnerProperty), Description(" The 'ignore' word button.  "), Category("Appearance"), RefreshProperties(RefreshProperties.All),NotifyParentProperty(true)]
        public RSButton IgnoreButton{
            get{
                return _ignoreButton;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), PersistenceMode(PersistenceMode.InnerProperty), Description(" The 'ignore all' button.  "), Category("Appearance"),NotifyParentProperty(true)]
        public RSButton IgnoreAllButton{
            get{
                return _ignoreAllButton;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), PersistenceMode(PersistenceMode.InnerProperty), Description(" The 'change' word button.  "), Category("Appearance"),NotifyParentProperty(true)]
        public RSButton ChangeButton{
            get{
                return _changeButton;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), PersistenceMode(PersistenceMode.InnerProperty), Description(" The 'change all' button.  "), Category("Appearance"),NotifyParentProperty(true)]
        public RSButton ChangeAllButton{
            get{
                return _changeAllButton;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), PersistenceMode(PersistenceMode.InnerProperty), Description(" The 'finish' button.  "), Category("Appearance"),NotifyParentProperty(true)]
        public RSButton FinishButton{
            get{
                return _finishButton;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), PersistenceMode(PersistenceMode.InnerProperty), Description(" Change to text box label.  "), Category("Appearance"),NotifyParentProperty(true)]
        public RSLabel ChangeToLabel{
            get{
                return _changeToLabel;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), PersistenceMode(PersistenceMode.InnerProperty), Description(" Suggestions box label.  "), Category("Appearance"),NotifyParentProperty(true)]
        public RSLabel SuggestionsLabel{
            get{
                return _suggestionsLabel;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), PersistenceMode(PersistenceMode.InnerProperty), Description("The field being checked label"), Category("Appearance"),NotifyParentProperty(true)]
        public RSLabel FieldDisplayTextLabel{
            get{
                return _fieldDisplayTextLabel; 
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), PersistenceMode(PersistenceMode.InnerProperty), Description(" Suggestions list box where suggestions are shown to the user.  "), Category("Appearance"),NotifyParentProperty(true)]
        public RSSelect SuggestionsBox{
            get{
                return _suggestionsBox;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), PersistenceMode(PersistenceMode.InnerProperty), Description("The 'preview pane' style, this defines the style of the inner frame that shows the document preview during spell checking. This is an extension of the Style class."), Category("Appearance"),NotifyParentProperty(true)]
        public PreviewPaneStyle PreviewPaneStyle{
            get{
                return _previewPaneStyle;
            }
        }

        /// <summary>
        /// A null or empty-Html Layout selects the built-in table layout in both DoRender and
        /// RenderForDesign.
        /// </summary>
        [NotifyParentProperty(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), PersistenceMode(PersistenceMode.InnerProperty), Description("The Html layout template used to layout this control. Typically the Layout.Html property is used  "), TypeConverter(typeof(ExpandableObjectConverter)),Browsable(true), Category("Layout")]
        public Layout Layout{
            get{
                return _layout;
            }
            set{
                _layout = value;
            }
        }

        /// <summary>
        /// When true, and only while subDomainOperation is false, the iframes get sslFriendlyPage
        /// as their src.
        /// </summary>
        [Category("Behavior"), Description("Whether to run in SSL friendly mode.  Requires a file called 'blank.html' in the same folder as the RapidSpell checker page  "), PersistenceMode(PersistenceMode.Attribute), Browsable(true), NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool SSLFriendly{
            get{
                return sslFriendly;
            }
            set{
                sslFriendly = value;
            }
        }

        /// <summary>
        /// Accepts a dotted JavaScript path whose parts start with a letter, underscore or dollar
        /// sign, optionally followed by numeric indexers. For example, editor.box and forms[0].word
        /// match, but a() and a b do not. It is checked before a posted name is concatenated into
        /// generated script.
        /// </summary>
        private static bool isJsName(string s){
            return s != null && Regex.IsMatch(s, @"^[A-Za-z_$][\w$]*(\.[A-Za-z_$][\w$]*|\[\d+\])*$");
        }
        /// <summary>
        /// Encodes values placed inside single-quoted attributes, such as the form action and
        /// iframe src, and turns any apostrophe left after HtmlEncode into &amp;#39; so the value
        /// cannot end the quoted attribute.
        /// </summary>
        private string attrEnc(string s){
            return Page.Server.HtmlEncode(s).Replace("'","&#39;");
        }
        /// <summary>
        /// Turns CR and LF into the two-character escapes \r and \n so the text fits in a
        /// single-line double-quoted JavaScript string. It runs after escText so these new
        /// backslashes are not doubled.
        /// </summary>
        private string lineEnd(string t){
            t=t.Replace("\r","\\r");
            return t.Replace("\n","\\n");
        }
        /// <summary>
        /// Prepares text for a double-quoted JavaScript string inside a script element. For
        /// example, a\b"c becomes a\\b\"c, and &lt;script becomes &lt;scr"+"ipt.
        /// </summary>
        private string escText(string t){
            int ctr=-2;
            // A backslash is inserted in front of each match, and the search resumes two
            // characters on, past the new pair, so each single backslash becomes exactly two: a\b
            // gives a\\b.
            while ((ctr=t.IndexOf("\\",ctr+2))>-1){
                t=t.Substring(0,ctr)+"\\"+t.Substring(ctr);
            }
            ctr=-2;
            // This runs after backslashes are doubled, so each double quote gets one escaping
            // backslash: ab"c gives ab\"c.
            while ((ctr=t.IndexOf("\"",ctr+2))>-1){
                t=t.Substring(0,ctr)+"\\"+t.Substring(ctr);
            }

            ctr=0;
            // Splits every <script opening, matched in any case, into <scr"+"ipt, so the HTML
            // parser never sees the tag inside the surrounding script element while the JavaScript
            // string still evaluates to <script. The replaced text no longer matches at that
            // index, so the loop moves on. The tag comes out in lower case.
            while ((ctr=t.ToLower().IndexOf("<script",ctr))>-1){
                t=t.Substring(0,ctr)+"<scr\"+\"ipt"+t.Substring(ctr+7);
            }
            ctr=0;
            // Same treatment for closing tags: the eight characters of </script are replaced by
            // </scr"+"ipt.
            while ((ctr=t.ToLower().IndexOf("</script",ctr))>-1){
                t=t.Substring(0,ctr)+"</scr\"+\"ipt"+t.Substring(ctr+8);
            }
            return t;
        }

        /// <summary>
        /// Chooses between the real dialog and a license error. The first app setting, when
        /// present, overrides the LicenseKey property. If k.cLic rejects that key, the second
        /// setting is tried; when the second is missing, licenseKey becomes null and the result
        /// stays false.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter output)
        {

            //load license key from web.config
            string licKeyFromConfig = System.Configuration.ConfigurationSettings.AppSettings["Zallavio-RapidSpellWeb-LicenseKey"];
            //a license key in web.config overrides the property
            if (licKeyFromConfig != null)
                licenseKey = licKeyFromConfig;

            //licensing check
            bool validLicense = k.cLic(Page.Request, licenseKey);
            if (!validLicense){
                //try loading license from zallavio-RapidSpellWeb-LicenseKey2
                licenseKey = System.Configuration.ConfigurationSettings.AppSettings["Zallavio-RapidSpellWeb-LicenseKey2"];
                if (licenseKey != null)
                    validLicense = k.cLic(Page.Request, licenseKey);
            }

            if(validLicense)
                DoRender(output);
            else RenderBadLicense(output);
        }

        /// <summary>
        /// Writes an error message followed by the request's SERVER_NAME and LOCAL_ADDR server
        /// variables. An extra expiry line comes first when k.LSN equals the evaluation text.
        /// </summary>
        private void RenderBadLicense(HtmlTextWriter output)
        {
            string t = "";
            if (k.LSN == "Evaluation (time limit)")
            {
                t = " This key has expired.  Key details:" + k.LIPS[0];
                output.Write("<br><Br>" + t + "<br><br>");
            }
            output.Write("<span style='font-size:14pt; color: red;'>Sorry, RapidSpell Web is either not licensed to run on this server or this web site.</span><br>Please double check your license key and ensure it is set in the <b>RapidSpellWeb</b> control (that's in the popup page).");
            output.Write("<br><br>This server name:" + Page.Request.ServerVariables["SERVER_NAME"] + "<Br>This server IP:" + Page.Request.ServerVariables["LOCAL_ADDR"]);
        }

        /// <summary>
        /// Always External. DoRender passes it to Globals.resourceURL when resolving blank.html.
        /// </summary>
        private ClientFilesLocation __EffectiveClientFilesLocation{
            get{
                //default client files location:
                return ClientFilesLocation.External;
            }
        }

        /// <summary>
        /// Serves one of two requests. With fMessage=addWord it only adds the posted word to a user
        /// dictionary and writes a short confirmation script. Otherwise it reads every option from
        /// the form, pushes them into the engine, runs the check, and writes the scripts, the
        /// badWords array and the dialog layout. All option reads must come before updateUIText and
        /// CheckerEngine.Check.
        /// </summary>
        private void DoRender(HtmlTextWriter output) {
            //get sslfriendlypage.. this could be made a standard property.
            if (sslFriendlyPage == null || sslFriendlyPage == "") this.sslFriendlyPage = Globals.resourceURL(Page, "blank.html", __EffectiveClientFilesLocation);

            // Pushed to the engine before the branch, so it applies to add-word requests as well
            // as full checks.
            if(Page.Request.Form.Get("IncludeUserDictionaryInSuggestions")!=null) includeUserDictionaryInSuggestions = Page.Request.Form.Get("IncludeUserDictionaryInSuggestions").ToLower().Equals("true");
            CheckerEngine.SetIncludeUserDictionaryInSuggestions(includeUserDictionaryInSuggestions);
            // ShareDictionary exists only on the concrete RapidSpellChecker, so an engine of
            // another type is left untouched by CacheDictionary.
            if (CheckerEngine is RapidSpellChecker)
                ((RapidSpellChecker)CheckerEngine).ShareDictionary = _cacheDictionary;

            // The add-word path reads Request.Params, which covers both the query string and the
            // form.
            if (Page.Request.Params["fMessage"] != null && Page.Request.Params["fMessage"].Equals("addWord")) {
                try {
                    //required to serve 'change all' requests.
                    if ((Page.Request.Params["GuiLanguage"] != null) && !Page.Request.Params["GuiLanguage"].Equals("")){
                        guiLanguage = (LanguageType)Enum.Parse(typeof(LanguageType), Page.Request.Params["GuiLanguage"]);
                        updateUIText();
                    }
                    userDictionaryFile = Page.Request.Params["UserDictionaryFile"];
                    if (userDictionaryFile == null) userDictionaryFile = "";
                    // A valid UserDictionary object wins: the word goes there, and
                    // userDictionaryFile is cleared so the file branch below is skipped. Otherwise
                    // a non-empty file name is resolved with Globals.appFilePath.
                    if (userDictionary!=null && userDictionary.IsValid() ){
                        CheckerEngine.SetUserDictionary(userDictionary);
                        CheckerEngine.AddWord(Page.Request.Params["word"]);
                        userDictionaryFile = "";
                    }

                    if (!userDictionaryFile.Equals("")) {
                        CheckerEngine.SetUserDictionary(Globals.appFilePath(Page, userDictionaryFile));
                        CheckerEngine.AddWord(Page.Request.Params["word"]);
                    }
                    // Written whenever no exception occurred, including when neither dictionary
                    // was available and no word was added.
                    output.Write(JSProv.getAddButtonInformJS(AddButton.Value));
                } catch (Exception e) {
                    // The exception message has its double quotes turned into apostrophes and its
                    // backslashes doubled so it fits the double-quoted alert string. Nothing is
                    // written when HideUserDictionaryErrors is true.
                    if(!HideUserDictionaryErrors)
                        output.Write("<script>function inform(){alert(\"An error occured writing to the user dictionary:\\r\\n" + e.Message.Replace('"', '\'').Replace("\\","\\\\") + "\");}window.onload=inform;</script>");
                }
            } else {
            
                // Writes the includes inline when OnPreRender saw mode=separate.
                if (needToHardcodeScriptTag) output.Write(JSProv.rsw_Web_includes(Page)); 
                text = Page.Request.Form.Get("textToCheck");
                if (text == null) text = "NULL";
                    // These flags are taken from the raw text before the Safari adjustment below.
                    useBackSlashR = text.IndexOf('\r') > -1;
                    useBackSlashN = text.IndexOf('\n') > -1;

                // For Safari, LF characters are removed and CR-only line endings are assumed, so a
                // CRLF pair in the text becomes just CR.
                if (Page.Request.Headers["User-Agent"]!=null && Page.Request.Headers["User-Agent"].ToUpper().IndexOf("SAFARI")>-1){
                    useBackSlashN = false;
                    useBackSlashR = true;
                    text = text.Replace("\n","");
                }
                    
                    // Unlike OnPreRender, this read uses only the form and defaults to separate
                    // when the field is absent.
                    mode = Page.Request.Form.Get("mode");
                    if (mode == null) mode = "separate";
                    callBack = Page.Request.Form.Get("callBack");
                    if (callBack == null) callBack = "";

                
                    useUpdate=Page.Request.Params["UseUpdate"]!=null && Page.Request.Params["UseUpdate"].Equals("true");

                //read dictionary path
                dictFile = Page.Request.Form.Get("DictFile");
                // A non-empty posted dictionary path is resolved against the application with
                // Globals.appFilePath; otherwise the engine keeps its current path.
                if (dictFile != null && !dictFile.Equals(""))
                    CheckerEngine.DictFilePath = Globals.appFilePath(Page, dictFile);

                userDictionaryFile = Page.Request.Form.Get("UserDictionaryFile");
                if (userDictionaryFile == null) userDictionaryFile = "";
                // The file is set first, and a valid UserDictionary object then replaces it, so
                // the object wins when both are supplied.
                if (!userDictionaryFile.Equals("")) CheckerEngine.SetUserDictionary(Globals.appFilePath(Page, userDictionaryFile));
                if (userDictionary!=null && userDictionary.IsValid() ){
                    CheckerEngine.SetUserDictionary(userDictionary);
                }
                                    
                // Only the exact text PHONETIC_SUGGESTIONS selects phonetic suggestions. Anything
                // else, including an absent field, falls back to hashing.
                suggestionsMethod = Page.Request.Form.Get("SuggestionsMethod");
                if ((suggestionsMethod!=null) && suggestionsMethod.Equals("PHONETIC_SUGGESTIONS")) CheckerEngine.SetSuggestionsMethod(RapidSpellChecker.PHONETIC_SUGGESTIONS);
                else CheckerEngine.SetSuggestionsMethod(RapidSpellChecker.HASHING_SUGGESTIONS);

                if (Page.Request.Form.Get("IgnoreCapitalizedWords") != null) ignoreCapitalizedWords = Page.Request.Form.Get("IgnoreCapitalizedWords").ToLower().Equals("true");
                CheckerEngine.SetIgnoreCapitalizedWords(ignoreCapitalizedWords);
                if (Page.Request.Form.Get("IgnoreXML") != null) ignoreXML = Page.Request.Form.Get("IgnoreXML").ToLower().Equals("true");
                CheckerEngine.IgnoreXML = ignoreXML;
                
                if (Page.Request.Form.Get("LookIntoHyphenatedText") != null) lookIntoHyphenatedText = Page.Request.Form.Get("LookIntoHyphenatedText").ToLower().Equals("true");
                CheckerEngine.LookIntoHyphenatedText = lookIntoHyphenatedText;
                
                // Taken only when it passes isJsName, because it is concatenated into the refresh
                // and finish scripts.
                if (Page.Request.Form.Get("InterfaceObject") != null && isJsName(Page.Request.Form.Get("InterfaceObject"))) interfaceObject = Page.Request.Form.Get("InterfaceObject");
                if (Page.Request.Form.Get("FinishedListener") != null) finishedListener = Page.Request.Form.Get("FinishedListener");
                
                // Enum.Parse throws ArgumentException on unrecognised names; these two reads are
                // outside any try, so such a post aborts rendering.
                if ((Page.Request.Form.Get("GuiLanguage") != null) && !Page.Request.Form.Get("GuiLanguage").Equals("")) guiLanguage = (LanguageType)Enum.Parse(typeof(LanguageType), Page.Request.Form.Get("GuiLanguage"));
                if ((Page.Request.Form.Get("LanguageParser") != null) && !Page.Request.Form.Get("LanguageParser").Equals("")) languageParser = (LanguageType)Enum.Parse(typeof(LanguageType), Page.Request.Form.Get("LanguageParser"));
                CheckerEngine.LanguageParser = languageParser;
                
                // Int16.Parse throws on non-numeric values or values outside -32768 to 32767. For
                // example, a posted 3 reaches the engine, while a posted 1 is stored but not
                // applied.
                if (Page.Request.Form.Get("ConsiderationRange") != null) considerationRange = (short)Int16.Parse(Page.Request.Form.Get("ConsiderationRange"));
                if(considerationRange>1) CheckerEngine.SetConsiderationRange(considerationRange);
                
                if (Page.Request.Form.Get("SeparateHyphenWords") != null) separateHyphenWords = Page.Request.Form.Get("SeparateHyphenWords").ToLower().Equals("true");
                CheckerEngine.SetSeparateHyphenWords(separateHyphenWords);
                
                if (Page.Request.Form.Get("ShowFinishedMessage") != null) showFinishedMessage = Page.Request.Form.Get("ShowFinishedMessage").ToLower().Equals("true");
                if (Page.Request.Form.Get("ShowNoErrorsMessage") != null) showNoErrorsMessage = Page.Request.Form.Get("ShowNoErrorsMessage").ToLower().Equals("true");
                if (Page.Request.Form.Get("CreatePopUpWindow")!=null) createdPopUpWindow=Page.Request.Form.Get("CreatePopUpWindow").ToLower().Equals("true");
                
                if (Page.Request.Form.Get("SuggestSplitWords") != null) suggestSplitWords = Page.Request.Form.Get("SuggestSplitWords").ToLower().Equals("true");
                CheckerEngine.SuggestSplitWords = suggestSplitWords;
                
                if (Page.Request.Form.Get("CheckCompoundWords") != null) checkCompoundWords = Page.Request.Form.Get("CheckCompoundWords").ToLower().Equals("true");
                CheckerEngine.CheckCompoundWords = checkCompoundWords;
                
                if (Page.Request.Form.Get("CorrectionNotifyListener") != null && !Page.Request.Form.Get("CorrectionNotifyListener").Equals("")) correctionNotifyListener = Page.Request.Form.Get("CorrectionNotifyListener");
                if (Page.Request.Form.Get("FinishClosesWindow") != null) finishClosesWindow= Page.Request.Form.Get("FinishClosesWindow").ToLower().Equals("true");
                if(Page.Request.Form.Get("Modal")!=null) modal = Page.Request.Form.Get("Modal").ToLower().Equals("true");
                // Must run before updateUIText, which embeds openerWindow in the main script.
                if (modal)openerWindow = "parent.o";
                if(Page.Request.Form.Get("InformFinishListenerOfState")!=null) informFinishListenerOfState = Page.Request.Form.Get("InformFinishListenerOfState").ToLower().Equals("true");
                if (Page.Request.Form.Get("WarnDuplicates") != null) warnDuplicates = Page.Request.Form.Get("WarnDuplicates").ToLower().Equals("true");
                CheckerEngine.WarnDuplicates = warnDuplicates;

                if(Page.Request.Form.Get("IgnoreWordsWithDigits")!=null) ignoreWordsWithDigits = Page.Request.Form.Get("IgnoreWordsWithDigits").ToLower().Equals("true");
                CheckerEngine.IgnoreWordsWithDigits = ignoreWordsWithDigits;
                if (Page.Request.Form.Get("EscRswlClientID") != null && !Page.Request.Form.Get("EscRswlClientID").Equals("")) rswlEscClientID = Page.Request.Form.Get("EscRswlClientID");
                if (Page.Request.Form.Get("PostBackOnFinish") != null) postBackOnFinish = Page.Request.Form.Get("PostBackOnFinish").ToLower().Equals("true");
                if (Page.Request.Form.Get("IgnoreURLsAndEmailAddresses") != null) ignoreURLsAndEmailAddresses = Page.Request.Form.Get("IgnoreURLsAndEmailAddresses").ToLower().Equals("true");
                CheckerEngine.IgnoreURLsAndEmailAddresses=ignoreURLsAndEmailAddresses;
                //v2parser
                if (Page.Request.Form.Get("V2Parser") != null) v2Parser = Page.Request.Form.Get("V2Parser").ToLower().Equals("true");
                CheckerEngine.V2Parser=v2Parser;

                if (Page.Request.Form.Get("AllowMixedCase") != null) allowMixedCase = Page.Request.Form.Get("AllowMixedCase").ToLower().Equals("true");
                CheckerEngine.AllowMixedCase=allowMixedCase;
                

                if ((Page.Request.Form.Get("SSLFriendlyPage") != null) && !Page.Request.Form.Get("SSLFriendlyPage").Equals("")) sslFriendlyPage = Page.Request.Form.Get("SSLFriendlyPage");
                // Appended HTML-encoded to the label's current text, which starts empty, so
                // posting Body yields Body. Non-empty label text then makes the default layout add
                // a caption row.
                if ((Page.Request.Form.Get("FieldDisplayText") != null) && !Page.Request.Form.Get("FieldDisplayText").Equals("")) this._fieldDisplayTextLabel.Text += Page.Server.HtmlEncode(Page.Request.Form.Get("FieldDisplayText"));
                if ((Page.Request.Form.Get("EnableUndo") != null) && !Page.Request.Form.Get("EnableUndo").Equals("")) _enableUndo = Page.Request.Form.Get("EnableUndo").ToLower()=="true";
                // Visibility follows the posted EnableUndo flag. The default layout checks
                // Visible, and RenderControl writes nothing for an invisible control in the
                // template layout.
                UndoButton.Visible = _enableUndo; //important hack, so that we can set the visible property while there is only one script-filter type
                
                // If the include block is still unregistered, it is registered now outside
                // separate mode, or written inline in separate mode.
                if (!this.Page.IsClientScriptBlockRegistered("rsw_Web_includes")){
                    if (mode==null || mode!="separate") this.Page.RegisterClientScriptBlock("rsw_Web_includes",JSProv.rsw_Web_includes(this.Page)); 
                    else output.Write(JSProv.rsw_Web_includes(Page));}
                
                // Every option has been read at this point, so the script and localized captions
                // built here reflect the posted values.
                updateUIText();

                //first convert those Html entities
                if (ignoreXML)
                    text = RapidSpellChecker.convertHtmlEntities(text,false);
                BadWord bw;
                ArrayList sugs;
                // In update mode the main script is replaced by a refresh function. On load it
                // copies the label HTML into the parent frame's matching element, hands the parent
                // the new badWords, text and interface object, resets the word index to 0, and
                // calls the parent's refresh and activateButtons. The label text has backslashes
                // and apostrophes escaped for the single-quoted literal.
                if (useUpdate){
                    javascript ="function refresh(){if(parent.document.getElementById('"+_fieldDisplayTextLabel.ClientID+"')){parent.document.getElementById('"+_fieldDisplayTextLabel.ClientID+"').innerHTML='"+_fieldDisplayTextLabel.Text.Replace("\\","\\\\").Replace("'","\\'")+"';}parent.badWords = badWords; parent.interfaceObject = parent."+openerWindow+"."+interfaceObject+"; parent.currentWordIndex=0; parent.text = text; parent.showXMLTags = showXMLTags; parent.userDicFile = userDicFile; parent.refresh();parent.activateButtons();}window.onload=refresh;";
                }else javascript+=JSProv.getFinishFunctionJS(openerWindow,mode.ToLower()!="popup"?null:interfaceObject,createdPopUpWindow,finishClosesWindow,(Page.Request.Browser.Browser.ToUpper().IndexOf("IE")>-1));
                output.WriteLine("<!-- This page contains code that is the copyright of Zallavio Inc. 2002-2007 -->");
                output.WriteLine("<!-- RapidSpell Web, licensed for domain:"+k.LSN+" servers:"+String.Join(", ",k.LIPS)+" -->");
                output.Write("<script type=text/javascript>"+javascript+"</script>");
                // Emitted only when _documentDomain is non-null.
                if(_documentDomain!=null) output.Write("<script language='Javascript'>document.domain='"+_documentDomain+"'</script>");//set to the host only from here on
                output.Write("    <script language=\"JavaScript\">");
                output.Write("var rsw_fieldDisplayTextLabelID='"+_fieldDisplayTextLabel.ClientID+"';");
                output.Write(JSProv.getDocumentTextBoxStyleJS());
                _previewPaneStyle.AddAttributesToRender(output);
                output.Write(JSProv.getGlobalVarsJS(mode,ignoreXML,callBack,userDictionaryFile.Replace("\\","\\\\")));
                output.Write("    </script>");
                output.Write("    <script type=\"text/javascript\"> ");
                

            // In update mode only the refresh function and the data are sent, and the global
            // functions are omitted.
            if (!useUpdate) output.Write(JSProv.getGlobalFuncsJS(subDomainOperation,postBackOnFinish,openerWindow,rswlEscClientID,finishedListener,informFinishListenerOfState,(Page.Request.Browser.Browser.ToUpper().IndexOf("IE")>-1)));

            //fill text to check
            output.Write("    var text = \""+lineEnd(escText(text))+"\";");

            //create badWords array and assign it to the reference 'badWords'
            output.Write("    badWords = [");
            // Check must run before NextBadWord is polled. FindSuggestions takes no argument and
            // is called right after each NextBadWord, so that order must be kept.
            CheckerEngine.Check(text);

            // found counts the entries written so far, so a comma precedes every entry except the
            // first: three words give {..},{..},{..}.
            int found=0;
            try {
                while ((bw = CheckerEngine.NextBadWord()) != null) {
                  if (found>0) output.Write(",");
                  found++;
                  // Each entry carries the word escaped for a double-quoted literal, e with the
                  // URL-encoded word, the engine's start and end offsets, and a suggestions array.
                  // For example, teh gives text:"teh",e:"teh".
                  output.Write("{text:\""+bw.GetWord().Replace("\\","\\\\").Replace("\"","\\\"")+"\",e:\""+Page.Server.UrlEncode(bw.GetWord())+"\",start:"+bw.GetStartPosition()+",end:"+bw.GetEndPosition()+",suggestions:[");
                  if (bw.Reason==BadWord.REASON_DUPLICATE) sugs = removeDuplicateWordSuggestion;
                  else sugs=CheckerEngine.FindSuggestions();
                  for(int i=0;i<sugs.Count;i++){
                      // Each suggestion is written double-quoted with inner double quotes escaped,
                      // and a comma follows every item except the last.
                      output.Write("\""+sugs[i].ToString().Replace("\"","\\\"")+"\"");
                      if (i<sugs.Count-1) output.Write(",");
                  }
                  output.Write("]}");
                }
            } catch (Exception e) {
                // An exception's text is written straight into the array, and the closing bracket
                // and script end still follow.
                output.Write(e);
            }
            output.Write("    ]; ");

            output.Write("    </script>");

            if(!useUpdate){
                    
                // Looks for an HtmlForm among the control's ancestors to decide whether the dialog
                // needs its own form.
                bool isFormPresent=getParentForm(Parent)!=null;

                // With no enclosing form, the control writes its own form named
                // RapidSpellCheckerForm, whose submit calls change() and returns false; its action
                // is the encoded callBack only in separate mode. Inside an existing page form, a
                // script hooks that form's submit instead.
                if (!isFormPresent)
                    if(mode.Equals("separate")) output.Write("    <form name='RapidSpellCheckerForm' method='POST' action='"+attrEnc(callBack)+"' onsubmit='change();return false;'>");
                    else  output.Write("    <form name='RapidSpellCheckerForm' method='POST' action='' onsubmit='change();return false;'>");
                else output.Write("<script type=text/javascript>"+JSProv.getFormOnSubmitJS()+"</script>");

                // These hidden fields go into whichever form encloses the dialog.
                output.Write("    <input type='hidden' name='RSCallBack' value='true'>");
                output.Write("    <input type='hidden' name='CorrectedText' value=''>");

                // The iframes get one of three sources: sslFriendlyPage when SSL-friendly without
                // sub-domain operation, RSWifboot.html under sub-domain operation, or no src
                // attribute at all.
                string src="";
                if (sslFriendly && !subDomainOperation) src="src='"+attrEnc(sslFriendlyPage)+"' ";
                else if (subDomainOperation)src = "src='RSWifboot.html' ";
                // Built-in table layout: preview iframe on top, then labels and inputs on the left
                // with a column of buttons on the right.
                if(_layout==null || _layout.Html.Equals("")){
                    output.Write("    <table cellSpacing=0 cellPadding=1 width="+Width+" height="+Height+" border=0>");
                    // The caption row is written only when the label has text, for example after
                    // FieldDisplayText was posted.
                    if(_fieldDisplayTextLabel.Text!=""){
                        output.Write("            <tr><td colspan=2>");
                        _fieldDisplayTextLabel.RenderControl(output);
                        output.Write("</td></tr>");
                    }
                    output.Write("            <tr>");
                    output.Write("            <td valign=top width="+Width+" colspan=2 align=center>");
                    output.Write("                    <table border=0 width="+Width+" height="+Height+"  cellpadding=1>");
                    output.Write("                            <tr><td width="+_previewPaneStyle.Width+" align=center>");
                    output.Write("    <iframe "+ src+ "name='documentTextPanel' id='documentTextPanel' width="+_previewPaneStyle.Width+" height="+_previewPaneStyle.Height+"></iframe>");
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
                    // The Add button appears only when the engine holds a valid user dictionary.
                    // Its cell is closed and the next one opened only in that case, so the Change
                    // button always lands in an open cell.
                    if (CheckerEngine.userDictionary!=null && CheckerEngine.userDictionary.IsValid()){
                        this._addButton.RenderControl(output);
                        output.Write("                    </td></tr>");
                        output.Write("                    <tr><td>");
                    }
                    _changeButton.RenderControl(output);
                    output.Write("                    </td></tr>");
                    output.Write("                    <tr><td>");
                    _changeAllButton.RenderControl(output);
                    output.Write("                    </td></tr>    ");
                    if (_undoButton.Visible){
                        output.Write("                    <tr><td>");
                        _undoButton.RenderControl(output);
                        output.Write("                    </td></tr>    ");
                    }
                    output.Write("                    <tr><td>");
                    FinishButton.RenderControl(output);
                    output.Write("                    </td></tr>");
                    output.Write("            </table>");
                    output.Write("            </td>");
                    output.Write("            </tr>");
                    output.Write("                    <tr><td>");
                    ChangeToBox.RenderControl(output);
                    output.Write("                    </td></tr><tr><td>");
                    SuggestionsLabel.RenderControl(output);
                    output.Write("                    </td></tr><tr><td>");
                    SuggestionsBox.RenderControl(output);
                    output.Write("            </td></tr>");
                    output.Write("    </table>");
                }else{
                    // Each template segment is tested for placeholder tags in a fixed order, and
                    // the first match renders its control in place of the whole segment, so other
                    // text in that segment is not written. Segments without a placeholder are
                    // written verbatim.
                    string[] html = _layout.HtmlArray;
                    string htm;
                    for(int i=0;i<html.Length;i++){
                        htm = html[i];
                        if(htm.IndexOf("<PreviewPane/>")>-1){
                            output.Write("<iframe "+ src + " name='documentTextPanel' id='documentTextPanel' width="+_previewPaneStyle.Width+" height="+_previewPaneStyle.Height+"></iframe>");
                        }else if (htm.IndexOf("<IgnoreButton/>")>-1){
                            IgnoreButton.RenderControl(output);
                        }else if (htm.IndexOf("<IgnoreAllButton/>")>-1){
                            IgnoreAllButton.RenderControl(output);
                        }else if (htm.IndexOf("<ChangeButton/>")>-1){
                            ChangeButton.RenderControl(output);
                        }else if (htm.IndexOf("<ChangeAllButton/>")>-1){
                            ChangeAllButton.RenderControl(output);
                        }else if (htm.IndexOf("<FinishButton/>")>-1){
                            FinishButton.RenderControl(output);
                        }else if (htm.IndexOf("<UndoButton/>")>-1){
                            UndoButton.RenderControl(output);
                        }else if (htm.IndexOf("<ChangeToLabel/>")>-1){
                            ChangeToLabel.RenderControl(output);
                        }else if (htm.IndexOf("<ChangeToBox/>")>-1){
                            ChangeToBox.RenderControl(output);
                        }else if (htm.IndexOf("<SuggestionsLabel/>")>-1){
                            SuggestionsLabel.RenderControl(output);
                        }else if (htm.IndexOf("<SuggestionsBox/>")>-1){
                            SuggestionsBox.RenderControl(output);
                        }else if (htm.IndexOf("<AddButton/>")>-1 && CheckerEngine.userDictionary!=null && CheckerEngine.userDictionary.IsValid()){
                            AddButton.RenderControl(output);
                        }else if (htm.IndexOf("<FieldDisplayLabel/>")>-1){
                            FieldDisplayTextLabel.RenderControl(output);
                        }else output.Write(htm);
                    }
                }

                // Closes the form only if this control opened it.
                if (!isFormPresent) output.Write("    </form>");

                // This zero-size addWordFrame uses the same src as the preview iframe and is
                // written in both layouts.
                output.Write("     <iframe "+src+" width=0 height=0 name='addWordFrame' id='addWordFrame' style='border: none;'></iframe>");
            }
            }
        }
        
        /// <summary>
        /// Returns the nearest HtmlForm among the control and its ancestors, or null when the
        /// Parent chain ends without one.
        /// </summary>
        private static HtmlForm getParentForm(Control ctrlIn)
        {
            return getParentForm(ctrlIn, 0);
        }

        /// <summary>
        /// Returns ctrlIn itself when it is an HtmlForm, otherwise recurses on its Parent; a
        /// control with no Parent yields null.
        /// </summary>
        private static HtmlForm getParentForm(Control ctrlIn, int iCount){

            if (ctrlIn is HtmlForm)
            { return(System.Web.UI.HtmlControls.HtmlForm) ctrlIn; }
            else if (iCount < 100 && ctrlIn.Parent != null)
            {
                iCount++;
                return getParentForm(ctrlIn.Parent);
            }
            else
            { return null; }
        }
        
        /// <summary>
        /// Design-time rendering that uses no engine, license or request. It reapplies names, IDs
        /// and handlers, restores default captions only where they are empty, and draws the preview
        /// pane as a static table with a sample highlighted word.
        /// </summary>
        public void RenderForDesign(HtmlTextWriter output) {
            _changeToBox.Name = "word";
            _changeToBox.ID = "word";
            _suggestionsBox.Name = "suggestions";
            _suggestionsBox.ID = "suggestions";
            // The items are cleared first, so repeated designer redraws show only the three sample
            // entries.
            _suggestionsBox.Items.Clear();
            _suggestionsBox.Items.Add("Suggestions");
            _suggestionsBox.Items.Add("Go");
            _suggestionsBox.Items.Add("Here");
            _suggestionsBox.Size = 6;
            _suggestionsBox.Multiple = false;
            _suggestionsBox.Attributes.Add("onChange","changeSuggestions()");

            if(_changeToLabel.Text.Equals("")) _changeToLabel.Text = "Change To:";
            if(_suggestionsLabel.Text.Equals("")) _suggestionsLabel.Text = "Suggestions:";
            if(_addButton.Value.Equals("")) _addButton.Value = "Add";
            _addButton.Attributes.Add("onclick","addCurrent()");
            _addButton.Name = "addButton";
            _addButton.ID = "addButton";
            if(_ignoreButton.Value.Equals("")) _ignoreButton.Value = "Ignore";
            _ignoreButton.Attributes.Add("onclick","ignoreCurrent()");
            _ignoreButton.Name = "ignoreButton";
            _ignoreButton.ID = "ignoreButton";
            if(_ignoreAllButton.Value.Equals("")) _ignoreAllButton.Value = "Ignore All";
            _ignoreAllButton.Attributes.Add("onclick","ignoreAll()");
            _ignoreAllButton.Name = "ignoreAllButton";
            _ignoreAllButton.ID = "ignoreAllButton";
            if(_changeButton.Value.Equals("")) _changeButton.Value = "Change";
            _changeButton.Attributes.Add("onclick","change()");
            _changeButton.Name = "changeButton";
            _changeButton.ID = "changeButton";
            if(_changeAllButton.Value.Equals("")) _changeAllButton.Value = "Change All";
            _changeAllButton.Attributes.Add("onclick","changeAll()");
            _changeAllButton.Name = "changeAllButton";
            _changeAllButton.ID = "changeAllButton";
            if(_finishButton.Value.Equals("")) _finishButton.Value = "Finish";
            _finishButton.Attributes.Add("onclick","finish(true);");
            _finishButton.Name = "cancelButton";
            _finishButton.ID = "cancelButton";
            if(_undoButton.Value.Equals("")) _undoButton.Value = "Undo";
            _undoButton.Attributes.Add("onclick","undoChange();");
            _undoButton.Name = "undoButton";
            _undoButton.ID = "undoButton";

            //render demo
            if(_layout==null || _layout.Html.Equals("")){
                output.Write("    <table cellspacing=0 cellpadding=1 width="+this.Width+" height="+this.Height+" border=0>");
                // A placeholder caption is swapped in for drawing and removed afterwards, so the
                // designer always shows the caption row without saving any text to the label.
                bool showDummyFieldText = false;
                if("".Equals(this._fieldDisplayTextLabel.Text)){
                    showDummyFieldText = true;
                    this._fieldDisplayTextLabel.Text = "Text field label";
                }
                output.Write("            <tr><td colspan=2>");
                _fieldDisplayTextLabel.RenderControl(output);
                output.Write("</td></tr>");
                if(showDummyFieldText) this._fieldDisplayTextLabel.Text = "";
                output.Write("            <tr>");
                output.Write("            <td valign=top width="+this.Width+" colspan=2 align=center height=100%>");
                output.Write("                    <table border=0 width="+this.Width+" height=100% cellpadding=1>");
                output.Write("                            <tr><td width="+this._previewPaneStyle.Width+" align=center>");
                // The sample uses GetStyleOfBody and BadWordHighlightStyle, so edits to
                // PreviewPaneStyle show up in the designer.
                output.Write("    <table border=1 cellpadding=0 cellspacing=0 id='documentTextPanel' width="+this.PreviewPaneStyle.Width+" height="+this.PreviewPaneStyle.Height+"><tr><td valign=top align=left style='"+PreviewPaneStyle.GetStyleOfBody()+"'>This is <font style='"+this.PreviewPaneStyle.BadWordHighlightStyle+"'>highlighted</font>.</td></tr></table>");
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
                output.Write("                    <tr><td>");
                _ignoreAllButton.RenderControl(output);
                output.Write("                    </td></tr>");
                // Unlike the runtime layout, the design view of the built-in layout never includes
                // the Add button.
                output.Write("                    <tr><td>");
                _changeButton.RenderControl(output);
                output.Write("                    </td></tr>");
                output.Write("                    <tr><td>");
                _changeAllButton.RenderControl(output);
                output.Write("                    </td></tr>    ");
                if (_undoButton.Visible){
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
            }else{

                // The design-time template pass uses the same first-match rule, but it always
                // renders the Add button, tests UndoButton last, and has no FieldDisplayLabel
                // case, so such a segment is written as text.
                foreach(string htm in _layout.HtmlArray) {
                    if(htm.IndexOf("<PreviewPane/>")>-1){
                        output.Write("<table border=1 cellpadding=0 cellspacing=0 width="+this.PreviewPaneStyle.Width+" height="+this.PreviewPaneStyle.Height+"><tr><td valign=top align=left style='"+PreviewPaneStyle.GetStyleOfBody()+"'>This is <font style='"+this.PreviewPaneStyle.BadWordHighlightStyle+"'>highlighted</font>.</td></tr></table>");
                    }else if (htm.IndexOf("<IgnoreButton/>")>-1){
                        IgnoreButton.RenderControl(output);
                    }else if (htm.IndexOf("<IgnoreAllButton/>")>-1){
                        IgnoreAllButton.RenderControl(output);
                    }else if (htm.IndexOf("<ChangeButton/>")>-1){
                        ChangeButton.RenderControl(output);
                    }else if (htm.IndexOf("<ChangeAllButton/>")>-1){
                        ChangeAllButton.RenderControl(output);
                    }else if (htm.IndexOf("<FinishButton/>")>-1){
                        FinishButton.RenderControl(output);
                    }else if (htm.IndexOf("<ChangeToLabel/>")>-1){
                        ChangeToLabel.RenderControl(output);
                    }else if (htm.IndexOf("<ChangeToBox/>")>-1){
                        ChangeToBox.RenderControl(output);
                    }else if (htm.IndexOf("<SuggestionsLabel/>")>-1){
                        SuggestionsLabel.RenderControl(output);
                    }else if (htm.IndexOf("<SuggestionsBox/>")>-1){
                        SuggestionsBox.RenderControl(output);
                    }else if (htm.IndexOf("<AddButton/>")>-1){
                        AddButton.RenderControl(output);
                    }else if (htm.IndexOf("<UndoButton/>")>-1){
                        UndoButton.RenderControl(output);
                    }else output.Write(htm);
                }
            }
        }
    }
}
