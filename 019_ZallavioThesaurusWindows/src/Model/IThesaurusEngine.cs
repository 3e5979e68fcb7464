using System;
using System.Collections;

namespace Zallavio.Thesaurus.Model
{
	/// <summary>
	/// Looks up words and finds their meanings, synonyms and related words.
	/// </summary>
	public interface IThesaurusEngine
	{
		/// <summary>
		/// Returns one Term for each meaning of the word, or an empty list if the word has no entry.
		/// </summary>
		ArrayList GetMatchingTerms(string word);

		/// <summary>
		/// Returns the entries that contain the word.
		/// </summary>
		ArrayList GetRelatedWords(string word);

		/// <summary>
		/// Returns up to max entries that stand next to the word in alphabetical order.
		/// </summary>
		ArrayList GetAlphabeticalSuggestions(string word, int max);

		/// <summary>
		/// Returns the synonyms of every meaning of the word as one list without descriptors.
		/// </summary>
		ArrayList GetAllSynonyms(string word);

		/// <summary>
		/// Removes a bracketed descriptor, e.g. "ample [similar term]" gives "ample".
		/// </summary>
		string StripDescriptor(string word);
	}
}
