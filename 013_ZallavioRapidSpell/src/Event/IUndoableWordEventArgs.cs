namespace Zallavio.RapidSpell.Event
{
    /// <summary>
    /// What the word added, changed and ignored events share for undo: the word and the checker
    /// state to return to.
    /// </summary>
    public interface IUndoableWordEventArgs
    {
        BadWord BadWord { get; }

        RapidSpellChecker.State UndoableState { get; }
    }
}
