/*
 * Supplies design-time support for the RapidSpellWebMultiple control: Initialize stores the
 * component and adds help and about commands, and GetDesignTimeHtml builds the designer preview
 * from it. Initialize must run first, since the preview reads the stored control.
 */
using System;
using System.Web.UI;
using System.Web.UI.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;

namespace Zallavio.RapidSpell.Design {
    internal class RapidSpellWebMultipleDesigner : System.Web.UI.Design.ControlDesigner {
        private RapidSpellWebMultiple _rapidSpellWebMultiple;

        public override void Initialize(IComponent component) {
            
            // The cast throws if this designer is attached to any other component type.
            _rapidSpellWebMultiple = (RapidSpellWebMultiple)component;


            base.Initialize(component);
            
            Verbs.AddRange(new DesignerVerb[]{
                         new DesignerVerb("How to use RapidSpellWebMultiple", new EventHandler(this.OnHelp))
                        ,new DesignerVerb("About", new EventHandler(this.OnAbout))
            });
        }

        private void OnHelp(object sender, EventArgs e){
            Zallavio.RapidSpell.Design.HelpForm f = new Zallavio.RapidSpell.Design.HelpForm();
            // TopMost keeps this non-modal window above the designer, since Show returns without
            // waiting.
            f.TopMost = true;
            f.Show();
        }

        private void OnAbout(object sender, EventArgs e){
            Zallavio.RapidSpell.Design.RSWAboutForm f = new Zallavio.RapidSpell.Design.RSWAboutForm();
            f.TopMost = true;
            f.Show();
        }

        //Design time render
        public override string GetDesignTimeHtml() {

            StringWriter sw = new StringWriter();        
            HtmlTextWriter tw = new HtmlTextWriter(sw);

            // All three calls write in order into one writer, so the design content sits inside
            // the control's outer tag.
            _rapidSpellWebMultiple.RenderBeginTag(tw);

            _rapidSpellWebMultiple.RenderForDesign(tw);

            _rapidSpellWebMultiple.RenderEndTag(tw);

            return sw.ToString();
        }
    }
}
