/*
 * Wraps a thesaurus term for display, showing its value without bracketed text and then its
 * lowercased word type, so "bank [river]" with type "Noun" shows as "bank (noun)".
 */
using System;
using Zallavio.Thesaurus.Model;

namespace Zallavio.Thesaurus.Windows
{
	public class Meaning
	{
		private Term term = null;

		public Term Term
		{
			get
			{
				return term;
			}
		}

		public Meaning(Term t)
		{
			term = t;
		}

		public override string ToString()
		{
			return StripDescriptor(term.Value) + (term.WordType != null ? " (" + term.WordType.ToLower() + ")" : "");
		}

		private string StripDescriptor(string word)
		{
			string resp = word;

			if (resp.IndexOf("[")>-1)
				return (resp.Substring(0,resp.IndexOf("["))+resp.Substring(resp.IndexOf("]")+1)).Trim();

		    return resp;
        }
	}

}
