/*
 * There are ten styles, numbered implicitly from 0 for Single to 9 for HighlightRectangle.
 */
namespace Zallavio.RapidSpell
{
    public enum UnderlineStyle { Single, Double, Wavy, ThinWavy, Wavy2, Wavy3, Bar, ThinBar, Dashed, HighlightRectangle }
}
