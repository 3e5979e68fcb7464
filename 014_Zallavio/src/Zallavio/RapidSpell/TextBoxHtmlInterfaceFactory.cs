/*
 * Produces client-side JavaScript that reads and writes a text component's content: a class
 * definition for the component type and a matching constructor call. The constructor resolves the
 * component name to either a client ID or a form element path. It also decides, from the request's
 * browser, whether vendor-specific interfaces are replaced by the standard one.
 * GetHtmlInterfaceClassDef and the instance methods then both read those decisions.
 */
using System;
using System.Web;
using System.Web.UI;


namespace Zallavio.RapidSpell
{
	internal class TextBoxHtmlInterfaceFactory
	{
		
		/// <summary>
		/// Each string defines one client constructor exposing getText and setText. The two
		/// standard variants both define RSStandardInterface, one addressing the element by form
		/// path and the other by document.getElementById.
		/// </summary>
		string
			_easyWebEditComponentInterfaceJS = "function RSEWEInterface(tbElementName){this.tbName = tbElementName;this.getText = getText;this.setText = setText;function getText(){	return eval(this.tbName+'_EDITOR.innerHTML');}function setText(text){	eval(this.tbName+'_EDITOR.innerHTML = text');}}",
			_richTextComponentInterfaceJS = "function RSRTBInterface(rtbElementName){this.rtbName = rtbElementName;this.getText = getText;this.setText = setText;function getText(){	return eval(this.rtbName+\"_x5\").document.body.innerHTML;}function setText(text){	eval(this.rtbName+\"_x5\").document.body.innerHTML = text;	eval(this.rtbName+\"_x5\").focus();}}",
			_powerWEBTextComponentInterfaceJS = "function RSPWTBInterface(tbElementName){this.getText = getText;this.setText = setText;function getText(){return pwGetEditorText();}function setText(text){pwSetEditorText(text);}}",
			_radEditorTextComponentInterfaceJS = "function RSRETBInterface(tbElementName){this.tbName = tbElementName;this.getText = getText;this.setText = setText;function getText(){	return document.all['radEditorContainer'+this.tbName].innerHTML;}function setText(text){	document.all['radEditorContainer'+this.tbName].innerHTML = text;	eval('radEditorContainer'+this.tbName).focus();}}",
			_standardInterfaceJS = "function RSStandardInterface(tbElementName){this.tbName = tbElementName;this.getText = getText;this.setText = setText;function getText(){	return eval('document.'+this.tbName+'.value');}function setText(text){	eval('document.'+this.tbName+'.value = text') ;}}",

		_standardInterfaceJS2 = "function RSStandardInterface(tbElementName){this.tbName = tbElementName;this.getText = getText;this.setText = setText;function getText(){	if(!document.getElementById(this.tbName)) {		alert('Error: element '+this.tbName+' does not exist, check TextComponentName.');		return '';	} else return document.getElementById(this.tbName).value;}function setText(text){	if(document.getElementById(this.tbName)) document.getElementById(this.tbName).value = text;	if(typeof(rsw_tbs)!='undefined'){		for(var i=0; i<rsw_tbs.length; i++){			if(rsw_tbs[i].shadowTB.id==this.tbName){				if(rsw_tbs[i].updateIframe)rsw_tbs[i].updateIframe();			}		}	}}}";


		TextComponentInterfaceType interfaceType;
		string textComponentName, textComponentFormNameElementName=null, textComponentClientID=null;
		/// <summary>
		/// Starts false; for non-standard types the constructor sets it true and clears it only for
		/// recognised browsers.
		/// </summary>
		bool overrideWithStandardInt;
		
		public TextBoxHtmlInterfaceFactory(TextComponentInterfaceType interfaceType, string textComponentName, Control namingContainer)
		{
			this.interfaceType = interfaceType;
			this.textComponentName = textComponentName;

			//if no "." in the textComponentName this means it is a .net name and needs to be used as a clientID
			if (textComponentName!=null && textComponentName.IndexOf(".") == -1) {
				Control control = namingContainer.FindControl(textComponentName);
				if (control == null) 
					textComponentClientID = textComponentName;
				else 
					textComponentClientID = control.ClientID;
			} else
				textComponentFormNameElementName = textComponentName;

			//this is to override the interface type when the browser
			//can't handle the non standard ones!!!
			if (interfaceType != TextComponentInterfaceType.Standard)
			{
				overrideWithStandardInt = true;
				try
				{
					// Adds MajorVersion to the fractional MinorVersion, so IE 5.5 gives 5 + 0.5
					// and keeps the specific interface.
					if (namingContainer.Page.Request.Browser.Browser.IndexOf("IE") > -1 && namingContainer.Page.Request.Browser.MajorVersion + namingContainer.Page.Request.Browser.MinorVersion >= 5.5)
					{
						overrideWithStandardInt = false;
					}
					else
					{
						string agent;
						if ((agent = namingContainer.Page.Request.ServerVariables["HTTP_USER_AGENT"]).IndexOf("Netscape") > -1)
						{
							// Reads only the single character after the slash, so "Netscape/7.1"
							// gives 7 and keeps the specific interface, while 6 falls back to the
							// standard one.
							int i = agent.IndexOf("Netscape");
							int j = agent.IndexOf("/",i)+1;
							if (j < agent.Length)
							{
								if (Convert.ToInt32("" + agent[j]) > 6)
									overrideWithStandardInt = false;
							}
						}
						else if ((agent = namingContainer.Page.Request.ServerVariables["HTTP_USER_AGENT"]).IndexOf("Firefox") > -1)
						{
							overrideWithStandardInt = false;
						}
					}
				}	
				catch (HttpException)
				{}
			
			}	
		}

		/// <summary>
		/// Returns the vendor class only when no override was made. Custom, Automatic and any other
		/// unlisted type yield an empty string, so this method supplies no definition for them.
		/// </summary>
		public string GetHtmlInterfaceClassDef()
		{
			string jsInterface="";
			
			if(interfaceType == TextComponentInterfaceType.Standard)
				jsInterface = getStandardInterfaceJS();
			
			else if (interfaceType == TextComponentInterfaceType.PowerWEBTextBox) {
				if (!overrideWithStandardInt)
					jsInterface = _powerWEBTextComponentInterfaceJS;
				else
					jsInterface = getStandardInterfaceJS();
			
			} else if (interfaceType == TextComponentInterfaceType.RadEditor) {
				if (!overrideWithStandardInt)
					jsInterface = _radEditorTextComponentInterfaceJS;
				else
					jsInterface = getStandardInterfaceJS();
			
			} else if (interfaceType == TextComponentInterfaceType.RichTextBox) {
				if (!overrideWithStandardInt)
					jsInterface = _richTextComponentInterfaceJS;
				else
					jsInterface = getStandardInterfaceJS();
			
			} else if (interfaceType == TextComponentInterfaceType.EasyWebEdit) {
				if (!overrideWithStandardInt)
					jsInterface = _easyWebEditComponentInterfaceJS;
				else
					jsInterface = getStandardInterfaceJS();
			} else if (interfaceType == TextComponentInterfaceType.Custom) {} //do nothing for custom
			
		
			return jsInterface;
		}
		/// <summary>
		/// The getElementById variant is used whenever a client ID was resolved. It alerts when the
		/// element is missing and, after setting the value, calls updateIframe on any rsw_tbs entry
		/// whose shadowTB id matches.
		/// </summary>
		private string getStandardInterfaceJS() {
			if (textComponentClientID != null)
				return _standardInterfaceJS2;
			else
				return _standardInterfaceJS;
		}

		/// <summary>
		/// For example, suffix "1" and a resolved client ID TextBox1 give var rsTCInt1 = new
		/// RSStandardInterface("TextBox1");.
		/// </summary>
		public string GetHtmlInterfaceObjectInstanceDef(string uniqueJSInterfaceObjectSuffix)
		{
			return "var rsTCInt" + uniqueJSInterfaceObjectSuffix + " = " + GetShortHtmlInterfaceObjectInstanceDef();
		}

		public string GetShortHtmlInterfaceObjectInstanceDef()
		{
			string jsInterface = "";
			string id;
			// The resolved client ID takes precedence over the form element path.
			if (textComponentClientID != null)
				id = textComponentClientID;
			else
				id = textComponentFormNameElementName;

			if (interfaceType == TextComponentInterfaceType.Standard) {
				jsInterface = "new RSStandardInterface(\"" + id + "\");";
			} else if (interfaceType == TextComponentInterfaceType.Automatic) {
				// Automatic always uses RSAutomaticInterface, whatever the browser override says.
				jsInterface = "new RSAutomaticInterface(\"" + id + "\");";
			} else if (interfaceType == TextComponentInterfaceType.PowerWEBTextBox) {
				
				// When not overridden, the vendor types keep only the part after the first dot, so
				// Form1.Editor1 becomes Editor1; a name without a dot is unchanged because IndexOf
				// returns -1.
				if (!overrideWithStandardInt) {

					//remove 'ctrlname' as needed bythe component to allow low level access
					id = id.Substring(id.IndexOf('.')+1);

					jsInterface = "new RSPWTBInterface(\"" + id + "\");";
				}
				else {
					jsInterface = "new RSStandardInterface(\"" + id + "\");";
				}
			} else if (interfaceType == TextComponentInterfaceType.RadEditor) {
				
				if (!overrideWithStandardInt) {
					id = id.Substring(id.IndexOf('.')+1);
					jsInterface = "new RSRETBInterface(\"" + id + "\");";	
				}
				else
					jsInterface = "new RSStandardInterface(\"" + id + "\");";	
			
			} else if (interfaceType == TextComponentInterfaceType.RichTextBox) {
				
				if (!overrideWithStandardInt) {
					id = id.Substring(id.IndexOf('.')+1);
					jsInterface = "new RSRTBInterface(\"" + id + "\");";
				}
				else
					jsInterface = "new RSStandardInterface(\"" + id + "\");";
			
			} else if (interfaceType == TextComponentInterfaceType.EasyWebEdit) {
				
				if (!overrideWithStandardInt) {
					id = id.Substring(id.IndexOf('.')+1);
					jsInterface = "new RSEWEInterface(\"" + id + "\");";
				}
				else
					jsInterface = "new RSStandardInterface(\"" + id + "\");";
			
			} else if (interfaceType == TextComponentInterfaceType.Custom) {
				jsInterface = "new RSCustomInterface(\"" + id + "\");";	
			}	

			return jsInterface;
		}
	}
}
