/*
 * Web Forms design-time support for RapidSpellWebLauncher. Initialize adds a help verb that opens
 * RSWLHelpForm. PreFilterProperties gives TextComponentName a drop-down list backed by
 * TextComponentNameConverter. GetDesignTimeHtml renders the control's design view as a string.
 */
using System;
using System.IO;
using System.Web.UI;
using System.Web.UI.Design;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Web.UI.WebControls;
using System.Web.UI.Design.WebControls;

namespace Com.Zallavio.RapidSpell.Design {
	internal class RapidSpellWebLauncherDesigner : ControlDesigner 
	{
		
		private RapidSpellWebLauncher _rapidSpellWebLauncher;
		
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			// This cast throws if the designer is attached to any other component type.
			_rapidSpellWebLauncher = (RapidSpellWebLauncher)component;
			base.Initialize(component);

			// add a help verb; when invoked, displays the help form
			this.Verbs.AddRange(new System.ComponentModel.Design.DesignerVerb[] {
				new System.ComponentModel.Design.DesignerVerb("How to set-up spell checking",
					new System.EventHandler(this.OnHelp))});
		}

		/// <summary>
		/// This property forwards to the control, so the replacement descriptor built in
		/// PreFilterProperties, which is bound to this designer's type, still reads and writes the
		/// launcher's value.
		/// </summary>
		public string TextComponentName{
			get{return _rapidSpellWebLauncher.TextComponentName;}
			set{_rapidSpellWebLauncher.TextComponentName = value;}
		}

		public string RapidSpellWebPage{
			get{return _rapidSpellWebLauncher.RapidSpellWebPage;}
			set{_rapidSpellWebLauncher.RapidSpellWebPage = value;}
		}

		private void OnHelp(object sender, EventArgs e)
		{
			// this just displays a simple form that contains the help text
			RSWLHelpForm helpForm = new RSWLHelpForm();
			helpForm.TopMost = true;
			helpForm.Show();
		}

		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);
			PropertyDescriptor myProperty =(PropertyDescriptor) properties["TextComponentName"];
			if (myProperty != null)
			{
				// The new descriptor copies the original and adds TextComponentNameConverter. Its
				// standard values are the non-empty IDs of the launcher's sibling controls, and
				// values outside that list are still accepted.
				myProperty = TypeDescriptor.CreateProperty(GetType(), myProperty, new Attribute[]{new TypeConverterAttribute(typeof(TextComponentNameConverter))});
				properties["TextComponentName"] = myProperty;
			}
		}



		//Method is called from within ASPX page/Design vew, to display what the control will look like
		public override string GetDesignTimeHtml(){
			// The begin tag, the design-time content and the end tag are written in that order
			// into one buffer, which gives the full markup that the designer shows.
			StringWriter sw = new StringWriter();
			HtmlTextWriter tw = new HtmlTextWriter(sw);
			_rapidSpellWebLauncher.RenderBeginTag(tw);
			_rapidSpellWebLauncher.RenderForDesign(tw);
			_rapidSpellWebLauncher.RenderEndTag(tw);
			return sw.ToString();								
		}
	}
}
