/*
 * Re-exposes the base RapidSpellWeb type under this namespace and adds no behaviour except hiding
 * it from the designer toolbox.
 */
#region RapidSpell
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;



namespace Com.Zallavio.RapidSpell
{
    [ToolboxItem(false)]
    public class RapidSpellWeb : global::Zallavio.RapidSpell.RapidSpellWeb
    {
        /// <summary>
        /// Does nothing itself; only the base parameterless constructor runs.
        /// </summary>
        public RapidSpellWeb()
        {
        
        }
    }
}
#endregion
