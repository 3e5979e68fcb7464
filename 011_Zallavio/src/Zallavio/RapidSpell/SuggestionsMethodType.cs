namespace Zallavio.RapidSpell
{
    /// <summary>
    /// A list of algorithms for finding suggestions
    /// </summary>
    public enum SuggestionsMethodType 
    {

        /// <summary>
        /// This approach uses the extended trie data structure.
        /// </summary>
        PhoneticSuggestions=0, 

        /// <summary>
        /// This approach uses a hash table.
        /// </summary>
        HashingSuggestions
    }
}
