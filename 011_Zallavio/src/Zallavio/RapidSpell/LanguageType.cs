/*
 * Values are numbered explicitly from 0 to 7, so each member's integer value is fixed.
 */
namespace Zallavio.RapidSpell
{
    public enum LanguageType { ENGLISH = 0, DUTCH=1, FRENCH=2, GERMAN=3, ITALIAN=4, PORTUGUESE=5, SPANISH=6, AMERICAN=7 };
}
