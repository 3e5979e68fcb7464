/*
 * Copies a WebControls Style onto a CssStyleCollection one CSS property at a time. Each
 * setProperty overload writes the key when the Style value is set and removes it when it is unset,
 * so after SetCollection the collection reflects the Style's current state rather than keeping
 * older values. Font-family is written twice, and the value from Font.Names is the one that
 * remains.
 */
#region Using Directives

using System;
using System.Collections; // For ArrayList
using System.Globalization; // For CultureInfo
using System.Web.UI.WebControls;
using System.Web.UI;

#endregion //Using Directives

namespace Com.Zallavio.RapidSpell
{
    /// <summary>
    /// This class is for merging the source Style object and the destination CssStyleCollection.
    /// </summary>
    internal class StyleCSSStyleCollectionMerger
    {
        public static void SetCollection(Style _style, CssStyleCollection cssCol)
        {
            setProperty(_style.BackColor, "background-color", cssCol);
            setProperty(_style.ForeColor, "color", cssCol);
            setProperty(_style.BorderColor, "border-color", cssCol);
            setProperty(_style.BorderStyle, "border-style", cssCol);
            setProperty(_style.BorderWidth, "border-width", cssCol);
            setProperty(_style.Width, "width", cssCol);
            setProperty(_style.Height, "height", cssCol);
            // Bold or italic that is off passes an empty string, which removes the key rather than
            // writing normal.
            setProperty(_style.Font.Bold ? "bold" : "", "font-weight", cssCol);
            setProperty(_style.Font.Italic ? "italic" : "", "font-style", cssCol);
            setProperty(_style.Font.Name, "font-family", cssCol);
            setProperty( _style.Font.Names, "font-family", cssCol);
            // The three parts are always joined by two spaces, so with no decoration the value is
            // exactly two spaces, which the string overload treats as unset; with only underline
            // it becomes " underline ".
            setProperty( (_style.Font.Overline ? "overline" : "")+" "
                + (_style.Font.Underline ? "underline" : "")+" "
                + (_style.Font.Strikeout ? "line-through" : "")
                , "text-decoration", cssCol);
            setProperty(_style.Font.Size, "font-size", cssCol);
        }

        private static void setProperty( System.Drawing.Color  c, string cssName, CssStyleCollection cssCol)
        {
            // Color.Empty counts as unset; other colors become lower-case #rrggbb, so Color.Red
            // gives #ff0000.
            if (c != System.Drawing.Color.Empty) 
                cssCol[cssName] = PreviewPaneStyle.colorToHTMLCode(c);
            else 
                cssCol.Remove(cssName);
        }

        private static void setProperty( BorderStyle c, string cssName, CssStyleCollection cssCol)
        {
            // The enum name is written as is, such as Solid or Dashed.
            if (c != System.Web.UI.WebControls.BorderStyle.NotSet) 
                cssCol[cssName] =  c.ToString();
            else 
                cssCol.Remove(cssName);
        }

        private static void setProperty( Unit c, string cssName, CssStyleCollection cssCol)
        {
            // The value and its CSS unit are joined, so Unit.Pixel(318) gives 318px and a 50
            // percent width gives 50%.
            if (c != Unit.Empty) 
                cssCol[cssName] =  c.Value+""+unitTypeInCSS(c.Type);
            else 
                cssCol.Remove(cssName);
        }

        private static void setProperty(string c, string cssName, CssStyleCollection cssCol)
        {
            // Only the empty string and exactly two spaces count as unset; c must not be null
            // because Equals is called on it.
            if (!c.Equals("") && c!="  ") 
                cssCol[cssName] =  c;
            else 
                cssCol.Remove(cssName);
        }

        private static void setProperty( FontUnit c, string cssName, CssStyleCollection cssCol)
        {
            // Sizes given as a unit become value plus unit, such as 10pt; named sizes are written
            // as the FontSize enum name, such as Large.
            if (c.Type != System.Web.UI.WebControls.FontSize.NotSet) 
                cssCol[cssName] =  c.Type == System.Web.UI.WebControls.FontSize.AsUnit ? c.Unit.Value + "" + unitTypeInCSS(c.Unit.Type) : "" + c.Type;
            else 
                cssCol.Remove(cssName);
        }
        
        /// <summary>
        /// Point, pixel, pica, inch and percentage need CSS abbreviations. Other unit types use
        /// their enum names, which match the CSS units when case is ignored.
        /// </summary>
        private static string unitTypeInCSS(UnitType u)
        {
            if (u == UnitType.Point) return "pt";
            else if (u == UnitType.Pixel) return "px";
            else if (u == UnitType.Pica) return "pc";
            else if (u == UnitType.Inch) return "in";
            else if (u == UnitType.Percentage) return "%";
            else return u.ToString();
        }

        private static void setProperty(string[] c, string cssName, CssStyleCollection cssCol)
        {
            // Names are joined with commas and no spaces, so Arial and Helvetica give
            // Arial,Helvetica; an empty array removes the key.
            string all = "";
            for (int i = 0; i < c.Length; i++)
            {
                all += c[i];
                if (i < c.Length - 1) all += ",";
            }
            if (!all.Equals(""))
                cssCol[cssName] = all;
            else
                cssCol.Remove(cssName);
        }
    }
}
