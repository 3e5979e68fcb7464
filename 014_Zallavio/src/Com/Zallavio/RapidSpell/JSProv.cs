/*
 * Builds the client-side JavaScript for the spell-check dialog page as plain strings that the
 * caller writes into the page. The pieces depend on each other by name. The main body calls
 * finish() from getFinishFunctionJS and postFinishedEventToOpener from getGlobalFuncsJS.
 * getGlobalFuncsJS hooks the main body's refresh to window load, and getFormOnSubmitJS routes form
 * submission to change(). getDocumentTextBoxStyleJS and getGlobalVarsJS each emit half of one
 * statement, so they must be written in that order.
 */
#region Using Directives

using System;

#endregion //Using Directives

namespace Com.Zallavio.RapidSpell
{
    /// <summary>
    /// JavaScript client code provider.
    /// </summary>
    internal class JSProv
    {
        #region JSMessages

        /// <summary>
        /// The text goes verbatim inside a double-quoted JavaScript string, so it must already be
        /// valid string content; the output fits the finishedMessageJS and noErrorsMessageJS slots
        /// of getMainBodyJS.
        /// </summary>
        public static string getFinishedMessageJS(string finishedText)
        {
            string s = "";

            s = "alert(\"" + finishedText + "\");";

            return s;
        }

        public static string getNoErrorsMessageJS(string noErrorsText)
        {
            string s = "";

            s = "alert(\"" + noErrorsText + "\");";

            return s;
        }

        #endregion //JSMessages

        /// <summary>
        /// This function returns the JavaScript code needed for the server side 
        /// control to function in the client, and allows its customization in the 
        /// way described by the params.
        /// </summary>
        public static string getMainBodyJS(string noSuggestionsText, bool useBackSlashR, bool useBackSlashN,int scriptFilterLevel, string removeDuplicateWordText, string finishedMessageJS, string noErrorsMessageJS, string changeNotifyCode, string addingText, LanguageType guiLanguage, bool subDomainOperation)
        {
            // The script tracks its position in currentWordIndex and skips entries flagged in
            // ignoreWordIndexes; change and ignore actions advance through nextWord, which ends in
            // refresh. It reads badWords, whose entries carry text, start, end, suggestions and e,
            // and edits the working string text.
            string s = "";

            //this JavaScript section is included in every page, no need to change this part unless you're extending:
            s += "//Copyright 2002-2004 Zallavio Inc. - This code may not be redistributed without a purchased license.\n" +
            "var spellCheckFinished=false;var duplicateWord=false;var showXMLTags=true;var userDicFile='';var mode='popup';var callBack='';var currentWordIndex=0;var ignoreWordIndexes=new Object();var documentTextBoxStyle=\"<style></style>\";function change()" +
            "{if(currentWordIndex<badWords.length){changeWord(currentWordIndex);nextWord();}}" +
                "function changeAll() {" +
                " if (currentWordIndex < badWords.length) {" +
                " var currentWord = badWords[currentWordIndex].text; " +
                "changeWord(currentWordIndex); " +
                "for (var i = currentWordIndex + 1; i < badWords.length; i++) {" +
                " if (!ignoreWordIndexes[i] && badWords[i].text == currentWord) { " +
                "changeWord(i); " +
                "ignoreWordIndexes[i] = true;" +
                " } " +
                "} "+
                "nextWord(); "+
                "}" +
                "}" +
            "function ignoreCurrent(){if(currentWordIndex<badWords.length){nextWord();}}" +
                "function ignoreAll(){ " +
                "if (currentWordIndex < badWords.length) { " +
                 "var currentWord = badWords[currentWordIndex].text; " +
                 "for (var i = currentWordIndex + 1; i < badWords.length; i++) { " +
                  " if (!ignoreWordIndexes[i] && badWords[i].text == currentWord) { " +
                   " ignoreWordIndexes[i] = true; " +
                    " } " +
                 "} "+
                  "nextWord(); "+
                  "}}";
                // changeSuggestions copies the selected suggestion into the word box unless it
                // equals noSuggestionsText, the same placeholder option refresh inserts, so the
                // placeholder is never used as a replacement.
                s += "function changeSuggestions(){var suggestion=document.forms[0].suggestions.options[document.forms[0].suggestions.selectedIndex].text;if(suggestion!=\"";
            s += noSuggestionsText; //no suggestions
            // When nextWord runs past the last entry it disables each change or ignore button that
            // exists, and refresh then shows the finished state. textToHtml escapes angle brackets
            // only while showXMLTags is true, then turns line breaks into <br> using the pattern
            // chosen below.
            s += "\"){document.forms[0].word.value=suggestion;}}function nextWord(){while(currentWordIndex++<badWords.length&&ignoreWordIndexes[currentWordIndex]);if(currentWordIndex>=badWords.length){if(document.forms[0].changeButton!=null)document.forms[0].changeButton.disabled=true;if(document.forms[0].changeAllButton!=null)document.forms[0].changeAllButton.disabled=true;if(document.forms[0].ignoreButton!=null)document.forms[0].ignoreButton.disabled=true;if(document.forms[0].ignoreAllButton!=null)document.forms[0].ignoreAllButton.disabled=true;}refresh();}function textToHtml(t){ if(showXMLTags){ var ltexp = new RegExp(\"<\"); while(ltexp.test(t))t = t.replace(ltexp, \"&lt;\"); \tvar gtexp = new RegExp(\">\");\twhile(gtexp.test(t)) t = t.replace(gtexp, \"&gt;\"); } else {} var newlineexp = new RegExp(\"";

            // Neither flag gives \n, only useBackSlashR gives \r, only useBackSlashN gives \n, and
            // both give \r\n, in which case a lone \n is not converted.
            if (!useBackSlashR && !useBackSlashN)
            {
                s += "\\n";
            }
            if (useBackSlashR)
            {
                s += "\\r";
            }
            if (useBackSlashN)
            {
                s += "\\n";
            }

            s += "\");while(newlineexp.test(t))t = t.replace(newlineexp, \"<br>\");return t; }" +
            "\nfunction refresh(){if(currentWordIndex<badWords.length){var html=\"<html>\";html+='<head>';html+=documentTextBoxStyle;html+=\"";

            //set document.domain in the preview document for sub-domain operation
            if (subDomainOperation) s += "<scr\"+\"ipt>document.domain='zallavio.com';</scri\"+\"pt>"; //this workaround must be implemented for all client javascript involved with the "document.domain" property

            //this JavaScript section is included in every page, no need to change this part 
            s += "<\"+\"script TYPE='text/javascript'\"+\">\\n\";html+=\"function getPageCoords (el) {\\n\";html+=\"  var coords = {x: 0, y: 0};\\n\";html+=\"  do {\\n\";html+=\"    coords.x += el.offsetLeft;\\n\";html+=\"    coords.y += el.offsetTop;\\n\";html+=\"  }\\n\";html+=\"  while ((el = el.offsetParent));\\n\";html+=\"  return coords;\\n\";html+=\"}\\n\";html+=\"function scrollIntoView(el) {\\n\";html+=\"  var coords = getPageCoords(el);\\n\";html+=\"  window.scrollTo (coords.x, coords.y);\\n\";html+=\"}\\n\";html+=\"<\"+\"/script\"+\">\";html+='</head>';html+='<body marginwidth=4 marginheight=4 topmargin=4 leftmargin=4>';html+=ftr(textToHtml(text.substring(0,badWords[currentWordIndex].start)),";
            // The filter level is written as a number literal into three ftr calls: the text
            // before the bad word, the bad word itself (not passed through textToHtml) and the
            // text after it.
            s += scriptFilterLevel; //filterLevel
            s += ");html+='<span id=\"highlight\" class=\"badWordHighlight\">';html+=ftr(text.substring(badWords[currentWordIndex].start,badWords[currentWordIndex].end),";
            s += scriptFilterLevel; //filterLevel
            s += ");html+='</span>';html+=ftr(textToHtml(text.substring(badWords[currentWordIndex].end,text.length)),";
            s += scriptFilterLevel; //filterLevel
            // After writing the preview and scrolling to the highlight span, the suggestion list
            // is rebuilt. With no suggestions, the word box keeps the original word and the
            // placeholder is shown. If the first suggestion equals removeDuplicateWordText, the
            // word box is emptied and duplicateWord is set. Otherwise the first suggestion is
            // preselected.
            s += ");html+='</body></html>';" +
            "documentTextPanel.document.write(html);" +
            "documentTextPanel.document.close();" +

            //set scroll
            "documentTextPanel.scrollIntoView(documentTextPanel.document.getElementById(\"highlight\"));" +

            "document.forms[0].suggestions.options.length=0;var n=badWords[currentWordIndex].suggestions.length;if(n==0){document.forms[0].word.value=badWords[currentWordIndex].text;document.forms[0].suggestions.options[0]=new Option(\"";
            s += noSuggestionsText; //no suggestions
            s += "\");}else if (badWords[currentWordIndex].suggestions[0]==\"";
            s += removeDuplicateWordText;
            s += "\"){\tdocument.forms[0].suggestions.options[0]=new Option(badWords[currentWordIndex].suggestions[0]);document.forms[0].suggestions.selectedIndex=0;document.forms[0].word.value='';duplicateWord=true;}else{\tdocument.forms[0].word.value=badWords[currentWordIndex].suggestions[0];\tfor(var i=0;i<n;i++){\t\tdocument.forms[0].suggestions.options[i]=new Option(badWords[currentWordIndex].suggestions[i]);\t}\tdocument.forms[0].suggestions.selectedIndex=0;duplicateWord=false;}document.forms[0].word.select();" +
            "}else{var html=\"\";html+='<head>';html+=documentTextBoxStyle;html+='";

            //set document.domain for sub-domain operation
            if (subDomainOperation) s += "<scr'+'ipt>document.domain=\"zallavio.com\";</scri'+'pt>";

            // Once every word has been visited, the whole text is shown without a highlight. The
            // finished or no-errors statement runs depending on whether badWords had any entries.
            // Then spellCheckFinished is set and finish() is called with no argument, so
            // closeWindow is undefined there.
            s += "</head>';html+='<body marginwidth=4 marginheight=4 topmargin=4 leftmargin=4>';html+=textToHtml(text);html+='</body>';" +
                "documentTextPanel.document.write(html);" +
                "documentTextPanel.document.close();" +
            "document.forms[0].word.value=\"\";document.forms[0].suggestions.options.length=0;document.forms[0].suggestions.options[0]=new Option(\"";
            s += noSuggestionsText; //no suggestions
            s += "\");if(badWords.length>0){";
            s += finishedMessageJS; //finished message
            s += "} else {";
            s += noErrorsMessageJS; //no errors message

            s += "} \r\n " +
            "spellCheckFinished=true;finish();" +
            "\t}}" +
            "function changeWord(index){";
            // changeNotifyCode runs first in changeWord, before text is modified, and can read
            // index.
            s += changeNotifyCode; //optional user function to call when a word is changed
            // For a duplicate with an empty word box, start moves back one character so the
            // character before the word is removed too. Example: in "a the the b" the second "the"
            // has start 6 and end 9; start becomes 5, text becomes "a the b", and moveWordOffsets
            // shifts every later word by 0 - 4 = -4.
            s += " var newText=\"\";" +
                "if(duplicateWord && document.forms[0].word.value==''){" +
                "badWords[index].start--;" +
                "} " +
                "newText+=text.substring(0,badWords[index].start);" +
            "newText+=document.forms[0].word.value;newText+=text.substring(badWords[index].end,text.length);moveWordOffsets(document.forms[0].word.value.length-text.substring(badWords[index].start,badWords[index].end).length,index+1);text=newText;}function moveWordOffsets(delta,start){for(i=start;i<badWords.length;i++){badWords[i].start+=delta;badWords[i].end+=delta;}}" +
            "\nfunction addCurrent(){var currentWord = badWords[currentWordIndex].text;if(document.forms[0].addButton){document.forms[0].addButton.value=\"";
            // addCurrent shows addingText on the add button and disables it. It then loads
            // addWordFrame with the current URL plus fMessage=addWord, the escaped user dictionary
            // file, the entry's e field and the GUI language, and ignores all remaining copies of
            // the word.
            s += addingText;
            s += "\";document.forms[0].addButton.disabled=true;} addWordFrame.location.href=document.location.href + \"?fMessage=addWord&UserDictionaryFile=\" + escape(userDicFile) + \"&word=\" + badWords[currentWordIndex].e + \"&GuiLanguage=";
            // The LanguageType value is written as its enum name.
            s += guiLanguage;
            // ftr treats the level as bit flags: 1 removes script tags (fsb), 2 removes
            // event-handler attributes (feh), 4 removes javascript: links (fu) and 8 removes
            // PUBLIC tags (fb). Combined levels apply these in sequence, so 6 runs fu then feh and
            // 15 runs all four. Any other level returns the text unchanged, and each filter
            // repeats its replacement while the pattern still matches.
            s += "\";ignoreAll();}" +
            "\n" +
                " function ftr(tt, level){ " +
                "switch(level){ " +
                "case 1: return fsb( tt ); break; " + //script blocks
                "case 2: return feh( tt ); break; " + //event handlers
                "case 3: return ftr(ftr(tt,2),1); break; " +
                "case 4: return fu( tt ); break; " + //unsafe urls
                "case 5: return ftr(ftr(tt,4),1); break; " +
                "case 6: return ftr(ftr(tt,4),2); break; " +
                "case 7: return ftr(ftr(tt,6),1); break; " +
                "case 8: return fb(tt); break; " + //unsafe body tags
                "case 9: return ftr(ftr(tt,8),1); break; " +
                "case 10: return ftr(ftr(tt,8),2); break; " +
                "case 11: return ftr(ftr(tt,10),1); break; " +
                "case 12: return ftr(ftr(tt,8),4); break; " +
                "case 13: return ftr(ftr(tt,12),1); break; " +
                "case 14: return ftr(ftr(tt,12),2); break; " +
                "case 15: return fsb( feh( fu( fb(tt) ) ) ); break; " +
                "default: return tt; break; " +
                "} " +
                "}  function fsb(tt){ " + //remove script blocks
                //Remove script blocks with end tag
                "var exp = new RegExp(\"<script([^<])*<([ ])*/([ ])*script([ ])*\"+\">\", \"i\"); " +
                "while(exp.test(tt))tt = tt.replace(exp, \"\"); " +
                //Remove script blocks without end tag
                "var exp = new RegExp(\"<script([^<])*/([ ])*>\", \"i\"); " +
                "while(exp.test(tt))tt = tt.replace(exp, \"\"); " +
                //Remove left over script tags. This will catch:
                //  <script SRC="a+b"> - script tag with no termination tag
                //  <scriptsaxxa>
                " var exp = new RegExp(\"<script([^<])*>\", \"i\"); " +
                "while(exp.test(tt))tt = tt.replace(exp, \"\"); " +
                "return tt; " +
                "}  function feh(tt){ " + //remove event handlers
                //Remove ALL onXXX="YYY" attributes
                "var exp = new RegExp(\"(<([^>])*)on([^ |^=)*([ |=])*=([ |=])*([^ |^>])*(([^>])*>)\", \"i\"); " +
                "while(exp.test(tt))tt = tt.replace(exp, \"$1$6\"); " +
                "return tt; " +
                "}  function fu(tt){ " + //remove unsafe url links
                //Remove ALL javascript: links
                "var exp = new RegExp(\"(<([^>])*)([ |=])*=([ |=])*([^ |^>])*javascript:([^ |^>])*(([^>])*>)\", \"i\"); " +
                "while(exp.test(tt))tt = tt.replace(exp, \"$1$7\"); " +
                "return tt; " +
                "}  function fb(tt){ " + //remove script body-start tags
                //Remove PUBLIC body tags with end tag
                "var exp = new RegExp(\"<PUBLIC([ ])*:([^<])*<([ ])*/PUBLIC([ ])*\"+\">\", \"i\"); " +
                "while(exp.test(tt))tt = tt.replace(exp, \"\"); " +
                //Remove PUBLIC body tags without end tag
                "var exp = new RegExp(\"<PUBLIC([ ])*:([^<])*/([ ])*>\", \"i\"); " +
                "while(exp.test(tt))tt = tt.replace(exp, \"\"); " +
                " var exp = new RegExp(\"<PUBLIC([ ])*:([^<])*>\", \"i\"); " +
                "while(exp.test(tt))tt = tt.replace(exp, \"\"); " +
                "return tt " +
                "} ";
            //end of required JavaScript section

            return s;
        }

        public static string getAddButtonInformJS(string addButtonText)
        {
            // Meant for the page loaded into addWordFrame: on load it restores the parent's add
            // button label and re-enables it, undoing what addCurrent set. The label goes verbatim
            // inside single quotes.
            return "<script>function inform(){if(parent.document.forms[0].addButton){parent.document.forms[0].addButton.value='" + addButtonText + "';parent.document.forms[0].addButton.disabled=false;}}window.onload=inform;</script>";
        }

        public static string getFinishFunctionJS(string openerWindow, string interfaceObject, bool createdPopUpWindow, bool finishClosesWindow, bool isIEBrowser)
        {
            string notEvent = "onunload";
            // In popup mode finish hands text back to the opener, through interfaceObject.setText
            // when no callBack is set. Otherwise it assigns text to the element that callBack
            // names, through a window-level reference where document.all exists and through the
            // opener's document elsewhere. In other modes it copies text into CorrectedText and
            // submits the form.
            string s = "function finish(closeWindow){if(mode == \"popup\"){if(callBack==\"\"){if (" + openerWindow + "." + interfaceObject + ") "
            + openerWindow + "." + interfaceObject + ".setText(text);} else {if(document.all){eval('"
            + openerWindow + ".'+callBack+'.value= text');} else{ eval('"
            + openerWindow + ".document.'+callBack+'.value= text') ;}}";
            // Clearing onunload before postFinishedEventToOpener stops windowClosing, which would
            // post the event again, from running when the window later closes. With
            // finishClosesWindow, only finish(true) closes the window; the call from refresh
            // passes nothing and takes the else branch.
            if (createdPopUpWindow) //don't need to unset onclose function
                s += "this.close();";
            else if (finishClosesWindow)
                s += "if(closeWindow==true){this.close();} else { window." + notEvent + "=null;postFinishedEventToOpener();}";
            else
                s += "window." + notEvent + "=null;postFinishedEventToOpener();";

            s += "} else { document.forms[0].CorrectedText.value = text;document.forms[0].submit();}}";
            return s;
        }

        public static string getDocumentTextBoxStyleJS()
        {
            // Opens a double-quoted string and ends with a backslash line continuation, so
            // whatever is written after it stays inside the string until getGlobalVarsJS closes
            // it.
            return " documentTextBoxStyle = \"    \\";
        }

        public static string getGlobalVarsJS(string mode, bool ignoreXML, string callBack, string userDictionaryFile)
        {
           // showXMLTags is the inverse of ignoreXML, written as lower-case true or false; the
           // three strings go through toJSStringContent because they sit inside single quotes.
           return "    \";mode='" + toJSStringContent(mode) + "';showXMLTags=" + (!ignoreXML).ToString().ToLower() + ";callBack='" + toJSStringContent(callBack) + "';userDicFile='" + toJSStringContent(userDictionaryFile) + "'";
           
        }

        private static string toJSStringContent(string v)
        {
            // Escapes a value for a single- or double-quoted JavaScript string; null becomes
            // empty. Angle brackets and ampersands become hex escapes, so a</script> turns into
            // a\x3c/script\x3e, and O'Brien turns into O\'Brien.
            if (v == null) return "";
            System.Text.StringBuilder sb = new System.Text.StringBuilder(v.Length);
            foreach (char c in v)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '<': sb.Append("\\x3c"); break;
                    case '>': sb.Append("\\x3e"); break;
                    case '&': sb.Append("\\x26"); break;
                    case '\u2028': sb.Append("\\u2028"); break;
                    case '\u2029': sb.Append("\\u2029"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }


        public static string getGlobalFuncsJS(bool subDomainOperation, bool postBackOnFinish, string openerWindow, string rswlClientID, string finishedListener, bool informFinishListenerOfState, bool isIEBrowser)
        {
            string notEvent = "onunload";

            string s = "";
            // Load runs refresh, and unload runs windowClosing, which calls the opener's
            // _rsPostBack function suffixed with rswlClientID when postBackOnFinish is set. It
            // also posts the finished event when a listener is named. finishedListener must not be
            // null, and an empty name leaves postFinishedEventToOpener with an empty body.
            s += "window.onload=refresh;";
            s += "window." + notEvent + "=windowClosing;";
            s += "function windowClosing(){";
            if (postBackOnFinish)
                s += "if (" + openerWindow + "._rsPostBack" + rswlClientID + ") " + openerWindow + "._rsPostBack" + rswlClientID + "();";

            if (!finishedListener.Equals(""))
                s += "postFinishedEventToOpener();";

            s += "}\r\n";

            //finish listener JavaScript
            s += "    function postFinishedEventToOpener(){ ";
            if (!finishedListener.Equals(""))
            {
                // The listener then receives spellCheckFinished, which is still false if the
                // window closes before the last word is reached.
                if (informFinishListenerOfState)
                s += "if (" + openerWindow + "." + finishedListener + ") " + openerWindow + "." + finishedListener + "(spellCheckFinished);";
                else
                s += "if (" + openerWindow + "." + finishedListener + ") " + openerWindow + "." + finishedListener + "();";
            }

            s += " }";

            return s;
        }

        public static string getFormOnSubmitJS()
        {
            // Submitting runs change() and returns false so the page is not posted; finish's own
            // form.submit() call does not fire onsubmit, so it still posts.
            return "document.forms[0].onsubmit=RSWonSubmit;function RSWonSubmit(){change(); return false;}";
        }
    }
}
