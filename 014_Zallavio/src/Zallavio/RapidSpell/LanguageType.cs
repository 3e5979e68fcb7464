namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Defines the built in languages that RapidSpell supports. If you are unsure about which language type to choose, 
    /// its safe to select <see cref="LanguageType.ENGLISH"/>.
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// English (United States). English dictionary with full US spelling
        /// </summary>
        ENGLISH,

		/// <summary>
		/// Dutch (Nederlands)
		/// </summary>
        DUTCH,

		/// <summary>
		/// French (Français)
		/// </summary>
		FRENCH,

		/// <summary>
		/// German (Deutsch)
		/// </summary>
		GERMAN,

		/// <summary>
		/// Italian (Italiano)
		/// </summary>
		ITALIAN,

		/// <summary>
		/// Portuguese (Português)
		/// </summary>
		PORTUGUESE,

		/// <summary>
		/// Spanish (España)
		/// </summary>
		SPANISH
    }
}
