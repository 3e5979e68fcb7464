using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Collections;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Element Builder for the RapidSpell properties.
    /// </summary>
    public class LayoutBuilder:ControlBuilder
    {
        /// <summary>
        /// Get child control type
        /// </summary>
        /// <param name="tagName"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public override Type GetChildControlType(string tagName, IDictionary attributes)
        {
            // Returning null means nested tags inside this element are not built as child
            // controls.
            return null;
        }        

        /// <summary>
        /// Are white space literals allowed.
        /// </summary>
        /// <returns>True if they are allowed.</returns>
        public override bool AllowWhitespaceLiterals()
        {
            // Whitespace between tags is kept as literal content rather than discarded.
            return true;
        }
    }
}
