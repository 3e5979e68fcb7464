using System;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Internal class used by all interfaces to provide client-side string-based scripts.
	/// </summary>
	internal class JSProv
	{
        #region Script Includes

        /// <summary>
        /// The page argument is unused; the URL comes from Globals.clientFilesFolder alone.
        /// </summary>
        public static string rsw_Launcher_includes(System.Web.UI.Page page){
            return "<script type='text/javascript' src='"+Globals.clientFilesFolder+"launcher.js' ></script>";
        }

        public static string rsw_Web_includes(System.Web.UI.Page page){
            return "<script type='text/javascript' src='"+Globals.clientFilesFolder+"popup.js'></script>";
        }
        
		/// <summary>
		/// Returns string of js script includes
		/// </summary>
		/// <returns>String containing js script includes</returns>
		public static string rsw_INLINE_includes(System.Web.UI.Page page, ClientFilesLocation location)
		{
            // The CDATA markers keep the inline block valid when the page is parsed as XHTML. The
            // two style URLs are set after inline.js is included.
            return "<script type='text/javascript' src='"+Globals.clientFilesFolder+"inline.js"+
                "'></script><script type='text/javascript'>/*<![CDATA[*/"+
                "rsw_rs_styleURL = '"+rsw_CSS_inline_includes_URL(page, location) +
                    "'; rsw_rs_menu_styleURL = '"+rsw_CSS_menu_includes_URL(page, location)+"';/*]]>*/</script>";
		}

        public static string rsw_CSS_inline_includes_URL(System.Web.UI.Page page, ClientFilesLocation location)
        {
            return Globals.clientFilesFolder+"rs_style.css";
        }

        public static string rsw_CSS_menu_includes_URL(System.Web.UI.Page page, ClientFilesLocation location){
            return Globals.clientFilesFolder+"menu.css";
        }

        public static string rsw_CSS_includes(System.Web.UI.Page page, ClientFilesLocation location)
        {
            return "<link href='" + rsw_CSS_inline_includes_URL(page, location) + "' type='text/css' rel='stylesheet' />"
                + "<link href='" + rsw_CSS_menu_includes_URL(page, location) + "' type='text/css' rel='stylesheet' />";
        }

		/// <summary>
		/// String used in <see cref="Zallavio.RapidSpellLauncher"/>.
		/// Appears in inline includes and when launching the dialog box.
		/// </summary>
		public static string rsw_includes = "<script type='text/javascript'>var oldEvt2 = document.onclick; " +
			"document.onclick = function(ev) { " +
				"if (oldEvt2) oldEvt2();" +
				"var gEvent;if(window.event){gEvent=window.event;}else{gEvent=ev;}" +
				"var gTar;if(gEvent.target){gTar=gEvent.target;}" +
					" else {gTar = gEvent.srcElement;}" +
				"var gParent;" +
					" if(gTar!=null && gTar.parentNode){gParent=gTar.parentNode;}" +
						" else {gParent=gTar.parentElement;}" +
				"if(gTar!=null && gTar.className!='rs_err_hl' && " +
					"(gParent==null || gParent.className!='rs_err_hl')){" +
					" rsw_hideCM(); }}; var " +
				"oldEvtRESIZE = window.onresize; window.onresize = function() { " +
				"if (oldEvtRESIZE) oldEvtRESIZE(); " +
				"rsw__resize(); };</script>";


		/// <summary>
		/// String used in <see cref="Zallavio.RapidSpellLauncher"/> TextBoxes.
		/// Added at the point where a TextBox is converted into a RapidSpell
		/// TextBox. 
		/// </summary>
		public static string rsw_TB_includes = "<script type='text/javascript'>var oldEvt = window.onload; window.onload = function()" +
			" { if (oldEvt) oldEvt(); "+
			" rsw__init(); };</script>\r\n";

        #endregion

        #region Finish Handling Methods

		/// <summary>
		/// Gets javascript for displaying the finished spell check message
		/// </summary>
		/// <returns>The javascript as a string</returns>
		public static string getFinishedMessageJS(string finishedText)
		{
			// finishedText is placed inside a double-quoted JavaScript string without escaping, so
			// it must not contain a double quote, a backslash or a line break.
			return "alert(\"" + finishedText + "\");";
		}

		/// <summary>
		/// Gets javascript for displaying the No Errors Found message
		/// </summary>
		/// <returns>The javascript as a string</returns>
		public static string getNoErrorsMessageJS(string noErrorsText)
		{
			return "alert(\"" + noErrorsText + "\");";
		}

		#endregion
        
		#region Main Script Bodies

		/// <summary>
		/// Gets the main script body (without finish handling methods, and without
		/// saving any results (who ignored, learned, if alias, etc.), if required;
		/// this JS is prepended to this javascript.)
		/// </summary>
		/// <returns>Main script body as a string</returns>
		public static string getMainBodyJS(string noSuggestionsText, 
			bool useBackSlashR, bool useBackSlashN,
			int scriptFilterLevel, string removeDuplicateWordText,
			string finishedMessageJS, string noErrorsMessageJS,
			string changeNotifyCode, string addingText, LanguageType guiLanguage,
            bool subDomainOperation, string openerWindow, bool enableUndo, string CSSLink) 
		{
            // newlineRule is "\n" when both flags are false, "\r" or "\n" when only one is set,
            // and "\r\n" when both are set. The C# "\\n" emits a backslash and an n, which
            // JavaScript reads as an escape. openerWindow is passed to eval, so it must be a
            // JavaScript expression. enableUndo is lowercased to give a JavaScript boolean. A null
            // CSSLink becomes an empty string. subDomainOperation is not used.
            return "//Copyright 2002-2007 Zallavio Inc. - This code may not be redistributed without a purchased license.\nvar badWords;"+
                "var openerWindow=eval('"+openerWindow+"');"+
                "var enableUndo="+enableUndo.ToString().ToLower()+";"+
                "var noSuggestionsText=\"" + noSuggestionsText + "\";var newlineRule=\"" + 
				((useBackSlashR == false && useBackSlashN == false) ?  
					("\\n") : ("")) + (useBackSlashR == true ? ("\\r") : ("")) 
					+ (useBackSlashN == true ? ("\\n") : ("")) + "\";" +
                    "var scriptFilterLevel="+scriptFilterLevel+"; var removeDuplicateWordText=\"" +
                    removeDuplicateWordText+"\";var cssLink=\""+((CSSLink!=null && CSSLink!="")?
                    CSSLink:"")+"\";"+
					"function finishedMessageJS(){" + finishedMessageJS + "};" +
					"function noErrorsMessageJS(){" + noErrorsMessageJS + "};" +
					"function changeNotifyCode(index){" + changeNotifyCode + ";}"+
					"var addingText = \"" + addingText + "\"; " +
					"var guiLanguage=\"" + guiLanguage + "\";";
		}

		/// <summary>
		/// Gets the inline JS string for adding new words
		/// </summary>
		/// <returns>JS string</returns>
		public static string getAddButtonInformJS(string addButtonText)
		{
			// Runs inside a frame and reaches the parent document's first form. The button is
			// re-enabled only while the parent has not finished the check.
			return"<script type='text/javascript'>function inform(){" +
				"if(parent.document.forms[0].addButton)" +
				"{parent.document.forms[0].addButton.value='" + addButtonText + 
				"';if(!parent.spellCheckFinished)parent.document.forms[0].addButton.disabled=false;}" + 
				"parent.onWordAdded();}" + 
				"window.onload=inform;</script>";
		}

		/// <summary>
		/// Produces the onQuit function for the last spell-check dialog box to
		/// be displayed before the operation is finished. 
		/// </summary>
		/// <param name="openerWindow">Name of the window containing this; useful when opening in popup.</param>
		/// <param name="interfaceObject">Name of the IRapidSpellForm componenent whose setText method will be called (for sub-domain operation where none of the JS works unless code put in interface object.</param>
		/// <param name="createdPopUpWindow">True if user has specified that the dialog
		/// box should open in a new popup window; false otherwise.</param>
		/// <param name="finishClosesWindow">True if finish should close the window; false
		/// if it is to return focus to the opener window.</param>
		/// <param name="isIEBrowser">True if this is Internet Explorer; false otherwise.</param>
		/// <returns>String of javascript declaring the interface object and the finish function</returns>
		public static string getFinishFunctionJS(string openerWindow, string interfaceObject, bool createdPopUpWindow,
			bool finishClosesWindow, bool isIEBrowser)
		{
			string unloadStr = "onunload";

			// With a null interfaceObject the JavaScript variable is declared but left undefined,
			// so a popup finish with an empty callBack sets no text.
			string ret = (interfaceObject == null) ? "var interfaceObject;"
				: "var interfaceObject = " + openerWindow + "." + interfaceObject + ";";
			// finish retries every 500 ms while addingWord is true, so a word being added
			// completes before the text is handed back.
			ret += @"function finish(closeWindow){if(addingWord){setTimeout('finish('+closeWindow+')', 500);return;}";
			ret += @"if(mode == ""popup""){";

            ret+=@"if(callBack==""""){if (interfaceObject) interfaceObject.setText(text);}";
            // When document.all exists, callBack is resolved on the opener itself; otherwise it is
            // resolved through the opener's document.
            ret+=@" else {if(document.all){";
			ret+=@"eval('"+openerWindow+".'+callBack+'.value= text');";
            ret+=@"} else{";
            ret+=@" eval('"+openerWindow+".document.'+callBack+'.value= text') ;";
            ret+=@"}";
            ret+=@"}";
			
			//If the form was opened in a popup window then close it here
			if(createdPopUpWindow) 
				ret+=@"this.close();";
			else if(finishClosesWindow)
				ret+="if(closeWindow==true){this.close();} else { window."+unloadStr+"=null;postFinishedEventToOpener();}";
			else 
				ret+=@"window."+unloadStr+"=null;postFinishedEventToOpener();";

            // Outside popup mode, the corrected text goes into the CorrectedText field and the
            // form is posted. In popup mode, when the window stays open, onunload is cleared first
            // so that windowClosing does not call postFinishedEventToOpener a second time.
            // isIEBrowser is not used.
            ret+=@"} else { document.forms[0].CorrectedText.value = text;document.forms[0].submit();}}";

			return ret;
		}
		#endregion
		
		#region Form and Text-Box Functions

        /// <summary>
        /// The output begins with a quote and a semicolon, so it must follow script that left a
        /// string literal open, such as the output of getDocumentTextBoxStyleJS. showXMLTags is the
        /// inverse of ignoreXML.
        /// </summary>
        public static string getGlobalVarsJS(string mode, bool ignoreXML, string callBack, string userDictionaryFile){
            return "    \";mode='"+mode+"';showXMLTags="+(!ignoreXML).ToString().ToLower()+";" +
                "callBack='"+callBack+"';userDicFile='"+userDictionaryFile+"';";
        }

		/// <summary>
		/// Gets javascript for globally declared funcitons that are used
		/// by all interfaces
		/// </summary>
		/// <returns>String containing js script with global functions</returns>
		public static string getGlobalFuncsJS(bool subDomainOperation, 
			bool postBackOnFinish, string openerWindow, string rswlClientID, 
					string finishedListener, bool informFinishListenerOfState, bool isIEBrowser)
		{
			string unloadStr = "onunload";

			string scriptBody = "";

			//ensure that onload and onunload are ok
			scriptBody += "window.onload=refresh;";
			// These assignments replace any existing onload and onunload handlers instead of
			// chaining them.
			scriptBody += "window." + unloadStr + "=windowClosing;";

			scriptBody += "function windowClosing(){";
			// The opener's postback function is called only if the opener defines it.
			if(postBackOnFinish)
                scriptBody+="if ("+openerWindow+"._rsPostBack"+rswlClientID+") "+openerWindow+
                    "._rsPostBack"+rswlClientID+"();";
			// finishedListener must not be null, because Equals is called on it. An empty string
			// means no listener is notified.
			if(!finishedListener.Equals(""))
				scriptBody+="postFinishedEventToOpener();";
			scriptBody+="}\r\n";

			scriptBody+="    function postFinishedEventToOpener(){ ";

			//if an opener finish handler has been specified, make sure the opener calls it:
			if(!finishedListener.Equals(""))
				if(informFinishListenerOfState)
                    scriptBody+="if ("+openerWindow+"."+finishedListener+") "+openerWindow+"."+
						finishedListener+"(spellCheckFinished);";
				else 
                    scriptBody+="if ("+openerWindow+"."+finishedListener+") "+openerWindow+"."+
						finishedListener+"();";
			scriptBody+=" }";
				
			return scriptBody;
		}


		/// <summary>
		/// The handler returns false, so submitting the form runs change() instead of posting.
		/// </summary>
		public static string getFormOnSubmitJS()
		{
			return "document.forms[0].onsubmit=RSWonSubmit;" +
				"function RSWonSubmit(){change(); return false;}";        
		}

		/// <summary>
		/// Returns an unterminated string literal; the leading quote from getGlobalVarsJS closes
		/// it.
		/// </summary>
		public static string getDocumentTextBoxStyleJS(){
            return " documentTextBoxStyle = \"    \\";
		}
		#endregion

	}
}
