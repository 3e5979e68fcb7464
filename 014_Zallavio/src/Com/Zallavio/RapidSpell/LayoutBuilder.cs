#region Using directives

using System;
using System.Web.UI;
using System.Collections;

#endregion //Using directives

namespace Com.Zallavio.RapidSpell
{
	/// <summary>
	/// The control builder for a layout declaration in the top level control.
	/// </summary>
	public class LayoutBuilder : ControlBuilder
	{
		#region Public methods

        /// <summary>
        /// Returning null means no typed child controls are created for tags inside the layout.
        /// </summary>
        public override Type GetChildControlType(string tagName, IDictionary attributes)
		{
			// It really doesn't matter what we return here
			return null;
		}
        
        /// <summary>
        /// Whitespace literals are kept so the layout markup stays as written.
        /// </summary>
        public override bool AllowWhitespaceLiterals()
		{
			return true;
		}

		#endregion //Public methods
	}
}
