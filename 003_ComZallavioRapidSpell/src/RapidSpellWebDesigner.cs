/*
 * Builds the designer preview of a RapidSpellWeb control by rendering it into an in-memory string
 * writer. An empty control shows a fixed bordered placeholder table, and the designer waits for
 * load completion before asking for HTML.
 */
using System.ComponentModel;
using System.IO;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;

// Make sure the WebControls namespace is imported
using System.Web.UI.WebControls;

namespace Com.Zallavio.RapidSpell
{
	public class RapidSpellWebDesigner : ControlDesigner
	{
		public override string GetDesignTimeHtml()
		{
			StringWriter sw = new StringWriter();
			HtmlTextWriter tw = new HtmlTextWriter(sw);
			RapidSpellWeb ctrl = (RapidSpellWeb)this.Component;
			// The begin tag, the design-time content and the end tag must be written in this order
			// so that the content nests inside the element.
			ctrl.RenderBeginTag(tw);
			ctrl.RenderForDesign(tw);
			ctrl.RenderEndTag(tw);
			return sw.ToString();
		}

		protected override string GetEmptyDesignTimeHtml()
		{
			RapidSpellWeb ctrl = (RapidSpellWeb)this.Component;
			return "<table border=1 width=330 height=202><tr><td>Empty</td></tr></table>";
		}

		public override bool DesignTimeHtmlRequiresLoadComplete
		{
			get
			{
				return true;
			}
		}
	}
}
