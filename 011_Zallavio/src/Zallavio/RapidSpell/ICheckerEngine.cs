/*
 * Declares the spell-checking engine that IUserInterfaceForm holds as CheckerEngine. Text is
 * handed over with Check, results come back as BadWord objects through NextBadWord and
 * CurrentBadWord, and suggestions come back as an untyped ArrayList.
 */
namespace Zallavio.RapidSpell
{
    public interface ICheckerEngine
    {
        void Check(string text);

        bool LookUp(string word);
        BadWord NextBadWord();

        /// <summary>
        /// FindSuggestions takes no word, so it works on state the engine already holds.
        /// </summary>
        System.Collections.ArrayList FindSuggestions();

        void SetIncludeUserDictionaryInSuggestions(bool includeUserDictionaryInSuggestions);
        void SetUserDictionary(UserDictionary userDictionary);
        void SetUserDictionary(string userDictionary);
        bool AddWord(string word);

        /// <summary>
        /// Takes an int rather than SuggestionsMethodType, whose members are 0 and 1, so passing an
        /// enum member needs a cast.
        /// </summary>
        void SetSuggestionsMethod(int method);
        void SetIgnoreCapitalizedWords(bool ignore);
        bool IgnoreXML{get;set;}
        void SetConsiderationRange(int range);
        void SetSeparateHyphenWords(bool separate);
        UserDictionary userDictionary { get; }
        string DictFilePath { get; set; }
        Zallavio.RapidSpell.LanguageType LanguageParser { get; set; }
        void SetPosition(int pos);
        bool GetIncludeUserDictionaryInSuggestions();
        bool GetIgnoreCapitalizedWords();
        int GetConsiderationRange();
        void ChangeBadWord(string newWord);
        void IgnoreAll(string word);
        bool LookIntoHyphenatedText { get; set; }
        bool CheckCompoundWords { get; set; }
        bool SuggestSplitWords { get; set; }
        void SetDictFileStream(System.IO.Stream dictFileStream);
        bool WarnDuplicates { get; set; }
        bool IgnoreWordsWithDigits { get; set; }
        BadWord CurrentBadWord { get; }
        bool IgnoreURLsAndEmailAddresses { get; set; }
        bool V2Parser { get; set; }
        bool AllowMixedCase { get; set; }
    }
}
