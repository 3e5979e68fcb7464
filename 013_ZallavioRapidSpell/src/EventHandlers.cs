using Zallavio.RapidSpell.Event;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Handles the start and finish of a spell check run.
    /// </summary>
    public delegate void SpellCheckEventHandler(object sender, SpellCheckEventArgs e);

    /// <summary>
    /// Handles a word added to the user dictionary.
    /// </summary>
    public delegate void WordAddedEventHandler(object sender, WordAddedEventArgs e);

    /// <summary>
    /// Handles a word changed in the text.
    /// </summary>
    public delegate void WordChangedEventHandler(object sender, WordChangedEventArgs e);

    /// <summary>
    /// Handles a word ignored once or everywhere.
    /// </summary>
    public delegate void WordIgnoredEventHandler(object sender, WordIgnoredEventArgs e);

    /// <summary>
    /// Handles words entered as you type.
    /// </summary>
    public delegate void WordsEnteredEventHandler(object sender, WordsEnteredEventArgs e);

    /// <summary>
    /// Handles a request for the spelling context menu.
    /// </summary>
    public delegate void SpellContextMenuRequestEventHandler(object sender, SpellContextMenuEventArgs e);

    /// <summary>
    /// Handles a request for a new as-you-type agent.
    /// </summary>
    public delegate void NeedRapidSpellAsYouTypeAgentEventHandler(object sender, NeedRapidSpellAsYouTypeAgentEventArgs e);

    /// <summary>
    /// Handles the drawing and removal of an underline.
    /// </summary>
    public delegate void UnderlineEventHandler(object sender, UnderlineEventArgs e);
}
