#region Using directives

using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;

#endregion //Using directives

namespace Com.Zallavio.RapidSpell
{
    /// <summary>
    /// Style class used to affect the styling of the preview pane,
    /// by writing a little css.
    /// </summary>
    public class PreviewPaneStyle : Style
    {
        /// <summary>
        /// Written straight into a CSS rule body inside a &lt;style&gt; element, with no checking.
        /// </summary>
        private string _badWordHighlightStyle = "border-bottom: 1px solid red; background-color: #ddddff";
        
        #region Public properties

        /// <summary>
        /// The CSS style to use for the cascading to create the markup that will
        /// show an underline effect for the bad word. By default it uses a red bottom
        /// border.
        /// </summary>
        [              
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Description("CSS style for the bad word highlight."),
        PersistenceMode(PersistenceMode.Attribute),
        NotifyParentProperty(true)
        ] 
        public string BadWordHighlightStyle
        {
            get  
            {
                return _badWordHighlightStyle;
            }
            set
            {
                _badWordHighlightStyle = value;
            }  
        }

        #endregion //Public properties
        
        #region Constructors

        /// <summary>
        /// Defaults for the preview pane: black 10-point sans-serif text on white, 318 by 150 in
        /// size.
        /// </summary>
        public PreviewPaneStyle()
        {
            base.Font.Name = "Sans-Serif, Arial, Helvetica";
            base.Font.Size = new FontUnit(10);
            base.ForeColor = System.Drawing.Color.Black;
            base.BackColor = System.Drawing.Color.White;
            base.Width = 318;
            base.Height = 150; 
        }
   
        #endregion //Constructors
        
        #region Methods

        /// <summary>
        /// Render the correct CSS markup during the server code
        /// for the control.
        /// </summary>
        /// <param name="writer">HtmlTextWriter used for server-client communication.</param>
        public void AddAttributesToRender(HtmlTextWriter writer)
        {          
            // Writes a <style> element, not attributes. The output is two rules: body, and
            // .badWordHighlight.
            string css = "<style>"
                +"body{"
                 + GetStyleOfBody()
                +"}"
                + ".badWordHighlight{"
                + _badWordHighlightStyle
                +"}"
                + "</style>";
            writer.Write(css);
        }

        /// <summary>
        /// Get a css style string for the first css selector-grouping
        /// which is the core style of the documents
        /// </summary>
        /// <returns>A javascript/css statement.</returns>
        public string GetStyleOfBody()
        {
            // If both Underline and Strikeout are set, two text-decoration declarations are
            // written, and in CSS the later one, line-through, wins.
            string s = "";
            if (base.Font.Bold) s += "font-weight: bold;";
            if (base.Font.Italic) s += "font-style: italic;";
            if (base.Font.Underline) s += "text-decoration: underline;";
            if (base.Font.Strikeout) s += "text-decoration: line-through;";

            return "font-family:" + base.Font.Name + "; font-size:" + base.Font.Size + "; "
                + s
                + " background-color:" + colorToHTMLCode(base.BackColor) + "; color:" + colorToHTMLCode(base.ForeColor) + "; border: " + base.BorderWidth + " " + base.BorderStyle + " " + colorToHTMLCode(base.BorderColor) + " "
                ;
        }
        
        /// <summary>
        /// Alpha is dropped. For example, R=10, G=255, B=0 gives "#0aff00".
        /// </summary>
        public static string colorToHTMLCode(System.Drawing.Color c)
        {
            string s = "#";
            s += intToHex(c.R) + intToHex(c.G) + intToHex(c.B);
            return s;
        }

        private static string intToHex(int i)
        {
            // A value in the range 0 to 255 gives one or two hex digits; the pad keeps it at
            // exactly two.
            string s = System.Convert.ToString(i, 16);
            if (s.Length == 1)
                s = "0" + s;
            return s;
        }

        #endregion //Methods

    }
}
