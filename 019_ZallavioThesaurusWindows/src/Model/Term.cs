using System;
using System.Collections;

namespace Zallavio.Thesaurus.Model
{
	/// <summary>
	/// One meaning of a word: its value, its word type and its synonyms; or a group of related
	/// words or alphabetical suggestions under one heading.
	/// </summary>
	public class Term
	{
		public enum TermType
		{
			Meaning,
			RelatedWords
		}

		private string value;
		private string wordType;
		private ArrayList synonyms;
		private TermType type;

		public Term(string value, string wordType, ArrayList synonyms, TermType type)
		{
			this.value = value;
			this.wordType = wordType;
			this.synonyms = synonyms;
			this.type = type;
		}

		/// <summary>
		/// The word or heading, which may carry a descriptor such as "[similar term]".
		/// </summary>
		public string Value
		{
			get{ return value;}
		}

		/// <summary>
		/// The word type, e.g. "Verb", or null for a group of words.
		/// </summary>
		public string WordType
		{
			get{ return wordType;}
		}

		public ArrayList Synonyms
		{
			get{ return synonyms;}
		}

		public TermType Type
		{
			get{ return type;}
		}
	}
}
