/*
 * Re-exposes the base class under this namespace, adding no members of its own.
 */
namespace Com.Zallavio.RapidSpell
{
    /// <summary>
    /// Keeps this subclass out of the designer toolbox.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class RapidSpellWebMultiple : global::Zallavio.RapidSpell.RapidSpellWebMultiple
    {
    }
}
