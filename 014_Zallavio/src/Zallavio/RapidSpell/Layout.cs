using System;
using System.ComponentModel;
using System.Web.UI;
using Zallavio.RapidSpell;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Simple Container Control
	/// </summary> 
	[ControlBuilder(typeof(LayoutBuilder))]
	public class Layout 
	{
		string _html="";


		/// <summary>
		/// The Html layout.
		/// </summary>
		[NotifyParentProperty(true),
		System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		PersistenceMode(PersistenceMode.Attribute),
		Description("The Html layout."),
		Browsable(true)
		]
		public string Html
		{
			get{
				return _html;
			}

			set{
				_html = value;
			}
		}

		/// <summary>
		/// HtmlArray, the Html layout split at line breaks.
		/// </summary>
		[
		System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)
		]
		public string[] HtmlArray
		{
			get{
				// '\r' and '\n' each split, so a Windows line break produces an empty entry:
				// "a\r\nb" gives ["a", "", "b"]. Empty Html gives a single empty string.
				return _html.Split(new char[]{'\r','\n'});
			}

			
		}
	}
}
