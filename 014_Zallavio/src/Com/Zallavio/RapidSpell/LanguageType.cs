/*
 * Lists the seven languages that an engine's LanguageParser property can take.
 */
namespace Com.Zallavio.RapidSpell
{
	public enum LanguageType
	{
		ENGLISH,DUTCH,FRENCH,GERMAN,ITALIAN,PORTUGUESE,SPANISH
	};

}
