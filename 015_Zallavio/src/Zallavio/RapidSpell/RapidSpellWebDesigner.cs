/*
 * A design-time designer for RapidSpellWeb controls. It adds a help verb that opens a help form.
 * It builds the design view by having the control write its begin tag, design content and end tag
 * into a string writer. When the designer falls back to empty HTML, it shows a fixed placeholder
 * table.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.Design;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.Design;

namespace Zallavio.RapidSpell
{
    class RapidSpellWebDesigner:ControlDesigner
    {
        #region base methods

        /// <summary>
        /// The base call comes first so Component is attached before the help verb is added to the
        /// designer's verb list.
        /// </summary>
        public override void Initialize(System.ComponentModel.IComponent component)
        {
 	        base.Initialize(component);

            this.Verbs.AddRange(
                new DesignerVerb[] 
                {
                    new DesignerVerb("How to set-up spell checking", 
                            new EventHandler(OnHelp))}
                );
        }

        /// <summary>
        /// Returns the control's html to render during design-time.
        /// </summary>
        /// <returns>HTML</returns>
        public override string GetDesignTimeHtml()
        {
            System.IO.StringWriter sw = new System.IO.StringWriter();
            System.Web.UI.HtmlTextWriter output = new System.Web.UI.HtmlTextWriter(sw);

            // The cast throws if the designer is attached to anything that is not a RapidSpellWeb.
            RapidSpellWeb ctrl = (RapidSpellWeb)Component;
            ctrl.RenderBeginTag(output);
            ctrl.RenderForDesign(output);
            ctrl.RenderEndTag(output);

            return sw.ToString();
        }

        /// <summary>
        /// Returns a fixed 330 by 202 bordered table reading "Empty", independent of the control's
        /// properties.
        /// </summary>
        protected override string GetEmptyDesignTimeHtml()
        {
            RapidSpellWeb ctrl = (RapidSpellWeb)Component;
            string s = "<table border=1 width=330 height=202><tr>" +
                "<td>Empty</td></tr></table>";
            return s;
        }


        /// <summary>
        /// We need to render the contents of the textArea
        ///property without encoded HTML.
        /// </summary>
        /// <returns>True if complete load is required to render.</returns>
        public override bool DesignTimeHtmlRequiresLoadComplete
        {
            // True makes the designer wait until the page has fully loaded before asking for
            // design-time HTML.
            get { return true; }
        }

        #endregion
        
        #region events
        private void OnHelp(object sender, EventArgs e)
        {
            
            // Shown modeless and on top. Each use of the verb opens a new form instance.
            RSWLHelpForm dlg = new RSWLHelpForm();
            dlg.TopMost = true;
            dlg.Show();
        }
    
        #endregion
    }
}
