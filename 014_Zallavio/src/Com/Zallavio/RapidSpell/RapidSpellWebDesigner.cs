#region Using Directives

using System;
using System.Collections; // For ArrayList
using System.Collections.Specialized; // For ListDictionary
using System.ComponentModel; // For PropertyDescriptorCollection
using System.ComponentModel.Design; // For DesignerVerb, DesignerVerbCollection
using System.Runtime.InteropServices; // For COMException
using System.Security.Permissions; // For SecurityPermission
using System.Windows.Forms; // For MessageBox, MessageBoxButtons, MessageBoxIcon
using System.Web;
using System.Web.UI; // For DataBinder
using System.Web.UI.Design; // For DataSourceDesigner, 
using System.Web.UI.Design.WebControls; // For CalendarDesigner
using System.Web.UI.WebControls; // For Calendar
using Com.Zallavio.RapidSpell.Design;

#endregion //Using Directives

namespace Com.Zallavio.RapidSpell
{
    /// <summary>
    /// Used to get RapidSpell Web to work nicely with Visual Studio.
    /// </summary>
    internal class RapidSpellWebDesigner : System.Web.UI.Design.ControlDesigner
    {
        #region Designer

        /// <summary>
        /// This method initializes the RapidSpellWebDesigner class
        /// </summary>
        /// <param name="component">This is the System.ComponentModel.IComponent interface of the spell checker component</param>
        public override void Initialize(System.ComponentModel.IComponent component)
        {
            // The base call must come first so the component is attached before the verbs are
            // added.
            base.Initialize(component); // Always call the base class method
            this.Verbs.AddRange(new DesignerVerb[] { new DesignerVerb("How to set-up spell checking", new EventHandler(this.OnHelp)) });
        }

        private void OnHelp(object sender, EventArgs e)
        {
            RSWLHelpForm rswlHelpForm = new RSWLHelpForm();
            rswlHelpForm.TopMost = true;
            rswlHelpForm.Show();
        }        

        /// <summary>
        /// This method returns the HTML used to display the control at designtime
        /// </summary>
        /// <returns></returns>
        public override string GetDesignTimeHtml()
        {
            System.IO.StringWriter sWriter = new System.IO.StringWriter();
            HtmlTextWriter htmlWriter = new HtmlTextWriter(sWriter);
            
            // The designer is only valid on RapidSpellWeb components; any other type makes this
            // cast throw.
            RapidSpellWeb control = (RapidSpellWeb)this.Component;
            control.RenderBeginTag(htmlWriter);
            control.RenderForDesign(htmlWriter);
            control.RenderEndTag(htmlWriter);
            
            return sWriter.ToString();         
        }

        protected override string GetEmptyDesignTimeHtml()
        {
            RapidSpellWeb control = (RapidSpellWeb)this.Component;

            // A fixed placeholder box shown when there is nothing to render.
            return "<table border=1 width=330 height=202><tr><td>Empty</td></tr></table>";
        }


        /// <summary>
        /// This property defines whether the control needs to wait for the Load event
        /// to fire before calling GetDesignTimeHtml()
        /// </summary>
        public override bool DesignTimeHtmlRequiresLoadComplete
        {
            get
            {
                return true;
            }
        }

        #endregion // Designer
    }
}
