namespace Zallavio.RapidSpell
{
    ///<summary>
    ///Specifies supported language types.
    ///</summary>    
    public enum LanguageType
    {
        /// <summary>
        /// Declaration order fixes the values, ENGLISH = 0 through SPANISH = 6. Add new languages
        /// at the end.
        /// </summary>
        ENGLISH,
        DUTCH,
        FRENCH,
        GERMAN,
        ITALIAN,
        PORTUGUESE,
        SPANISH
    }
}
