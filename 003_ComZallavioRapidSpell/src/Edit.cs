/*
 * Declares the contract a spell-checking engine exposes: checking a string, returning bad words
 * and suggestions, changing or ignoring words, managing a user dictionary and setting options,
 * plus the languages it can be told to parse.
 */
using System;
using System.Collections;


namespace Com.Zallavio.RapidSpell
{

    /// <summary>
    /// An interface for all Checkers to implement, to allow the API to be correctly encapsulated.
    /// </summary>
    public interface ICheckerEngine
    {
        void Check(String text);
        BadWord NextBadWord();
        /// <summary>
        /// The non-generic ArrayList does not fix an element type, so callers must cast each
        /// suggestion.
        /// </summary>
        ArrayList FindSuggestions();
        void SetIncludeUserDictionaryInSuggestions(bool includeUserDictionaryInSuggestions);
        void SetUserDictionary(UserDictionary userDictionary);
        /// <summary>
        /// Overload taking a String instead of a UserDictionary object.
        /// </summary>
        void SetUserDictionary(String userDictionary);
        bool AddWord(String word);
        void SetSuggestionsMethod(int method);
        void SetIgnoreCapitalizedWords(bool ignore);
        bool IgnoreXML { get; set; }

        void SetConsiderationRange(int range);
        void SetSeparateHyphenWords(bool separate);
        /// <summary>
        /// Read-only here; it is replaced only through the SetUserDictionary overloads.
        /// </summary>
        UserDictionary userDictionary { get; }
        string DictFilePath { get; set; }
        LanguageType LanguageParser { get; set; }

        void SetPosition(int pos);
        bool GetIncludeUserDictionaryInSuggestions();
        bool GetIgnoreCapitalizedWords();
        int GetConsiderationRange();
        void ChangeBadWord(String newWord);
        void IgnoreAll(String word);
        bool LookIntoHyphenatedText { get; set; }

    }
    /// <summary>
    /// Values of the LanguageParser property, numbered 0 (ENGLISH) to 6 (SPANISH) by default.
    /// </summary>
    public enum LanguageType
    {
        ENGLISH, DUTCH, FRENCH, GERMAN, ITALIAN, PORTUGUESE, SPANISH
    };
}
