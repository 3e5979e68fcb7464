/*
 * Gives the IDE designer a dashed-border placeholder label for RapidSpellCheckerClient, whose
 * Render writes no markup of its own.
 */
using System.Web.UI.Design;

namespace Zallavio.RapidSpell.Design{
	public class RapidSpell_ClientDesigner : System.Web.UI.Design.ControlDesigner 
	{
		

		public override string GetDesignTimeHtml()
		{
			// Fixed markup that ignores the control's property values, so the placeholder looks
			// the same whatever is configured.
			return "<span style='font-family: batang, tahoma, verdana, arial; font-size:8pt; border: 1px dashed #dddddd;padding:5px;'>" +
				"RapidSpellCheckerClient" +
				"</span>";
		}


	}
}
