/*
 * Builds the client-side JavaScript that lets the spell checker read and write the text being
 * checked. The constructor resolves the target name to either a client ID or a dotted form-element
 * path. It also decides from the request's browser whether an editor-specific interface can be
 * used or the plain form-field interface must replace it. GetHtmlInterfaceClassDef returns a
 * JavaScript constructor definition, and GetHtmlInterfaceObjectInstanceDef returns a statement
 * that creates an rsTCInt object. Both methods read the same fields, so they pick matching
 * constructor names.
 */
using System;
using Com.Zallavio.RapidSpell;
using System.Web.UI;

namespace Com.Zallavio.RapidSpell
{
    internal class TextBoxHtmlInterfaceFactory
    {
        #region FieldsAndProperties
        private TextComponentInterfaceType interfaceType;
        private string textComponentName;
        private String textComponentFormNameElementName=null;
        /// <summary>
        /// Set when the name has no dot, holding the control's ClientID, or the name itself if no
        /// control matches. Exactly one of this field and textComponentFormNameElementName is set,
        /// except that both stay null when the name is null.
        /// </summary>
        private String textComponentClientID=null;
        /// <summary>
        /// True when a non-TextBox interface type is requested but the browser fails the
        /// constructor's checks, which switches the output to RSStandardInterface.
        /// </summary>
        private Boolean overrideWithStandardInt = false;

        /// <summary>
        /// Each JavaScript string below declares a constructor whose objects expose getText and
        /// setText for one kind of editor, addressed by the name passed to it.
        /// </summary>
        private string _easyWebEditComponentInterfaceJS = "function RSEWEInterface(tbElementName){this.tbName = tbElementName;this.getText = getText;this.setText = setText;function getText(){"
							+"\treturn eval(this.tbName+'_EDITOR.innerHTML');"
							+"}function setText(text){"
							+"\teval(this.tbName+'_EDITOR.innerHTML = text');"
						    +"}}";

        private string _richTextComponentInterfaceJS = "function RSRTBInterface(rtbElementName){this.rtbName = rtbElementName;this.getText = getText;this.setText = setText;function getText(){"
							+"\treturn eval(this.rtbName+\"_x5\").document.body.innerHTML;"
							+"}function setText(text){"
							+"\teval(this.rtbName+\"_x5\").document.body.innerHTML = text;"
							+"\teval(this.rtbName+\"_x5\").focus();"
						    +"}}";

        private string _powerWEBTextComponentInterfaceJS = "function RSPWTBInterface(tbElementName){this.getText = getText;this.setText = setText;function getText(){"
															+"return pwGetEditorText();"
															+"}function setText(text){"
															+"pwSetEditorText(text);"
															+"}}";

        private string _radEditorTextComponentInterfaceJS = "function RSRETBInterface(tbElementName){this.tbName = tbElementName;this.getText = getText;this.setText = setText;function getText(){"
															+"\treturn document.all['radEditorContainer'+this.tbName].innerHTML;"
															+"}function setText(text){"
															+"\tdocument.all['radEditorContainer'+this.tbName].innerHTML = text;"
															+"\teval('radEditorContainer'+this.tbName).focus();"
															+"}}";

        /// <summary>
        /// This standard interface reaches the field through eval of 'document.' plus a dotted form
        /// and element name, and it is used when no client ID is known.
        /// </summary>
        private string _standardInterfaceJS = "function RSStandardInterface(tbElementName){this.tbName = tbElementName;this.getText = getText;this.setText = setText;function getText(){"
														 +"\treturn eval('document.'+this.tbName+'.value');"
														 +"}function setText(text){"
														 +"\teval('document.'+this.tbName+'.value = text') ;"
														 +"}}";
        /// <summary>
        /// Uses the same RSStandardInterface constructor name, but looks the element up by ID and
        /// alerts when it is missing. It is used when a client ID is known.
        /// </summary>
        private string _standardInterfaceJS2 = "function RSStandardInterface(tbElementName){this.tbName = tbElementName;this.getText = getText;this.setText = setText;function getText(){"
                                                 +"\tif(!document.getElementById(this.tbName)) {"
                                                 +"\t\talert('Error: element '+this.tbName+' does not exist, check TextComponentName.');"
                                                 +"\t\treturn '';" 
                                                 +"\t} else return document.getElementById(this.tbName).value;"
                                                 +"}function setText(text){"
                                                 +"\tif(document.getElementById(this.tbName)) document.getElementById(this.tbName).value = text;"
                                                 +"}}";
        #endregion ENDREGION FieldsAndProperties

        #region CtorMethod
        public TextBoxHtmlInterfaceFactory(TextComponentInterfaceType interfaceType, string textComponentName, System.Web.UI.Control namingContainer)
        {
            this.interfaceType = interfaceType;
            this.textComponentName = textComponentName;
            //if textcomponentname is set without '.' then it is a form element name
            if(textComponentName!=null && textComponentName.IndexOf(".") == -1){
                // FindControl searches only this naming container. An ID it cannot find is used
                // unchanged as the client ID.
                Control c = namingContainer.FindControl(textComponentName);
                if(c == null) textComponentClientID = textComponentName; else textComponentClientID = c.ClientID;
            }else{
                // Dotted names and null land here. For example, 'Form1.TextBox1' is later read as
                // document.Form1.TextBox1.
                textComponentFormNameElementName = textComponentName;
            }

            if (interfaceType != TextComponentInterfaceType.TextBox)
            {
                overrideWithStandardInt = true;
                // IE qualifies when major plus minor version is at least 5.5: 6 + 0 = 6 and 5 +
                // 0.5 = 5.5 pass, while 5.01 fails and falls through to the user-agent checks.
                if (namingContainer.Page.Request.Browser.Browser.IndexOf("IE") > -1 && namingContainer.Page.Request.Browser.MajorVersion+namingContainer.Page.Request.Browser.MinorVersion >=5.5)
                {
                    overrideWithStandardInt = false;
                }else{
                    string agent = namingContainer.Page.Request.ServerVariables["HTTP_USER_AGENT"];
                    if (agent.IndexOf("Netscape") > -1)
                    {
                        // Reads the one character right after the first '/' that follows
                        // 'Netscape'. 'Netscape/7.1' gives 7, which is above 6, so the editor
                        // interface stays. A non-digit in that place makes Convert.ToInt32 throw.
                        int cursor = agent.IndexOf("Netscape");
                        int cursor2 = agent.IndexOf("/", cursor) + 1;
                        if (cursor2 < agent.Length && Convert.ToInt32("" + agent[cursor2]) > 6)
                        {
                            overrideWithStandardInt = false;
                        }
                    }else if(agent.IndexOf("Firefox") > -1){
                        // Any Firefox user agent keeps the editor-specific interface, whatever its
                        // version.
                        overrideWithStandardInt = false; 
                    }
                }
            }
        }
        #endregion ENDREGION CtorMethod

        #region PublicMethods
        /// <summary>
        /// Each editor type gets its own constructor unless overrideWithStandardInt is set, and
        /// Custom yields an empty string.
        /// </summary>
        public string GetHtmlInterfaceClassDef()
        {
            string getTCInt = ""; //if not custom RSTCInt
            if (interfaceType == TextComponentInterfaceType.TextBox)
            {
                getTCInt = getStandardInterfaceJS();
            }
            else if (interfaceType == TextComponentInterfaceType.PowerWEBTextBox)
            {
                if (!overrideWithStandardInt)
                {
                    getTCInt = _powerWEBTextComponentInterfaceJS;
                }
                else
                {
                    getTCInt = getStandardInterfaceJS();
                }
            }
            else if (interfaceType == TextComponentInterfaceType.RadEditor)
            {
                if (!overrideWithStandardInt)
                {
                    getTCInt = _radEditorTextComponentInterfaceJS;
                }
                else
                {
                    getTCInt = getStandardInterfaceJS();
                }
            }
            else if (interfaceType == TextComponentInterfaceType.RichTextBox)
            {
                if (!overrideWithStandardInt)
                {
                    getTCInt = _richTextComponentInterfaceJS;
                }
                else
                {
                    getTCInt = getStandardInterfaceJS();
                }
            }
            else if (interfaceType == TextComponentInterfaceType.EasyWebEdit)
            {
                if (!overrideWithStandardInt)
                {
                    getTCInt = _easyWebEditComponentInterfaceJS;
                }
                else
                {
                    getTCInt = getStandardInterfaceJS();
                }
            }
            else if (interfaceType == TextComponentInterfaceType.Custom)
            {
                //The user must add their own JS into the page to define an interface that complies to the RSTCInt Interface Type
            }
            return getTCInt;
        }

        private string getStandardInterfaceJS()
        {
            // The choice follows the constructor's name resolution, so the definition matches the
            // kind of name that the instance statement passes.
            if(textComponentClientID != null) return _standardInterfaceJS2; else return _standardInterfaceJS;
        }

        public string GetHtmlInterfaceObjectInstanceDef(string uniqueJSInterfaceObjectSuffix){
				string getTCInt = "";
                // With a null target name both fields are null, and the concatenation below then
                // writes an empty string argument in the standard case.
                string finalName = ""; if(textComponentClientID!=null) finalName = textComponentClientID; else finalName = textComponentFormNameElementName;
            
				if(interfaceType == TextComponentInterfaceType.TextBox){
					// Example: suffix '1' with client ID 'TextBox1' gives var rsTCInt1 = new
					// RSStandardInterface("TextBox1");
					getTCInt = 		"var rsTCInt"+uniqueJSInterfaceObjectSuffix+" = new RSStandardInterface(\""+finalName+"\");";
				}else if(interfaceType == TextComponentInterfaceType.PowerWEBTextBox){
					if(!overrideWithStandardInt){
                        // Keeps the text after the first dot, so 'Form1.Editor1' becomes
                        // 'Editor1'. Without a dot, IndexOf gives -1 and the whole name is kept.
                        finalName = finalName.Substring(finalName.IndexOf('.')+1);
						getTCInt = 		"var rsTCInt"+uniqueJSInterfaceObjectSuffix+" = new RSPWTBInterface(\""+finalName+"\");";
					}else{
						getTCInt = 		"var rsTCInt"+uniqueJSInterfaceObjectSuffix+" = new RSStandardInterface(\""+finalName+"\");";
					}
				}else if(interfaceType == TextComponentInterfaceType.RadEditor){
					if(!overrideWithStandardInt){
                        finalName = finalName.Substring(finalName.IndexOf('.')+1);
						getTCInt = 		"var rsTCInt"+uniqueJSInterfaceObjectSuffix+" = new RSRETBInterface(\""+finalName+"\");";
					}else{
						getTCInt = 		"var rsTCInt"+uniqueJSInterfaceObjectSuffix+" = new RSStandardInterface(\""+finalName+"\");";
					}
				}else if(interfaceType == TextComponentInterfaceType.RichTextBox){
					if(!overrideWithStandardInt){
                        finalName = finalName.Substring(finalName.IndexOf('.')+1);
						getTCInt = 		"var rsTCInt"+uniqueJSInterfaceObjectSuffix+" = new RSRTBInterface(\""+finalName+"\");";
					}else{
						getTCInt = 		"var rsTCInt"+uniqueJSInterfaceObjectSuffix+" = new RSStandardInterface(\""+finalName+"\");";
					}
				}else if(interfaceType == TextComponentInterfaceType.EasyWebEdit){
					if(!overrideWithStandardInt){
                        finalName = finalName.Substring(finalName.IndexOf('.')+1);
						getTCInt = 		"var rsTCInt"+uniqueJSInterfaceObjectSuffix+" = new RSEWEInterface(\""+finalName+"\");";
					}else{
						getTCInt = 		"var rsTCInt"+uniqueJSInterfaceObjectSuffix+" = new RSStandardInterface(\""+finalName+"\");";
					}
				}else if(interfaceType == TextComponentInterfaceType.Custom){
					// GetHtmlInterfaceClassDef never defines RSCustomInterface, so the page must
					// supply a constructor with that name.
					getTCInt = 		"var rsTCInt"+uniqueJSInterfaceObjectSuffix+" = new RSCustomInterface(\""+finalName+"\");";
				}
				return getTCInt;
        }
        #endregion ENDREGION PublicMethods
    }
}
