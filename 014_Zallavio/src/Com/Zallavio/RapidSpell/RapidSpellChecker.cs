using System.ComponentModel;
using System.Web;
using Com.Zallavio.RapidSpell;

namespace Com.Zallavio.RapidSpell
{
    /// <summary>
    /// Alias under the older namespace so pages that register Com.Zallavio.RapidSpell keep
    /// resolving; hidden from the toolbox so only the main type is offered.
    /// </summary>
    [ToolboxItem(false)]
    public class RapidSpellChecker : global::Zallavio.RapidSpell.RapidSpellChecker
    {
        public RapidSpellChecker() { }
        public RapidSpellChecker(string licenseKey) : base(licenseKey) { }
    }
}
