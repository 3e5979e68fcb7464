using Zallavio.RapidSpell;

namespace Com.Zallavio.RapidSpell
{
	/// <summary>
	/// Summary description for RapidSpellWeb.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
    public class RapidSpellWeb : global::Zallavio.RapidSpell.RapidSpellWeb
    {
        //constructor
	  public RapidSpellWeb()
	  {
	  }
	}
}
