/*
 * Holds a block of free-form HTML that is set as a tag attribute and can be read back split into
 * lines. LayoutBuilder, attached through the ControlBuilder attribute, names no child control type
 * for nested tags and allows whitespace literals.
 */
using System;
using System.ComponentModel;
using System.Web.UI;

namespace Com.Zallavio.RapidSpell
{
	/// <summary>
	/// Holds a free-form HTML layout.
	/// </summary>
	[ControlBuilder(typeof(LayoutBuilder))]
	public class Layout
	{		
		private string _html="";

		[PersistenceMode(PersistenceMode.Attribute)]		
		[Browsable(true)]  
		[NotifyParentProperty(true)]
		[Description ("The Html layout.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Html 
		{
			get { return _html;} 
			set{ _html = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string[] HtmlArray
		{
			get
			{
				// Splits on '\r' and '\n' separately, so "a\r\nb" yields three entries: "a", "",
				// "b".
				return _html.Split(new char[2] {'\r','\n'});
			}
		}
	}

	/// <summary>
	/// Control builder for Layout.
	/// </summary>
	public class LayoutBuilder : ControlBuilder
	{
		public override Type GetChildControlType(string tagName, System.Collections.IDictionary attributes)
		{
			return null;
		}

		public override bool AllowWhitespaceLiterals()
		{
			return true;
		}
	}
}
