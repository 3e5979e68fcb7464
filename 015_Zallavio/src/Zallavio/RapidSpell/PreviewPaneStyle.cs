/*
 * A web-control Style whose constructor sets default font, black-on-white colours and a 318 by 150
 * size. It also carries an extra CSS string for highlighted bad words. AddAttributesToRender turns
 * all of this into a complete <style> element with a body rule and a .badWordHighlight rule.
 * GetStyleOfBody builds the body rule from the font flags, colours and border. The static
 * colorToHTMLCode is public so StyleCSSStyleCollectionMerger can reuse the same colour formatting.
 */
using System;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI;
using System.Web;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Defines a web control style.
    /// </summary>
    public class PreviewPaneStyle : Style
    {
        /// <summary>
        /// Copied verbatim between the braces of the .badWordHighlight rule, so a replacement must
        /// be CSS declarations with no braces of its own.
        /// </summary>
        private string _badWordHighlightStyle = 
            "border-bottom: 1px solid red; background-color: #ddddff";
        /// <summary>
        /// CSS style for the bad word highlight.
        /// </summary>
        [
        Description("CSS style for the bad word highlight."),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.Attribute),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public string BadWordHighlightStyle
        {
            get { return _badWordHighlightStyle;}
            set { _badWordHighlightStyle = value; }
        }

        /// <summary>
        /// Creates a new Style instance.
        /// </summary>
        public PreviewPaneStyle() : base()
        {
            Font.Name ="Sans-Serif, Arial, Helvetica";
            Font.Size = 10;
            ForeColor = System.Drawing.Color.Black;
            BackColor = System.Drawing.Color.White;
            Width = 318;
            Height = 150;
            
        }

        /// <summary>
        /// Writes a whole &lt;style&gt; element rather than attributes on a tag, so it must be
        /// called where a style block is valid in the output.
        /// </summary>
        public void AddAttributesToRender(HtmlTextWriter writer)
        {
            string s = "<style>"+
                "body{"+GetStyleOfBody()
                +"}.badWordHighlight{"+_badWordHighlightStyle+"}</style>";
            writer.Write(s);
        }

        /// <summary>
        /// Stringify the body.
        /// </summary>
        /// <returns></returns>
        public string GetStyleOfBody()
        {

                // Each set flag appends one declaration. If both Underline and Strikeout are set,
                // two text-decoration declarations are written and the later line-through one
                // applies.
                string fontStyle = "";
                if (Font.Bold) fontStyle += "font-weight: bold;";
                if (Font.Italic) fontStyle += "font-style: italic;";
                if (Font.Underline) fontStyle += "text-decoration: underline;";
                if (Font.Strikeout) fontStyle += "text-decoration: line-through;";
                
            // The result ends in a trailing space with no final semicolon; AddAttributesToRender
            // closes it with the rule's brace.
            return "font-family:" + Font.Name +
                            "; font-size:" + Font.Size + "; " + fontStyle +
                            " background-color:" + colorToHTMLCode(BackColor) +
                            "; color:" + colorToHTMLCode(ForeColor) +
                            "; border: " + BorderWidth + " " +
                            BorderStyle + " " + colorToHTMLCode(BorderColor) + " ";
        }

        /// <summary>
        /// Converts Colour to Html hex code.
        /// </summary>
        public static string colorToHTMLCode(System.Drawing.Color c)
        {
            // Alpha is ignored. For example, R=255, G=10, B=0 gives "#ff0a00", in lowercase hex.
            string s = "#";
            s += intToHex(c.R) + intToHex(c.G) + intToHex(c.B);
            return s;
        }

        private static string intToHex(int i)
        {
            // Colour components are 0 to 255, so the hex form is one or two digits; a single digit
            // is zero-padded to keep six digits in total.
            string s = Convert.ToString(i, 16);
            if (s.Length == 1)
                s = "0" + s;
            return s;
        }
    }
}
