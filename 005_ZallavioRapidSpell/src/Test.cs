/*
 * Runs a set of spell-checker checks from the Test constructor. Each check builds its own
 * RapidSpellChecker, sets options such as V2Parser, SetSeparateHyphenWords or IgnoreXML, and then
 * either calls Check and walks NextBadWord or calls FindSuggestions directly. Checks that test a
 * result pass a condition and a message to assertTrue. The long-input and odd-character checks
 * only exercise the calls. The ignore-pattern check reuses one checker across its steps, so each
 * expected count depends on the settings left by the steps before it.
 */
using System;
using System.Text;

namespace Zallavio.RapidSpell
{
	partial class Test
	{
		/// <summary>
		/// Constructing a Test runs each listed test in turn, in this fixed order.
		/// </summary>
		public Test()
		{
			testDictDictionary();
			testDigitFindSuggestions();
			testLongStrings();
			testIEEG();
			testLongHyphens();
			testLongApostrophes();										 
			testConvertHtmlEntities(); 
			testStackOverflow(); 
			testCheckSpeed();
			testAddRemoveIgnorePatterns();
			testIgnoreNumbers();
			testBench();
			testFindAnagrams();
			testDuplicate();
			testCapitals();
			testIgnoreCapitals();
			testLookIntoHyphens();
			testSimpleTextBoundary();
			testSimpleTextBoundaryWithSeparateHyphenWords();
			testSimpleTextBoundaryFrench();
			testSimpleTextBoundaryWithIgnoreXML();
			testUserDictionary();
			testSuggestSpeed();
			testMetaPhone();
			testWordLookUp();
			testDictionaryOrder();
			testDictionaryBoundaries();
			testInstantiateSpeed();
			testCompoundWords();
			testSharedDictionary();
			testFrench();
			testGerman();				
		}

		private void testDigitFindSuggestions()
		{
			System.Console.WriteLine("Testing Digit Find Suggestions");
			// Options build up on the same checker between runs. IgnoreXML stays true for the
			// fourth run, and only the fifth run turns it off while SuggestSplitWords stays on.
			RapidSpellChecker rs = new RapidSpellChecker();
			rs.V2Parser = true;
			fSug(rs);
			rs.V2Parser = false;
			fSug(rs);
			rs.V2Parser = true;
			rs.IgnoreXML = true;
			fSug(rs);
			rs.V2Parser = true;
			rs.SuggestSplitWords = true;
			fSug(rs);
			rs.V2Parser = true;
			rs.IgnoreXML = false;
			rs.SuggestSplitWords = true;
			fSug(rs);
		}

		/// <summary>
		/// Sends the same six awkward inputs to FindSuggestions: digits only, a slash-separated
		/// code, punctuation, a single digit, the empty string and symbols. The results are
		/// discarded, so only that each call returns matters.
		/// </summary>
		private void fSug(RapidSpellChecker rs)
		{
			rs.FindSuggestions("1234");
			rs.FindSuggestions("10/6426/WA");
			rs.FindSuggestions("!!!");
			rs.FindSuggestions("1");
			rs.FindSuggestions("");
			rs.FindSuggestions(")(**&&^&^%@#");
		}

		private void testIEEG()
		{
			System.Console.WriteLine("Testing I.e. E.g.");
			RapidSpellChecker rs = new RapidSpellChecker();
			rs.V2Parser = true;
			rs.Check("i.e. ");
			// Check replaces the text that NextBadWord walks, so a null from the first call means
			// the abbreviation produced no bad word.
			BadWord bw = rs.NextBadWord();
			assertTrue(bw == null, "i.e. picked up as error ");
			rs.Check("I.e. ");
			assertTrue(rs.NextBadWord() == null, "I.e. picked up as error");
		}
				  

		private void testConvertHtmlEntities()
		{
			System.Console.WriteLine("Testing convert entities");
			assertTrue(RapidSpell.RapidSpellChecker.convertHtmlEntities("hello") == "hello", "Failed to convert 1 ");
			assertTrue(RapidSpell.RapidSpellChecker.convertHtmlEntities("") == "", "Failed to convert 2 ");
			assertTrue(RapidSpell.RapidSpellChecker.convertHtmlEntities("h&eacute;llo") == "héllo", "Failed to convert 3 " + RapidSpell.RapidSpellChecker.convertHtmlEntities("h&eacute;ello"));
			assertTrue(RapidSpell.RapidSpellChecker.convertHtmlEntities("&pound; eye h&eacute;llo h&eacute;llo there h&eacute;llo") == "£ eye héllo héllo there héllo", "Failed to convert 3 " + RapidSpell.RapidSpellChecker.convertHtmlEntities("h&eacute;ello"));
			// "&pounds;" is not a recognised entity, so the expected output drops it entirely and
			// keeps the leading space.
			assertTrue(RapidSpell.RapidSpellChecker.convertHtmlEntities("&pounds; eye h&eacute;llo h&eacute;llo there h&eacute;llo") == " eye héllo héllo there héllo", "Failed to convert 4 " + RapidSpell.RapidSpellChecker.convertHtmlEntities("&pounds; eye h&eacute;llo h&eacute;llo there h&eacute;llo"));
			// A numeric character reference must convert to the same character as its named form,
			// "&#163;" giving the same "£" as "&pound;".
			assertTrue(RapidSpell.RapidSpellChecker.convertHtmlEntities("&#163; eye h&eacute;llo h&eacute;llo there h&eacute;llo") == "£ eye héllo héllo there héllo", "Failed to convert 5 " + RapidSpell.RapidSpellChecker.convertHtmlEntities("h&eacute;ello"));
		}

		private void testLongHyphens()
		{
			System.Console.WriteLine("Testing Long hyphens");
			RapidSpellChecker rs = new RapidSpellChecker();
			rs.SetSeparateHyphenWords(true);
			// The input is only hyphens and has no assertion; the call just has to complete.
			rs.Check("---------------------------------------------------------------------------------------------------");
			BadWord bw = rs.NextBadWord();
		}

		private void testLongApostrophes()
		{
			System.Console.WriteLine("Testing Apostrophes");
			RapidSpellChecker rs = new RapidSpellChecker();
			rs.SetSeparateHyphenWords(true);
			// Same as the hyphen run but with apostrophes only; no result is checked.
			rs.Check("'''''''''''''''''''''''''''''''''''''''''''''''''''''''''''''''''''''''''''''''''''''");
			BadWord bw = rs.NextBadWord();
		}

		private void testLongStrings()
		{
			StringBuilder sb = new StringBuilder();
			// Builds one 2500-character word of 'a' to push a single very long token through
			// Check.
			for(int x=0;x<2500;x++)
				sb.Append('a');

			System.Console.WriteLine("Testing Strings");
			RapidSpellChecker rs = new RapidSpellChecker();
			rs.SetSeparateHyphenWords(true);
			rs.Check(sb.ToString());
			BadWord bw = rs.NextBadWord();
		}
		
		private void testAddRemoveIgnorePatterns()
		{
			System.Console.WriteLine("Testing ignore patterns");
			int badWordCount;

			RapidSpellChecker rs = new RapidSpellChecker();
			// A new checker starts with one ignore pattern, which the later steps tie to URL and
			// email ignoring.
			assertTrue(rs.ignorePatternEndPtr == 1, "Failed to add URL/Email ignore pattern2 " + rs.ignorePatternEndPtr);
			
			//check email and web address
			rs.Check("someone@mail.example http://www.site.example");
			badWordCount = 0;
			// Counts every bad word by calling NextBadWord until it returns null.
			while (rs.NextBadWord() != null)
				badWordCount++;
			assertTrue(badWordCount == 0, "Failed to ignore email/URL1 " + badWordCount);
			
			//check no ignore
			rs.IgnoreURLsAndEmailAddresses = false;
			// Turning URL/email ignoring off removes its pattern, so the pointer drops from 1 to
			// 0.
			assertTrue(rs.ignorePatternEndPtr == 0, "Failed to remove URL/Email ignore pattern1 " + rs.ignorePatternEndPtr);
			rs.Check("someone@mail.example http://www.site.example");
			badWordCount = 0;
			while (rs.NextBadWord() != null)
				badWordCount++;
			// With nothing ignored, the email address and the web address each count as one bad
			// word, giving 2.
			assertTrue(badWordCount == 2, "Failed to NOT ignore email/URL " + badWordCount);

			//check turn back on
			System.Console.WriteLine("\temails on;");
			rs.IgnoreURLsAndEmailAddresses = true;
			assertTrue(rs.ignorePatternEndPtr == 1, "Failed to add URL/Email ignore pattern3");
			rs.Check("someone@mail.example http://www.site.example");
			badWordCount = 0;
			while (rs.NextBadWord() != null)
				badWordCount++;
			assertTrue(badWordCount == 0, "Failed to ignore email/URL2 " + badWordCount);

			//check add pattern to add to ignore-list
			rs.AddIgnorePattern(".*");
			// ".*" matches any word and is added after the restored URL pattern, so the pointer
			// goes from 1 to 2 and every word is ignored.
			assertTrue(rs.ignorePatternEndPtr == 2, "Failed to add ignore pattern1");
			rs.Check("sduhfisd uihdsfiuhdsih uisd fiuhsdiufh usidfiusdh uifhsd iuh iusdh");
			badWordCount = 0;
			while (rs.NextBadWord() != null)
				badWordCount++;
			assertTrue(badWordCount == 0, "Failed to ignore pattern");

			//check removal
			rs.RemoveIgnorePattern(".*");
			// Removing ".*" by the same string brings the pointer back to 1, leaving only the URL
			// pattern.
			assertTrue(rs.ignorePatternEndPtr == 1, "Failed to remove ignore pattern1");
			rs.Check("sduhfisd uihdsfiuhdsih uisd fiuhsdiufh usidfiusdh uifhsd iuh iusdh");
			badWordCount = 0;
			while (rs.NextBadWord() != null)
				badWordCount++;
			// The sample holds eight space-separated nonsense words, and with ".*" gone each one
			// is reported, giving 8.
			assertTrue(badWordCount == 8, "Failed to NOT ignore pattern");	
		}

	}
}
