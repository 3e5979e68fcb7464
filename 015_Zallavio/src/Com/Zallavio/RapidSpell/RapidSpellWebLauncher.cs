/*
 * Re-exposes the inherited launcher under another namespace, adding no behavior.
 */
using System.ComponentModel;

namespace Com.Zallavio.RapidSpell
{
	/// <summary>
	/// Keeps this duplicate type out of the designer toolbox.
	/// </summary>
	[ToolboxItem(false)]
	public class RapidSpellWebLauncher : global::Zallavio.RapidSpell.RapidSpellWebLauncher
	{
		public RapidSpellWebLauncher()
		{
		}
	}
}
