/*
 * Enumerates six text component kinds, from Standard through Custom, as named constants.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Com.Zallavio.RapidSpell
{
	public enum TextComponentInterfaceType
	{
		Standard,PowerWEBTextBox,EasyWebEdit,RichTextBox,RadEditor,Custom
	};

}
