/*
 * Subclasses the base web launcher under this namespace, adding no behavior.
 */
using System.Web;
using System.ComponentModel;

namespace Com.Zallavio.RapidSpell
{
    /// <summary>
    /// Hidden from the designer toolbox.
    /// </summary>
    [ToolboxItem(false)]
    public class RapidSpellWebLauncher : global::Zallavio.RapidSpell.RapidSpellWebLauncher
    {
        public RapidSpellWebLauncher():
			base()
        {}
    }
}
