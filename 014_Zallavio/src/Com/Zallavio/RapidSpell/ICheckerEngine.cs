/*
 * Declares the contract every spell-checking engine implements: Check takes a whole string,
 * NextBadWord and CurrentBadWord expose the flagged BadWord values, and LookUp, FindSuggestions,
 * ChangeBadWord and IgnoreAll act on single words. The remaining members are settings covering
 * dictionaries, case handling, hyphens, compounds, XML, URLs and digits, exposed both as
 * properties and as older Set/Get method pairs.
 */
using System;
using System.Collections;
using System.IO;		
using Com.Zallavio.RapidSpell.FrameWorkSpecific;
/*	public interface ICheckerEngine
 * 	Contains all basic methods which will be used in all CheckerEngine Class. 
 */

//############################### START: Classes and Interfaces. ###########################
namespace Com.Zallavio.RapidSpell
{
	//==================== Class 1: public interface ICheckerEngine =============================
	public interface ICheckerEngine
	{		
		void Check(System.String text);
		bool LookUp(System.String word);
		BadWord NextBadWord();	
		AdvancedTextBoundary TextBoundary {get; set;}
		/// <summary>
		/// Returns a non-generic ArrayList, so callers must cast each element; the signature does
		/// not fix the element type.
		/// </summary>
		System.Collections.ArrayList FindSuggestions();
		void SetIncludeUserDictionaryInSuggestions(bool includeUserDictionaryInSuggestions);
		void SetUserDictionary(UserDictionary userDictionary);
		/// <summary>
		/// An overload that takes a string instead of a UserDictionary object; each implementation
		/// decides how that string is read.
		/// </summary>
		void SetUserDictionary(System.String userDictionary);
		bool AddWord(System.String word);
		/// <summary>
		/// The method is a plain int rather than an enum, so the valid values are set by the
		/// implementing engine.
		/// </summary>
		void SetSuggestionsMethod(int method);
		void SetIgnoreCapitalizedWords(bool ignore);
		bool IgnoreXML {get;set;}
		void SetConsiderationRange(int range);
		void SetSeparateHyphenWords(bool separate);
		/// <summary>
		/// Read-only and lower-case; the SetUserDictionary overloads are the only way given here to
		/// replace it.
		/// </summary>
		UserDictionary userDictionary{get;}
		string DictFilePath {get;set;}
		LanguageType LanguageParser {get;set;}
		void SetPosition(int pos);
		bool GetIncludeUserDictionaryInSuggestions();		
		bool GetIgnoreCapitalizedWords();		
		int GetConsiderationRange();	
		void ChangeBadWord(string newWord);
		void IgnoreAll(string word);
		bool LookIntoHyphenatedText {get; set;}
		bool CheckCompoundWords { get; set; }
		bool SuggestSplitWords { get; set; }
		/// <summary>
		/// An alternative to DictFilePath that supplies the dictionary as an already opened Stream.
		/// </summary>
		void SetDictFileStream(System.IO.Stream dictFileStream);
		bool WarnDuplicates { get; set; }
		bool IgnoreWordsWithDigits { get; set; }
		BadWord CurrentBadWord { get; }
		bool IgnoreURLsAndEmailAddresses { get; set; }
		bool V2Parser { get; set; }
		bool AllowMixedCase { get;set; }
		bool AllowAnyCase { get;set; }
	}
	//==================== Class 1: public interface ICheckerEngine =============================



}
//################################ END: Classes and Interfaces. ###########################
