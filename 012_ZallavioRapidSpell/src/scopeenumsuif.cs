/*
 * Enumerations for spell-check options: operation scope, suggestion method, underline style and
 * language. Members take implicit values from 0 in declaration order, so reordering them changes
 * the numbers passed where an int is expected.
 */
using System;

namespace Zallavio.RapidSpell
{
    #region enumerations

    public enum OperationScope
    {
        AllAssignedTextBoxes,
        CurrentTextBox
    }

    #endregion
}
namespace Zallavio.RapidSpell
{
    #region ENUMS


    public enum SuggestionsMethodType : int
    {
        PhoneticSuggestions,
        HashingSuggestions
    }

    public enum UnderlineStyle : int
    {
        Single,
        Double,
        Wavy,
        ThinWavy,
        Wavy2,
        Wavy3,
        Bar,
        ThinBar,
    };

    public enum LanguageType : int
    {
        ENGLISH,
        DUTCH,
        FRENCH,
        GERMAN,
        ITALIAN,
        PORTUGUESE,
        SPANISH
    }
    #endregion
}
