using System;
using System.IO;
using System.Web.UI;
using System.Web.UI.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Web.UI.WebControls;
using System.Web.UI.Design.WebControls;


namespace Com.Zallavio.RapidSpell.Design{
	/// <summary>
	/// Design-time support for RapidSpellWebMultiple: a help verb and a design-view preview.
	/// </summary>
	internal class RapidSpellWebMultipleDesigner : ControlDesigner 
	{
		
		private RapidSpellWebMultiple _rapidSpellWebMultiple;
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			// This cast throws if the designer is attached to any other component type.
			_rapidSpellWebMultiple = (RapidSpellWebMultiple) component;
			base.Initialize(component);

			// add a help verb; when invoked, displays the help form
			this.Verbs.AddRange(new System.ComponentModel.Design.DesignerVerb[] {
				new System.ComponentModel.Design.DesignerVerb("How to use RapidSpellWebMultiple",
					new System.EventHandler(this.OnHelp))});
		}

		private void OnHelp(object sender, EventArgs e)
		{
			// this just displays a simple form that contains the help text
			HelpForm helpForm = new HelpForm();
			// Shown modeless and topmost so the guide stays visible over the designer.
			helpForm.TopMost = true;
			helpForm.Show();
		}

		//Method is called from within ASPX page/Design vew, to display what the control will look like
		public override string GetDesignTimeHtml(){
			StringWriter sw = new StringWriter();
			HtmlTextWriter tw = new HtmlTextWriter(sw);
			// The preview is the control's own tags wrapped around its design-only rendering.
			_rapidSpellWebMultiple.RenderBeginTag(tw);
			_rapidSpellWebMultiple.RenderForDesign(tw);
			_rapidSpellWebMultiple.RenderEndTag(tw);
			return sw.ToString();								
		}

		
	}
}
