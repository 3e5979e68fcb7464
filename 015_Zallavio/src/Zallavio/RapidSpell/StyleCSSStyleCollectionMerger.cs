/*
 * Copies a web-control Style into a CssStyleCollection, one CSS property per style setting. Each
 * setProperty overload follows the same rule: a set value is written under the CSS name, and an
 * unset one removes that key. After the call, the collection therefore mirrors the style, not a
 * mix of old and new entries. Calls run in a fixed order, so when two calls share a CSS name the
 * later call decides the final value.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Static class with helper methods for converting web control style properties to
    /// CSS style properties and adding to CSSStyleCollections.
    /// </summary>
    internal class StyleCSSStyleCollectionMerger
    {
        public static void SetCollection(Style _style, CssStyleCollection cssCol)
        {
            // Set color
            setProperty(_style.BackColor, "background-color", cssCol);

            // Set forecolor
            setProperty(_style.ForeColor, "color", cssCol);

            // Set border
            setProperty(_style.BorderColor, "border-color", cssCol);
            // Written as the enum name, for example BorderStyle.Dashed becomes "Dashed".
            setProperty(_style.BorderStyle, "border-style", cssCol);
            // Units become number plus suffix, for example Unit.Pixel(2) gives "2px".
            setProperty(_style.BorderWidth, "border-width", cssCol);

            // Set width and height
            setProperty(_style.Width, "width", cssCol);
            // Width and Height are handled the same way; Unit.Empty removes the key.
            setProperty(_style.Height, "height", cssCol);

            // Set font properties
            setProperty(_style.Font.Bold ? "bold" : "", "font-weight", cssCol);
            // An unset flag passes "", which the string overload treats as unset and removes.
            setProperty(_style.Font.Italic ? "italic" : "", "font-style", cssCol);
            setProperty(_style.Font.Name, "font-family", cssCol);
            // Both Name and Names write font-family; this second call replaces or removes whatever
            // the Name call left.
            setProperty(_style.Font.Names, "font-family", cssCol);
            // The three parts are joined by two spaces. With no flag set the string is exactly "
            // ", which is removed; with only Underline it is " underline ".
            setProperty(
                (_style.Font.Overline ? "overline" : "") + " " +
                (_style.Font.Underline ? "underline" : "") + " " +
                (_style.Font.Strikeout ? "line-through" : ""), "text-decoration", cssCol);
            // The FontUnit overload handles both explicit sizes and named sizes.
            setProperty(_style.Font.Size, "font-size", cssCol);
        }

        private static void setProperty(Color c, string cssName, CssStyleCollection cssCol)
        {
            // Only Color.Empty counts as unset, so black is still written as "#000000".
            if (c != System.Drawing.Color.Empty)
                cssCol[cssName] = PreviewPaneStyle.colorToHTMLCode(c);
            else
                cssCol.Remove(cssName);
        }
        private static void setProperty(BorderStyle c, string cssName, CssStyleCollection cssCol)
        {
            if (c != BorderStyle.NotSet)
                cssCol[cssName] = c.ToString();
            else
                cssCol.Remove(cssName);
        }

        private static void setProperty(Unit c, string cssName, CssStyleCollection cssCol)
        {
            // The numeric value is followed by the CSS suffix; for example 2.5 points gives
            // "2.5pt".
            if (c != Unit.Empty)
                cssCol[cssName] = c.Value + "" + unitTypeInCSS(c.Type);
            else
                cssCol.Remove(cssName);
            
        }

        private static void setProperty( string c, string cssName, CssStyleCollection cssCol)
        {
            // Both the empty string and exactly two spaces count as unset; the two-space case is
            // what the text-decoration call produces when no flag is set.
            if (!c.Equals("") && c!="  ")
                cssCol[cssName] = c;
            else
                cssCol.Remove(cssName);
        }

        private static void setProperty( FontUnit c, string cssName, CssStyleCollection cssCol)
        {
            // An explicit size gives number plus suffix, for example "10pt". A named size writes
            // its enum name, for example FontSize.Large gives "Large".
            if (c.Type != FontSize.NotSet)
                cssCol[cssName] = c.Type == FontSize.AsUnit ? c.Unit.Value + "" + unitTypeInCSS(c.Unit.Type) : "" + c.Type;
            else
                cssCol.Remove(cssName);
        }

        /// <summary>
        /// Unit types other than point, pixel, percentage and inch are written as their enum name.
        /// </summary>
        private static string unitTypeInCSS(UnitType u)
        {
            if (u == UnitType.Point)
                return "pt";
            else if (u == UnitType.Pixel)
                return "px";
            else if (u == UnitType.Percentage)
                return "%";
            else if (u == UnitType.Inch)
                return "in";
            else return u.ToString();
        }

        private static void setProperty(string[] c, string cssName, CssStyleCollection cssCol)
        {
            string names = "";
            // Names are joined by commas with no spaces, for example {"Arial","Verdana"} gives
            // "Arial,Verdana". An empty array yields "" and removes the key.
            for (int i = 0; i < c.Length; i++)
            {
                names += c[i];
                if (i < c.Length - 1) names += ","; 
            }
            if (!names.Equals(""))
                cssCol[cssName] = names;
            else
                cssCol.Remove(cssName);
        }
    }
}
