namespace Com.Zallavio.RapidSpell
{
	using System;
	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Drawing;

	/// <summary>
	/// Style information for the spelling task's preview pane
	/// </summary>
	public class PreviewPaneStyle : Style
	{
		#region " Members "
		#region " BadWordHighlightStyle "
		/// <summary>
		/// Default highlight: CSS declarations only, with no selector or braces, because the text
		/// is placed inside the .badWordHighlight rule.
		/// </summary>
		private string _badWordHighlightStyle = "border-bottom: 1px solid red; background-color: #ddddff";

		/// <summary>
		/// The CSS style that will be applied to the currently highlighted word/phrase (bad word).
		/// </summary>
		[
		PersistenceMode(PersistenceMode.Attribute),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Description("CSS style for the bad word highlight."),
		NotifyParentProperty(true)
		]
		public string BadWordHighlightStyle
		{
			get { return _badWordHighlightStyle; }
			set { _badWordHighlightStyle = value; }
		}
		#endregion
		#endregion

		/// <summary>
		/// Default constructor
		/// </summary>
		public PreviewPaneStyle() : base()
		{
			Font.Name = "Sans-Serif, Arial, Helvetica";
			Font.Size = new FontUnit(10);
			base.ForeColor = Color.Black;
			base.BackColor = Color.White;
			base.Width = new System.Web.UI.WebControls.Unit(318);
			base.Height = new System.Web.UI.WebControls.Unit(150);
		}

		/// <summary>
		/// Adds writes css to markup page given in the properties of this object. Called automatically.
		/// </summary>
		/// <param name="writer">The HTML writer to write the css to</param>
		public void AddAttributesToRender(HtmlTextWriter writer)
		{
			// Both rules are written verbatim inside one style block, so a '}' in either value
			// would end its rule early.
			string style = "<style>body{" + GetStyleOfBody() + "}" +
				".badWordHighlight{" + _badWordHighlightStyle + "}</style>";

			writer.Write(style);
		}

		/// <summary>
		/// Gets the style of the body element, given the properties of the Style object.
		/// </summary>
		/// <returns></returns>
		public string GetStyleOfBody()
		{
			string styleAddition = "";
			if (Font.Bold == true)
				styleAddition += "font-weight: bold;";
			if (Font.Italic == true)
				styleAddition += "font-style: italic;";
			if (Font.Underline == true)
				styleAddition += "text-decoration: underline;";
			// With both flags set, two text-decoration declarations are emitted and the later one,
			// line-through, replaces underline.
			if (Font.Strikeout == true)
				styleAddition += "text-decoration: line-through;";
			
			// Colours come out as lowercase six-digit hex. For example, white gives "#ffffff". The
			// border part is emitted even when BorderWidth is empty.
			return "font-family:" + Font.Name + "; font-size:" + Font.Size + "; " + styleAddition +
				" background-color:" + colorToHTMLCode(BackColor) + 
				"; color:" + colorToHTMLCode(ForeColor) + 
				"; border: " + BorderWidth.ToString() + " " + BorderStyle.ToString()  + " "
				  + colorToHTMLCode(BorderColor) + " ";
		}

		/// <summary>
		/// Only R, G and B are used, so alpha is dropped and a transparent colour renders as its
		/// RGB.
		/// </summary>
		private string colorToHTMLCode(System.Drawing.Color c)
		{
			string firstPart = "#";
			//convert each bit from dec to hex
			firstPart += intToHex(c.R) + intToHex(c.G) + intToHex(c.B); 
			return firstPart;
		}

		private string intToHex(int i)
		{
			// Gives lowercase hex with no padding. A component of 10 gives "a", which is padded to
			// "0a". Components are 0 to 255, so the result is never more than two digits.
			string hex = Convert.ToString(i, 16);

			//if length is one (ie "f", rather than "FF")
			if (hex.Length == 1)
				hex = "0" + hex;

			return hex;
		}

	}
}
