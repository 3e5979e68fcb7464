/*
 * Shows a fixed placeholder box in the ASP.NET page designer instead of rendering the control.
 */
using System.Web.UI.Design;
using System.Web.UI.Design.WebControls;
using Zallavio.RapidSpell;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace Zallavio.RapidSpell.Design
{
    public class RapidSpellWInlineHelperDesigner : ControlDesigner
    {
       

        public override string GetDesignTimeHtml()
        {
            // Ignores the control's properties, so every instance gets the same dashed-border
            // label on the design surface.
            return "<span style='font-family: batang, tahoma, verdana, arial; font-size:20pt; border: 1px dashed #dddddd;padding:5px;'>RapidSpellWInlineHelper</span>";
        }
    }
}
