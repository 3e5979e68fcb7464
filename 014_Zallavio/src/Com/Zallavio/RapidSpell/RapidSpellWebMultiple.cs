/*
 * Re-exposes the global Zallavio RapidSpellWebMultiple control in this namespace, kept out of the
 * designer toolbox.
 */
using System.ComponentModel;

namespace Com.Zallavio.RapidSpell
{
    [ToolboxItem(false)]
    public class RapidSpellWebMultiple : global::Zallavio.RapidSpell.RapidSpellWebMultiple
    {
        public RapidSpellWebMultiple()
            : base()
        {
        }
        
    }
}
