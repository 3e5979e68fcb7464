/*
 * Declares the contract a spell-checking engine exposes, plus the language and suggestion-method
 * enumerations that go with it.
 */
using System;
using Com.Zallavio.RapidSpellMDict;
using System.Collections;


namespace Com.Zallavio.RapidSpell
{
	public interface ICheckerEngine
	{
		void Check(string text);
		bool LookUp(string word);
		BadWord NextBadWord();
		ArrayList FindSuggestions();
		bool IgnoreXML {get; set;}

		void SetIncludeUserDictionaryInSuggestions(bool includeUserDictionaryInSuggestions);
		/// <summary>
		/// The userDictionary property below has only a getter, so callers change the dictionary
		/// through these overloads, one taking a UserDictionary instance and one taking a string.
		/// </summary>
		void SetUserDictionary(UserDictionary userDictionary);
		void SetUserDictionary(string userDictionary);
		UserDictionary userDictionary {get;}
		bool AddWord(string word);
		/// <summary>
		/// The method takes a plain int. SuggestionsMethodType's default numbering gives
		/// PhoneticSuggestions 0 and HashingSuggestions 1.
		/// </summary>
		void SetSuggestionsMethod(int method);
		void SetIgnoreCapitalizedWords(bool ignore);

		void SetConsiderationRange(int range);
		void SetSeparateHyphenWords(bool separate);
		string DictFilePath{get; set;}
		LanguageType LanguageParser {get; set;}

		void SetPosition(int pos);
		bool GetIncludeUserDictionaryInSuggestions();
		bool GetIgnoreCapitalizedWords();
		int GetConsiderationRange();
		void ChangeBadWord(String newWord);
		void IgnoreAll(String word);

        bool LookIntoHyphenatedText { get; set; }
        bool CheckCompoundWords { get; set; }
        bool SuggestSplitWords { get; set; }
    }

	/// <summary>
	/// Without explicit values, members number from 0, so ENGLISH is 0 and SPANISH is 6.
	/// </summary>
	public enum LanguageType
	{
		ENGLISH,
		DUTCH,
		FRENCH,
		GERMAN,
		ITALIAN,
		PORTUGUESE,
		SPANISH
	}

    public enum SuggestionsMethodType
    {
        PhoneticSuggestions,
        HashingSuggestions
 
    }
}
