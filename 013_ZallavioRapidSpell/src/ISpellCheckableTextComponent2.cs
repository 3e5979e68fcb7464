namespace Zallavio.RapidSpell
{
    /// <summary>
    /// A text component with the caret and selection members the spell check dialog uses.
    /// </summary>
    public interface ISpellCheckableTextComponent2 : ISpellCheckableTextComponent
    {
        /// <summary>
        /// The caret position; setting it clears the selection.
        /// </summary>
        int CaretPosition { get; set; }

        /// <summary>
        /// The end of the selection.
        /// </summary>
        int SelectionEnd { get; }

        /// <summary>
        /// Selects the text from start to end.
        /// </summary>
        void Select(int start, int end);
    }
}
