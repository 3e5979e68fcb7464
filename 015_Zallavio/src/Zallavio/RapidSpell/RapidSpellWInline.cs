using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Checks the text of a text box in place. Its button sends the text to the page holding the
	/// <see cref="RapidSpellWInlineHelper"/> control, and the errors come back marked over the text box;
	/// clicking a marked word offers its suggestions. Pressing the button again resumes editing.
	/// </summary>
	[
	ParseChildren(true),
	PersistChildren(false),
	ToolboxData("<{0}:RapidSpellWInline runat=server></{0}:RapidSpellWInline>")
	]
	public class RapidSpellWInline : WebControl, INamingContainer
	{
		private RSButton _button;
		private string _textComponentName = "";
		private string _rapidSpellWInlineHelperPage = "";
		private string _rsMultipleID = "";
		private string _userDictionaryFile = "";

		public RapidSpellWInline()
		{
			_button = new RSButton("button");
			_button.ID = "button";
			_button.Value = CultureText.Get("Check Spelling", LanguageType.ENGLISH);
			this.Controls.Add(_button);
		}

		/// <summary>
		/// The ID of the text box to check.
		/// </summary>
		[Category("Behavior"), Description("The ID of the text box to check."), PersistenceMode(PersistenceMode.Attribute)]
		public string TextComponentName
		{
			get { return _textComponentName; }
			set { _textComponentName = value; }
		}

		/// <summary>
		/// The URL of the page holding the RapidSpellWInlineHelper control.
		/// </summary>
		[Category("Behavior"), Description("The URL of the page holding the RapidSpellWInlineHelper control."), PersistenceMode(PersistenceMode.Attribute)]
		public string RapidSpellWInlineHelperPage
		{
			get { return _rapidSpellWInlineHelperPage; }
			set { _rapidSpellWInlineHelperPage = value; }
		}

		/// <summary>
		/// The ID of the RapidSpellWebMultiple control that starts this control, if any.
		/// </summary>
		[Category("Behavior"), Description("The ID of the RapidSpellWebMultiple control that starts this control (optional)."), PersistenceMode(PersistenceMode.Attribute)]
		public string RSMultipleID
		{
			get { return _rsMultipleID; }
			set { _rsMultipleID = value; }
		}

		/// <summary>
		/// The user dictionary file on the server; words are added to it from the suggestions menu.
		/// </summary>
		[Category("Behavior"), Bindable(true), Description("The user dictionary file on the server for the user. It must be inside the web application's folder."), PersistenceMode(PersistenceMode.Attribute)]
		public string UserDictionaryFile
		{
			get { return _userDictionaryFile; }
			set { _userDictionaryFile = value; }
		}

		private string ClientSideObject
		{
			get { return ClientID + "_SpellChecker"; }
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			ClientScriptProxy proxy = ClientScriptProxy.GetCurrent(Page);
			string blank = Globals.resourceURL(Page, "blank.html", ClientFilesLocation.External);

			if (!proxy.IsStartupScriptRegistered("rsw_iframe", typeof(RapidSpellWInline)))
				proxy.RegisterStartupScript(this, typeof(RapidSpellWInline), "rsw_iframe",
					"<iframe style='height:0px; width:0px;visibility:hidden;' id=\"rswinline\" name=\"rswinline\" src=\"" + blank + "\"></iframe>", false, false);
			if (!proxy.IsClientScriptBlockRegistered("rsw_INLINE_includes", typeof(RapidSpellWInline)))
				proxy.RegisterClientScriptBlock(this, typeof(RapidSpellWInline), "rsw_INLINE_includes", JSProv.rsw_INLINE_includes(Page, ClientFilesLocation.External), false, true);
			if (!proxy.IsClientScriptBlockRegistered("rsw_CSS_includes", typeof(RapidSpellWInline)))
				proxy.RegisterClientScriptBlock(this, typeof(RapidSpellWInline), "rsw_CSS_includes", JSProv.rsw_CSS_includes(Page, ClientFilesLocation.External), false, false);
			if (!proxy.IsClientScriptBlockRegistered("rsw_includes", typeof(RapidSpellWInline)))
				proxy.RegisterClientScriptBlock(this, typeof(RapidSpellWInline), "rsw_includes", JSProv.rsw_includes, false, false);
			if (!proxy.IsClientScriptBlockRegistered("rsw_TB_includes", typeof(RapidSpellWInline)))
				proxy.RegisterClientScriptBlock(this, typeof(RapidSpellWInline), "rsw_TB_includes", JSProv.rsw_TB_includes, false, true);

			// The text box is named by its server ID where one is found, else taken as its client id.
			string textBoxID = _textComponentName;
			Control textBox = NamingContainer.FindControl(_textComponentName);
			if (textBox != null)
				textBoxID = textBox.ClientID;

			string script = "<script type='text/javascript'>/*<![CDATA[*/var " + ClientSideObject + " = new RapidSpellWInline('" +
				ClientID + "', '" + ResolveUrl(_rapidSpellWInlineHelperPage) + "', '" + textBoxID + "', '" + _rsMultipleID + "', '" +
				_button.ClientID + "', \"" + _button.Value + "\", \"" + CultureText.Get("Resume Editing", LanguageType.ENGLISH) + "\", " +
				"{keys:['UserDictionaryFile'], values:['" + _userDictionaryFile.Replace("\\", "\\\\") + "']});/*]]>*/</script>";
			proxy.RegisterStartupScript(this, typeof(RapidSpellWInline), "rsw_inline" + ClientID, script, false, true);
		}

		protected override void RenderContents(HtmlTextWriter output)
		{
			// RapidSpellCheckerClient gives the same message for the same missing property.
			if (_rapidSpellWInlineHelperPage == null || _rapidSpellWInlineHelperPage == "")
				throw new ArgumentException("The RapidSpellWInlineHelperPage property has not been set in RapidSpellWInline");
			_button.Attributes["onclick"] = ClientSideObject + ".OnSpellButtonClicked()";
			_button.RenderControl(output);
		}
	}
}
