using System;
using System.Collections.Generic;
using System.Collections;
using System.Web.UI;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Generic control builder for types used in RapidSpell controls.
    /// </summary>
    public class RSGenericBuilder : ControlBuilder
    {
        /// <summary>
        /// An explicit parameterless constructor, which ASP.NET needs to create this builder from
        /// the ControlBuilder attribute.
        /// </summary>
        public RSGenericBuilder() : base() { }
        
        /// <summary>
        /// Get child control type
        /// </summary>
        /// <param name="tagName"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public override Type GetChildControlType(string tagName, IDictionary attributes)
        {
            // Returning null means nested tags are not built as child controls.
            return null;
        }

        /// <summary>
        /// Append literal string.
        /// </summary>
        /// <param name="s"></param>
        public override void AppendLiteralString(string s)
        {
        }

        /// <summary>
        /// Are white-space string literals allowed.
        /// </summary>
        /// <returns>True if they are allowed.</returns>
        public override bool AllowWhitespaceLiterals()
        {
            // Whitespace literals are accepted, but AppendLiteralString discards all literal text,
            // so they leave no trace.
            return true;
        }
    }
}
