using System;

using System.Collections;
using System.Drawing.Design;   // Required to add UITypeEditor references

using System.Web.UI;
using System.Web.UI.Design;	
using System.Web.UI.WebControls;


namespace Zallavio.RapidSpell
{
	/// <summary>
	/// ControlBuilder for style tags, allows no child controls and discards any literal text 
	/// between the tags.
	/// </summary>
	public class RSGenericBuilder : ControlBuilder 
	{
		public override Type GetChildControlType(string tagName, IDictionary attributes) 
		{  
		   
			
			// No nested tag maps to a child control type, so style tags hold no child controls.
			return null;  // don'tchildren any child objects to this control
		}  


		// <summary>
		// AppendLiteralString
		// </summary>
		/// <param name="s"></param>
		public override void AppendLiteralString(string s) 
		{  
		} 

		// <summary>
		// AllowWhitespaceLiterals
		// </summary>
		// <returns></returns>
		public override bool AllowWhitespaceLiterals() 
		{  
			// Whitespace is passed to AppendLiteralString, whose empty body discards it along with
			// all other literal text.
			return true; //tells the ASP.NET to append whitespace to our control
		}
	}
}
