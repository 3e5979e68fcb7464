/*
 * Gives RapidSpellWebMultiple design-time support: Initialize keeps the component and adds two
 * verbs that open the help and about windows, and GetDesignTimeHtml renders the control's tags and
 * design markup into a string for the design surface.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;

namespace Zallavio.RapidSpell.Design {
   /// <summary>
   /// Designer for the RapidSpellWebMultiple control.
   /// </summary>
   internal class RapidSpellWebMultipleDesigner : ControlDesigner
   {
      private RapidSpellWebMultiple _rapidSpellWebMultiple;

      
      public override void Initialize(IComponent component) 
      {
         // The cast fails for any other component type, and GetDesignTimeHtml relies on this field
         // being set here.
         _rapidSpellWebMultiple = (RapidSpellWebMultiple)component;
         base.Initialize(component);
		  Verbs.AddRange(new DesignerVerb[] { new DesignerVerb("How to use RapidSpellWebMultiple", new EventHandler(OnHelp)), new DesignerVerb("About", new EventHandler(OnAbout)) } );
	  }

		private void OnHelp(object sender, EventArgs e) 
		{
			HelpForm frmHelp = new HelpForm();
			// TopMost keeps the modeless help window above the designer; Show returns at once, so
			// several can be open.
			frmHelp.TopMost=true;
			frmHelp.Show();
		}
		private void OnAbout(object sender, EventArgs e) 
		{
			RSWAboutForm frmAbout = new RSWAboutForm();
			frmAbout.TopMost=true;
			frmAbout.Show();
		}
      public override string GetDesignTimeHtml()
      {
         System.IO.StringWriter writer = new System.IO.StringWriter();
         HtmlTextWriter htmlWriter = new HtmlTextWriter(writer);

         //have to use these two methods to get the desiged control to display in the designer
         _rapidSpellWebMultiple.RenderBeginTag(htmlWriter);
         _rapidSpellWebMultiple.RenderForDesign(htmlWriter);
         _rapidSpellWebMultiple.RenderEndTag(htmlWriter);

         return writer.ToString();
      }
   }
}
