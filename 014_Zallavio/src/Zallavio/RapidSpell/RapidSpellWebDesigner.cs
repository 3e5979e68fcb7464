using System;
using System.IO;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.Design;
using System.Windows.Forms;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.Design;


namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Code to print out the larger spell checking tool-bar within a .ASPx designer.
	/// </summary>
	class RapidSpellWebDesigner : System.Web.UI.Design.ControlDesigner
	{


		public override void Initialize(System.ComponentModel.IComponent component)
		{
			// The base call runs first so the component is attached before the help verb is added
			// to the designer menu.
			base.Initialize(component);
			//Create a new verb that will go at the bottom of the menu.
			this.Verbs.AddRange(new System.ComponentModel.Design.DesignerVerb[]{
										  new System.ComponentModel.Design.DesignerVerb("How to set-up spell checking", new EventHandler(OnHelp))
									  });
		}




		/// <summary>
		/// Generates the HTML that is shown by the designer for this web control at design-time. This is what renders the large tool-bar in the .net IDE designer.
		/// </summary>
		/// <returns></returns>
		public override string GetDesignTimeHtml()
		{
			StringWriter sw = new StringWriter();
			HtmlTextWriter output = new System.Web.UI.HtmlTextWriter(sw);

			// The cast throws if the designed component is not a RapidSpellWeb.
			RapidSpellWeb SC1 = (RapidSpellWeb)this.Component;
			// The design markup is wrapped in the control's own begin and end tags, so the preview
			// gets the control's outer element and attributes.
			SC1.RenderBeginTag(output);
			SC1.RenderForDesign(output);
			SC1.RenderEndTag(output);

			return sw.ToString();
		}


		/// <summary>
		/// HTML shown by the designer when the control renders nothing at design-time.
		/// </summary>
		/// <returns></returns>
		protected override string GetEmptyDesignTimeHtml()
		{
			RapidSpellWeb rss1 = (RapidSpellWeb)this.Component;
						
			// A fixed 330 by 202 placeholder, whatever the control's settings.
			return "<table border=1 width=330 height=202><tr><td>Empty</td></tr></table>";
		}

		/// <summary>
		/// Requires SpellWeb to be completely loaded before sending HTML to control.
		/// </summary>
		public override bool DesignTimeHtmlRequiresLoadComplete
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Handler invoked when a verb is displayed and selected by the user.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnHelp(object sender, System.EventArgs e)
		{
			//<For opening the help via a preset .Net Form
			RSWLHelpForm hp = new RSWLHelpForm();
			// TopMost keeps the help window above the IDE. Show is non-modal, so the designer
			// stays usable while it is open.
			hp.TopMost = true;
			hp.Show();
			//</For opening the help via a preset .Net Form
		}
	}
}
