using System.Web.UI.Design;
using System.Drawing.Design;
using System.Web.UI;

namespace Zallavio.RapidSpell.Design
{
    /// <summary>
    /// RapidSpell_Client control designer.
    /// </summary>
    public class RapidSpell_ClientDesigner:ControlDesigner
    {

        #region base methods
        /// <summary>
        /// Returns the control's html to render during design-time.
        /// </summary>
        /// <returns>HTML</returns>
        public override string GetDesignTimeHtml()
        {
            // A fixed placeholder. The designer shows this text regardless of the control's
            // properties.
            return "<span style='font-family: batang, tahoma, verdana, arial; font-size:8pt; border: 1px dashed #dddddd;padding:5px;'>RapidSpellCheckerClient</span>";
        }
        #endregion
    }
}
