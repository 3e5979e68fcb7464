/*
 * Runs a fixed sequence of checks against the spell checker, its word-boundary classes, a user
 * dictionary file and the stored word list, started in a fixed order from the constructor. Each
 * test builds its own RapidSpellChecker or boundary object, feeds it text, and compares the
 * results with expected values through assertTrue, which prints a message on failure and lets the
 * run continue. Speed tests read DateTime.Now around a call or a NextBadWord and FindSuggestions
 * loop and turn a fixed word count into words per second. Output goes to the console, and a few
 * tests also write files.
 */
using System;
using System.Collections;
using System.IO;
using Com.Zallavio.RapidSpell;

namespace Com.Zallavio.RapidSpell
{
	
	/// <summary> Summary description for Test.
	/// 
	/// </summary>
	internal class Test
	{
		
		/// <summary>
		/// Runs the listed checks one after another as soon as an instance is built. Each test
		/// creates its own checker or boundary object, so none relies on another's state, but order
		/// still matters: an ApplicationException in testCheckSpeed, or in the phonetic timing of
		/// testSuggestSpeed, calls Environment.Exit and ends the process before the tests listed
		/// after it run. Any other exception a test does not catch propagates out of this
		/// constructor and also stops the sequence.
		/// </summary>
		public Test()
		{
			testDictDictionary();
			testBench();
			testIgnoreCapitals();
			testLookIntoHyphens();
			testSimpleTextBoundary();
			testSimpleTextBoundaryWithSeparateHyphenWords();
			testSimpleTextBoundaryFrench();
			testSimpleTextBoundaryWithIgnoreXML();
			testCheckSpeed();
			testUserDictionary();
            testSuggestSpeed();
			testMetaPhone();
			testWordLookUp();
			testDictionaryOrder();
			testDictionaryBoundaries();
			testInstantiateSpeed();
		}
		
		/// <summary>
		/// Points a checker at a separate dictionary file and asks for suggestions for two short
		/// misspellings; the returned lists are not compared with anything, so this only shows
		/// whether the calls complete without throwing.
		/// </summary>
		private void  testShortSuggestions()
		{
			System.Console.WriteLine("Testing short suggestions:");
			RapidSpellChecker spellCheck = new RapidSpellChecker();
			spellCheck.DictFilePath = "G:\\work\\components\\rapidspell\\dotnet\\PROJECT\\test.dict";
			spellCheck.FindSuggestions("ike");
			spellCheck.FindSuggestions("eler");
		}
		
		/// <summary>
		/// With LookIntoHyphenatedText at its starting value, LookUp is expected to accept a
		/// hyphenated token when each non-empty piece is a word, so 'fun-economic' and
		/// 'fun-economic-tests' pass. One bad piece, as in 'fun-conomic' or a trailing 'isdsd',
		/// fails the whole token. A lone leading or trailing hyphen is passed over, so 'fun-' and
		/// '-fun' pass but 'ftn-' and '-ftn' do not.
		/// </summary>
		private void  testLookIntoHyphens()
		{
			System.Console.WriteLine("Testing Look into hyphens:");
			RapidSpellChecker spellCheck = new RapidSpellChecker();
			assertTrue(spellCheck.LookUp("fun-economic"), "Failed to look into hyphen: fun-economic");
			assertTrue((!spellCheck.LookUp("fun-conomic")), "Failed to look identify bad word: fun-conomic");
			assertTrue(spellCheck.LookUp("fun-economic-tests"), "Failed to look into hyphen: fun-economic-tests");
			assertTrue((!spellCheck.LookUp("fun-economic-tests-isdsd")), "Failed to look into hyphen: fun-economic-tests-isdsd");
			assertTrue(spellCheck.LookUp("fun-"), "Failed to look into hyphen: fun-");
			assertTrue(spellCheck.LookUp("-fun"), "Failed to look into hyphen: -fun");
			assertTrue((!spellCheck.LookUp("ftn-")), "Failed to look into hyphen: fun-");
			assertTrue((!spellCheck.LookUp("-ftn")), "Failed to look into hyphen: -fun");
			// Turning the option off must make the same 'fun-economic' that passed above fail,
			// because the token is then looked up whole and the hyphenated form itself is expected
			// to be absent from the dictionary.
			spellCheck.LookIntoHyphenatedText = false;
			assertTrue((!spellCheck.LookUp("fun-economic")), "Failed to NOT look into hyphen: fun-economic");
		}
		
		/// <summary>
		/// Loads a full dictionary file, checks the contents of a word-list file read as one
		/// string, and prints each word the checker flags, so every printed line names a word that
		/// is in the list but rejected by the dictionary. It then spot-checks accented words, a
		/// two-letter capitalized entry, and that the top suggestion for 'nesessary' is
		/// 'necessary'.
		/// </summary>
		private void  testDictDictionary()
		{
			System.Console.WriteLine("Testing Dict Dictionary:");
			RapidSpellChecker spellCheck = new RapidSpellChecker();
			spellCheck.DictFilePath = "g:\\work\\components\\rapidspell\\dotnet\\DEV\\us-english-v2-whole.dict";
			StreamReader sr;
			System.String line;
			// The relative path is resolved against the process working directory. A missing file
			// makes File.OpenText throw, and nothing in this method catches that, so the exception
			// leaves the constructor.
			sr = File.OpenText("..\\dev\\wordlist.txt");
			line = sr.ReadToEnd();
			sr.Close();
			spellCheck.Check(line);
			try
			{
				BadWord badWord;
				// NextBadWord steps through the words flagged by the preceding Check, and a null
				// result ends the loop. An exception during the walk is printed, and the method
				// then goes on to the asserts.
				while ((badWord = spellCheck.NextBadWord()) != null)
					System.Console.WriteLine(badWord.GetWord() + " not in the dict file!");
			}
			catch (System.Exception se)
			{
				System.Console.WriteLine(se);
			}
			// The pair of 'émigré' accepted and 'émigrézz' rejected shows that accented letters
			// are read as part of the word and that extra trailing letters make a lookup fail.
			assertTrue(spellCheck.LookUp("émigré"), "émigré not found");
			assertTrue((!spellCheck.LookUp("émigrézz")), "émigrézz found!?");
			assertTrue(spellCheck.LookUp("émigrés"), "émigrés not found");
			assertTrue(spellCheck.LookUp("AA"), "AA not found");
			// FindSuggestions returns an ArrayList whose first element is cast to string. If the
			// list is empty, indexing element 0 throws ArgumentOutOfRangeException instead of
			// printing a failed assertion.
			assertTrue(((System.String) (spellCheck.FindSuggestions("nesessary")[0])).Equals("necessary"), "suggestions failed");
        }
		
		/// <summary>
		/// With SetIgnoreCapitalizedWords(true), LookUp must accept tokens containing capitals even
		/// when they are not words. 'PPppp' mixes cases, while 'A' and 'ZZ' cover the one-letter
		/// and two-letter all-capital cases.
		/// </summary>
		private void  testIgnoreCapitals()
		{
			System.Console.WriteLine("Testing Ignore Capitals:");
			RapidSpellChecker spellCheck = new RapidSpellChecker();
			spellCheck.SetIgnoreCapitalizedWords(true);
			assertTrue(spellCheck.LookUp("PPppp"), "Didnt ignore capitalized word.");
			assertTrue(spellCheck.LookUp("A"), "Didnt ignore capitalized word.");
			assertTrue(spellCheck.LookUp("ZZ"), "Didnt ignore capitalized word.");
		}
		
		/// <summary>
		/// Sweeps the consideration range over 1, 11, 21 and so on up to 4991, which is 500 runs.
		/// Each run writes one CSV line holding the radius, the total number of suggestions
		/// returned, and the words per second.
		/// </summary>
		private void  testOptimalRadius()
		{
			System.Console.WriteLine("Testing Optimal Radius, to file radius-results.csv:");
            System.IO.StreamWriter sw = new System.IO.StreamWriter("radius-results.csv");
			for (int radius = 1; radius < 5000; radius += 10)
			{
				try
				{
					// values[0] sums the Count of every suggestion list for this radius, and
					// values[1] holds the rate. A fresh checker for each radius keeps one run's
					// setting from carrying into the next.
					double[] values = new double[2];
					values[0] = 0;
					RapidSpellChecker spellCheck = new RapidSpellChecker();
					spellCheck.SetConsiderationRange(radius);
					System.Console.Write(radius + ":");
					// The text repeats the same 20 misspelled words ten times, 200 tokens in all,
					// which matches the 200 that the elapsed seconds are divided into below.
					System.String mytext = "nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr ";
					spellCheck.Check(mytext);
					// The clock starts after Check, so only the NextBadWord and FindSuggestions
					// loop is measured and the Check call is not.
					DateTime start = System.DateTime.Now;
					try
					{
						System.Collections.ArrayList sug;
						while (spellCheck.NextBadWord() != null)
						{
                            // The parameterless FindSuggestions is called right after NextBadWord,
                            // so it works from the checker's current bad word. Keep the two calls
                            // paired in this order.
                            sug = spellCheck.FindSuggestions();
							values[0] += sug.Count;
						}
					}
					catch (System.Exception se)
					{
						System.Console.WriteLine(se);
					}
					DateTime end = System.DateTime.Now;
					// Elapsed time is converted to seconds. For example, 400 ms gives 0.4 s and a
					// rate of 200 / 0.4 = 500 words per second. If start and end are equal, time
					// is 0 and the double division yields positive infinity instead of throwing.
					double time = (end - start).TotalMilliseconds / 1000.0;
					values[1] = 200 / time;
					System.Console.Write(time + "s " + values[1] + "w/s");
					System.Console.WriteLine();
					// Each row is radius, suggestion total and rate. The catch around the
					// iteration prints the error for a failing radius and moves on to the next, so
					// any radius that threw before this line has no row.
					sw.WriteLine(radius + "," + values[0] + "," + values[1]);
				}
				catch (System.Exception e)
				{
					System.Console.WriteLine(e);
				}
			}
            // Close flushes the buffered rows to the file. Exceptions raised inside an iteration
            // are caught within it, so they do not keep this line from running.
            sw.Close();
		}

        /// <summary>
        /// Measures the cost of getting a checker ready, twice: once with DictFilePath set to a
        /// dictionary file and once with no path set. Each interval covers construction plus a
        /// first LookUp and a first FindSuggestions, so any loading those first calls trigger is
        /// counted. The result is printed in milliseconds.
        /// </summary>
        private void testInstantiateSpeed()
        {
            System.Console.Write("Testing Startup Speed With Dict File:");
            try
            {
                DateTime start = System.DateTime.Now;
                RapidSpellChecker dict = new RapidSpellChecker();
                dict.DictFilePath = @"..\dev\es-spanish-v2-whole.dict";

                dict.LookUp("a");
                dict.FindSuggestions("a");

                DateTime end = System.DateTime.Now;
                TimeSpan diff = end - start;
                System.Console.WriteLine(diff.TotalMilliseconds+"ms");
                
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("\nError: \n" + e);
            }

            // The second block leaves DictFilePath unset, so the checker uses whatever dictionary
            // it loads by default, and the two printed times can be compared.
            System.Console.Write("Testing Startup Speed With MDict Assembly:");
            try
            {
                DateTime start = System.DateTime.Now;
                RapidSpellChecker dict = new RapidSpellChecker();

                dict.LookUp("a");
                dict.FindSuggestions("a");

                DateTime end = System.DateTime.Now;
                TimeSpan diff = end - start;
                System.Console.WriteLine(diff.TotalMilliseconds + "ms");

            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("\nError: \n" + e);
            }
        }
		
		/// <summary>
		/// Exercises CustomWordIterator wrapped around a SimpleTextBoundary. Following(i) returns
		/// the next boundary after i, and boundaries fall at word starts and word ends: in 'one two
		/// three' they are 0, 3, 4, 7, 8 and 13. Preceding(i) returns the nearest boundary before
		/// i, or -1 when there is none.
		/// </summary>
		private void  testCustomWordIterator()
		{
			// PASS is simply true, so comparing a call's result with it is the same as asserting
			// that the call returns true.
			bool PASS = true;
			System.Console.WriteLine("Testing CustomWordIterator:");
			//*** single test
			FrameWorkSpecific.CustomWordIterator singleTest = new FrameWorkSpecific.CustomWordIterator(new FrameWorkSpecific.SimpleTextBoundary());
			singleTest.SetTreatEmailsAsWords(true);
			singleTest.SetText("one two three test@email.com this is. t.et3@email.com wr");
			
			// following tests
			assertTrue(singleTest.Following(0) == 3, "s.following() 0");
			assertTrue(singleTest.IsBoundary(singleTest.Following(0)), "IsBoundary");
			assertTrue(singleTest.Following(3) == 4, "s.following() 3");
			assertTrue(singleTest.IsBoundary(singleTest.Following(3)), "IsBoundary");
			assertTrue(singleTest.Following(4) == 7, "s.following() 4");
			assertTrue(singleTest.IsBoundary(singleTest.Following(4)), "IsBoundary");
			assertTrue(singleTest.Following(7) == 8, "s.following() 7");
			assertTrue(singleTest.IsBoundary(singleTest.Following(7)), "IsBoundary");
			assertTrue(singleTest.Following(8) == 13, "s.following() 8");
			assertTrue(singleTest.Following(14) == 28, "s.following() 14");
			assertTrue((!(singleTest.Following(14) == 18)), "s.following() 14a");
			singleTest.SetTreatEmailsAsWords(false);
			assertTrue(singleTest.Following(14) == 18, "s.following() 14b");
			assertTrue((!(singleTest.Following(14) == 28)), "s.following() 14c");
			// The setting is turned back on so that the Preceding checks below see each email as a
			// single word.
			singleTest.SetTreatEmailsAsWords(true);
			
			assertTrue(singleTest.Preceding(0) == - 1, "s.preceding() 0");
			assertTrue(singleTest.Preceding(1) == 0, "s.preceding() 1");
			assertTrue(singleTest.Preceding(6) == 4, "s.preceding() 6");
			assertTrue(singleTest.Preceding(7) == 4, "s.preceding() 7");
			assertTrue(singleTest.Preceding(8) == 7, "s.preceding() 8");
			assertTrue(singleTest.Preceding(9) == 8, "s.preceding() 9");
			assertTrue(singleTest.Preceding(19) == 14, "s.preceding() 19");
			assertTrue(singleTest.Preceding(20) == 14, "s.preceding() 20");
			assertTrue(singleTest.Preceding(21) == 14, "s.preceding() 21");
			assertTrue(singleTest.Preceding(47) == 38, "s.preceding() 47:" + singleTest.Preceding(47));
			// The text is 56 characters long, so 56 is its end and Following(56) is expected to
			// throw. assertTrue only prints, so if no exception occurs both calls below print. The
			// assertTrue(true, ...) in the catch prints nothing and only marks the expected path.
			try
			{
				assertTrue(singleTest.Following(56) == 56, "s.following() 56");
				assertTrue(false, "no exception");
			}
			catch (System.Exception e)
			{
				assertTrue(true, "correct exception " + e);
			}
			// Punctuation and an opening quote are not word characters. After the end of 'one' at
			// 3, the next boundary is therefore 6, the 't' of 'two', and not the quote at 5.
			singleTest.SetText("one! 'two three?");
			assertTrue(singleTest.Following(0) == 3, "s.following() 0");
			assertTrue(singleTest.Following(3) == 6, "s.following() 3");
			
			//test ignoring spaces
			singleTest.SetText("  one two three");
			assertTrue(singleTest.Following(0) == 2, "spaces");
			
			//test with ' and 't
			singleTest.SetText("don't   couldn't 'quote'");
			// An apostrophe between letters stays inside the word, so 'don't' ends at 5 and
			// 'couldn't' spans 8 to 16. Quotes at the edges do not, so 'quote' spans 18 to 23.
			assertTrue(singleTest.Following(0) == 5, "s.following() 0");
			assertTrue(singleTest.Following(8) == 16, "s.following() 8");
			assertTrue(singleTest.Following(16) == 18, "s.following() 16");
			assertTrue(singleTest.Following(18) == 23, "s.following() 18");
			singleTest.SetText("don't   couldn't ");
			assertTrue(singleTest.Preceding(5) == 0, "s.Preceding() 0");
			assertTrue(singleTest.Preceding(16) == 8, "s.Preceding() 8");
			
			// 'sho'ufld' is not a word, yet the inner apostrophe still joins it. Its only
			// boundaries are 0 and 8, and 4 is not one.
			singleTest.SetText("sho'ufld");
			assertTrue(singleTest.Preceding(4) == 0, "s.Preceding() 0");
			assertTrue(singleTest.Following(4) == 8, "s.following() 4");
			assertTrue((!singleTest.IsBoundary(4)), "s.IsBoundary 4");
			// Here the word runs from 1 to 7, between the outer quotes. Preceding(7) therefore
			// gives 1, and the closing-quote position 7 is reached from 8.
			singleTest.SetText("'dogn't'");
			assertTrue(singleTest.Following(0) == 1, "s.following() 0");
			assertTrue(singleTest.Preceding(7) == 1, "s.Preceding() 7");
			assertTrue(singleTest.Preceding(8) == 7, "s.Preceding() 8");
			assertTrue(singleTest.IsBoundary(1) == PASS, "s.IsBoundary 1");
		}

		/// <summary>
		/// Runs the same expectations as the iterator test directly on SimpleTextBoundary with
		/// default settings, then adds cases for a trailing full stop and for hyphens.
		/// </summary>
		private void  testSimpleTextBoundary()
		{
			bool PASS = true;
			System.Console.WriteLine("Testing SimpleTextBoundary:");
			//*** single test
			FrameWorkSpecific.SimpleTextBoundary singleTest = new FrameWorkSpecific.SimpleTextBoundary();
			singleTest.SetText("one two three");
			// following tests
			assertTrue(singleTest.Following(0) == 3, "s.following() 0 " + singleTest.Following(0));
			assertTrue(singleTest.IsBoundary(singleTest.Following(0)), "IsBoundary");
			assertTrue(singleTest.Following(3) == 4, "s.following() 3");
			assertTrue(singleTest.IsBoundary(singleTest.Following(3)), "IsBoundary");
			assertTrue(singleTest.Following(4) == 7, "s.following() 4");
			assertTrue(singleTest.IsBoundary(singleTest.Following(4)), "IsBoundary");
			assertTrue(singleTest.Following(7) == 8, "s.following() 7");
			assertTrue(singleTest.IsBoundary(singleTest.Following(7)), "IsBoundary");
			assertTrue(singleTest.Following(8) == 13, "s.following() 8");
			
			assertTrue(singleTest.Preceding(0) == - 1, "s.preceding() 0");
			assertTrue(singleTest.Preceding(1) == 0, "s.preceding() 1");
			assertTrue(singleTest.Preceding(6) == 4, "s.preceding() 6");
			assertTrue(singleTest.Preceding(7) == 4, "s.preceding() 7");
			assertTrue(singleTest.Preceding(8) == 7, "s.preceding() 8");
			assertTrue(singleTest.Preceding(9) == 8, "s.preceding() 9");
			try
			{
				// 13 is the end of 'one two three', so Following(13) is expected to throw. The two
				// asserts report in the same way as in the iterator test: only a missing exception
				// prints anything.
				assertTrue(singleTest.Following(13) == 13, "s.following() 13");
				assertTrue(false, "no exception");
			}
			catch (System.Exception e)
			{
				assertTrue(true, "correct exception " + e);
			}
			singleTest.SetText("one! 'two three?");
			assertTrue(singleTest.Following(0) == 3, "s.following() 0!");
			assertTrue(singleTest.Following(3) == 6, "s.following() 3?");
			
			//test ignoring spaces
			singleTest.SetText("  one two three");
			assertTrue(singleTest.Following(0) == 2, "spaces");
			
			//test with ' and 't
			singleTest.SetText("don't   couldn't 'quote'");
			assertTrue(singleTest.Following(0) == 5, "s.following() 0'1");
			assertTrue(singleTest.Following(8) == 16, "s.following() 8'1");
			assertTrue(singleTest.Following(16) == 18, "s.following() 16'1");
			assertTrue(singleTest.Following(18) == 23, "s.following() 18'1");
			singleTest.SetText("don't   couldn't ");
			assertTrue(singleTest.Preceding(5) == 0, "s.Preceding() 0'2");
			assertTrue(singleTest.Preceding(16) == 8, "s.Preceding() 8'2");
			
			singleTest.SetText("sho'ufld");
			assertTrue(singleTest.Preceding(4) == 0, "s.Preceding() 0'2");
			assertTrue(singleTest.Following(4) == 8, "s.following() 4'2");
			assertTrue((!singleTest.IsBoundary(4)), "s.IsBoundary 4'");
			singleTest.SetText("'dogn't'");
			assertTrue(singleTest.Following(0) == 1, "s.following() 0'3");
			assertTrue(singleTest.Preceding(7) == 1, "s.Preceding() 7'3");
			assertTrue(singleTest.Preceding(8) == 7, "s.Preceding() 8'3");
			assertTrue(singleTest.IsBoundary(1) == PASS, "s.IsBoundary 1'3");
			
			// In 'wordEnd. word' the full stop ends the word at 7, and the next word starts at 9,
			// past both the stop and the space.
			singleTest.SetText("wordEnd. word");
			assertTrue(singleTest.Following(2) == 7, "s.following() 2." + singleTest.Following(2));
			assertTrue(singleTest.Preceding(10) == 9, "s.Preceding() 10." + singleTest.Preceding(9));
			assertTrue(singleTest.IsBoundary(7) == PASS, "s.IsBoundary 7.");

			// With default settings a hyphen between letters does not split: 'word-end' is one
			// word from 0 to 8, and 4, the hyphen, is not a boundary.
			singleTest.SetText("word-end. word");
			assertTrue(singleTest.Following(0) == 8, "s.following() 0." + singleTest.Following(8));
			assertTrue(singleTest.Preceding(8) == 0, "s.Preceding() 8." + singleTest.Preceding(8));
			assertTrue(singleTest.IsBoundary(8) == PASS, "s.IsBoundary 0.");
			assertTrue((!singleTest.IsBoundary(4)), "s.IsBoundary 4.");
			
			// A one-letter part after the hyphen still joins, giving a single word from 0 to 6.
			singleTest.SetText("word-d word");
			assertTrue(singleTest.Following(0) == 6, "s.following() 0." + singleTest.Following(6));
			assertTrue(singleTest.Preceding(5) == 0, "s.Preceding() 5." + singleTest.Preceding(5));
			
		}
		
		/// <summary>
		/// Repeats the default cases with LanguageParsing set to FRENCH. The expected values differ
		/// from the default ones only where an apostrophe sits between letters, and there it splits
		/// the word instead of joining it.
		/// </summary>
		private void  testSimpleTextBoundaryFrench()
		{
			bool PASS = true;
			System.Console.WriteLine("Testing SimpleTextBoundary French:");
			//*** single test
			FrameWorkSpecific.SimpleTextBoundary singleTest = new FrameWorkSpecific.SimpleTextBoundary();
			singleTest.LanguageParsing = FrameWorkSpecific.SimpleTextBoundary.FRENCH;
			singleTest.SetText("one two three");
			// following tests
			assertTrue(singleTest.Following(0) == 3, "s.following() 0 " + singleTest.Following(0));
			assertTrue(singleTest.IsBoundary(singleTest.Following(0)), "IsBoundary");
			assertTrue(singleTest.Following(3) == 4, "s.following() 3");
			assertTrue(singleTest.IsBoundary(singleTest.Following(3)), "IsBoundary");
			assertTrue(singleTest.Following(4) == 7, "s.following() 4");
			assertTrue(singleTest.IsBoundary(singleTest.Following(4)), "IsBoundary");
			assertTrue(singleTest.Following(7) == 8, "s.following() 7");
			assertTrue(singleTest.IsBoundary(singleTest.Following(7)), "IsBoundary");
			assertTrue(singleTest.Following(8) == 13, "s.following() 8");
			
			assertTrue(singleTest.Preceding(0) == - 1, "s.preceding() 0");
			assertTrue(singleTest.Preceding(1) == 0, "s.preceding() 1");
			assertTrue(singleTest.Preceding(6) == 4, "s.preceding() 6");
			assertTrue(singleTest.Preceding(7) == 4, "s.preceding() 7");
			assertTrue(singleTest.Preceding(8) == 7, "s.preceding() 8");
			assertTrue(singleTest.Preceding(9) == 8, "s.preceding() 9");
			try
			{
				assertTrue(singleTest.Following(13) == 13, "s.following() 13");
				assertTrue(false, "no exception");
			}
			catch (System.Exception e)
			{
				assertTrue(true, "correct exception " + e);
			}
			singleTest.SetText("one! 'two three?");
			assertTrue(singleTest.Following(0) == 3, "s.following() 0!");
			assertTrue(singleTest.Following(3) == 6, "s.following() 3?");
			
			//test ignoring spaces
			singleTest.SetText("  one two three");
			assertTrue(singleTest.Following(0) == 2, "spaces");
			
			//test with ' and 't
			singleTest.SetText("don't   couldn't 'quote'");
			// French parsing splits at the apostrophe. 'don't' gives 'don' ending at 3, and
			// Following(8) stops at 14, the apostrophe inside 'couldn't'. Below, Preceding(5) is
			// 4, the start of the 't'.
			assertTrue(singleTest.Following(0) == 3, "s.following() 0'1");
			
			assertTrue(singleTest.Following(8) == 14, "s.following() 8'1");
			
			assertTrue(singleTest.Following(16) == 18, "s.following() 16'1");
			assertTrue(singleTest.Following(18) == 23, "s.following() 18'1");
			
			singleTest.SetText("don't   couldn't ");
			assertTrue(singleTest.Preceding(5) == 4, "s.Preceding() 5'2");
			assertTrue(singleTest.Preceding(16) == 15, "s.Preceding() 16'2");
			assertTrue(singleTest.Preceding(14) == 8, "s.Preceding() 14'2");
			
			// 'sho'ufld' now yields 'sho' from 0 to 3 and 'ufld' from 4 to 8, so 4 becomes a
			// boundary.
			singleTest.SetText("sho'ufld");
			assertTrue(singleTest.Preceding(4) == 3, "s.Preceding() 0'2");
			assertTrue(singleTest.Following(4) == 8, "s.following() 4'2");
			assertTrue(singleTest.Following(0) == 3, "s.following() 0'2");
			assertTrue(singleTest.IsBoundary(4) == PASS, "s.IsBoundary 4'");
			singleTest.SetText("'dogn't'");
			assertTrue(singleTest.Following(0) == 1, "s.following() 0'3");
			// The split leaves a one-letter 't' starting at 6, so Preceding(7) is 6 where the
			// default parser gives 1.
			assertTrue(singleTest.Preceding(7) == 6, "s.Preceding() 7'3");
			assertTrue(singleTest.Preceding(8) == 7, "s.Preceding() 8'3");
			assertTrue(singleTest.Following(0) == 1, "s.following() 0");
			assertTrue(singleTest.IsBoundary(1) == PASS, "s.IsBoundary 1'3");
			
			singleTest.SetText("wordEnd. word");
			assertTrue(singleTest.Following(2) == 7, "s.following() 2." + singleTest.Following(2));
			assertTrue(singleTest.Preceding(10) == 9, "s.Preceding() 10." + singleTest.Preceding(9));
			assertTrue(singleTest.IsBoundary(7) == PASS, "s.IsBoundary 7.");
			singleTest.SetText("word-end. word");
			assertTrue(singleTest.Following(0) == 8, "s.following() 0." + singleTest.Following(8));
			assertTrue(singleTest.Preceding(8) == 0, "s.Preceding() 8." + singleTest.Preceding(8));
			assertTrue(singleTest.IsBoundary(8) == PASS, "s.IsBoundary 0.");
			assertTrue((!singleTest.IsBoundary(4)), "s.IsBoundary 4.");
			
			singleTest.SetText("word-d word");
			assertTrue(singleTest.Following(0) == 6, "s.following() 0." + singleTest.Following(6));
			assertTrue(singleTest.Preceding(5) == 0, "s.Preceding() 5." + singleTest.Preceding(5));
		}
		
		/// <summary>
		/// Repeats the default cases with SeparateHyphenWords on. Of the expected values, only
		/// those for hyphenated text change.
		/// </summary>
		private void  testSimpleTextBoundaryWithSeparateHyphenWords()
		{
			bool PASS = true;
			System.Console.WriteLine("Testing SimpleTextBoundary With Separate Hyphen Words:");
			//*** single test
			FrameWorkSpecific.SimpleTextBoundary singleTest = new FrameWorkSpecific.SimpleTextBoundary();
			singleTest.SeparateHyphenWords = true;
			singleTest.SetText("one two three");
			// following tests
			assertTrue(singleTest.Following(0) == 3, "s.following() 0 " + singleTest.Following(0));
			assertTrue(singleTest.IsBoundary(singleTest.Following(0)), "IsBoundary");
			assertTrue(singleTest.Following(3) == 4, "s.following() 3");
			assertTrue(singleTest.IsBoundary(singleTest.Following(3)), "IsBoundary");
			assertTrue(singleTest.Following(4) == 7, "s.following() 4");
			assertTrue(singleTest.IsBoundary(singleTest.Following(4)), "IsBoundary");
			assertTrue(singleTest.Following(7) == 8, "s.following() 7");
			assertTrue(singleTest.IsBoundary(singleTest.Following(7)), "IsBoundary");
			assertTrue(singleTest.Following(8) == 13, "s.following() 8");
			
			assertTrue(singleTest.Preceding(0) == - 1, "s.preceding() 0");
			assertTrue(singleTest.Preceding(1) == 0, "s.preceding() 1");
			assertTrue(singleTest.Preceding(6) == 4, "s.preceding() 6");
			assertTrue(singleTest.Preceding(7) == 4, "s.preceding() 7");
			assertTrue(singleTest.Preceding(8) == 7, "s.preceding() 8");
			assertTrue(singleTest.Preceding(9) == 8, "s.preceding() 9");
			try
			{
				assertTrue(singleTest.Following(13) == 13, "s.following() 13");
				assertTrue(false, "no exception");
			}
			catch (System.Exception e)
			{
				assertTrue(true, "correct exception " + e);
			}
			singleTest.SetText("one! 'two three?");
			assertTrue(singleTest.Following(0) == 3, "s.following() 0!");
			assertTrue(singleTest.Following(3) == 6, "s.following() 3?");
			
			//test ignoring spaces
			singleTest.SetText("  one two three");
			assertTrue(singleTest.Following(0) == 2, "spaces");
			
			//test with ' and 't
			singleTest.SetText("don't   couldn't 'quote'");
			assertTrue(singleTest.Following(0) == 5, "s.following() 0'1");
			assertTrue(singleTest.Following(8) == 16, "s.following() 8'1");
			assertTrue(singleTest.Following(16) == 18, "s.following() 16'1");
			assertTrue(singleTest.Following(18) == 23, "s.following() 18'1");
			singleTest.SetText("don't   couldn't ");
			assertTrue(singleTest.Preceding(5) == 0, "s.Preceding() 0'2");
			assertTrue(singleTest.Preceding(16) == 8, "s.Preceding() 8'2");
			
			singleTest.SetText("sho'ufld");
			assertTrue(singleTest.Preceding(4) == 0, "s.Preceding() 0'2");
			assertTrue(singleTest.Following(4) == 8, "s.following() 4'2");
			assertTrue((!singleTest.IsBoundary(4)), "s.IsBoundary 4'");
			singleTest.SetText("'dogn't'");
			assertTrue(singleTest.Following(0) == 1, "s.following() 0'3");
			assertTrue(singleTest.Preceding(7) == 1, "s.Preceding() 7'3");
			assertTrue(singleTest.Preceding(8) == 7, "s.Preceding() 8'3");
			assertTrue(singleTest.IsBoundary(1) == PASS, "s.IsBoundary 1'3");
			
			singleTest.SetText("wordEnd. word");
			assertTrue(singleTest.Following(2) == 7, "s.following() 2." + singleTest.Following(2));
			assertTrue(singleTest.Preceding(10) == 9, "s.Preceding() 10." + singleTest.Preceding(9));
			assertTrue(singleTest.IsBoundary(7) == PASS, "s.IsBoundary 7.");

			// 'word-end. word' now splits at the hyphen: 'word' spans 0 to 4 and 'end' spans 5 to
			// 8. Preceding(5) returns 4, the hyphen position that ends 'word', and 4 is a
			// boundary.
			singleTest.SetText("word-end. word");
			assertTrue(singleTest.Following(0) == 4, "word-end. word s.following() 0." + singleTest.Following(8));
			assertTrue(singleTest.Preceding(8) == 5, "word-end. word s.Preceding() 8." + singleTest.Preceding(8));
			assertTrue(singleTest.Preceding(5) == 4, "word-end. word s.Preceding() 5." + singleTest.Preceding(5));
			assertTrue(singleTest.IsBoundary(8) == PASS, "s.IsBoundary 0.");
			assertTrue(singleTest.IsBoundary(4) == PASS, "s.IsBoundary 4.");
		}
		
		/// <summary>
		/// Checks AdvancedTextBoundary with IgnoreXML on, where tags are passed over as non-word
		/// spans. In the first text, Following(7) jumps past '&lt;three&gt;' and the next space to
		/// 16, the start of 'four'. Following(21), at the '&lt;' of '&lt;five&gt;', lands on 27,
		/// where 'six' starts.
		/// </summary>
		private void  testSimpleTextBoundaryWithIgnoreXML()
		{
			System.Console.WriteLine("Testing AdvancedTextBoundary With IgnoreXML:");
			//*** single test
			FrameWorkSpecific.AdvancedTextBoundary singleTest = new FrameWorkSpecific.AdvancedTextBoundary();
			singleTest.IgnoreXML = true;
			singleTest.SetText("one two <three> four <five>six seven");
			// following tests
			assertTrue(singleTest.Following(0) == 3, "s.following() 0 " + singleTest.Following(0));
			assertTrue(singleTest.IsBoundary(singleTest.Following(0)), "IsBoundary");
			assertTrue(singleTest.Following(3) == 4, "s.following() 3");
			assertTrue(singleTest.IsBoundary(singleTest.Following(3)), "IsBoundary");
			assertTrue(singleTest.Following(4) == 7, "s.following() 4 " + singleTest.Following(4));
			assertTrue(singleTest.IsBoundary(singleTest.Following(4)), "IsBoundary");
			assertTrue(singleTest.Following(7) == 16, "s.following() 7 " + singleTest.Following(7));
			assertTrue(singleTest.IsBoundary(singleTest.Following(7)), "IsBoundary");
			assertTrue(singleTest.Following(21) == 27, "s.following() 21 " + singleTest.Following(21));
			
			
			// Per these asserts, a tag glued to letters ends a word in some cases and not in
			// others. 'w<three>oo' ends a word at 9, 'five<six>' at 28 and 'ten<font>' at 53.
			// 'eleven<b>twelve' is one span from 60 to 75, and 'word<b>word' is one span starting
			// at 88.
			singleTest.SetText("one two w<three>oo four five<six>seven<eight>nine ten<font> eleven<b>twelve <ijiji>text word<b>word");
			assertTrue(singleTest.Following(8) == 9, "s.following() 8 " + singleTest.Following(8));
			assertTrue(singleTest.Following(24) == 28, "s.following() 24 " + singleTest.Following(24));
			assertTrue(singleTest.Following(50) == 53, "s.following() 50 " + singleTest.Following(50));
			assertTrue(singleTest.Following(60) == 75, "s.following() 60 " + singleTest.Following(60));
			
			assertTrue(singleTest.Preceding(86) == 83, "s.Preceding() 86 " + singleTest.Preceding(86));
			// Preceding from inside a tag skips it as well: 80 lies within '<ijiji>', which starts
			// at 76, and the result is 75, the end of the 'eleven<b>twelve' span.
			assertTrue(singleTest.Preceding(80) == 75, "s.Preceding() 80 " + singleTest.Preceding(80));
			assertTrue(singleTest.Preceding(71) == 60, "s.Preceding() 71 " + singleTest.Preceding(71));
			assertTrue(singleTest.Preceding(74) == 60, "s.Preceding() 74 " + singleTest.Preceding(74));
			assertTrue(singleTest.Preceding(97) == 88, "s.Preceding() 97 " + singleTest.Preceding(97));
			
			// Entities such as &nbsp; and &amp; are treated as non-word spans. "AT&amp;T" has a
			// boundary at 27, where the entity begins.
			singleTest.SetText("one two &nbsp; sep &amp; AT&amp;T ending &nbsp;");
			// Following(8) starts at the '&' of the first entity and lands on 15, the start of
			// 'sep', skipping the entity and the space. Following(41), at the final entity,
			// returns 47, the length of the text.
			assertTrue(singleTest.Following(8) == 15, "s.following() 8 " + singleTest.Following(8));
			assertTrue(singleTest.Following(4) == 7, "s.following() 4 " + singleTest.Following(4));
			assertTrue(singleTest.Following(15) == 18, "s.following() 15 " + singleTest.Following(15));
			assertTrue(singleTest.Following(19) == 25, "s.following() 19 " + singleTest.Following(19));
			assertTrue(singleTest.Following(25) == 27, "s.following() 25 " + singleTest.Following(25));
			assertTrue(singleTest.Following(34) == 40, "s.following() 34 " + singleTest.Following(34));
			assertTrue(singleTest.Following(41) == 47, "s.following() 41 " + singleTest.Following(41));
			
			
			// Closing tags get the same treatment: '</font>' after 'two' ends that word at 7, and
			// 'three' spans 15 to 20, up to the next closing tag.
			singleTest.SetText("one two</font> three</font>");
			assertTrue(singleTest.Following(4) == 7, "s.following()c 4 " + singleTest.Following(4));
			assertTrue(singleTest.Following(15) == 20, "s.following()c 15 " + singleTest.Following(15));
		}
		
		/// <summary>
		/// Opens a user dictionary backed by a file name resolved against the working directory,
		/// reads its current words into a list, and expects AddWord for 'testWord' to return true.
		/// </summary>
		private void  testUserDictionary()
		{
			System.Console.WriteLine("Testing UserDictionary:");
			UserDictionary userDict = new UserDictionary("userDict.txt");
			ArrayList words = new ArrayList();
			userDict.ReadAll(words);
			assertTrue(userDict.AddWord("testWord"), "user dict add word");
		}
		
		/// <summary>
		/// Runs two throughput checks of Check alone, and each prints 'too slow!' below 3000 words
		/// per second. The first uses a text file whose word count is taken as 4167, and the second
		/// a built-in string counted as 900. For example, 4167 words in 1.2 s is about 3472 w/s and
		/// passes, while 1.5 s gives 2778 and fails.
		/// </summary>
		private void  testCheckSpeed()
		{
			System.Console.Write("Testing Check Speed standard benchmark:");
			System.String mytext;
			StreamReader sr;
			try
			{
				sr = File.OpenText("..\\dev\\versailles treaty 1-26.txt");
				mytext = sr.ReadToEnd();

				RapidSpellChecker mine = new RapidSpellChecker();
				// Checking a one-letter text before the clock starts keeps any work the first
				// Check call performs out of the timed interval.
				mine.Check("a");
				
				DateTime start = System.DateTime.Now;
				mine.Check(mytext);
				DateTime end = System.DateTime.Now;
								
				TimeSpan time = end - start;
				
				System.Console.WriteLine("{0}ms => {1}w/s", time.TotalMilliseconds, 4167 / (time.TotalMilliseconds / 1000.0));
				
				assertTrue(4167 / (time.TotalMilliseconds / 1000.0)> 3000, "too slow!");
				
			}
			catch (System.Exception e)
			{
				// Any failure in the first benchmark, including a missing text file, is printed
				// here, and the second benchmark still runs.
				System.Console.WriteLine("\nError: \n" + e);
			}
			
			System.Console.Write("Testing Check Speed:");
			try
			{
                RapidSpellChecker mine = new RapidSpellChecker();
                mine.Check("a");
				
				String my2text = "necessary! 1234 is some test tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt zalword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten " +
					"ahere! 1234 is some qtest tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten " +
					"here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten ";

				DateTime start = System.DateTime.Now;
				mine.Check(my2text);
				DateTime end = System.DateTime.Now;

				TimeSpan time = end - start;
				
				System.Console.WriteLine(900 / (time.TotalMilliseconds / 1000.0)+ "w/s");
				assertTrue(900 / (time.TotalMilliseconds / 1000.0)> 3000, "too slow!");
			}
			catch (System.ApplicationException e)
			{
				// Only ApplicationException is caught here, and it ends the whole process with
				// exit code 0, so none of the later tests in the constructor run. Any other
				// exception propagates out of this method.
				System.Console.WriteLine("\nError: Couldn't start RapidSpellChecker;\n" + e);
				System.Environment.Exit(0);
			}
		}
		
		/// <summary>
		/// Prints a single line and checks nothing.
		/// </summary>
		private void  testBench()
		{
			System.Console.WriteLine("No test bench");
		}
		
		/// <summary>
		/// Times suggestion lookup on several kinds of input, each in its own try block so that one
		/// failure does not stop the rest. Before its clock starts, each checker-loop block warms
		/// the checker with FindSuggestions("a") and runs Check, so only the NextBadWord and
		/// FindSuggestions loop is timed. The rate is a fixed word count divided by the elapsed
		/// seconds.
		/// </summary>
		private void  testSuggestSpeed(){
            try
			{
				RapidSpellChecker rapidSpell = new RapidSpellChecker();
				System.Console.Write("Testing Suggestion Speed Standard Benchmark (SPEED OPTIMIZATION):");
				System.String mytext;
				// The text is 'cheeck' repeated, and the rate below divides 100 by the elapsed
				// seconds, so the same suggestion search is measured many times over.
				mytext = "cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck cheeck";
				rapidSpell.FindSuggestions("a");
				
				rapidSpell.Check(mytext);
				DateTime end;
				DateTime start = System.DateTime.Now;
				try
				{
					while (rapidSpell.NextBadWord() != null)
						rapidSpell.FindSuggestions();
				}
				catch (System.Exception se)
				{
					System.Console.WriteLine(se);
				}
				end = System.DateTime.Now;
				TimeSpan time = end - start;
                double time2 = time.TotalMilliseconds / 1000.0;
                // For example, 0.25 s for 100 words prints 400 w/s. These blocks only print a
                // rate; only the phonetic block at the end also asserts a minimum.
                double speed = 100 / time2;
                System.Console.Write(time2 + "s " + speed + "w/s");
                System.Console.WriteLine();
			}
			catch (System.Exception e)
			{
				System.Console.WriteLine(e);
			}
            try
            {
                RapidSpellChecker rapidSpell = new RapidSpellChecker();
                System.Console.Write("Testing Suggestion Speed Standard Benchmark (Capitalized):");
                // Takes the same measurement with the misspelling capitalized, so any extra cost
                // for capitalized input shows as a lower rate than in the block above.
                System.String mytext = "Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck Cheeck";
                rapidSpell.FindSuggestions("a");

                rapidSpell.Check(mytext);
                DateTime start = System.DateTime.Now;

                try
                {
                    while (rapidSpell.NextBadWord() != null)
                        rapidSpell.FindSuggestions();
                }
                catch (System.Exception se)
                {
                    System.Console.WriteLine(se);
                }
                DateTime end = System.DateTime.Now;
                TimeSpan time = end - start;
                double time2 = time.TotalMilliseconds / 1000.0;
                double speed = 100 / time2;
                System.Console.Write(time2 + "s " + speed + "w/s");
                System.Console.WriteLine();
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
            }
			try
			{
				RapidSpellChecker rapidSpell = new RapidSpellChecker();
				System.Console.Write("Testing Suggestion Speed Different Words:");
				// Twenty different misspellings, matching the divisor of 20 below, so the rate
				// does not come from repeating a single word.
				System.String mytext = "nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr";
				rapidSpell.FindSuggestions("a");
				
				rapidSpell.Check(mytext);
				DateTime start = System.DateTime.Now;
				try
				{
					while (rapidSpell.NextBadWord() != null)
						rapidSpell.FindSuggestions();
				}
				catch (System.Exception se)
				{
					System.Console.WriteLine(se);
				}
				DateTime end = System.DateTime.Now;
				
				TimeSpan time = end - start;
                double time2 = time.TotalMilliseconds / 1000.0;
				double speed = 20 / time2;
                System.Console.Write(time2 + "s " + speed + "w/s");
                System.Console.WriteLine();
			}
			catch (System.Exception e)
			{
				System.Console.WriteLine(e);
			}

            try
			{
				RapidSpellChecker rapidSpell = new RapidSpellChecker();
				System.Console.Write("Testing Suggestion Speed Correct Words:");
				// All twenty words are 'necessary'. If the checker flags none of them, the loop
				// body never runs and the interval covers NextBadWord alone.
				System.String mytext = "necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary necessary";
				rapidSpell.FindSuggestions("a");
				
				rapidSpell.Check(mytext);
				DateTime start = System.DateTime.Now;
				try
				{
					while (rapidSpell.NextBadWord() != null)
						rapidSpell.FindSuggestions();
				}
				catch (System.Exception se)
				{
					System.Console.WriteLine(se);
				}
				
				DateTime end = System.DateTime.Now;
				
				TimeSpan time = end - start;
                double seconds = time.TotalMilliseconds / 1000.0;
                double speed = 20 / seconds;
                System.Console.Write(seconds + "s " + speed + "w/s");
                System.Console.WriteLine();
			}
			catch (System.Exception e)
			{
				System.Console.WriteLine(e);
			}

            try
			{
				RapidSpellChecker rapidSpell = new RapidSpellChecker();
                System.Console.Write("Testing Suggestion Speed 3 Letter Words:");
				// Twenty copies of one three-letter non-word; the next block times twenty
				// different three-letter strings under the same divisor.
				System.String mytext = "fha fha fha fha fha fha fha fha fha fha fha fha fha fha fha fha fha fha fha fha ";
				rapidSpell.FindSuggestions("a");
				
				rapidSpell.Check(mytext);
				DateTime start = System.DateTime.Now;
				try
				{
					while (rapidSpell.NextBadWord() != null)
						rapidSpell.FindSuggestions();
				}
				catch (System.Exception se)
				{
					System.Console.WriteLine(se);
				}
				
				DateTime end = System.DateTime.Now;
				
				TimeSpan time = end - start;
                double seconds = time.TotalMilliseconds / 1000.0;
                double speed = 20 / seconds;
                System.Console.Write(seconds + "s " + speed + "w/s");
                System.Console.WriteLine();
			}
			catch (System.Exception e)
			{
				System.Console.WriteLine(e);
			}

            try
			{
				RapidSpellChecker rapidSpell = new RapidSpellChecker();
                System.Console.Write("Testing Suggestion Speed 3 Letter Words:");
				System.String mytext = "cak cek coe cew cts cee cds cwi csd ced ceq cwq cun cax cas ceq cef con cer cek ";
				rapidSpell.FindSuggestions("a");
				
				rapidSpell.Check(mytext);
				DateTime start = System.DateTime.Now;
				try
				{
					while (rapidSpell.NextBadWord() != null)
						rapidSpell.FindSuggestions();
				}
				catch (System.Exception se)
				{
					System.Console.WriteLine(se);
				}
				
				DateTime end = System.DateTime.Now;
				
				TimeSpan time = end - start;
                double seconds = time.TotalMilliseconds / 1000.0;
                double speed = 20 / seconds;
                System.Console.Write(seconds + "s " + speed + "w/s");
                System.Console.WriteLine();
			}
			catch (System.Exception e)
			{
				System.Console.WriteLine(e);
			}

			System.Console.Write("Testing Phonetic Suggestion Speed Optimized For Speed:");
			try
			{
				RapidSpellChecker rapidSpell = new RapidSpellChecker();
				// Switches to phonetic suggestions and times 90 direct FindSuggestions calls on
				// one misspelling, with no Check and no warm-up, so any setup done by the first
				// call falls inside the interval. The bar is more than 2 per second: for example,
				// 90 calls in 30 s give 3 and pass.
				rapidSpell.SetSuggestionsMethod(RapidSpellChecker.PHONETIC_SUGGESTIONS);

				DateTime start = System.DateTime.Now;

				for (int i = 0; i < 90; i++)
				{
					rapidSpell.FindSuggestions("nesessary");
				}
				
				DateTime end = System.DateTime.Now;
				
				TimeSpan time = end - start;
				System.Console.WriteLine(90 / (time.TotalMilliseconds / 1000.0) + "w/s");
				assertTrue(90 / (time.TotalMilliseconds / 1000.0) > 2, "too slow!");
			}
			catch (System.ApplicationException e)
			{
				// As in testCheckSpeed, an ApplicationException ends the process here and skips
				// the remaining tests.
				System.Console.WriteLine("\nError: Couldn't start RapidSpellChecker;\n" + e);
				System.Environment.Exit(0);
			}
		}
		
		private void  testMetaPhone()
		{
		}
		
		/// <summary>
		/// Uses a checker with no DictFilePath set, so 'containing' is looked up in the dictionary
		/// it uses by default.
		/// </summary>
		private void  testWordLookUp()
		{
			System.Console.WriteLine("Testing Word Look Up");
			RapidSpellChecker spellCheck = new RapidSpellChecker();
			assertTrue(spellCheck.LookUp("containing"), "Failed Word Look Up");
		}
		
		/// <summary>
		/// Decodes the stored word list through ResourceDecoder, sorts a copy, and compares the two
		/// position by position, so a source list that is out of order fails the assertion.
		/// </summary>
		private void  testDictionaryOrder()
		{
			ResourceDecoder resDecode = new ResourceDecoder();
			System.Console.WriteLine("Testing Dictionary Order:");
			ArrayList words = new ArrayList();
			ArrayList otherArray = new ArrayList();
			bool sorted = true;
			resDecode.DecodeWordList(words, WordList.ReadAll("wordlist"));
			otherArray = (ArrayList) words.Clone();
			// ArrayList.Sort uses each element's own comparison, which for strings is
			// culture-sensitive, so the order being checked is that culture order and not ordinal
			// character codes.
			otherArray.Sort();
			for (int i = 0; i < otherArray.Count; i++)
			{
				// At the first mismatch, the pair is printed and the whole sorted list is written
				// out one word per line. The loop then stops, so only the first differing pair is
				// reported.
				if (otherArray[i] != words[i])
				{
					sorted = false;
					System.Console.WriteLine(otherArray[i] + " not " + words[i]);
					StreamWriter stream = new StreamWriter("sorteddic.rsl");
					for (int h = 0; h < otherArray.Count; h++)
					{
						stream.WriteLine(otherArray[h]);
					}
					stream.Flush();
					stream.Close();
					break;
				}
			}
			
			assertTrue(sorted, "Unsorted");
		}
		
		/// <summary>
		/// Looks up 'a' and 'zymurgy', which the messages label as the dictionary's upper and lower
		/// limits, so a search that mishandles either end of its range fails here.
		/// </summary>
		private void  testDictionaryBoundaries()
		{
			System.Console.WriteLine("Testing Dictionary Boundaries:");
			
			RapidSpellChecker spellCheck = new RapidSpellChecker();
			assertTrue(spellCheck.LookUp("a"), "Failed Upper Limit");
			assertTrue(spellCheck.LookUp("zymurgy"), "Failed Lower Limit");
		}
		
		/// <summary>
		/// Prints the message when the condition is false and otherwise does nothing. It never
		/// throws, so a failed assertion never stops the test it is in, and inside a try block it
		/// never reaches the catch.
		/// </summary>
		private void  assertTrue(bool b, System.String m)
		{
			if (!b)
			{
				System.Console.WriteLine("!assertion failed: " + m);
			}
		}
	}
}
