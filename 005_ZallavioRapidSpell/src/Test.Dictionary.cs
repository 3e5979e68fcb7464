/*
 * Benchmarks and sanity checks for RapidSpellChecker, printed to the console. Each speed benchmark
 * builds a fresh checker, makes one warm-up FindSuggestions call, hands a text to Check, then
 * times a loop of NextBadWord and FindSuggestions until NextBadWord returns null. The other tests
 * cover word lookup, the ends of the dictionary, memory use with and without ShareDictionary, and
 * dictionary order. The order test decodes the "wordlist" resource with ResourceDecoder.
 * assertTrue only prints a failure, so every later check still runs.
 */
using System;
using System.Collections; //ArrayList
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.Resources;
namespace Zallavio.RapidSpell
{
	/// <summary>
	/// A class for testing RapidSpell
	/// </summary>
	partial class Test{
		/// <summary>
		/// Runs each benchmark in its own try block, so an exception in one configuration is
		/// printed and the next benchmark still runs. Rate is fixed word count divided by elapsed
		/// seconds; the count is typed in by hand, not taken from the text.
		/// </summary>
		private void testSuggestSpeed(){
			try{
				RapidSpellChecker checker = new RapidSpellChecker();
				Console.Write("Testing Suggestion Speed Standard Benchmark (SPEED OPTIMIZATION):");
				string words="cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck";
				// This call happens before the start time is read, so its one-time cost stays out
				// of the measured interval.
				checker.FindSuggestions("a"); //Initializes FindSuggestions
				// Check must come first: NextBadWord walks the text given here and returns null
				// once it has no more bad words.
				checker.Check(words);
				DateTime before = DateTime.Now;
				try{
					// The inner catch prints any exception from the loop and then falls through,
					// so a time and rate are still printed for the part that ran.
					while(checker.NextBadWord() != null)
						checker.FindSuggestions();
				}catch(Exception e){Console.WriteLine(e);}
				DateTime after = DateTime.Now;
				TimeSpan timeTaken = after - before;
				// Converts milliseconds to seconds; for example 2500 ms gives tt = 2.5 and speed =
				// 100.0 / 2.5 = 40 w/s. If tt is 0 the double division gives Infinity rather than
				// throwing.
				double tt = timeTaken.TotalMilliseconds/1000;
				double speed = 100.0/tt;
				Console.Write(tt+"s " + speed+"w/s");
				Console.WriteLine();
			}catch(Exception e){Console.WriteLine(e);}
			
			try{
				RapidSpellChecker checker = new RapidSpellChecker();
				// Same benchmark against a dictionary file at a fixed local path. Any exception
				// from this setup lands in the outer catch, and the following benchmarks still
				// run.
				checker.DictFilePath = @"C:\Dev\work\components\rapidspell\lexicons\packaging\whole\de-german-v2-whole\dist\lib\dotnet\de-german-v2-whole.dict";
				// These settings are applied before the warm-up call, so the warm-up and the timed
				// loop both use them.
				checker.SetConsiderationRange(400);
				checker.FindCapitalizedSuggestions = true;
				Console.Write("Testing Suggestion Speed Standard Benchmark (German):");
				string words="cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck";
				// The warm-up result is printed here so the German suggestions for this word can
				// be checked by eye.
				ArrayList ret = checker.FindSuggestions("hertz"); //Initializes FindSuggestions
				foreach(string s in ret)
					Console.Write(s+", ");
				Console.WriteLine();
				checker.Check(words);
				DateTime before = DateTime.Now;
				try{
					while(checker.NextBadWord() != null)
						checker.FindSuggestions();
				}catch(Exception e){Console.WriteLine(e);}
				DateTime after = DateTime.Now;
				TimeSpan timeTaken = after - before;
				double tt = timeTaken.TotalMilliseconds/1000;
				double speed = 100.0/tt;
				Console.Write(tt+"s " + speed+"w/s");
				Console.WriteLine();
			}catch(Exception e){Console.WriteLine(e);}

			
			
			try{
				RapidSpellChecker checker = new RapidSpellChecker();
				Console.Write("Testing Suggestion Speed Standard Benchmark (CAPS):");
				string words="Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck";
				ArrayList ret = checker.FindSuggestions("cheeck"); //Initializes FindSuggestions
				foreach(string s in ret)
					Console.Write(s+", ");
				Console.WriteLine();
				checker.Check(words);
				DateTime before = DateTime.Now;
				try{
					while(checker.NextBadWord() != null)
						checker.FindSuggestions();
				}catch(Exception e){Console.WriteLine(e);}
				DateTime after = DateTime.Now;
				TimeSpan timeTaken = after - before;
				double tt = timeTaken.TotalMilliseconds/1000;
				double speed = 100.0/tt;
				Console.Write(tt+"s " + speed+"w/s");
				Console.WriteLine();
			}catch(Exception e){Console.WriteLine(e);}
			
			try{
				RapidSpellChecker checker = new RapidSpellChecker();
				// Set before the warm-up and Check so the whole run uses split-word suggestions.
				checker.SuggestSplitWords = true;
				Console.Write("Testing Suggestion Speed Standard Benchmark (SPEED OPTIMIZATION) SuggestSplitWords ON:");
				string words="cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck";
				checker.FindSuggestions("a"); //Initializes FindSuggestions
				checker.Check(words);
				DateTime before = DateTime.Now;
				try{
					while(checker.NextBadWord() != null)
						checker.FindSuggestions();
				}catch(Exception e){Console.WriteLine(e);}
				DateTime after = DateTime.Now;
				TimeSpan timeTaken = after - before;
				double tt = timeTaken.TotalMilliseconds/1000;
				double speed = 100.0/tt;
				Console.Write(tt+"s " + speed+"w/s");
				Console.WriteLine();
			}catch(Exception e){Console.WriteLine(e);}
			
			try{
				RapidSpellChecker checker = new RapidSpellChecker();
				Console.Write("Testing Suggestion Speed Standard Benchmark (Capitalized):");
				string words="Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck";
				checker.FindSuggestions("a"); //Initializes FindSuggestions
				checker.Check(words);
				DateTime before = DateTime.Now;
				try{
					while(checker.NextBadWord() != null)
						checker.FindSuggestions();
				}catch(Exception e){Console.WriteLine(e);}
				DateTime after = DateTime.Now;
				TimeSpan timeTaken = after - before;
				double tt = timeTaken.TotalMilliseconds/1000;
				double speed = 100.0/tt;
				Console.Write(tt+"s " + speed+"w/s");
				Console.WriteLine();
			}catch(Exception e){Console.WriteLine(e);}

			try{
				RapidSpellChecker checker = new RapidSpellChecker();
				Console.Write("Testing Suggestion Speed Different Words:");
				// Twenty different misspellings, matching the 20.0 divisor below, so the rate
				// reflects varied input rather than one repeated word.
				string words="nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr";
				checker.FindSuggestions("a"); //Initializes FindSuggestions
				checker.Check(words);
				DateTime before = DateTime.Now;
				try{
					while(checker.NextBadWord() != null)
						checker.FindSuggestions();
				}catch(Exception e){Console.WriteLine(e);}
				DateTime after = DateTime.Now;
				TimeSpan timeTaken = after - before;
				double tt = timeTaken.TotalMilliseconds/1000;
				double speed = 20.0/tt;
				Console.Write(tt+"s " + speed+"w/s");
				Console.WriteLine();
			}catch(Exception e){Console.WriteLine(e);}
			
			try{
				RapidSpellChecker checker = new RapidSpellChecker();
				Console.Write("Testing Suggestion Speed Correct Words:");
				// Correctly spelled text; the divisor still counts all 20 words, however many bad
				// words the loop actually visits.
				string words="necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary";
				checker.FindSuggestions("a"); //Initializes FindSuggestions
				checker.Check(words);
				DateTime before = DateTime.Now;
				try{
					while(checker.NextBadWord() != null)
						checker.FindSuggestions();
				}catch(Exception e){Console.WriteLine(e);}
				DateTime after = DateTime.Now;
				TimeSpan timeTaken = after - before;
				double tt = timeTaken.TotalMilliseconds/1000;
				double speed = 20.0/tt;
				Console.Write(tt+"s " + speed+"w/s");
				Console.WriteLine();
			}catch(Exception e){Console.WriteLine(e);}

			try{
				RapidSpellChecker checker = new RapidSpellChecker();
				Console.Write("Testing Suggestion Speed 3 Letter Words:");
				// Twenty copies of one three-letter word; the trailing space is part of the text
				// passed to Check.
				string words="fha fha fha fha fha fha fha fha fha fha fha fha fha fha fha fha fha fha fha fha ";
				checker.FindSuggestions("a"); //Initializes FindSuggestions
				checker.Check(words);
				DateTime before = DateTime.Now;
				try{
					while(checker.NextBadWord() != null)
						checker.FindSuggestions();
				}catch(Exception e){Console.WriteLine(e);}
				DateTime after = DateTime.Now;
				TimeSpan timeTaken = after - before;
				double tt = timeTaken.TotalMilliseconds/1000;
				double speed = 20.0/tt;
				Console.Write(tt+"s " + speed+"w/s");
				Console.WriteLine();
			}catch(Exception e){Console.WriteLine(e);}

			try{
				RapidSpellChecker checker = new RapidSpellChecker();
				// Prints the same label as the previous benchmark, so the two results are told
				// apart only by their order in the output.
				Console.Write("Testing Suggestion Speed 3 Letter Words:");
				// Twenty short words, with "ceq" and "cek" each appearing twice.
				string words="cak cek coe cew cts cee cds cwi csd ced ceq cwq cun cax cas ceq cef con cer cek ";
				checker.FindSuggestions("a"); //Initializes FindSuggestions
				checker.Check(words);
				DateTime before = DateTime.Now;
				try{
					while(checker.NextBadWord() != null)
						checker.FindSuggestions();
				}catch(Exception e){Console.WriteLine(e);}
				DateTime after = DateTime.Now;
				TimeSpan timeTaken = after - before;
				double tt = timeTaken.TotalMilliseconds/1000;
				double speed = 20.0/tt;
				Console.Write(tt+"s " + speed+"w/s");
				Console.WriteLine();
			}catch(Exception e){Console.WriteLine(e);}

			// Label is printed outside the try, so it appears even if creating the checker fails.
			Console.Write("Testing Phonetic Suggestion Speed Optimized For Speed:");
			try{
				RapidSpellChecker checker = new RapidSpellChecker();
				// Switches to phonetic suggestions and times 90 direct FindSuggestions calls on
				// one word, with no Check or NextBadWord involved.
				checker.SetSuggestionsMethod(RapidSpellChecker.PHONETIC_SUGGESTIONS);
				DateTime before = DateTime.Now;
				for(int n=0;n<90;n++)
					checker.FindSuggestions("nesessary");
				DateTime after = DateTime.Now;
				TimeSpan timeTaken = after - before;
				Console.WriteLine(90/(timeTaken.TotalMilliseconds/1000) + "w/s");
				// Passes when over 2 w/s, meaning the 90 calls took under 45 s; for example 9000
				// ms gives 90 / 9 = 10 w/s.
				assertTrue(90/(timeTaken.TotalMilliseconds/1000) > 2.0,"too slow!");
				
			}catch(ApplicationException e){
				// Only ApplicationException is caught here. It ends the whole process with exit
				// code 0, so no later test runs; any other exception type leaves this method
				// uncaught.
				Console.WriteLine("\nError: Couldn't start RapidSpellChecker;\n" + e);
				Environment.Exit(0);
			}
		}

		private void testMetaPhone(){
		}
		private void testWordLookUp(){
			Console.WriteLine("Testing Word Look Up");
			RapidSpellChecker checker = new RapidSpellChecker();
			// LookUp returns a bool, and a false result only prints the message.
			assertTrue(checker.LookUp("containing"),"Failed Word Look Up");
		}
		private void testDictionaryOrder(){
			ResourceDecoder rd = new ResourceDecoder();
			Console.WriteLine("Testing Dictionary Order:");

			ArrayList dic = new ArrayList();
			ArrayList sorted = new ArrayList();
			bool ok = true;

			// The one-argument overload decodes as "Unicode". It clears dic, shifts every byte of
			// the array read from the resource in place, and splits the decoded text on '\n', so
			// each line becomes one entry.
			rd.DecodeWordList(dic,WordList.ReadAll("wordlist"));
			
			// Clone is a shallow copy: the strings are shared, but sorting reorders only the copy,
			// leaving dic in resource order. Sort with no comparer uses the default comparer,
			// which compares strings by the current culture, so the result can vary with the
			// machine's culture settings.
			sorted = (ArrayList)dic.Clone();
			sorted.Sort();
			// Compares the lists position by position. At the first difference it prints both
			// entries wrapped in underscores, so stray whitespace such as a trailing '\r' shows
			// up. It then writes the fully sorted list to sorteddic.rsl in the working directory
			// and stops comparing.
			for(int n=0;n<sorted.Count;n++)
				if(!sorted[n].Equals(dic[n]))
				{
					ok = false;
					Console.WriteLine("_"+sorted[n]+"_ not _"+dic[n]+"_");
					System.IO.StreamWriter writer = new System.IO.StreamWriter("sorteddic.rsl");
					for(int k=0;k<sorted.Count;k++)
						writer.WriteLine(sorted[k]);
					writer.Flush();
					writer.Close();
					break;
				}

			assertTrue(ok,"Unsorted");

		}

		private void testDictionaryBoundaries(){
			Console.WriteLine("Testing Dictionary Boundaries:");
			RapidSpellChecker checker = new RapidSpellChecker();
			// Looks up words at both ends of the alphabet to test the dictionary's boundaries.
			assertTrue(checker.LookUp("a"),"Failed Upper Limit");
			assertTrue(checker.LookUp("zymurgy"),"Failed Lower Limit");
		}

		private void testSharedDictionary(){
			
			Console.Write("Testing Shared Dictionary:");
			// Both passes below build this many checkers, so their memory figures can be compared
			// directly.
			Int32 numCheckers = 5;
			try{
				Console.WriteLine(" Unshared mem-");
				Console.Write("|");
				long mem1, mem2;
				// Passing true makes GetTotalMemory collect garbage before it reads, which makes
				// the before and after values more comparable.
				mem1 = GC.GetTotalMemory(true);
				RapidSpellChecker[] checkers = new RapidSpellChecker[numCheckers];
				for(int n=0;n<numCheckers;n++){
					checkers[n] = new RapidSpellChecker();
					checkers[n].ShareDictionary = false;
					// Check and FindSuggestions are both called so each checker uses its
					// dictionary before memory is read again.
					checkers[n].Check("aaaa");
					checkers[n].FindSuggestions("aaaa");
					Console.Write(".");
				}
				mem2 = GC.GetTotalMemory(true);
				// The change in bytes is divided by 1000 and printed as an approximate kilobyte
				// figure for all five unshared checkers.
				Console.Write((mem2-mem1)/1000);
			}catch(Exception e){Console.WriteLine(e);}
			Console.WriteLine("");
			
			try{
				Console.WriteLine(" Shared mem-");
				Console.Write("|");
				long mem1,mem2;
				mem1 = GC.GetTotalMemory(true);
				RapidSpellChecker[] checkers = new RapidSpellChecker[numCheckers];
				for(int n=0;n<numCheckers;n++){
					checkers[n] = new RapidSpellChecker();
					// The only difference from the first pass; a much smaller printed figure here
					// shows the checkers sharing one dictionary.
					checkers[n].ShareDictionary = true;
					checkers[n].Check("aaaa");
					checkers[n].FindSuggestions("aaaa");
					Console.Write(".");
				}
				mem2 = GC.GetTotalMemory(true);
				Console.Write((mem2-mem1)/1000);
			}catch(Exception e){Console.WriteLine(e);}
			Console.WriteLine("");
		}
		private void assertTrue(bool b,string m)
		{
			// (char)7 is the ASCII BEL character, which many consoles turn into an audible alert.
			// The method only prints and never throws, so a failed check does not stop the run.
			if(b==false)Console.WriteLine(((char)7)+"!assertion failed: "+m);
		}
	}
}
