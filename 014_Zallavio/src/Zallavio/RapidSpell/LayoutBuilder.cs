using System;

using System.Collections;
using System.Drawing.Design;   // Required to add UITypeEditor references

using System.Web.UI;
using System.Web.UI.Design;	

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// controlBuilder allows text to be parsed from a .aspx into the Layout property string
	/// instead of just being ignored.
	/// </summary>
	public class LayoutBuilder : ControlBuilder 
	{  
		/// <summary>
		/// GetChildControlType
		/// </summary>
		/// <param name="tagName"></param>
		/// <param name="attributes"></param>
		/// <returns></returns>
		public override Type GetChildControlType(string tagName, IDictionary attributes) 
		{  
			// No nested tag maps to a control type, so the content between the tags is not built
			// as child controls.
			return null;  // don'tchildren any child objects to this control
		}  

		/// <summary>
		/// AllowWhitespaceLiterals
		/// </summary>
		/// <returns></returns>
		public override bool AllowWhitespaceLiterals() 
		{  
			// Whitespace is kept, so the line breaks in the layout text survive into Html.
			return true; //tells the ASP.NET to append whitespace to our control
		}   
	}
}
