using System.Collections;
using System.IO;
using Zallavio.RapidSpell.FrameWorkSpecific;
using Zallavio.RapidSpell.FrameWorkSpecific.MyWinForms;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Defines the methods required to text a given string, and find bad words.
    /// The object that implements this interface doesn't keep any state about whether or not 
    /// a word should be ignored or not. State is kept by the object calling this 
    /// interface (for example, see the RapidSpell spell checker and RapidSpell HTML Editor 
    /// Control todetermine how a word should be interpreted).
    /// </summary>
    public interface ICheckerEngine
    {
        void Check(string text);
        bool LookUp(string word);
        
        BadWord NextBadWord();
        AdvancedTextBoundary TextBoundary {get;set;}
        
        ArrayList IgnoreList {get;set;}
        
        ArrayList FindSuggestions();
        void SetIncludeUserDictionaryInSuggestions(bool includeUserDictionaryInSuggestions);
        void SetUserDictionary(UserDictionary userDictionary);
        void SetUserDictionary(string userDictionary);
        bool AddWord(string word);
        void SetSuggestionsMethod(int method);
        void SetIgnoreCapitalizedWords(bool ignore);
        bool IgnoreXML{get;set;}
        /// <summary>
        /// Sets how far around a word the parser looks when judging it; the unit is whatever the
        /// engine defines.
        /// </summary>
        void SetConsiderationRange(int range);
        void SetSeparateHyphenWords(bool separate);
        UserDictionary userDictionary{get;}
        string DictFilePath{get;set;}
        LanguageType LanguageParser{get;set;}
        void SetPosition(int pos);
        bool  GetIncludeUserDictionaryInSuggestions();
        bool GetIgnoreCapitalizedWords();
        int GetConsiderationRange();
        void ChangeBadWord(string newWord);
        void IgnoreAll(string word);
        bool LookIntoHyphenatedText{get;set;}
        bool CheckCompoundWords{get;set;}
        bool SuggestSplitWords { get; set; }
        /// <summary>
        /// allows a dictionary to be specified form a stream
        /// </summary>
        /// <param name="dictFileStream"></param>
        void SetDictFileStream(Stream dictFileStream);

        /// <summary>
        /// Specifies whether duplicated words should be flagged, e.g. 'the the'
        /// </summary>
        bool WarnDuplicates { get; set; }

        /// <summary>
        /// specifies whether words containing digits should be ignored or not
        /// </summary>
        bool IgnoreWordsWithDigits { get; set; }

        BadWord CurrentBadWord { get; }

        bool IgnoreURLsAndEmailAddresses { get; set; }

        bool V2Parser { get; set; }
        bool AllowMixedCase { get; set; }
        bool AllowAnyCase { get; set; }
        bool FindCapitalizedSuggestions { get; set; }

        /// <summary>
        /// Checks text; startOfText tells whether it starts where the whole text starts.
        /// </summary>
        void Check(string text, bool startOfText);
        RapidSpellChecker.State GetUndoableStatePoint();
        void RevertToUndoableStatePoint(RapidSpellChecker.State state);
        /// <summary>
        /// Gives the text before and after the checked text, for context.
        /// </summary>
        void SetOptionalContext(string before, string after);
        /// <summary>
        /// Replaces the text at badWord's positions with newWord.
        /// </summary>
        void ChangeBadWord(BadWord badWord, string newWord);
        bool IgnoreInEnglishLowerCaseI { get; set; }
        bool IgnoreIncorrectSentenceCapitalization { get; set; }
        int GetSuggestionsMethod();
    }
}
