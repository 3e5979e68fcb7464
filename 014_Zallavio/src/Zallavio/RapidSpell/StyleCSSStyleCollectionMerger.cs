using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using Zallavio.RapidSpell;
using System.Drawing;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// This class is used by StyleMerger, it sets the Style object StyleMerger uses
	/// to the current CSS properties set in the primary/styles collection. CSS attributes
	/// not set in the style properties the StyleMerger class uses are left unaffected, but
	/// all other attributes are defaulted.
	/// </summary>
	internal class StyleCSSStyleCollectionMerger
	{

		/// <summary>
		/// Reset so no style properties included, and then sets all corresponding style
		/// properties to current values of the CssStyleCollection.
		/// </summary>
		/// <param name="_style"></param>
		public static void SetCollection(Style _style, CssStyleCollection cssCol){
			// Every call either writes the entry or removes it, so any property not set on the
			// style is cleared from cssCol.
			setProperty(_style.BackColor, "background-color", cssCol);
			setProperty(_style.ForeColor, "color", cssCol);

			setProperty(_style.BorderColor, "border-color", cssCol);
			setProperty(_style.BorderStyle, "border-style", cssCol);
			setProperty(_style.BorderWidth, "border-width", cssCol);

			setProperty(_style.Width, "width", cssCol);
			setProperty(_style.Height, "height", cssCol);

			//font properties
			
			setProperty(_style.Font.Bold?"bold":"","font-weight", cssCol);
			setProperty(_style.Font.Italic?"italic":"","font-style", cssCol);

			setProperty(_style.Font.Name,"font-family", cssCol);
			// Both calls write font-family, so this one, from the Names array, decides the final
			// value. An empty array removes the entry that the line above may have set.
			setProperty(_style.Font.Names,"font-family", cssCol);

			// Always three parts joined by spaces. With all flags false the result is exactly two
			// spaces, which the string overload treats as unset; underline alone gives " underline
			// ".
			setProperty((_style.Font.Overline?"overline":"") + " " + (_style.Font.Underline?"underline":"")+ " "+ (_style.Font.Strikeout?"line-through":""),"text-decoration", cssCol);
			setProperty(_style.Font.Size,"font-size", cssCol);


			
			
		}

		/// <summary>
		/// Writes the attribute to the style collection in cssCol, if c has a meaningful value (not not 
		/// equal to empty, is not another default value).
		/// </summary>
		/// <param name="c"></param>
		/// <param name="cssName"></param>
		/// <param name="cssCol"></param>
		private static void setProperty(System.Drawing.Color c, string cssName, CssStyleCollection cssCol){
			if (c!=System.Drawing.Color.Empty)
				cssCol[cssName] = PreviewPaneStyle.colorToHTMLCode(c);
			else
				cssCol.Remove(cssName);
		}

		/// <summary>
		/// Writes the attribute to the style collection in cssCol, if c has a meaningful value (not not 
		/// equal to empty, is not another default value).
		/// </summary>
		/// <param name="c"></param>
		/// <param name="cssName"></param>
		/// <param name="cssCol"></param>
		private static void setProperty(System.Web.UI.WebControls.BorderStyle c, string cssName, CssStyleCollection cssCol){
			// Written as the enum member name, for example "Dashed".
			if (c!=System.Web.UI.WebControls.BorderStyle.NotSet)
				cssCol[cssName] = c.ToString();
			else
				cssCol.Remove(cssName);
		}

		/// <summary>
		/// Writes the attribute to the style collection in cssCol, if c has a meaningful value (not not 
		/// equal to empty, is not another default value).
		/// </summary>
		/// <param name="c"></param>
		/// <param name="cssName"></param>
		/// <param name="cssCol"></param>
		private static void setProperty(System.Web.UI.WebControls.Unit c, string cssName, CssStyleCollection cssCol){
			// Value and suffix are concatenated: 318 pixels becomes "318px".
			if (c!=System.Web.UI.WebControls.Unit.Empty)
			
				cssCol[cssName] = c.Value + "" + unitTypeInCSS(c.Type);
			else
				cssCol.Remove(cssName);
		}

			/// <summary>
		/// Writes the attribute to the style collection in cssCol, if c has a meaningful value (not not 
		/// equal to empty, is not another default value).
		/// </summary>
		/// <param name="c"></param>
		/// <param name="cssName"></param>
		/// <param name="cssCol"></param>
		private static void setProperty(string c, string cssName, CssStyleCollection cssCol){
			if (!c.Equals("") && c != "  ")
				cssCol[cssName] = c;
			else
				cssCol.Remove(cssName);
		}
		/// <summary>
		/// Writes the attribute to the style collection in cssCol, if c has a meaningful value (not not 
		/// equal to empty, is not another default value).
		/// </summary>
		/// <param name="c"></param>
		/// <param name="cssName"></param>
		/// <param name="cssCol"></param>
		private static void setProperty(System.Web.UI.WebControls.FontUnit c, string cssName, CssStyleCollection cssCol){
			// Sizes given as units print as value plus unit, such as "12pt". Named sizes print as
			// the enum name, such as "Large".
			if (c.Type!=System.Web.UI.WebControls.FontSize.NotSet)
				cssCol[cssName] = c.Type==System.Web.UI.WebControls.FontSize.AsUnit?c.Unit.Value + "" + unitTypeInCSS(c.Unit.Type):"" + c.Type;
			else
				cssCol.Remove(cssName);
		}

		/// <summary>
		/// Maps each unit type to its CSS suffix. Any unit type not listed is written as its
		/// enum name.
		/// </summary>
		private static string unitTypeInCSS(System.Web.UI.WebControls.UnitType u){
			if (u==System.Web.UI.WebControls.UnitType.Point)
				return "pt";
			else if (u==System.Web.UI.WebControls.UnitType.Pixel)
				return "px";
			else if (u==System.Web.UI.WebControls.UnitType.Pica)
				return "pc";
			else if (u==System.Web.UI.WebControls.UnitType.Percentage)
				return "%";
			else if (u==System.Web.UI.WebControls.UnitType.Em)
				return "em";
			else if (u==System.Web.UI.WebControls.UnitType.Ex)
				return "ex";
			else if (u==System.Web.UI.WebControls.UnitType.Inch)
				return "in";
			else if (u==System.Web.UI.WebControls.UnitType.Mm)
				return "mm";
			else if (u==System.Web.UI.WebControls.UnitType.Cm)
				return "cm";
			else
				return "" + u;
		}

		/// <summary>
		/// Writes the attribute to the style collection in cssCol, if c has a meaningful value (not not 
		/// equal to empty, is not another default value).
		/// </summary>
		/// <param name="c"></param>
		/// <param name="cssName"></param>
		/// <param name="cssCol"></param>
		private static void setProperty(string[] c, string cssName, CssStyleCollection cssCol){
			// Names are joined with commas and no spaces: ["Arial","Verdana"] gives
			// "Arial,Verdana". An empty array removes the entry.
			string temp = "";
			for(int i = 0; i < c.Length; i ++){
				temp+=  c[i];
				if(i < c.Length - 1)
					temp+=  ",";
			}
			if (!temp.Equals(""))
				cssCol[cssName] = temp;
			else
				cssCol.Remove(cssName);
		}

	}
}
