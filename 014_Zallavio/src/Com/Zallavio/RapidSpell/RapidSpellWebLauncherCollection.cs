/*
 * Hidden-from-toolbox subclass that exposes the launcher collection and its comma-list constructor
 * under the Com.Zallavio.RapidSpell namespace.
 */
using System.ComponentModel;


namespace Com.Zallavio.RapidSpell
{
    [ToolboxItem(false)]
    public class RapidSpellWebLauncherCollection : global::Zallavio.RapidSpell.RapidSpellWebLauncherCollection
    {
        public RapidSpellWebLauncherCollection() { }
        public RapidSpellWebLauncherCollection(string launcherList) : base(launcherList) { }
    }
}
