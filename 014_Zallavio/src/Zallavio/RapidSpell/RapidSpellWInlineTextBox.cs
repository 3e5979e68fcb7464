/*
 * Renders an ASP.NET text box that, for browsers judged capable, is shown as an iframe driven by
 * client script, while the real input is still written but hidden. OnInit detects the browser and
 * registers the shared script and CSS includes once per page. OnPreRender then builds a
 * per-control rsw_addTBConfig call whose keys and values arrays mirror the server-side appearance.
 * Render emits the iframe with id ClientID_IF before the hidden text box, and the iframeHeight
 * field links these two steps. Down-level browsers, password boxes and ForceDownLevelOnly get only
 * the plain text box.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Text;


namespace Zallavio.RapidSpell
{
	[System.Drawing.ToolboxBitmap(typeof(System.Drawing.Bitmap))]
	public class RapidSpellWInlineTextBox : TextBox
	{
		/// <summary>
		/// Defaults to false and is set only in setBrowserCompatibility during OnInit; a missing
		/// Page or Request leaves it false, so IsDownLevel reports true.
		/// </summary>
		private bool compatibleBrowser;

		/// <summary>
		/// Stays Unit.Empty until OnPreRender sets it for up-level rendering with a Height; Render
		/// reads it under the same conditions, so it depends on OnPreRender having run first.
		/// </summary>
		private Unit iframeHeight = Unit.Empty;

		/// <summary>
		/// The defaults give a 155px by 22px box with a 1px solid border, and colorToHTMLCode turns
		/// the border colour into #7f9db9.
		/// </summary>
		public RapidSpellWInlineTextBox() : base()
		{
			Width = new Unit(155);
			Height = new Unit(22);

			BorderWidth = new Unit(1);

			BorderStyle = BorderStyle.Solid; 
			BorderColor =  System.Drawing.Color.FromArgb(127,157,185);
		}

		/// <summary>
		/// Always External, and it is passed to the include and resource URL helpers.
		/// </summary>
		private ClientFilesLocation __EffectiveClientFilesLocation
		{ 
			get{ 
				return ClientFilesLocation.External;
			}
		}

		/// <summary>
		/// Browser detection runs here, before any rendering, because IsDownLevel reads its result
		/// in OnPreRender and Render.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			setBrowserCompatibility();

			// The field initializer copied Globals.clientFilesFolder at construction, so this
			// writes back a different value only when ClientFilesFolder was set on this control;
			// the shared value is then changed for anything that reads it later.
			Globals.clientFilesFolder = _clientFilesFolder;
			
			#region register includes JS

			// Each block is guarded by its key under the RapidSpellWInline type, so a page with
			// several of these text boxes emits every include once.
			if (!ClientScriptProxy.GetCurrent(Page).IsClientScriptBlockRegistered("rsw_TB_includes", typeof(RapidSpellWInline)))
				ClientScriptProxy.GetCurrent(Page).RegisterClientScriptBlock(this, typeof(RapidSpellWInline), "rsw_TB_includes", JSProv.rsw_TB_includes, false, true);

			if (!ClientScriptProxy.GetCurrent(Page).IsClientScriptBlockRegistered("rsw_INLINE_includes", typeof(RapidSpellWInline)))
				ClientScriptProxy.GetCurrent(Page).RegisterClientScriptBlock(this, typeof(RapidSpellWInline), "rsw_INLINE_includes", JSProv.rsw_INLINE_includes(Page, __EffectiveClientFilesLocation), false, true);

			if (!ClientScriptProxy.GetCurrent(Page).IsClientScriptBlockRegistered("rsw_CSS_includes", typeof(RapidSpellWInline)))
				ClientScriptProxy.GetCurrent(Page).RegisterClientScriptBlock(this, typeof(RapidSpellWInline), "rsw_CSS_includes", JSProv.rsw_CSS_includes(Page, __EffectiveClientFilesLocation), false, false);


			if (!ClientScriptProxy.GetCurrent(Page).IsClientScriptBlockRegistered("rsw_includes", typeof(RapidSpellWInline)))
				ClientScriptProxy.GetCurrent(Page).RegisterClientScriptBlock(this, typeof(RapidSpellWInline), "rsw_includes", JSProv.rsw_includes, false, false);

			#endregion

			base.OnInit(e);
		}

		private bool _forceDownLevelOnly = false;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[PersistenceMode(PersistenceMode.Attribute)]
		[Category("Behavior")]
		[Description("Whether to force the control to work as if the client browser is 'down-level'.")]
		[NotifyParentProperty(true)]
		public virtual bool ForceDownLevelOnly
		{
			get{
				return _forceDownLevelOnly;
			}
			set{
				_forceDownLevelOnly = value;
			}
		}

		/// <summary>
		/// Initialised from the shared Globals value when the control is constructed, not when the
		/// property is read.
		/// </summary>
		private string _clientFilesFolder =  Globals.clientFilesFolder;
		[Description("Where the client files are found, must be an absolute path to the directory containing the RapidSpell client files. Default==/Zallavio_RapidSpell_Web_Common/")]
		[Category("External Files")]
		public string ClientFilesFolder
		{
			get {
				return _clientFilesFolder;
			}
			set {
				_clientFilesFolder = value;
			}
		}

		/// <summary>
		/// Set only by the TextXHTML setter and never cleared, even if Text is set afterwards; it
		/// is sent as the last config value.
		/// </summary>
		private bool textIsXHTML = false;


		private string _CSSSheetURL = "";
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[PersistenceMode(PersistenceMode.Attribute)]
		[NotifyParentProperty(true)]
		[Category("Appearance")]
		[Description("The URL of a CSS style-sheet that should be applied to the inside of the text box.  Only the style of the inside of the text box is affected by this style-sheet.  Properties such as border should be modified by sheets applicable to the main page.")]
		public virtual string CssSheetURL
		{
			get{
				return _CSSSheetURL;
			}
			set{
				_CSSSheetURL = value;
			}
		}
		
		[Description("CSS class name applied to the Control.")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("Appearance")]
		public override string CssClass
		{
			get
			{
				return base.CssClass;
			}
			set
			{
				base.CssClass = value;
			}
		}
	
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.Attribute)]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("The Text in the text box, as XHTML (HTML).")]
		public String TextXHTML
		{
			get
			{
				// The getter returns the value as it was stored, so setting
				// "<b>" reads back as "<b>".
				return Text;
			}
			set
			{
				// Writes through to the ordinary Text property, so TextXHTML and Text share one
				// stored value and only the flag tells them apart.
				Text = value;
				textIsXHTML = true;
			}
		}

		public bool IsDownLevel
		{
			get{
				// True when the browser failed detection, when the box is a password box, or when
				// ForceDownLevelOnly is set; for example a compatible browser with TextMode
				// Password is still down-level.
				return !(compatibleBrowser && TextMode != TextBoxMode.Password) || ForceDownLevelOnly;
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			// Down-level boxes register no configuration script and keep only the base text box
			// output.
			if (!IsDownLevel)
			{

				// A TextMode that is neither MultiLine nor SingleLine leaves multiline true and
				// the class name empty.
				bool multiline = true;
				string cssclass = "";
				if (TextMode == System.Web.UI.WebControls.TextBoxMode.MultiLine) {
					multiline=true;
					cssclass ="RS_MultiLineTB";
				} else if (TextMode == System.Web.UI.WebControls.TextBoxMode.SingleLine) {
					multiline=false;
					cssclass ="RS_SingleLineTB";
				}
				// For example a disabled single-line box gets RS_SingleLineTB_Disabled; a
				// non-empty CssClass below replaces either name outright.
				if (!Enabled)
					cssclass += "_Disabled";

				if (CssClass != null && CssClass != "")
					cssclass = CssClass;

				string bold = "bold";
				if (Font.Bold == false)
					bold = "normal";

				string italic = "italic";
				if (Font.Italic == false)
					italic = "normal";

				string
					fontName = "normal";
				if (Font.Name != null)
					fontName = Font.Name;

				// Builds a space-separated CSS text-decoration list: Underline plus Strikeout
				// gives "underline line-through", and none of the three gives "none".
				StringBuilder decoration_line = new StringBuilder();
				if (Font.Overline)
					decoration_line.Append("overline");
				if (Font.Underline) {
					if (decoration_line.Length > 0)
						decoration_line.Append(" ");
					decoration_line.Append("underline");
				}
				if (Font.Strikeout) {
					if (decoration_line.Length > 0)
						decoration_line.Append(" ");
					decoration_line.Append("line-through");
				}
				if (decoration_line.Length == 0)
					decoration_line.Append("none");

				StringBuilder
					names = new StringBuilder();
				// Joins the font family list with commas, so Arial and Verdana give
				// "Arial,Verdana".
				foreach (string name in Font.Names) {
					if (names.Length > 0)
						names.Append(",");
					names.Append(name);
				}


				// The config holds two parallel arrays. Every key appended conditionally below has
				// a value appended later under the same test and in the same position, so adding
				// or removing a key needs the matching value change, or every later value lands on
				// the wrong key.
				StringBuilder script = new StringBuilder("<script type='text/javascript'>/*<![CDATA[*/rsw_addTBConfig( ");
				script.Append("{keys:[\"elementID\",\"enabled\", \"CssSheetURL\", \"multiline\", \"ifDoc.body.className\",");

				if (!Height.IsEmpty)
					script.Append("\"iframe.style.height\"," );

				if (!Width.IsEmpty)
					script.Append("\"iframe.style.width\","  );

				// Either spelling of the style key enables the entry; the value code below prefers
				// the upper-case spelling when both exist.
				if (Style["POSITION"]!=null || Style["position"]!=null)
					script.Append("\"iframe.style.position\","  );

				if (Style["TOP"]!=null || Style["top"]!=null)
					script.Append("\"iframe.style.top\","  );

				if (Style["LEFT"]!=null || Style["left"]!=null)
					script.Append("\"iframe.style.left\","  );

                if (Style["Z-INDEX"] != null || Style["z-index"] != null)
                    script.Append("\"iframe.style.zIndex\",");

				script.Append("\"ifDoc.body.style.backgroundColor\",");
			

				if (BorderColor!=System.Drawing.Color.Empty)
					script.Append("\"iframe.style.borderColor\"," );

				script.Append("\"maxlength\",");

				script.Append("\"ifDoc.body.style.color\",");

			
				if (BorderStyle != System.Web.UI.WebControls.BorderStyle.NotSet) 
					script.Append("\"iframe.style.borderStyle\","  );
				
				
				if (BorderWidth != System.Web.UI.WebControls.Unit.Empty)
					script.Append("\"iframe.style.borderWidth\"," );

				script.Append("\"ifDoc.body.style.fontSize\",");
				script.Append("\"ifDoc.body.style.fontWeight\",");
				script.Append("\"ifDoc.body.style.fontStyle\",");
				script.Append("\"ifDoc.body.style.fontFamily\",");
				script.Append("\"ifDoc.body.style.textDecoration\",");
			
				script.Append("\"textIsXHTML\"");
				script.Append("],");
			
				//I have to this because border is overflowing and borking the width/height
				if (!Height.IsEmpty)
					iframeHeight = new Unit(Height.Value-1,Height.Type);
			
				// Style values are wrapped as a single-quoted literal inside a double-quoted
				// string, while enabled and multiline are written as bare lower-case booleans.
				script.Append(" values:[\"" + iframeID + "\"" );
				// A read-only box is sent as not enabled, the same as a disabled one.
				script.Append("," + (Enabled && !ReadOnly).ToString().ToLower());
				// ResolveUrl turns an application-relative CssSheetURL into a URL the browser can
				// request.
				script.Append(",\"" + this.ResolveUrl(CssSheetURL) + "\"" );
				script.Append(","+multiline.ToString().ToLower());
				script.Append(",\"'"+cssclass+"'\""   );
			
				// The height sent is one unit less than Height, so the default 22px is sent as
				// 21px, and Render writes the same reduced height on the iframe.
				if (!Height.IsEmpty)
					script.Append(",\"'" + iframeHeight.ToString() + "'\"" );

				if (!Width.IsEmpty)
					script.Append(",\"'" + Width.ToString()  + "'\"" );
			
				if (Style["POSITION"]!=null)
					script.Append(",\"'" + Style["POSITION"] + "'\"");
				else if (Style["position"]!=null)
					script.Append(",\"'" + Style["position"] + "'\""   );

				if (Style["TOP"]!=null)
					script.Append(",\"'" + Style["TOP"].ToString() + "'\"");
				else if (Style["top"]!=null)
					script.Append(",\"'" + Style["top"].ToString() + "'\""   );

				if (Style["LEFT"]!=null)
					script.Append(",\"'" + Style["LEFT"].ToString() + "'\"");
				else if (Style["left"]!=null)
					script.Append(",\"'" + Style["left"].ToString() + "'\"");

                if (Style["Z-INDEX"] != null)
                    script.Append(",\"'" + Style["Z-INDEX"].ToString() + "'\"");
                else if (Style["z-index"] != null)
                    script.Append(",\"'" + Style["z-index"].ToString() + "'\"");

				// An unset BackColor or ForeColor is sent as an empty quoted value rather than
				// dropped, because their keys are always present.
				if (BackColor == System.Drawing.Color.Empty)
					script.Append(",\"''\""   );
				else
					script.Append(",\"'" + colorToHTMLCode(BackColor) + "'\""   );

				if (BorderColor!=System.Drawing.Color.Empty)
					script.Append(",\"'" + colorToHTMLCode(BorderColor) + "'\"" );

				// MaxLength is always sent, which is why its key is unconditional above.
				script.Append(",\"'" + MaxLength + "'\"" );
			

				if (ForeColor == System.Drawing.Color.Empty)
					script.Append(",\"''\""   );
				else
					script.Append(",\"'" + colorToHTMLCode(ForeColor) + "'\"" );

				if (BorderStyle != System.Web.UI.WebControls.BorderStyle.NotSet)
					script.Append(",\"'" + BorderStyle + "'\""   );

				if (BorderWidth != System.Web.UI.WebControls.Unit.Empty)
					script.Append(",\"'" + BorderWidth + "'\"" );

				script.Append(",\"'" + Font.Size + "'\"" );
				script.Append(",\"'" + bold + "'\"" );
				script.Append(",\"'" + italic + "'\"" );
				script.Append(",\"'" + names + "'\"" );
				script.Append(",\"'" + decoration_line.ToString() + "'\"" );

				script.Append(",\"" + textIsXHTML.ToString().ToLower() + "\"");
			
				script.Append("]} );");


				// The client object is named ClientID plus _JSObj, matching ClientSideObject, so
				// page script can reach it by that name.
				script.Append("var " + ClientSideObject + " = new RSWITextBox('" + ClientID + "');");
				script.Append("/*]]>*/</script>");

				// The key includes ClientID, so each text box on the page registers its own
				// configuration.
				ClientScriptProxy.GetCurrent(Page).RegisterStartupScript(this, typeof(RapidSpellWInline), "rsw_tb_includes" + ClientID, script.ToString(), false, true);

				//this starts off val array
				ClientScriptProxy.GetCurrent(Page).RegisterStartupScript(this, typeof(RapidSpellWInline), "rsw_addVal" + ClientID, "<script type='text/javascript'>/*<![CDATA[*/var control = document.getElementById('" + ClientID + "_IF');control.Validators = new Array();/*]]>*/</script>", false, true);

			}
		}

		/// <summary>
		/// Matches the id Render gives the iframe and the element the validator script looks up.
		/// </summary>
		private string iframeID
		{
			get{
				return ClientID + "_IF";
			}
		}

		public string ClientSideObject{
			get{
				return ClientID + "_JSObj";
			}
		}

		

		/// <summary>
		/// Relies on OnPreRender having set iframeHeight. The iframe is written first, and the base
		/// text box is then rendered hidden after it.
		/// </summary>
		protected override void Render(HtmlTextWriter output)
		{
			
			if (!IsDownLevel)
			{
				StringBuilder rsTextAreaHTML = new StringBuilder("<iframe id=\"" + ClientID + "_IF\"");

				if (CssClass != null && CssClass != "") {
					rsTextAreaHTML.Append(" class='" + CssClass + "' ");
				}

				// Every attribute except style is copied onto the iframe; style content reaches it
				// only through the properties handled below.
				foreach (string attrib in Attributes.Keys) {

					//note that control properties override embedded styles on the original page for up-level clients
					if (attrib.ToLower()!="style")	
						rsTextAreaHTML.Append(" " + attrib+ "=\"" +Attributes[attrib]+ "\"");

				
				}

				//note that html is blank not about:blank, since this is causing problems when the containing page is in an iframe in ie7
				rsTextAreaHTML.Append(" src='" + Zallavio.RapidSpell.Globals.resourceURL(Page, "blank.html",__EffectiveClientFilesLocation) + "' style=\" ");
			
				// All three border declarations are written only when BorderWidth is set, and the
				// colour goes through colorToHTMLCode.
				if (BorderWidth != System.Web.UI.WebControls.Unit.Empty)
				{
					rsTextAreaHTML.Append("border-width:"	   +	BorderWidth.ToString() + ";");
					rsTextAreaHTML.Append("border-color:"	   + colorToHTMLCode(BorderColor) + ";");
					rsTextAreaHTML.Append("border-style:"	   +	BorderStyle.ToString() + ";");
				}
			
				if (!Height.IsEmpty)
					rsTextAreaHTML.Append("height:"		 + iframeHeight.ToString() + ";");
		
				if (!Width.IsEmpty)
					rsTextAreaHTML.Append("width:"		 + Width.ToString() + ";");

				//this is copied explicitly because the "style" attribute is skipped above
				if (Style["TOP"]!=null)
					rsTextAreaHTML.Append("TOP:"		 + Style["TOP"].ToString() + ";");
				else if (Style["top"]!=null)
					rsTextAreaHTML.Append("TOP:"		 + Style["top"].ToString() + ";");

				if (Style["LEFT"]!=null)
					rsTextAreaHTML.Append("LEFT:"		 + Style["LEFT"].ToString() + ";");
				else if (Style["left"]!=null)
					rsTextAreaHTML.Append("LEFT:"		 + Style["left"].ToString() + ";");

                if (Style["Z-INDEX"] != null)
                    rsTextAreaHTML.Append("Z-INDEX:" + Style["Z-INDEX"].ToString() + ";");
                else if (Style["z-index"] != null)
                    rsTextAreaHTML.Append("Z-INDEX:" + Style["z-index"].ToString() + ";");


				rsTextAreaHTML.Append("\" frameborder='0'></iframe>");
				output.Write(rsTextAreaHTML.ToString());

				// Setting display none before base.Render means the real input is still part of
				// the form but is not shown next to the iframe.
				Style["display"] = "none";

				//strip out ALL tabs so that IE's Outerhtml doesn't add \t chars.
				Text = Text.Replace("\t",'\u00A0'+""+'\u00A0'+""+'\u00A0');
			}

			// Runs for both up-level and down-level requests; only the up-level path has changed
			// Style and Text first.
			base.Render(output);
		}

		//converts a .NET color to a hex code, used for creating style sheets
		public static string colorToHTMLCode(System.Drawing.Color c) {
			// Alpha is ignored and each channel becomes two lower-case hex digits, so
			// RGB(127,157,185) gives #7f9db9.
			string ret = "#";
			ret+=intToHex(c.R) + intToHex(c.G) + intToHex(c.B);
			return ret;
		}

		/* returns a 2 digit hex string from an int */
		private static string intToHex(int i) {
			// Base 16 conversion yields lower-case digits without padding, so 5 gives "5", which
			// is padded below to "05"; channel values 0 to 255 always end with two digits.
			string ret = System.Convert.ToString(i,16);
			if (ret.Length==1) //pad with a 0 if only 1 hex digit
				ret = "0"+ret;
			return ret;
		}

	

		/// <summary>
		/// Decides compatibleBrowser from the request: browsers reporting an MS DOM are judged by
		/// version checks, and all others by the rv: token in the user agent.
		/// </summary>
		private void setBrowserCompatibility(){

			try{
			
				if(Page!=null && Page.Request!=null){

					HttpBrowserCapabilities browser = Page.Request.Browser;

					// A non-zero MSDomVersion selects this path, which needs ECMAScript 1.2 or
					// later, MS DOM 4 or later and browser version 5.5 or later.
					if (browser.MSDomVersion.Major > 0)
					{
						bool hasDomLevel1 = browser.EcmaScriptVersion.CompareTo(new System.Version(1, 2)) >= 0;
						bool hasIDOM = browser.MSDomVersion.Major >= 4;
						// MinorVersion is fractional, so version 5.5 reports major 5 and minor 0.5
						// and passes, while 5.0 fails.
						bool hasDOM2ForTextRange = browser.MajorVersion > 5 || (browser.MajorVersion == 5 && browser.MinorVersion >= .5);

						if (hasDomLevel1 && hasIDOM && hasDOM2ForTextRange)
						{
							compatibleBrowser = true;
						}
						else
						{
							compatibleBrowser = false;
						}
					}
					else
					{
						// check if Firefox/Gecko 1.3 or later, or from the Mozilla family,
						// e.g. "Mozilla/5.0 (Windows; U; Windows NT 5.0; en-US; rv:1.6)
						// Gecko/20031007 Firebird/0.7", "Mozilla/5.0 (Windows; U; Win 9x 4.90;
						// en-US; rv:1.3.1) Gecko/20030425"

						string userAgent = Page.Request.Headers["user-agent"].ToLower();
						// User agents containing "compatible" are rejected outright without
						// looking for an rv: token.
						if(userAgent.IndexOf("compatible")== -1){

							bool found = false; //want to process all results before saying not compatible

							foreach(string uag in userAgent.Split(new char[]{' '})){
								if(uag.StartsWith("rv:")){
									// Drops the token's last character, the closing bracket or
									// semicolon, before removing rv:, so "rv:1.3.1)" becomes
									// "1.3.1".
									string versionText = uag.Substring(0,uag.Length-1).Replace("rv:","");
               						 
									// the "b" or "B" suffix handling required for getting version on MAC OS browsers
									if (versionText.EndsWith("b") || versionText.EndsWith("B"))
									{
										versionText = versionText.Substring(0, versionText.Length - 1);
									}
               						 
									// Text that is not a valid version throws here, and the catch
									// below then marks the browser incompatible.
									System.Version version = new System.Version(versionText);
               						 
									// Version 1.3 or later counts, so 1.6 passes and 1.2 fails;
									// once a token passes, a later failing token does not undo it.
									if (version.Major > 1 || (version.Major == 1 && version.Minor >= 3))
									{
         								compatibleBrowser = true;
										found = true;
									}
								}
							}

							if(!found)
								compatibleBrowser = false;
						}
						else
							compatibleBrowser = false;
					}
				}

			}catch(System.Exception){
				// Any failure, including a missing user-agent header, leaves the browser treated
				// as down-level.
				compatibleBrowser = false;
			}

		}


	}
}
