using System;
using System.Text;
using System.Web.UI;
using Zallavio.RapidSpell;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Integrates a (ASP.NET) webpage into the RapidSPell spell checking system, sut for holding a collection of launchers
    /// and begining spell checks on all of them at the same time. 
    /// </summary>
    [
    DefaultProperty("RapidSpellWebLaunchers"),
    TypeConverterAttribute(typeof(ExpandableObjectConverter)),
    ParseChildren(true),
    PersistChildren(false),
    Designer(typeof(Zallavio.RapidSpell.Design.RapidSpellWebMultipleDesigner))
    ]
    public class RapidSpellWebMultiple : WebControl, INamingContainer, IPostBackEventHandler
    {
        #region private variables
        
        /// <summary>
        /// The check spelling button.
        /// </summary>
        private RSButton _button;
        private LanguageType _guiLanguage = LanguageType.ENGLISH;
        /// <summary>
        /// Member variable for ShowButton.
        /// </summary>
        private bool _showButton = true;
        /// <summary>
        /// Member variable for ShowFinishedMessage.
        /// </summary>
        private bool _showFinishedMessage = true;
        /// <summary>
        /// Member variable for FinishedListener.
        /// </summary>
        private string _finishedListener = "";
        /// <summary>
        /// Member variable for tabIndex.
        /// </summary>
        private short _tabIndex = 0;
        /// <summary>
        /// Member variable for RapidSpellWebLauncherCollection.
        /// </summary>
        private RapidSpellWebLauncherCollection _rapidSpellWebLaunchers = new RapidSpellWebLauncherCollection();
        /// <summary>
        /// A flag that gets set if a WebLauncher is found in the collection of referenced controls
        /// </summary>
        bool collectionContainsInline = false;
        /// <summary>
        /// Member variable for FinishedText.
        /// </summary>
        private string _finishedText = "The Spelling Check Is Complete.";
        /// <summary>
        /// Member variable for IgnoreEmptyTextBoxes.
        /// </summary>
        private bool _ignoreEmptyTextBoxes = true;
        /// <summary>
        /// Member variable for PostBackOnFinish.
        /// </summary>
        private bool _postBackOnFinish = false;
        /// <summary>
        /// Member variable for WindowWidth.
        /// </summary>
        private int _windowWidth = 370;
        /// <summary>
        /// Member variable for WindowHeight.
        /// </summary>
        private int _windowHeight = 400;
        /// <summary>
        /// Member variable for WindowX.
        /// </summary>
        private int _windowX = 100;
        /// <summary>
        /// Member variable for WindowY.
        /// </summary>
        private int _windowY = 100;                                
        /// <summary>
        /// Member variable for buttonImages.
        /// </summary>
        private string[] _buttonImages=new string[3];
        /// <summary>
        /// Member variable for sSLFriendly.
        /// </summary>
        private bool _sslFriendly = false;
        /// <summary>
        /// the client side script code
        /// </summary>
        private string controlClientScript= "";
        /// <summary>
        /// The javascript variable lists of the launchers and their types
        /// </summary>
        private string jsCollectionVars = "";
        /// <summary>
        /// Member variable for useSmoothTransitions.
        /// </summary>
        private bool _useSmoothTransitions = true;
        /// <summary>
        /// A flag to make sure the control is only set up and registered once, as per this example:
        /// http://aspnet.4guysfromrolla.com/articles/120705-2.aspx
        /// </summary>
        private bool setUpAndRegistered = false;
        /// <summary>
        /// A string passed to the control as the 'name' of a JS handler (without round brackets) to 
        /// be part of the Started() event - which fires per textbox at the start of its spell check.
        /// The JS function that has this name must have one argument which will receive the text
        /// box object that is being checked by this instance of RapidSpell on the client machine
        /// </summary>
        private string _startedOnTextBoxListener = "";
        /// <summary>
        /// A string passed to the control as the 'name' of a JS handler (without round brackets) to 
        /// be part of the Finished() event - which fires per textbox after its spell check has completed.
        /// The JS function that has this name must have one argument which will receive the text
        /// box object that has just been checked by this instance of RapidSpell on the client machine.
        /// </summary>
        private string _finishedOnTextBoxListener = "";
        /// <summary>
        /// Whether the control should automatically fire off a spell check when any of its constituent 
        /// launchers know their text IsValid=False.  This might happen if only some of the constituent
        /// launchers contain spelling errors, for example 
        /// </summary>
        private bool _autoLaunchWhenTextInvalid = false;
        /// <summary>
        /// Option to leave the spelling window open at the end  
        /// </summary>
        private bool _closeWindowWhenFinished = true;
        /// <summary>
        /// A flag to tell the client-side bootstrapping code that it needs to tell this RSM
        /// instance to begin its spell checking once the JS client code has loaded, because at 
        /// least one constituent RL has invalid text, and AutoLaunchWhenTextInvalid=True 
        /// </summary>
        bool launchersAreValid = true;
        #endregion

        public RapidSpellWebMultiple()
        {
            _button=new RSButton("button");
            // This sets the button caption and finished text in the default language before any
            // property is assigned.
            updateUIText();
        }
        #region public properties        
        /// <summary>
        /// Whether to start the spell check automatically when constituent launchers are
        /// IsValid=false.
        /// </summary>
        [
            Category("Validator"),
            Description("Whether to start the spell check automatically when constituent launchers are IsValid=false."),
            NotifyParentProperty(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            PersistenceMode(System.Web.UI.PersistenceMode.Attribute)
        ] 
        public bool AutoLaunchWhenTextInvalid
        {
            get{return _autoLaunchWhenTextInvalid;}
            set{_autoLaunchWhenTextInvalid=value;}
        }
        
        /// <summary>
        /// The finished text the user sees when pop up spellchecker has finished.    
        /// </summary>
        [
            Category("Appearance-Text"),
            Description("The text displayed when the spell check finishes."),
            NotifyParentProperty(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            PersistenceMode(System.Web.UI.PersistenceMode.Attribute)
        ] 
        public string FinishedText
        {
            get{return _finishedText;}
            set{_finishedText=value;}
        }
        /// <summary>
        /// Enabled state of the control.
        /// </summary>
        [Category("Behavior"), 
        Description("Enabled state of the control."), 
        NotifyParentProperty(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        PersistenceMode(System.Web.UI.PersistenceMode.Attribute)] 
        public override bool Enabled {
            get {
                return base.Enabled; 
            }
            set {
                base.Enabled=value;
                // Enabled is mirrored onto the button so a disabled control cannot start a check.
                this.Button.Enabled=value;
            }
        }
        
        /// <summary>
        /// name of a JavaScript function (without brackets) that should be called
        /// when spell checking is finished.
        /// </summary>
        [Category("Client Scripting"), 
        Description("[Optional] The name of a JavaScript function (without brackets) that should be called when pop up spell checking is finished."),
        NotifyParentProperty(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        PersistenceMode(System.Web.UI.PersistenceMode.Attribute)] 
        public string FinishedListener {
            get {return _finishedListener;}
            set {_finishedListener=value;}
        }
        /// <summary>
        /// name of a JavaScript function (without brackets) that should be called
        /// when spell checking is started, per text box. 
        /// Function named here must have one argument which 
        /// will receive the text box object that is being checked by that launcher 
        /// </summary>
        [Category("Client Scripting"), 
        Description("[Optional] The name of a JavaScript function (without brackets) that should be called when spell checking is started, per text box. Function named here must have one argument which will receive the text box object that is being checked"),
        NotifyParentProperty(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public string StartedOnTextBoxListener
        {
            get{ return _startedOnTextBoxListener;}
            set{ _startedOnTextBoxListener=value;}
        }
        /// <summary>
        /// name of a JavaScript function (without brackets) that should be called
        /// when spell checking for an individual textbox/inline is finished. 
        /// Function named here must have one argument which 
        /// will receive the text box object that has been checked 
        /// </summary>
        [Category("Client Scripting"), 
        Description("[Optional] The name of a JavaScript function (without brackets) that should be called when spell checking is finished, per text box. Function named here must have one argument which will receive the text box object that is being checked"),
        NotifyParentProperty(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public string FinishedOnTextBoxListener
        {
            get{ return _finishedOnTextBoxListener;}
            set{ _finishedOnTextBoxListener=value;}
        }
        
        /// <summary>
        /// Whether to show the popup dialog at the end of the spell check.
        /// </summary>
        [
            Category("Behavior"),
            Description("Whether to show the popup dialog at the end of the spell check."), 
            NotifyParentProperty(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            PersistenceMode(System.Web.UI.PersistenceMode.Attribute)
        ] 
        public bool ShowFinishedMessage
        {
            get{return _showFinishedMessage;}
            set{_showFinishedMessage=value;}
        }

        /// <summary>
        /// Whether to close the popup at the end of the spell check.
        /// </summary>
        [
            Category("Behavior"), 
            Description("Whether to close the popup at the end of the spell check."), 
            NotifyParentProperty(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            PersistenceMode(System.Web.UI.PersistenceMode.Attribute)
        ] 
        public bool CloseWindowWhenFinished
        {
            get{return _closeWindowWhenFinished;}
            set{_closeWindowWhenFinished=value;}
        }
        /// <summary>
        /// Returns false when the requesting browser is Safari, which cannot use smooth transitions
        /// </summary>
        private bool BrowserIsSmoothUpdateCapable
        {
            get{
                int pos=-1;
                bool is_safari=false;
                bool safari_version_ok=false;
                try
                {
                    // Any user agent containing "SAFARI" in any case counts as Safari. This
                    // includes other browsers that put that token in their agent string.
                    is_safari = (this.Page!=null 
                                && this.Page.Request!=null 
                                && this.Page.Request.Headers["User-Agent"]!=null
                                && (pos=this.Page.Request.Headers["User-Agent"].ToUpper().IndexOf("SAFARI"))>-1
                                );
                    if(is_safari && pos>-1)
                        safari_version_ok=(this.Page.Request.Headers["User-Agent"].Length>=pos+7+1
                            && Convert.ToInt32(this.Page.Request.Headers["User-Agent"][pos+7])<4);
                }
                catch(Exception){
                    // If reading the header fails, the browser is treated as non-Safari and smooth
                    // updates remain allowed.
                    is_safari=false;
                }
                // Only the Safari test decides the result, and safari_version_ok has no effect on
                // it.
                return (!is_safari);
            }
        }
        /// <summary>
        /// Whether to transition between text boxes smoothly, set to false for v2 behavior
        /// </summary>
        [
            Category("Behavior"),
            Description("Whether to transition between text boxes smoothly, set to false for v2 behavior"), 
            NotifyParentProperty(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            PersistenceMode(System.Web.UI.PersistenceMode.Attribute)
        ] 
        public bool UseSmoothTransitions   
        {
            get{ return _useSmoothTransitions;}
            set{ _useSmoothTransitions=value;}
        }
        /// <summary>
        /// Whether to ignore text boxes that are empty.  
        /// </summary>
        [
            Category("Behavior"),
            Description("Whether to ignore text boxes that are empty."), 
            NotifyParentProperty(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            PersistenceMode(System.Web.UI.PersistenceMode.Attribute)
        ] 
        public bool IgnoreEmptyTextBoxes
        {
            get{ return _ignoreEmptyTextBoxes;}
            set{ _ignoreEmptyTextBoxes=value;}
        }
        /// <summary>
        /// Whether to run in SSL friendly mode, setting this to true prevents 'leaving secure site'
        /// warning messages in IE.  Requires a file called 'blank.html' in the same folder as this page  
        /// </summary>
        [
            Category("Behavior"),
            Description("Whether to run in SSL friendly mode, setting this to true prevents 'leaving secure site' warning messages in IE.  Requires a file called 'blank.html' in the same folder as this page  "), 
            NotifyParentProperty(true),
            Browsable(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            PersistenceMode(System.Web.UI.PersistenceMode.Attribute)
        ] 
        public bool SSLFriendly
        {
            get{ return _sslFriendly;}
            set{ _sslFriendly=value;}
        }        
        /// <summary>
        /// The window width (in pixels), when used in Mode=popup.
        /// </summary>
        [
            Category("Layout"),
            Description("Sets the window width (in pixels), when used in Mode=popup."), 
            NotifyParentProperty(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            PersistenceMode(System.Web.UI.PersistenceMode.Attribute)
        ] 
        public int WindowWidth
        {
            get{return _windowWidth;}
            set{_windowWidth=value;}
        }
        /// <summary>
        /// The window height (in pixels), when used in Mode=popup.
        /// </summary>
        [
            Category("Layout"),
            Description("Sets the window height (in pixels), when used in Mode=popup."), 
            NotifyParentProperty(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            PersistenceMode(System.Web.UI.PersistenceMode.Attribute)
        ] 
        public int WindowHeight
        {
            get{return _windowHeight;}
            set{_windowHeight=value;}
        }
        /// <summary>
        /// The window X position (in pixels), when used in Mode=popup.
        /// </summary>
        [
            Category("Layout"),
            Description("Sets the window X position (in pixels), when used in Mode=popup."), 
            NotifyParentProperty(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            PersistenceMode(System.Web.UI.PersistenceMode.Attribute)
        ] 
        public int WindowX
        {
            get{return _windowX;}
            set{_windowX=value;}
        }
        /// <summary>
        /// The window Y position (in pixels), when used in Mode=popup.
        /// </summary>
        [
            Category("Layout"),
            Description("Sets the window Y position (in pixels), when used in Mode=popup."), 
            NotifyParentProperty(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            PersistenceMode(System.Web.UI.PersistenceMode.Attribute)
        ] 
        public int WindowY
        {
            get{return _windowY;}
            set{_windowY=value;}
        }        

        /// <summary>
        /// Always false, view state is not used by this control
        /// </summary>
        public override bool EnableViewState
        {
            // View state is always off, so every property must be set again on each request from
            // markup or code.
            get{return false;}
        }

        /// <summary>
        /// ids of RapidSpellWebLauncher/RapidSpellWInline controls to start when this control is 
        /// clicked (can also be set to a container
        /// control such as DataGrid, which contains RapidSpellWebLauncher/RapidSpellWInline).
        /// </summary>
        [
            Category("Behavior"),
            Description("The ID's (comma delimited - no spaces) of the RapidSpellWebLauncher/RapidSpellWInline controls to start when the button is clicked (can also be set to a container control such as DataGrid, which contains RapidSpellWebLauncher/RapidSpellWInline)."), 
            NotifyParentProperty(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            PersistenceMode(System.Web.UI.PersistenceMode.Attribute)
        ] 
        public RapidSpellWebLauncherCollection RapidSpellWebLaunchers
        {
            get{return _rapidSpellWebLaunchers;}
            set{_rapidSpellWebLaunchers=value;}
        }
        
        /// <summary>
        /// Whether to show the launcher button (set to false to hide button/images).
        /// The client-side code will be written regardless.
        /// </summary>
        [
            Category("Appearance"), 
            Description("Whether to show the launcher button (set to false to hide button/images).  The client-side code will be written regardless."), 
            NotifyParentProperty(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            PersistenceMode(System.Web.UI.PersistenceMode.Attribute)
        ] 
        public bool ShowButton
        {
            get{return _showButton;}
            set{
                // Hiding the button shrinks the control to 8 by 0, but showing it again does not
                // restore the size. The client script is still registered.
                if (!value)
                {
                    Width=new Unit(8);
                    Height=new Unit(0);
                }
                _showButton=value;
            }
        }
        /// <summary>
        /// The mouse out (ie. not mouse over) button image URL (optional).
        /// </summary>
        [
            Category("Appearance"),
            Description("The button image URL. This is for mouse out (ie. not mouse over) and is optional."), 
            NotifyParentProperty(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            PersistenceMode(System.Web.UI.PersistenceMode.Attribute)
        ] 
        public string ButtonImageMouseOut
        {
            get{ return _buttonImages[0];}
            set{ _buttonImages[0]=value;}
        }
        /// <summary>
        /// The mouse over button image URL (optional).
        /// </summary>
        [
            Category("Appearance"),
            Description("The button image URL. This is for mouse over and is optional."), 
            NotifyParentProperty(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            PersistenceMode(System.Web.UI.PersistenceMode.Attribute)
        ] 
        public string ButtonImageMouseOver
        {
            get{ return _buttonImages[1];}
            set{ _buttonImages[1]=value;}
        }

        /// <summary>
        /// The mouse down (ie. click) button image URL (optional).
        /// </summary>
        [
            Category("Appearance"),
            Description("The button image URL. This is for mouse down (click) and is optional."), 
            NotifyParentProperty(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            PersistenceMode(System.Web.UI.PersistenceMode.Attribute)
        ] 
        public string ButtonImageMouseDown
        {
            get{ return _buttonImages[2];}
            set{ _buttonImages[2]=value;}
        }
        /// <summary>
        /// Whether to post back to the server when the spell check finishes.
        /// </summary>
        [
            Category("Behavior"),
            Description("Whether to post back to the server when the spell check finishes."),
            NotifyParentProperty(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            PersistenceMode(System.Web.UI.PersistenceMode.Attribute)
        ] 
        public bool PostBackOnFinish
        {
            get{return _postBackOnFinish;}
            set{_postBackOnFinish=value;}
        }
        /// <summary>
        /// The tab order of the control, also applied to the button.
        /// </summary>
        [
        Category("Behavior"), 
        Description("The tab order of the control."), 
        NotifyParentProperty(true), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        PersistenceMode(System.Web.UI.PersistenceMode.Attribute)] 
        public override short TabIndex {
            get {
                return _tabIndex;
            }
            set {
                _tabIndex=value;
				// The tab index is mirrored onto the button, which is what actually takes focus.
				_button.TabIndex=value;
            }
        }

        /// <summary>
        /// The check spelling button.
        /// </summary>
        [
        Category("Appearance"), 
        Description("The check spelling button."), 
        NotifyParentProperty(true), 
        Browsable(true), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        PersistenceMode(System.Web.UI.PersistenceMode.InnerDefaultProperty)] 
        public RSButton Button {
            get {
                return _button;
            }
        }        
        /// <summary>
        /// The UI language.
        /// </summary>
        [
        Category("Appearance"), 
        Description("The UI language."), 
        NotifyParentProperty(true), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        PersistenceMode(System.Web.UI.PersistenceMode.Attribute)] 
        public LanguageType GuiLanguage {
            get {
                return _guiLanguage;
            }
            
            set {
                _guiLanguage=value;
                updateUIText();
            }
        }        
        #endregion       
        #region public methods

        /// <summary>
        /// Set UI textual strings based on GuiLanguage
        /// </summary>
        private void updateUIText()
        {
            // This overwrites FinishedText. Setting GuiLanguage after FinishedText therefore
            // replaces a custom message with the translated default.
            _button.Value=CultureText.Get("Check Spelling", _guiLanguage);
            _finishedText=CultureText.Get("The Spelling Check Is Complete.", _guiLanguage);
        }

        /// <summary>
        /// Returns the javascript variable lists so they can be used by the form when overlayed
        /// </summary>
        /// <returns></returns>
        public virtual string GetJSVars()
        {
            // Passing true means a data-binding container is searched instead of causing a throw.
            // This call also re-runs the validity check and sets RSMultipleID on the launchers it
            // finds.
            getControlClientScript(true);
            return jsCollectionVars;
        }

        #endregion
        #region protected methods
        /// <summary>
		/// Writes button html to output.
		/// </summary>
		/// <param name="output">The class that receive the html for the button.</param>
        protected override void RenderContents(HtmlTextWriter output)
        {
            // The function name uses ID, not ClientID, and must match the function name generated
            // in getControlClientScript.
            string launchCall=this.ID+"_RunSpellCheck(true)";
            _button.Attributes.Add("onClick",launchCall);
            if (_showButton)
            {
                // A missing or empty mouse-out image means the plain button is rendered. The other
                // two image URLs are ignored in that case.
                if (_buttonImages[0]==null || _buttonImages[0].Equals(""))
                    this._button.RenderControl(output);
                else
                {
                    string tabIndexWord="";
                    // TabIndex is only written when positive, so 0 leaves the default tab order.
                    if ((this._button.TabIndex)>0)
                        tabIndexWord="TabIndex=" + this._button.TabIndex;
                    
                    // This preloads the three images into script variables named after ClientID. A
                    // null over or down image falls back to the mouse-out image, but an empty
                    // string does not.
                    output.Write("<script type='text/javascript'>/*<![CDATA[*/"+this.ClientID+"Out=new Image();"+this.ClientID+"Out.src=\"" + this._buttonImages[0] + "\";" + this.ClientID + "Over=new Image();"+this.ClientID+"Over.src=\"" + ((this._buttonImages[1]!=null)?this._buttonImages[1]:this._buttonImages[0])  + "\";"+this.ClientID+"Down=new Image();"+this.ClientID+"Down.src=\"" + ((this._buttonImages[2]!=null)?this._buttonImages[2]:this._buttonImages[0])+ "\";" + "/*]]>*/</script>");
                    
                    // The anchor's onClick starts the check just as the plain button does.
                    output.Write("<a href=\"#stayhere\"  onClick=\"" + (Enabled ? launchCall : "") + "\" " + tabIndexWord +"><img border='0' src=\"" + this._buttonImages[0] + "\" onMouseOver=\"this.src=" + this.ClientID + "Over.src\" onMouseOut=\"this.src=" + this.ClientID + "Out.src\" onMouseDown=\"this.src=" + this.ClientID + "Down.src\" onMouseUp=\"this.src=" + this.ClientID + "Over.src\"></a>");
                }
            }

            // Auto-launch needs at least one invalid launcher and AutoLaunchWhenTextInvalid set.
            // Without inlines, the check runs directly from a startup script.
            if (!this.launchersAreValid && this.AutoLaunchWhenTextInvalid && !collectionContainsInline)
            {
                // we can safely register the startup script which uses the control's namespace and runs the launch call
                string startupScript="<script type='text/javascript'>/*<![CDATA[*/"+this.ID+"_RunSpellCheck(true);"+"/*]]>*/</script>";
                ClientScriptProxy.GetCurrent(this.Page).RegisterStartupScript(this, this.GetType(),this.ClientID+"_RSMSTARTER", startupScript, false, true);
            }
            else if(!this.launchersAreValid && this.AutoLaunchWhenTextInvalid && collectionContainsInline)
            {
                // When inlines are present, the launch call is queued in rsw_aux_oninit_handlers
                // rather than run at startup. The same key is used as in the branch above, so only
                // one starter is registered.
                ClientScriptProxy.GetCurrent(this.Page).RegisterStartupScript(this, this.GetType(),this.ClientID+"_RSMSTARTER", "<script type='text/javascript'>/*<![CDATA[*/" +
                                                                                "rsw_aux_oninit_handlers[rsw_aux_oninit_handlers.length]='"+this.ID+"_RunSpellCheck(true)';"+
                                                                                "/*]]>*/</script>", false,true);
            }
        }
        /// <summary>
        /// Writes button html to output at design time.
        /// </summary>
        /// <param name="output">The class that receive the html for the button.</param>
        public void RenderForDesign(HtmlTextWriter output)
        {
            if (_showButton)
            {
                if (_buttonImages[0]==null || _buttonImages[0].Equals(""))
                    _button.RenderControl(output);
                else
                {
                    output.Write("<a href=\"#stayhere\" ><img border='0' src=\"" + _buttonImages[0] + "\" onMouseOver=\"this.src=" + this.ClientID + "Over.src\" onMouseOut=\"this.src=" + this.ClientID + "Out.src\" onMouseDown=\"this.src=" + this.ClientID + "Down.src\" onMouseUp=\"this.src=" + this.ClientID + "Over.src\"></a>");
                }
            }
            else
            {
                output.Write("<table border=0 style='border:1px dashed #aaaaaa;' cellpadding=01 cellspacing=0 height=8 width=8><tr><td><font face='arial' size=0 font color=#999999>RSWM</font></td></tr></table>");
            }
        }

        /// <summary>
        /// Called when the control is initialized, we register this class's handler on the page's PreRender event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // Registration happens here because launchers only have their final values once the
            // page reaches PreRender.
            if (this.Page!=null)
               this.Page.PreRender += new EventHandler(RapidSpellWebMultiple_LoadComplete);
            
            base.OnInit (e);
        }
        protected override void OnPreRender(EventArgs e)
        {
           
            base.OnPreRender(e);
            // This is a fallback for when the page PreRender handler was never attached because
            // Page was null during OnInit.
            if(!this.setUpAndRegistered)
                this.SetUpAndRegister(false);
           
        }

        /// <summary>
        /// Event handler for the page's PreRender, this sets up and registers the client scripts.
        /// </summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Arguments of the event.</param>
        private void RapidSpellWebMultiple_LoadComplete(object sender, System.EventArgs e)
        {
            // The page's PreRender is raised before the PreRender of child controls, so this
            // handler normally runs first and OnPreRender then finds setUpAndRegistered already
            // true.
            try
            {
                this.SetUpAndRegister(false);
            }
            catch (FindLaunchersTimingException ftie)
            {
                // A launcher container that is still data binding cannot be searched yet. Setup is
                // redone from that container's PreRender, with fromDataBinder true so the
                // container is searched rather than thrown on.
                ftie.DBCtrl.PreRender += new EventHandler(DBCtrl_PreRender);
            }
        }
        private void DBCtrl_PreRender(object sender, EventArgs e)
        {
            // Passing true stops appendLauncher from throwing again for the same data binder.
            this.SetUpAndRegister(true);
        }
        #region functionality
        private void SetUpAndRegister(bool fromDataBinder)
        {
            // The flag is set before any work so the control's own OnPreRender skips a second
            // pass. That holds even when a FindLaunchersTimingException leaves the setup
            // unfinished, in which case the data binder's PreRender completes it.
            this.setUpAndRegistered=true;//so we only do the following stuff once
            // This can only turn smooth transitions off, never back on.
            if (!BrowserIsSmoothUpdateCapable)
                this.UseSmoothTransitions=false;
            
            // no point in registering the script block till the last moment, as PreRender will mean all
            // the launchers have called us with any additions they need 
            controlClientScript=getControlClientScript(fromDataBinder);
            ClientScriptProxy.GetCurrent(this.Page).RegisterClientScriptBlock(this, this.GetType(),this.ClientID+"_RSM", controlClientScript, false, true);
    
        }

        /// <summary>
        /// Just fires off a server-side event, as per required interface IPostBackEventHandler
        /// </summary>
        /// <param name="eventArgument"></param>
        public void RaisePostBackEvent(string eventArgument)
        {
            // Raises Finish.
            this.OnFinish(new System.EventArgs());
        }

        #endregion

        /// <summary>
        /// Occurs when the spell check is finished and PostBackOnFinish is true.
        /// </summary>
        [
        Description("Fired when the spell check is finished AND PostBackOnFinish==true.")
        ]
        public event System.EventHandler Finish;

        /// <summary>
		/// Raises the event that fires when the spell check is finished.
		/// </summary>
		/// <param name="e">Standard event args object.</param>
		protected virtual void OnFinish(EventArgs e)
        {
            // Handlers are optional, and nothing is raised when none are attached.
            if(Finish!=null)
                Finish(this,e);
        }
        /// <summary>
        /// A standard search and add to list method, which returns the list after appending the name of the control, IF
        /// the control is a WInline or WL - NOTE: returns such controls from any orphan forms
        /// </summary>
        /// <param name="rswlCur"></param>
        /// <param name="launcherList"></param>
        /// <returns></returns>
        private string appendLauncher(Control rswlCur, string launcherList, StringBuilder launcherTypeList, ref bool appenedLauncher, bool fromDataBind)
        {
            // Each directly listed launcher or inline contributes exactly one quoted ClientID with
            // spaces replaced by underscores. It also adds one type entry.
            if(rswlCur is RapidSpellWebLauncher || rswlCur is RapidSpellWInline)
            {
                launcherList=launcherList + "\""+ rswlCur.ClientID.Replace(' ','_') +"\"";
                this.appendLauncherType(rswlCur, launcherTypeList, rswlCur.ClientID);
                appenedLauncher=true;
                if(rswlCur is IValidator)
                    this.launchersAreValid = this.launchersAreValid && ((IValidator)rswlCur).IsValid;

                // this next bit replaces a previous implementation that required the user to 
                // set this control into each WL or WInline in order to get events for it
                if (rswlCur is RapidSpellWebLauncher)
                {
                    RapidSpellWebLauncher launcher=(RapidSpellWebLauncher)rswlCur;
                    // Only an empty RSMultipleID is replaced, so a launcher already tied to
                    // another multiple control keeps that binding.
                    if(launcher.RSMultipleID==null || launcher.RSMultipleID=="")
                        launcher.RSMultipleID=this.ID;
                }
                else   
                {
                    RapidSpellWInline launcher=((RapidSpellWInline)rswlCur);
                    if(launcher.RSMultipleID==null || launcher.RSMultipleID=="")
                        launcher.RSMultipleID=this.ID;
                }

            }
            else if(RapidSpellWebLauncherCollection.IsSupportedContainer(rswlCur))
            {
                // The first pass over a data-binding container throws instead of searching it.
                // This exception is the signal that the caller catches to defer setup.
                if(!fromDataBind && RapidSpellWebLauncherCollection.IsContainerDataBinder(rswlCur))
                    throw new FindLaunchersTimingException(rswlCur);// signal that this control should be called back later, once the data binder is bound
                bool useComma=true;
                ArrayList found=RapidSpellWebLauncherCollection.FindAllLaunchers(rswlCur);
                foreach(Control ctl in found)
                {
                    // The first control found in a container gets no leading comma. The separator
                    // before the container is added by the caller's loop.
                    if(!useComma)
                    {
                        launcherList=launcherList+",";
                        launcherTypeList.Append(",");
                    }
                    launcherList=launcherList+"\""+ ctl.ClientID.Replace(' ','_') +"\"";
                    // Every found control is appended with a type, so the two lists grow in step.
                    this.appendLauncherType(ctl, launcherTypeList, rswlCur.ClientID);

                    appenedLauncher=true;
                    if(ctl is IValidator)
                        this.launchersAreValid = this.launchersAreValid && ((IValidator)ctl).IsValid;
                    // Controls found inside a container always have RSMultipleID overwritten.
                    // Directly listed controls keep any value already set.
                    if(ctl is RapidSpellWebLauncher)
                       ((RapidSpellWebLauncher)ctl).RSMultipleID=this.ID;
                    else if(ctl is RapidSpellWInline)
                        ((RapidSpellWInline)ctl).RSMultipleID=this.ID;
                    useComma=false;
                }
            }
            return launcherList;
        }
        /// <summary>
        /// Assembles a list of 'I's or 'L's depending on the type's of control that has just been returned
        /// to appendLauncher(...), indicating to the client side script whether it should 'bind' the text box event 
        /// listeners for an inline or launcher
        /// </summary>
        /// <param name="rswlCur"></param>
        /// <param name="launcherTypeList"></param>
        /// <param name="clientID"></param>
        private void appendLauncherType(Control rswlCur, StringBuilder launcherTypeList, string clientID)
        {
            if (rswlCur is RapidSpellWebLauncher)
                launcherTypeList.Append("'L'");
            else if(rswlCur!=null) // its an inline
            {
                launcherTypeList.Append("'I'");
                collectionContainsInline=true;
            }else if(rswlCur==null)
                if(clientID.IndexOf("Inline")>-1)
                {
                    launcherTypeList.Append("'I'");
                    collectionContainsInline=true;
                }
                else 
                    launcherTypeList.Append("'L'");
        }

        private string getControlClientScript(bool fromDataBinder)
        {
            string launcherList="";
            StringBuilder launcherTypeList=new StringBuilder(""); 
            string popName=this.ID + "_PopUpWin";
            string finishedFunc=""; 
	        if(this.FinishedListener!=null && !this.FinishedListener.Equals(""))
		        finishedFunc= this.FinishedListener + "(checkCompleted);";
            string finishedMessage="";
	        if(this.ShowFinishedMessage)
		        finishedMessage = "if(spellCheckFinished)alert(\'" + CultureText.Get(this._finishedText, this.GuiLanguage).Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n") +"\');";

            #region look for launchers that are reactive - when in a dataview, they call back with their own values after the page loads, 
            // where the reactive launcher in the multi wont find them at page load time
            if(this.RapidSpellWebLaunchers!=null)
            {
                
                for(int i=0; i< this.RapidSpellWebLaunchers.Count; i++)
                {
                    // IDs are resolved through the parent's FindControl, so they must be reachable
                    // from this control's parent naming container.
                    Control cur=this.Parent.FindControl((string )this.RapidSpellWebLaunchers[i]);
                    bool append=false;
                    if(cur!=null)
                        launcherList=appendLauncher(cur, launcherList, launcherTypeList,ref append, fromDataBinder);
                    else
                    {
                        // When the ID is not found, it is emitted exactly as written. Its type is
                        // then guessed from the name by appendLauncherType.
                        launcherList=launcherList+"\"" + (string)this.RapidSpellWebLaunchers[i] +"\"";
                        append=true;
                        this.appendLauncherType(cur, launcherTypeList, (string)this.RapidSpellWebLaunchers[i]);
                    }
                    // A comma is added after every entry except the last. This is done whether or
                    // not the entry produced anything.
                    if(i<(this.RapidSpellWebLaunchers.Count-1))
                    {
                        launcherList+=",";
                        launcherTypeList.Append(",");
                    }
                    // A container holding no launchers appends nothing, which leaves a dangling
                    // comma that is removed here. For example, with IDs "a,grid,b" where grid is
                    // empty, the list becomes "a","b" rather than "a",,"b". If the empty container
                    // is the last entry, there is no trailing comma to remove.
                    if(!append && launcherList.Length>0 && launcherList[launcherList.Length-1]==',')
                    {
                        launcherList=launcherList.Substring(0,launcherList.Length-1);
                        // The type list must stay index-aligned with the launcher list, because
                        // the client script reads both with the same currentlyChecking index.
                        launcherTypeList.Remove(launcherTypeList.Length-1, 1);
                    }
                }
            }
            #endregion
            string blank="";
            // SSL friendly mode opens the popup on blank.html instead of an empty URL.
            if(this.SSLFriendly)
                blank="blank.html";
            string postBack="";
            string callPostBack="";
            if(this.PostBackOnFinish)
            {
                // The postback helper is emitted only when PostBackOnFinish is true. Calling it
                // ends in RaisePostBackEvent, which raises Finish.
                postBack="function _rsPostBack" + this.ClientID +"(){" + this.Page.GetPostBackEventReference(this)+";}";
                callPostBack="_rsPostBack" + this.ClientID +"();";
            }
            // These are the same arrays as in the script block, kept without the var declarations
            // so an overlaying form can reassign them.
            this.jsCollectionVars= "rapidSpellControls = [" + launcherList + "]; rapidSpellControlTypes = [" + launcherTypeList + "];";
            // currentlyChecking indexes both arrays. Each launcher's completion calls _NotifyDone,
            // which advances the index and calls _RunSpellCheck(false) for the next entry. The
            // chain stops early as soon as a launcher reports that it did not finish. Clicking
            // while the popup is open only focuses it. An empty text box is skipped only after the
            // first entry, because the test requires currentlyChecking greater than 0. The popup
            // is opened under the fixed name 'rspellwin'. A negative WindowX or WindowY leaves out
            // left or top. Smooth updating applies only from the second text box onward. For
            // inlines, the first entry scans all checkers for the 'overlay' state, and when any is
            // overlaid, entries that are not overlaid are passed straight to _NotifyDone. At the
            // end, the popup is closed only when CloseWindowWhenFinished is true. The finished
            // message, FinishedListener and postback then run in that order.
            string script= "<script type='text/javascript'>/*<![CDATA[*/var checking = false;var " + popName+ ";var rapidSpellControls = [" + launcherList + "]; var rapidSpellControlTypes = [" + launcherTypeList + "]; var checkCompleted=true;var currentlyChecking = 0; var rsw_mult_use_update = false; var isOverlayed=false;" + 
                "function " + this.ID + "_RunSpellCheck(buttonClick){" +
                "rapidSpellControls = [" + launcherList + "]; " +
                "rapidSpellControlTypes = [" + launcherTypeList + "]; " +
				"checkCompleted=true;"+
                "if (rapidSpellControlTypes[currentlyChecking]=='I'){" +
					(this.StartedOnTextBoxListener !=""?this.StartedOnTextBoxListener + "(document.getElementById(eval(rapidSpellControls[currentlyChecking]+\"_SpellChecker.textBoxID\")));":"") + 
					"eval(\"var curState=\"+rapidSpellControls[currentlyChecking]+\"_SpellChecker.state\");" +
					"if(currentlyChecking==0){isOverlayed=false;for(var ch=0; ch<rapidSpellControls.length; ch++){eval(\"var cs=\"+rapidSpellControls[ch]+\"_SpellChecker.state\");if(cs=='overlay')isOverlayed=true;}}" +
					"if(isOverlayed && curState!='overlay'){" +
						this.ID + "_NotifyDone(true);" +
					"} else {" +
						"eval(rapidSpellControls[currentlyChecking]+\"_SpellChecker.OnSpellButtonClicked()\");" +
					"}" +
				"} else {" +
					"if (buttonClick && " + popName + "!=null && !" + popName +".closed) {" +
						popName + ".focus();" +
					"} else {" +
						
						"if (buttonClick) {checking=true;currentlyChecking=0;}" +
						"if(" + (this.IgnoreEmptyTextBoxes?"true":"false") + " && currentlyChecking>0 && eval('rsTCInt'+rapidSpellControls[currentlyChecking]+'.getText()==\"\"'))" + this.ID+"_NotifyDone(true); else {\n" +
						"if (checking && (" + popName+ "==null || " + popName + ".closed)){ " + 
							popName+ " = window.open('"+blank+"', 'rspellwin', 'resizable=yes,scrollbars=auto,dependent=yes,toolbar=no,"+ (this._windowX>=0?"left=" + this._windowX + "," : "") + (this._windowY>=0?"top=" + this._windowY + "," : "") + "status=no,location=no,menubar=no,width="+ this._windowWidth +",height=" + this._windowHeight + "');" +
						"}"+
						"if (" + popName + "!=null && !" + popName +".closed){\n" +
							(this.StartedOnTextBoxListener !=""?this.StartedOnTextBoxListener + "(document.getElementById(eval(\"rsTCInt\"+rapidSpellControls[currentlyChecking]+\".tbName\")));" :"") + 
							"rsw_mult_use_update = " +this.UseSmoothTransitions.ToString().ToLower() + " && currentlyChecking>0;" +
							"eval('RSWL_' + rapidSpellControls[currentlyChecking] +'.OnSpellButtonClicked()');" +
							"rsw_mult_use_update = false;"+
						"} else " + this.ID+"_NotifyDone(true);\n" +
					"}}" +
				"}"+
                "} " +
                "function " + this.ID + "_NotifyDone(spellCheckFinished){" +
                "currentlyChecking++;checkCompleted=spellCheckFinished;" +
                "if(rapidSpellControlTypes[currentlyChecking-1]=='L'){" + (this.FinishedOnTextBoxListener !=""?this.FinishedOnTextBoxListener + "(document.getElementById(eval(\"rsTCInt\"+rapidSpellControls[currentlyChecking-1]+\".tbName\")));":"") + ";" +
                "} else {" + (this.FinishedOnTextBoxListener !=""?this.FinishedOnTextBoxListener + "(document.getElementById(eval(rapidSpellControls[currentlyChecking-1]+\"_SpellChecker.textBoxID\")));":"") + ";}" +
                "if(currentlyChecking < rapidSpellControls.length && spellCheckFinished){" + this.ID + "_RunSpellCheck(false);" +
                "} else {checking = false;if(" + popName + " && " + this._closeWindowWhenFinished.ToString().ToLower() + ")" + popName + ".close();currentlyChecking=0;" +
                finishedMessage + finishedFunc + callPostBack + "}}"+postBack +"/*]]>*/</script>"; 
            return script;
        }
        #endregion
    }
}
