using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;

namespace Zallavio.Thesaurus.Model
{
	/// <summary>
	/// Looks words up in the English thesaurus of mythes-en-us. Its index lists every entry in
	/// lower case with the byte offset of the entry in the data file. There an entry is a line
	/// "word|number of meanings" followed by one line per meaning, "(pos)|syn|syn (similar term)|...".
	/// </summary>
	public class ThesaurusEngine : IThesaurusEngine
	{
		private const string IndexFile = "/usr/share/mythes/th_en_US_v2.idx";
		private const string DataFile = "/usr/share/mythes/th_en_US_v2.dat";

		private string licenseKey = null;
		private string[] entries = null;
		private long[] offsets = null;
		private object loadLock = new object();

		public ThesaurusEngine()
		{
		}

		public ThesaurusEngine(string licenseKey)
		{
			this.licenseKey = licenseKey;
		}

		/// <summary>
		/// Returns one Term for each meaning of the word. Its value is the first word of the
		/// meaning and its synonyms are the rest; antonyms are left out.
		/// </summary>
		public ArrayList GetMatchingTerms(string word)
		{
			ArrayList terms = new ArrayList();
			int index = find(word);
			if(index < 0)
				return terms;

			foreach(string line in readMeanings(offsets[index]))
			{
				string[] parts = line.Split('|');
				ArrayList words = new ArrayList();
				for(int i = 1; i < parts.Length; i++)
				{
					if(!parts[i].EndsWith("(antonym)"))
						words.Add(toDescriptor(parts[i]));
				}
				if(words.Count == 0)
					continue;
				string value = (string)words[0];
				words.RemoveAt(0);
				terms.Add(new Term(value, wordTypeName(parts[0]), words, Term.TermType.Meaning));
			}
			return terms;
		}

		/// <summary>
		/// Returns the entries that contain the word, e.g. "cats" gives "catsup" and
		/// "rain cats and dogs".
		/// </summary>
		public ArrayList GetRelatedWords(string word)
		{
			ArrayList related = new ArrayList();
			if(word.Length == 0)
				return related;
			string key = word.ToLower(CultureInfo.InvariantCulture);
			foreach(string entry in Entries)
			{
				if(entry != key && entry.IndexOf(key, StringComparison.Ordinal) > -1)
					related.Add(entry);
			}
			return related;
		}

		/// <summary>
		/// Returns up to max entries around the place where the word would stand in the index.
		/// </summary>
		public ArrayList GetAlphabeticalSuggestions(string word, int max)
		{
			string[] all = Entries;
			int index = find(word);
			if(index < 0)
				index = ~index;
			int start = Math.Max(0, Math.Min(index - max / 2, all.Length - max));
			ArrayList suggestions = new ArrayList();
			for(int i = start; i < all.Length && suggestions.Count < max; i++)
				suggestions.Add(all[i]);
			return suggestions;
		}

		/// <summary>
		/// Returns the synonyms of all meanings, without descriptors and each once: the plain
		/// synonyms first, then the similar, related and generic terms.
		/// </summary>
		public ArrayList GetAllSynonyms(string word)
		{
			ArrayList words = new ArrayList();
			foreach(Term term in GetMatchingTerms(word))
			{
				words.Add(term.Value);
				words.AddRange(term.Synonyms);
			}
			ArrayList synonyms = new ArrayList();
			// The first pass takes the words without a descriptor, the second the rest.
			for(int pass = 0; pass < 2; pass++)
			{
				foreach(string syn in words)
				{
					string stripped = StripDescriptor(syn);
					if((stripped == syn) == (pass == 0) && !synonyms.Contains(stripped)
						&& String.Compare(stripped, word, true, CultureInfo.InvariantCulture) != 0)
						synonyms.Add(stripped);
				}
			}
			return synonyms;
		}

		public string StripDescriptor(string word)
		{
			if(word.IndexOf("[") > -1)
				return (word.Substring(0, word.IndexOf("[")) + word.Substring(word.IndexOf("]") + 1)).Trim();
			return word;
		}

		#region Private Methods
		/// <summary>
		/// The sorted index entries, read from the index file the first time they are needed.
		/// </summary>
		private string[] Entries
		{
			get
			{
				lock(loadLock)
				{
					if(entries == null)
					{
						ArrayList words = new ArrayList();
						ArrayList positions = new ArrayList();
						using(StreamReader reader = new StreamReader(IndexFile, Encoding.UTF8))
						{
							// The first line names the encoding and the second gives the entry count.
							reader.ReadLine();
							reader.ReadLine();
							string line;
							while((line = reader.ReadLine()) != null)
							{
								int bar = line.LastIndexOf('|');
								if(bar < 0)
									continue;
								words.Add(line.Substring(0, bar));
								positions.Add(long.Parse(line.Substring(bar + 1), CultureInfo.InvariantCulture));
							}
						}
						string[] sortedWords = (string[])words.ToArray(typeof(string));
						long[] sortedOffsets = (long[])positions.ToArray(typeof(long));
						Array.Sort(sortedWords, sortedOffsets, StringComparer.Ordinal);
						offsets = sortedOffsets;
						entries = sortedWords;
					}
					return entries;
				}
			}
		}

		/// <summary>
		/// Returns the index of the word's entry, or the bitwise complement of the place where it
		/// would stand.
		/// </summary>
		private int find(string word)
		{
			return Array.BinarySearch(Entries, word.ToLower(CultureInfo.InvariantCulture), StringComparer.Ordinal);
		}

		private ArrayList readMeanings(long offset)
		{
			ArrayList lines = new ArrayList();
			using(FileStream stream = new FileStream(DataFile, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				stream.Seek(offset, SeekOrigin.Begin);
				StreamReader reader = new StreamReader(stream, Encoding.UTF8);
				string head = reader.ReadLine();
				int count = int.Parse(head.Substring(head.LastIndexOf('|') + 1), CultureInfo.InvariantCulture);
				string line;
				for(int i = 0; i < count && (line = reader.ReadLine()) != null; i++)
					lines.Add(line);
			}
			return lines;
		}

		/// <summary>
		/// Turns the data's "ample (similar term)" into "ample [similar term]", the descriptor form
		/// that StripDescriptor removes.
		/// </summary>
		private static string toDescriptor(string item)
		{
			int open = item.LastIndexOf(" (");
			if(open > 0 && item.EndsWith(")"))
				return item.Substring(0, open) + " [" + item.Substring(open + 2, item.Length - open - 3) + "]";
			return item;
		}

		private static string wordTypeName(string pos)
		{
			switch(pos)
			{
				case "(noun)": return "Noun";
				case "(verb)": return "Verb";
				case "(adj)": return "Adjective";
				case "(adv)": return "Adverb";
				default: return pos.Trim('(', ')');
			}
		}
		#endregion
	}
}
