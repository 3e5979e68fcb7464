#region Using directives

using System;
using System.Collections;
using System.Web.UI;
#endregion //Using directives

namespace Com.Zallavio.RapidSpell
{
	/// <summary>
	/// Class used to allow unnamespaced tags to be treated like namespaced tags - 
    /// eg if is required because otherwise ASP.NET will create these tags as HtmlGenericControls.
	/// </summary>
	public class RSGenericBuilder : ControlBuilder
	{
		#region Public methods

        /// <summary>
        /// Returning null means no typed child controls are created for nested tags.
        /// </summary>
        public override Type GetChildControlType(string tagName, IDictionary attributes)
		{
			// It really doesn't matter what we return here
			return null;
		}
        
        /// <summary>
        /// Empty on purpose: literal text inside these tags is dropped, not added as child content.
        /// </summary>
        public override void AppendLiteralString (string s)
		{
			// It wants to strip off the whitespace for our tags, until we
			// can detect the self closing tags, we are not going to know if it is a literal
		}

		public override bool AllowWhitespaceLiterals()
		{
			return true;
		}

		#endregion //Public methods
	}
}
