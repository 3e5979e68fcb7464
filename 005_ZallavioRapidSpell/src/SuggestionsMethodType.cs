namespace Zallavio.RapidSpell
{
    ///<summary>
    ///Specifies which type of suggestion engine should be used.
    ///</summary>    
    public enum SuggestionsMethodType
    {
        ///<summary>SoundEx type suggestion engine</summary>
        PhoneticSuggestions,

        /// <summary>Hashed word Extravar type suggestion engine</summary>
        HashingSuggestions
    }
}
