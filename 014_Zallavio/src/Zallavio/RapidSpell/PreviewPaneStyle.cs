using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace Zallavio.RapidSpell
{
	/// <summary>
	/// PreviewPaneStyle is a style class used by the RapidSpellWeb 'preview pane's HTML control.
	/// </summary>
	public class PreviewPaneStyle:System.Web.UI.WebControls.Style
	{

		/// <summary>
		/// Copied verbatim into the .badWordHighlight CSS rule, so it must be valid CSS
		/// declarations.
		/// </summary>
		private string _badWordHighlightStyle = "border-bottom: 1px solid red; background-color: #ddddff";

		[
		DescriptionAttribute("CSS style for the bad word highlight."),
		PersistenceMode(PersistenceMode.Attribute), 
		NotifyParentProperty(true), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public string BadWordHighlightStyle
		{
			get
			{
				return _badWordHighlightStyle;
			}
			set
			{
				_badWordHighlightStyle=value;
			}
		}

		/// <summary>
		/// Default constructor, sets default values.
		/// </summary>
		public PreviewPaneStyle()
		{

			//Base style settings (see base for more):
			Font.Name="Sans-Serif, Arial, Helvetica";
			// An int converts to a pixel font size. Width and Height below are pixels as well.
			Font.Size= 10;
			ForeColor = System.Drawing.Color.Black;
			BackColor = System.Drawing.Color.White;

			this.Width = 318;
			this.Height = 150;
		}


		#region AddAttributesToRender(HtmlTextWriter writer) 
		/// <summary>
		/// Adds style attributes to a writer, for rendering
		/// </summary> 
		public void AddAttributesToRender (HtmlTextWriter writer)
		{
  
			// Despite its name, this writes a whole <style> element rather than attributes: a body
			// rule from GetStyleOfBody plus a .badWordHighlight rule holding BadWordHighlightStyle
			// verbatim.
			string html = "<style>body{" + GetStyleOfBody() + "}.badWordHighlight{" + _badWordHighlightStyle + "}</style>";
			writer.Write (html);

		}
		#endregion AddAttributesToRender(HtmlTextWriter writer) 

				/// <summary>
		/// Awful way of doing this, need to come up with better way, this is for a special useage... prob not useful elsewhere (in Javascript) 
		/// so that font settings can be applied to a global html style element...  Could possibly/probably use this object to write unique html style, but when setting client side javascript
		/// with textbox, cannot include a whole node else it will be read/write, fails on load etc.
		/// </summary>
		/// <returns></returns>
		public string GetStyleOfBody(){
			// If both Underline and Strikeout are set, two text-decoration declarations are
			// written, and the later one, line-through, is the one that applies.
			string _tempString = "";
			
			if (this.Font.Bold)
				_tempString += "font-weight: bold;";

			if (this.Font.Italic)
				_tempString += "font-style: italic;";

			if (this.Font.Underline)
				_tempString += "text-decoration: underline;";
						
			if (this.Font.Strikeout)
				_tempString += "text-decoration: line-through;";
		
			return 
				"font-family:" + Font.Name + 
				"; font-size:" + Font.Size + "; " + 
				_tempString + 
				" background-color:" + colorToHTMLCode(this.BackColor) + 
				"; color:" + colorToHTMLCode(this.ForeColor) + 
				"; border: " + this.BorderWidth + " " + this.BorderStyle + " " + colorToHTMLCode(this.BorderColor) + " ";


		}

		/// <summary>
		/// Convert a C# Color object, to a HTML hex code version.
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public static string colorToHTMLCode(System.Drawing.Color c){
			string output = "#";
			// Alpha is dropped and the hex digits are lowercase: Color.Red gives "#ff0000".
			output += intToHex(c.R) + intToHex(c.G) + intToHex(c.B);
			return output;
		}

		/// <summary>
		/// Convert 0-255 to 00-FF HTML hex pair.
		/// </summary>
		/// <param name="i"></param>
		/// <returns></returns>
		private static string intToHex(int i){
			// Single digits are padded to two: 10 becomes "a" and then "0a".
			string output = Convert.ToString(i,16);
			if(output.Length==1)
				output = "0"+output;
			return output;
		}
	}
}
