using System;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.Design.WebControls;
using System.Web.UI.WebControls;
using System.Collections;
using System.Drawing.Design;

namespace Com.Zallavio.RapidSpell
{
	/// <summary>
	/// Summary description for RSGenericBuilder.
	/// </summary>
	public class RSGenericBuilder:ControlBuilder
	{
		/// <summary>
		/// No child tag is mapped to a control type. Inner text goes to AppendLiteralString, which
		/// discards it, so these controls build nothing from inner content.
		/// </summary>
		public override Type GetChildControlType(string tagName, System.Collections.IDictionary attributes)
		{
			return null;
		}
		
		/* Tell ASP.NET to ignore whitespace text, this will stop any problems when
		 * we have gemeric text between our start and end tags, for example, in our
		 * markup code:
		 * 
		 * <foo>
  		 *    This text will go through to AppendLiteralString method ... only if we
   		 *	   do not override AllowWhitespaceLiterals() and return true.
		 * </foo>
		 */
		public override bool AllowWhitespaceLiterals()
		{
			return true;
		}

		/* AppendLiteralString is also called when there is generic text between our
		 * server control tags */
		public override void AppendLiteralString(string s)
		{
			//do nothing
		}
	}
}
