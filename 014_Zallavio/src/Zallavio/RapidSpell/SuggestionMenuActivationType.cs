namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Determines how the suggestion menu is activated when spelling checking, for textboxes that use the <see cref="TextComponentInterfaceType.Standard"/> text component interface type.
    /// </summary>
    public enum SuggestionMenuActivationType
    {
        /// <summary>
        /// On single click of a marked word.
        /// </summary>
        SingleClick,

        /// <summary>
        /// On double click of a marked word
        /// </summary>
        DoubleClick
    }
}
