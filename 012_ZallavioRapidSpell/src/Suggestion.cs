/*
 * Pairs a word with an integer score, and offers linear scans that report whether an ArrayList of
 * such pairs already holds a given word.
 */
namespace Zallavio.RapidSpell
{
	public class Suggestion
	{
		private string _word;
		private int    _score;

		public Suggestion(string word, int score)
		{
			_word=word;
			_score=score;
		}

		public virtual string Word
		{
			set { _word = value; }
			get { return _word; }
		}

		public virtual int Score
		{
			set { _score = value; }
			get { return _score; }
		}

		/// <summary>
		/// Only Word is compared, so entries with different scores still match, and a null list
		/// yields false.
		/// </summary>
		public static bool Contains(System.Collections.ArrayList list, Zallavio.RapidSpell.Suggestion suggestion)
		{
			if(list==null) return false;

			for(int a=0;a<list.Count;a++) 
			{ 
				// String equality here is ordinal and case-sensitive, so "The" does not match
				// "the".
				if(((Zallavio.RapidSpell.Suggestion)list[a]).Word==suggestion.Word) return true; 
			} 

			return false;
		}

		public static bool Contains(System.Collections.ArrayList list, string suggestion)
		{
			if(list==null) return false;

			for(int a=0;a<list.Count;a++) 
			{ 
				if(((Zallavio.RapidSpell.Suggestion)list[a]).Word==suggestion) return true; 
			} 

			return false;
		}

	}
}
