/*
 * Exercises RapidSpellChecker and its word-boundary classes through private routines on the
 * partial Test class. Each routine builds a fresh checker or boundary object, configures it, feeds
 * it text, and then either prints what comes back or calls assertTrue with a failure message.
 * Checking always follows the same order: Check loads the text, then NextBadWord is called
 * repeatedly until it returns null. The language routines change the thread's CurrentCulture and
 * leave it changed for whatever runs next on that thread.
 */
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.FrameWorkSpecific;
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Threading;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// This class provides a test type for the RapidSpellChecker class.
	/// </summary>
	internal partial class Test
	{
		/// <summary>
		/// Runs the checker over text that mixes digits and letters and prints each flagged word
		/// without asserting anything, so the output shows which digit-bearing tokens the default
		/// settings report.
		/// </summary>
		private void testIgnoreNumbers()
		{
			RapidSpellChecker spell=new RapidSpellChecker();
			spell.Check("7878uhsdiuf shdfiui87878");
			BadWord bw;
			// NextBadWord steps through the words flagged by the last Check and returns null after
			// the last one, which ends the loop.
			while((bw=spell.NextBadWord())!=null)
				System.Console.WriteLine(bw.Word);
		}

		/// <summary>
		/// Prints bad words but skips tag names that sit inside a well-formed bracket pair,
		/// deciding by searching the raw text around each reported word's start and end positions.
		/// </summary>
		private void testM()
		{
			string text = "hello, this is [blahh blahgh] arbitrary text [firstname] [lastname] and sommme [lastname] [dfsdf]";
			RapidSpellChecker spell=new RapidSpellChecker();
			spell.Check(text);
			BadWord bw;
			// Only these exact words can be skipped; any other bad word, including one inside an
			// unlisted bracket such as "[dfsdf]", is printed.
			string[] matchTags = new string[]{"firstname","lastname"};
			int i_start;
			int i_end;
			int i_previousTag;
			bool skip = false;
			
			while((bw=spell.NextBadWord())!=null)
			{
				// skip is reset for each word so that skipping one tag does not hide the next bad
				// word.
				skip = false;
				if(Array.IndexOf(matchTags,bw.GetWord())>-1) //is match tag
				{
					i_start = bw.GetStartPosition();
					i_end = bw.GetEndPosition();
					// Searches backward from the word's start for the nearest ']'; when none
					// exists, 0 is used as the left limit.
					i_previousTag = text.LastIndexOf(']',i_start,i_start);
					if(i_previousTag < 0)
						i_previousTag = 0;
					// Looks for a '[' between that ']' and the word, meaning a bracket opened and
					// not yet closed. For "[firstname]" the nearest ']' ends "[blahh blahgh]", and
					// the '[' just before firstname lies after it, so the check passes.
					if(text.LastIndexOf('[',i_start,(i_start-i_previousTag))>-1)
					{	//found other match tag before this match tag, now we check for closing tag
						// Mirrors the left-hand check: it finds the next '[' after the word's end
						// (or the text length if there is none) and requires a ']' before it, so
						// "[lastname]" followed by " [dfsdf]" still counts as closed by its own
						// bracket.
						i_previousTag = text.IndexOf('[',i_end);
						if(i_previousTag < 0)
							i_previousTag = text.Length;
						if(text.IndexOf(']',i_end,(i_previousTag-i_end))>-1)
						{
							skip = true; //well formed match tag pair
						}
					}
				}
				if(!skip)
					System.Console.WriteLine(":"+bw.GetWord());
			}
			
		}
		

		/// <summary>
		/// Prints the suggestions returned for a two-letter input without asserting anything, to
		/// show how the suggester handles very short words.
		/// </summary>
		private void testShortWords()
		{
			System.Console.Write("Test Short Words:");
			RapidSpellChecker spell=new RapidSpellChecker();
			ArrayList l=spell.FindSuggestions("ti");
			foreach(string s in l)
				System.Console.WriteLine("\t"+s);
		}

		/// <summary>
		/// Checks that duplicate detection flags only adjacent repeats, compares words without
		/// regard to case, and does not pair words across a period.
		/// </summary>
		private void testDuplicate()
		{
			System.Console.Write("Test Duplicates:");
			RapidSpellChecker spell=new RapidSpellChecker();
			// Every flagged word here must carry the duplicate reason. TABLE and Vancouver are not
			// adjacent, "Table table" is, the period keeps the two Vancouver forms apart, and "is
			// is" prints "1.".
			spell.Check("OK VANCOUVER TABLE Vancouver Table table, Vancouver.  Vancouver, is is here.");
			BadWord bw;
			while((bw=spell.NextBadWord())!=null)
			{
				if(bw.Reason!=BadWord.REASON_DUPLICATE)
					assertTrue(false,"wrong reason "+bw.Word);
				if(bw.Word=="Vancouver")
					assertTrue(false,"failed to consider period");
				if(bw.Word=="is")System.Console.Write("1.");
			}

			// With VANCOUVER and Vancouver adjacent, the expected sequence is exactly Vancouver,
			// table, is, then null; the reported spelling is that of the second occurrence.
			spell.Check("VANCOUVER Vancouver Table table, Vancouver.  Vancouver, is is here.");
			bw=spell.NextBadWord();
			if(bw.Reason!=BadWord.REASON_DUPLICATE)
				assertTrue(false,"wrong reason "+bw.Word);
			if(bw.Word!="Vancouver") 
				assertTrue(false,"failed on first word with case diff.");
			bw=spell.NextBadWord();
			if(bw.Word!="table") 
				assertTrue(false,"failed on table.");
			bw=spell.NextBadWord();
			if(bw.Word!="is") 
				assertTrue(false,"picked up wrong word.");
			bw=spell.NextBadWord();
			if(bw!=null) 
				assertTrue(false,"failed to end properly.");
			System.Console.Write("2.");

			//clear test
			spell.IgnoreXML=true;
			// IgnoreXML is set before Check so markup is skipped; the loop only drains the bad
			// words and asserts nothing about them.
			spell.Check("<font face='Arial'><h2>RapidSpell Web .NET</h2><p>This is a demonstration using a simple HTML text editor.<ul><li>Works beautifully with Dart's PowerWEB TextBox</li><li>Built-in interfaces for the most popular 3rd Party controls + core support for all 3rd Party controls</li><li>Works with HTML/Rich text boxes in as many ways as regular text boxes</li><li><b>Robustt</b> <i>HTLM</i> mark-<font color=blue>pu handeling</font></li></ul><p>Spell check and correct the text in this box to see how RapidSpell handles HTML (change the size of the pop-up at run-time or design-time, if desired).<p>If you have any questions please contact technical sales at sales@vendor.example<p style='background-color: #eeeeee; padding:6px;'>How to use with Rich/HTML text controls;<br>1. In RapidSpellWebLauncher, set the TextComponentInterface to the type of text control being used<br>2. In RapidSpellWebLauncher, set IgnoreXML to true</p></font>");
			do
			{
				bw=spell.NextBadWord();
			}while(bw!=null);
			System.Console.WriteLine();
		}

		/// <summary>
		/// Repeats the dictionary checks once for every culture the runtime reports, so lookups and
		/// suggestions run under each CurrentCulture setting.
		/// </summary>
		private void testCultures()
		{
			foreach(CultureInfo ci in CultureInfo.GetCultures(CultureTypes.AllCultures))
			{
				// The culture stays set on the thread after the loop, so later routines on this
				// thread inherit the last culture set.
				Thread.CurrentThread.CurrentCulture=ci;

				System.Console.WriteLine(ci);

				testDictDictionary();

				System.Console.WriteLine("Testing DLL Dictionary:");
				// No DictFilePath is set, so this checker uses the dictionary it loads by default,
				// and the same word list and assertions as testDictDictionary are applied to it.
				RapidSpellChecker spell=new RapidSpellChecker();
				StreamReader file = File.OpenText("..\\dev\\wordlist.txt");
				string s;
				s=file.ReadToEnd();
				file.Close();
				spell.Check(s);
				try
				{
					// The try only covers the iteration, so an error there is printed and the
					// lookups below still run for this culture.
					BadWord bw;
					while((bw=spell.NextBadWord())!=null)
						System.Console.WriteLine(bw.GetWord()+" not in the dict file!");
				}
				catch(Exception e)
				{System.Console.WriteLine(e);}
				
				// Accented words must match exactly: adding "s" gives an accepted word, while
				// appending "zz" gives a rejected one.
				assertTrue(spell.LookUp("émigré"),"émigré not found");			
				assertTrue(!spell.LookUp("émigrézz"),"émigrézz found!?");
				assertTrue(spell.LookUp("émigrés"),"émigrés not found");
				assertTrue(spell.LookUp("AA"),"AA not found");
				// Only the first suggestion is compared, so a correct word that ranks lower still
				// fails this assertion.
				assertTrue(spell.FindSuggestions("nesessary")[0].ToString().Equals("necessary"),"suggestions failed");
			}
		}

		/// <summary>
		/// Loads a Norwegian dictionary file under the nb-NO culture and prints every entry of the
		/// matching word list that the checker flags, so any output marks a list entry that
		/// dictionary does not accept.
		/// </summary>
		private void testNorwegian()
		{
			Thread.CurrentThread.CurrentCulture=new CultureInfo("nb-NO");
			System.Console.WriteLine("Testing NB Dict Dictionary:");
			RapidSpellChecker spell=new RapidSpellChecker();
			// DictFilePath is set before Check so the text is checked against this file instead of
			// the default dictionary.
			spell.DictFilePath="c:\\dev\\support\\norweign dict\\norweign dict\\norwegian2.dict";
			StreamReader file = File.OpenText("c:\\dev\\support\\norweign dict\\norweign dict\\norwegian-wordlist.txt");
			string s;
			s=file.ReadToEnd();
			file.Close();
			spell.Check(s);
			try
			{
				BadWord bw;
				while((bw=spell.NextBadWord())!=null)
					System.Console.WriteLine(bw.GetWord()+" not in the dict file!");
			}
			catch(Exception e)
			{System.Console.WriteLine(e);}
		}

		/// <summary>
		/// Follows the same pattern for French under fr-CH, labelling each flagged word as a
		/// duplicate or a dictionary miss, since adjacent repeated entries trigger the duplicate
		/// rule rather than a miss.
		/// </summary>
		private void testFrench()
		{
			Thread.CurrentThread.CurrentCulture=new CultureInfo("fr-CH");
			System.Console.WriteLine("Testing FR Dict Dictionary:");
			RapidSpellChecker spell=new RapidSpellChecker();
			spell.DictFilePath="c:\\dev\\work\\components\\rapidspell\\lexicons\\packaging\\whole\\fr-french-v2-whole\\dist\\lib\\dotnet\\fr-french-v2-whole.dict";
			StreamReader file = File.OpenText("c:\\dev\\work\\components\\rapidspell\\lexicons\\packaging\\whole\\fr-french-v2-whole\\etc\\wordlist.txt");
			string s;
			s=file.ReadToEnd();
			file.Close();
			spell.Check(s);
			try
			{
				BadWord bw;
				while((bw=spell.NextBadWord())!=null)
					System.Console.WriteLine(bw.GetWord()+" not in the dict file! "+(bw.Reason==BadWord.REASON_DUPLICATE?"Duplicate":"Not in dic"));
			}
			catch(Exception e)
			{System.Console.WriteLine(e);}
		}

		/// <summary>
		/// Follows the same pattern for German under de-DE with the same labels, then requires a
		/// specific first suggestion for a misspelling.
		/// </summary>
		private void testGerman()
		{
			Thread.CurrentThread.CurrentCulture=new CultureInfo("de-DE");
			System.Console.WriteLine("Testing DE Dict Dictionary:");
			RapidSpellChecker spell=new RapidSpellChecker();
			spell.DictFilePath="c:\\dev\\work\\components\\rapidspell\\lexicons\\packaging\\whole\\de-german-v2-whole\\dist\\lib\\dotnet\\de-german-v2-whole.dict";
			StreamReader file = File.OpenText("c:\\dev\\work\\components\\rapidspell\\lexicons\\packaging\\whole\\de-german-v2-whole\\etc\\wordlist.txt");
			string s;
			s=file.ReadToEnd();
			file.Close();
			spell.Check(s);
			try
			{
				BadWord bw;
				while((bw=spell.NextBadWord())!=null)
					System.Console.WriteLine(bw.GetWord()+" not in the dict file!"+(bw.Reason==BadWord.REASON_DUPLICATE?"Duplicate":"Not in dic"));
			}
			catch(Exception e)
			{System.Console.WriteLine(e);}
			// The misspelling differs from the expected suggestion only in its first letter, so
			// this checks that a substitution at position 0 still ranks first.
			assertTrue(spell.FindSuggestions("carreichendem")[0].ToString().Equals("darreichendem"),"suggestions failed");
		}

		/// <summary>
		/// Collects anagrams of "post" and prints them separated by colons; 6 is only the starting
		/// capacity of the list.
		/// </summary>
		private void testFindAnagrams()
		{
			System.Collections.ArrayList solutions=new ArrayList(6);
			System.Console.Write("Testing anagrams of 'post':");
			RapidSpellChecker spell=new RapidSpellChecker();
			// FindAnagrams writes its results into the list passed in rather than returning a new
			// one.
			spell.FindAnagrams("post",solutions);
			foreach(string s in solutions)
				System.Console.Write(s+":");
			System.Console.WriteLine();
		}

		/// <summary>
		/// All-caps and initial-capital forms of the words must pass, and any flagged word fails
		/// the test; the all-lowercase "ymca" must be rejected.
		/// </summary>
		private void testCapitals()
		{
			System.Console.Write("Test Capitals:");
			RapidSpellChecker spell=new RapidSpellChecker();
			spell.Check("OK VANCOUVER TABLE Vancouver Table Is table");
			BadWord bw;
			while((bw=spell.NextBadWord())!=null)
				assertTrue(false,"capitals "+bw.Word);
			assertTrue(!spell.LookUp("ymca"),"ymca");
			System.Console.WriteLine();
		}
		
		private void testCompoundWords()
		{
			System.Console.WriteLine("Testing compound words:");
			RapidSpellChecker spell=new RapidSpellChecker();
			// The same word is rejected before CheckCompoundWords is enabled and accepted after
			// it, so the flag alone changes LookUp's result.
			assertTrue(!spell.LookUp("thisthetest"),"Compound word failure 1");
			spell.CheckCompoundWords=true;
			assertTrue(spell.LookUp("thisthetest"),"Compound word failure 2");
			ArrayList subWords = new ArrayList(5);
			// FindCompoundWords returns true when it finds a split and fills the list; the
			// expected order (test, the, this) is the reverse of the parts' order in the word.
			assertTrue(spell.FindCompoundWords("thisthetest",subWords),"Failed to find subwords");
			assertTrue(
				subWords[0].Equals("test")
				&&subWords[1].Equals("the")
				&&subWords[2].Equals("this"),
				"Failed to find correct subwords");
			// A run of letters with no valid split must still fail even with compound checking on.
			assertTrue(!spell.LookUp("aaaaa"),"Failed to ignore incorrect compound");
		}

		/// <summary>
		/// Runs suggestions on two short misspellings against a separate test dictionary without
		/// assertions, so only an exception would show a problem.
		/// </summary>
		private void testShortSuggestions()
		{
			System.Console.WriteLine("Testing short suggestions:");
			RapidSpellChecker spell=new RapidSpellChecker();
			spell.DictFilePath="c:\\dev\\work\\components\\rapidspell\\dotnet\\PROJECT\\test.dict";
			spell.FindSuggestions("ike");
			spell.FindSuggestions("eler");			
		}

		/// <summary>
		/// With LookIntoHyphenatedText at its default, each hyphen-separated part is looked up, and
		/// the whole token passes only if every part is a word.
		/// </summary>
		private void testLookIntoHyphens()
		{
			System.Console.WriteLine("Testing Look into hyphens:");
			RapidSpellChecker spell=new RapidSpellChecker();
			assertTrue(spell.LookUp("fun-economic"),"Failed to look into hyphen: fun-economic");
			assertTrue(!spell.LookUp("fun-conomic"),"Failed to look identify bad word: fun-conomic");
			assertTrue(spell.LookUp("fun-economic-tests"),"Failed to look into hyphen: fun-economic-tests");
			assertTrue(!spell.LookUp("fun-economic-tests-isdsd"),"Failed to look into hyphen: fun-economic-tests-isdsd");
			// A lone leading or trailing hyphen is accepted when the remaining part is a word and
			// rejected when it is not.
			assertTrue(spell.LookUp("fun-"),"Failed to look into hyphen: fun-");
			assertTrue(spell.LookUp("-fun"),"Failed to look into hyphen: -fun");			
			assertTrue(!spell.LookUp("ftn-"),"Failed to look into hyphen: fun-");
			assertTrue(!spell.LookUp("-ftn"),"Failed to look into hyphen: -fun");
			// Turning the option off makes the same compound fail, because it is then looked up as
			// a single token.
			spell.LookIntoHyphenatedText=false;
			assertTrue(!spell.LookUp("fun-economic"),"Failed to NOT look into hyphen: fun-economic");
		}

		/// <summary>
		/// Checks every word of a word list against an explicit English dictionary file and prints
		/// any that are flagged, then asserts accented lookups, an all-capital two-letter word, and
		/// the top suggestion for a common misspelling.
		/// </summary>
		private void testDictDictionary()
		{
			System.Console.WriteLine("Testing Dict Dictionary:");
			RapidSpellChecker spell=new RapidSpellChecker();
			spell.DictFilePath="c:\\dev\\work\\components\\rapidspell\\dotnet\\DEV\\us-english-v2-whole.dict";
			StreamReader file = File.OpenText("..\\dev\\wordlist.txt");
			string s;
			s=file.ReadToEnd();
			file.Close();
			spell.Check(s);
			try
			{
				BadWord bw;
				while((bw=spell.NextBadWord())!=null)
					System.Console.WriteLine(bw.GetWord()+" not in the dict file!");
			}
			catch(Exception e)
			{System.Console.WriteLine(e);}
			
			assertTrue(spell.LookUp("émigré"),"émigré not found");			
			assertTrue(!spell.LookUp("émigrézz"),"émigrézz found!?");
			assertTrue(spell.LookUp("émigrés"),"émigrés not found");
			assertTrue(spell.LookUp("AA"),"AA not found");
			assertTrue(spell.FindSuggestions("nesessary")[0].ToString().Equals("necessary"),"suggestions failed");
		}

		/// <summary>
		/// With SetIgnoreCapitalizedWords(true), words in capitals pass LookUp even without a
		/// dictionary entry, as "ZZ" shows.
		/// </summary>
		private void testIgnoreCapitals()
		{
			System.Console.WriteLine("Testing Ignore Capitals:");
			RapidSpellChecker spell=new RapidSpellChecker();
			spell.SetIgnoreCapitalizedWords(true);
			assertTrue(spell.LookUp("A"),"Didnt ignore capitalized word.");
			assertTrue(spell.LookUp("ZZ"),"Didnt ignore capitalized word.");
		}

		/// <summary>
		/// Sweeps the suggestion consideration range from 1 to 4991 in steps of 10 (500 runs),
		/// timing suggestions for a fixed text and writing one CSV row per range: the range, the
		/// total number of suggestions returned, and words per second.
		/// </summary>
		private void testOptimalRadius()
		{
			System.Console.WriteLine("Testing Optimal Radius, to file radius-results.csv:");
			StreamWriter file=new StreamWriter("radius-results.csv");
			for(int i=1;i<5000;i+=10)
			{
				try 
				{
					ArrayList res;
					double[] results = new double[2]; 
					results[0]=0;
					DateTime startTime,endTime;
					TimeSpan ts;
					// A new checker for each run means every range is timed without state left
					// over from the previous one.
					RapidSpellChecker spell=new RapidSpellChecker();
					spell.SetConsiderationRange(i);
					System.Console.Write(i+":");
					// Ten copies of the same 20 words give the 200 words that the speed figure
					// below assumes.
					string toCheck="nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr "+
						"nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr "+
						"nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr "+
						"nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr "+
						"nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr "+
						"nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr "+
						"nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr "+
						"nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr "+
						"nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr "+
						"nesessary werer porttch qween derck pitie caq piw poty asd poy mun vurm zoox cerv sere qop retchw oire itr ";

					spell.Check(toCheck);
				
					// The clock starts after Check, so only iterating the bad words and building
					// their suggestions is timed.
					startTime=DateTime.Now;
					try 
					{
						while(spell.NextBadWord()!=null)
						{
							// The no-argument FindSuggestions works on the bad word that
							// NextBadWord has just returned.
							res=spell.FindSuggestions();
							results[0]+=res.Count;
						}
					}//200 words
					catch(Exception e){System.Console.WriteLine(e);}
					endTime=DateTime.Now;

					ts=endTime-startTime;
					// Milliseconds become seconds, and words per second is 200 divided by that;
					// for example, 0.5 seconds gives 400 w/s, whether or not all 200 words were
					// flagged.
					double done=ts.TotalMilliseconds/1000;
					double wps=200/done;

					results[1]=wps;
					System.Console.Write(done+"s "+wps+"w/s");
					System.Console.WriteLine();
					file.WriteLine(i+","+results[0]+","+results[1]);
				}
				catch(Exception e) 
				{
					// The outer catch prints the error and moves on, so one failing range does not
					// end the sweep; the file is closed only after every range has run.
					System.Console.WriteLine(e);
				}
			}
			file.Close();
		}

		/// <summary>
		/// Times construction plus the first LookUp and FindSuggestions, so any dictionary loading
		/// these calls trigger is counted, first with the default dictionary and then with a
		/// dictionary file.
		/// </summary>
		private void testInstantiateSpeed()
		{
			System.Console.Write("Testing Startup Speed With MDict Assembly:");
			try 
			{
				DateTime startTime=DateTime.Now;
				DateTime endTime;
				TimeSpan ts;
				RapidSpellChecker spell=new RapidSpellChecker();
				spell.LookUp("a");
				spell.FindSuggestions("a");
				endTime=DateTime.Now;
				ts=endTime-startTime;
				System.Console.WriteLine(ts.TotalMilliseconds+"ms");
			}
			catch(Exception e)
			{System.Console.WriteLine("\nError: \n"+e);}
			
			// Each block has its own try, so a failure loading the file dictionary does not hide
			// the first timing.
			System.Console.Write("Testing Startup Speed With Dict File:");
			try
			{
				DateTime startTime=DateTime.Now;
				DateTime endTime;
				TimeSpan ts;
				RapidSpellChecker spell=new RapidSpellChecker();
				spell.DictFilePath="..\\dev\\us-english-v2-whole.dict";
				spell.LookUp("a");
				spell.FindSuggestions("a");
				endTime=DateTime.Now;
				ts=endTime-startTime;
				System.Console.WriteLine(ts.TotalMilliseconds+"ms");
			}
			catch(Exception e)
				{System.Console.WriteLine("\nError: \n"+e);}
		}

		/// <summary>
		/// Drives CustomWordIterator over a SimpleTextBoundary, where Following gives the next
		/// boundary after an offset and Preceding the previous one; the test requires -1 before the
		/// start and an exception at the end of the text.
		/// </summary>
		private void testCustomWordIterator()
		{
			// ALL_BUT_FIRST is fixed to true, so assertions that compare IsBoundary with it
			// require a boundary.
			bool ALL_BUT_FIRST=true;
			System.Console.WriteLine("Testing CustomWordIterator:");
			CustomWordIterator cwi=new CustomWordIterator(new SimpleTextBoundary());
			cwi.SetTreatEmailsAsWords(true);
			// Offsets in this text are "one" 0–3, "two" 4–7, "three" 8–13, and the first address
			// 14–28; the second address starts at 38, and the text length is 56.
			cwi.SetText("one two three test@email.com this is. t.et3@email.com wr");
			assertTrue(cwi.Following(0)==3,"s.following() 0");
			assertTrue(cwi.IsBoundary(cwi.Following(0)),"IsBoundary");
			assertTrue(cwi.Following(3)==4,"s.following() 3");
			assertTrue(cwi.IsBoundary(cwi.Following(3)),"IsBoundary");
			assertTrue(cwi.Following(4)==7,"s.following() 4");
			assertTrue(cwi.IsBoundary(cwi.Following(4)),"IsBoundary");
			assertTrue(cwi.Following(7)==8,"s.following() 7");
			assertTrue(cwi.IsBoundary(cwi.Following(7)),"IsBoundary");
			assertTrue(cwi.Following(8)==13,"s.following() 8");
			// With emails treated as words, the first address is one token ending at 28. Switching
			// the setting off without calling SetText again splits it at the '@' at 18, so the
			// setting applies to the text already loaded.
			assertTrue(cwi.Following(14)==28,"s.following() 14");
			assertTrue(!(cwi.Following(14)==18),"s.following() 14a");
			cwi.SetTreatEmailsAsWords(false);
			assertTrue(cwi.Following(14)==18,"s.following() 14b");
			assertTrue(!(cwi.Following(14)==28),"s.following() 14c");
			cwi.SetTreatEmailsAsWords(true);
			assertTrue(cwi.Preceding(0)==-1,"s.preceding() 0");
			assertTrue(cwi.Preceding(1)==0,"s.preceding() 1");
			assertTrue(cwi.Preceding(6)==4,"s.preceding() 6");
			assertTrue(cwi.Preceding(7)==4,"s.preceding() 7");
			assertTrue(cwi.Preceding(8)==7,"s.preceding() 8");
			assertTrue(cwi.Preceding(9)==8,"s.preceding() 9");
			// Any offset inside the first address maps back to its start at 14, and offset 47 maps
			// back to the second address at 38.
			assertTrue(cwi.Preceding(19)==14,"s.preceding() 19");
			assertTrue(cwi.Preceding(20)==14,"s.preceding() 20");
			assertTrue(cwi.Preceding(21)==14,"s.preceding() 21");
			assertTrue(cwi.Preceding(47)==38,"s.preceding() 47:"+cwi.Preceding(47));
			try 
			{
				// Following at the text length must throw; reaching the next assertion means no
				// exception occurred.
				assertTrue(cwi.Following(56)==56,"s.following() 56");
				assertTrue(false,"no exception");
			}
			catch (Exception e) 
			{
				assertTrue(true,"correct exception "+e);
			}
			// Following(3)==6 shows that '!', the space and the opening quote are crossed in one
			// step to the start of "two".
			cwi.SetText("one! 'two three?");
			assertTrue(cwi.Following(0)==3,"s.following() 0");
			assertTrue(cwi.Following(3)==6,"s.following() 3");
			cwi.SetText("  one two three");
			assertTrue(cwi.Following(0)==2,"spaces");
			// Apostrophes inside a word stay in it, so "don't" ends at 5; a leading quote is
			// skipped (16 to 18), and a trailing one is left out, so "quote" ends at 23.
			cwi.SetText("don't   couldn't 'quote'");
			assertTrue(cwi.Following(0)==5,"s.following() 0");
			assertTrue(cwi.Following(8)==16,"s.following() 8");
			assertTrue(cwi.Following(16)==18,"s.following() 16");
			assertTrue(cwi.Following(18)==23,"s.following() 18");
			cwi.SetText("don't   couldn't ");
			assertTrue(cwi.Preceding(5)==0,"s.Preceding() 0");
			assertTrue(cwi.Preceding(16)==8,"s.Preceding() 8");
			// Default parsing keeps an inner apostrophe inside the word, so 4 is not a boundary
			// and the word spans 0 to 8.
			cwi.SetText("sho'ufld");
			assertTrue(cwi.Preceding(4)==0,"s.Preceding() 0");
			assertTrue(cwi.Following(4)==8,"s.following() 4");
			assertTrue(!cwi.IsBoundary(4),"s.IsBoundary 4");
			// Quotes at both ends fall outside the word: it starts at 1, and the closing quote at
			// 7 begins a separate piece, since Preceding(8)==7.
			cwi.SetText("'dogn't'");
			assertTrue(cwi.Following(0)==1,"s.following() 0");
			assertTrue(cwi.Preceding(7)==1,"s.Preceding() 7");
			assertTrue(cwi.Preceding(8)==7,"s.Preceding() 8");
			assertTrue(cwi.IsBoundary(1)==ALL_BUT_FIRST,"s.IsBoundary 1");
		}

		/// <summary>
		/// Runs the same boundary cases directly on SimpleTextBoundary and adds cases for periods
		/// and hyphens.
		/// </summary>
		private void testSimpleTextBoundary()
		{
			bool ALL_BUT_FIRST=true;
			System.Console.WriteLine("Testing SimpleTextBoundary:");
			SimpleTextBoundary cwi=new SimpleTextBoundary();
			cwi.SetText("one two three");
			assertTrue(cwi.Following(0)==3,"s.following() 0 "+cwi.Following(0));
			assertTrue(cwi.IsBoundary(cwi.Following(0)),"IsBoundary");
			assertTrue(cwi.Following(3)==4,"s.following() 3");
			assertTrue(cwi.IsBoundary(cwi.Following(3)),"IsBoundary");
			assertTrue(cwi.Following(4)==7,"s.following() 4");
			assertTrue(cwi.IsBoundary(cwi.Following(4)),"IsBoundary");
			assertTrue(cwi.Following(7)==8,"s.following() 7");
			assertTrue(cwi.IsBoundary(cwi.Following(7)),"IsBoundary");
			assertTrue(cwi.Following(8)==13,"s.following() 8");
			assertTrue(cwi.Preceding(0)==-1,"s.preceding() 0");
			assertTrue(cwi.Preceding(1)==0,"s.preceding() 1");
			assertTrue(cwi.Preceding(6)==4,"s.preceding() 6");
			assertTrue(cwi.Preceding(7)==4,"s.preceding() 7");
			assertTrue(cwi.Preceding(8)==7,"s.preceding() 8");
			assertTrue(cwi.Preceding(9)==8,"s.preceding() 9");
			try 
			{
				// This text is 13 characters long, so Following(13) is at the end and must throw.
				assertTrue(cwi.Following(13)==13,"s.following() 13");
				assertTrue(false,"no exception");
			}
			catch (Exception e) 
			{
				assertTrue(true,"correct exception "+e);
			}
			cwi.SetText("one! 'two three?");
			assertTrue(cwi.Following(0)==3,"s.following() 0!");
			assertTrue(cwi.Following(3)==6,"s.following() 3?");
			cwi.SetText("  one two three");
			assertTrue(cwi.Following(0)==2,"spaces");
			cwi.SetText("don't   couldn't 'quote'");
			assertTrue(cwi.Following(0)==5,"s.following() 0'1");
			assertTrue(cwi.Following(8)==16,"s.following() 8'1");
			assertTrue(cwi.Following(16)==18,"s.following() 16'1");
			assertTrue(cwi.Following(18)==23,"s.following() 18'1");
			cwi.SetText("don't   couldn't ");
			assertTrue(cwi.Preceding(5)==0,"s.Preceding() 0'2");
			assertTrue(cwi.Preceding(16)==8,"s.Preceding() 8'2");
			cwi.SetText("sho'ufld");
			assertTrue(cwi.Preceding(4)==0,"s.Preceding() 0'2");
			assertTrue(cwi.Following(4)==8,"s.following() 4'2");
			assertTrue(!cwi.IsBoundary(4),"s.IsBoundary 4'");
			cwi.SetText("'dogn't'");
			assertTrue(cwi.Following(0)==1,"s.following() 0'3");
			assertTrue(cwi.Preceding(7)==1,"s.Preceding() 7'3");
			assertTrue(cwi.Preceding(8)==7,"s.Preceding() 8'3");
			assertTrue(cwi.IsBoundary(1)==ALL_BUT_FIRST,"s.IsBoundary 1'3");

			// A period ends the word at 7, and the next word starts at 9.
			cwi.SetText("wordEnd. word");
			assertTrue(cwi.Following(2)==7,"s.following() 2."+cwi.Following(2));
			assertTrue(cwi.Preceding(10)==9,"s.Preceding() 10."+cwi.Preceding(9));
			assertTrue(cwi.IsBoundary(7)==ALL_BUT_FIRST,"s.IsBoundary 7.");

			// A hyphen inside a word is not a boundary: "word-end" is one span from 0 to 8, and 4
			// is not a boundary.
			cwi.SetText("word-end. word");
			assertTrue(cwi.Following(0)==8,"s.following() 0."+cwi.Following(8));
			assertTrue(cwi.Preceding(8)==0,"s.Preceding() 8."+cwi.Preceding(8));
			assertTrue(cwi.IsBoundary(8)==ALL_BUT_FIRST,"s.IsBoundary 0.");
			assertTrue(!cwi.IsBoundary(4),"s.IsBoundary 4.");

			// A single letter after the hyphen still joins the word, giving one span from 0 to 6.
			cwi.SetText("word-d word");
			assertTrue(cwi.Following(0)==6,"s.following() 0."+cwi.Following(6));
			assertTrue(cwi.Preceding(5)==0,"s.Preceding() 5."+cwi.Preceding(5));

		}

		/// <summary>
		/// Repeats the SimpleTextBoundary cases with LanguageParsing set to FRENCH; most results
		/// match default parsing, but apostrophes now split words.
		/// </summary>
		private void testSimpleTextBoundaryFrench()
		{
			bool ALL_BUT_FIRST=true;

			System.Console.WriteLine("Testing SimpleTextBoundary French:");
			SimpleTextBoundary cwi=new SimpleTextBoundary();
			cwi.LanguageParsing=SimpleTextBoundary.FRENCH;

			cwi.SetText("one two three");
			assertTrue(cwi.Following(0)==3,"s.following() 0 "+cwi.Following(0));
			assertTrue(cwi.IsBoundary(cwi.Following(0)),"IsBoundary");
			assertTrue(cwi.Following(3)==4,"s.following() 3");
			assertTrue(cwi.IsBoundary(cwi.Following(3)),"IsBoundary");
			assertTrue(cwi.Following(4)==7,"s.following() 4");
			assertTrue(cwi.IsBoundary(cwi.Following(4)),"IsBoundary");
			assertTrue(cwi.Following(7)==8,"s.following() 7");
			assertTrue(cwi.IsBoundary(cwi.Following(7)),"IsBoundary");
			assertTrue(cwi.Following(8)==13,"s.following() 8");
			assertTrue(cwi.Preceding(0)==-1,"s.preceding() 0");
			assertTrue(cwi.Preceding(1)==0,"s.preceding() 1");
			assertTrue(cwi.Preceding(6)==4,"s.preceding() 6");
			assertTrue(cwi.Preceding(7)==4,"s.preceding() 7");
			assertTrue(cwi.Preceding(8)==7,"s.preceding() 8");
			assertTrue(cwi.Preceding(9)==8,"s.preceding() 9");
			try 
			{
				assertTrue(cwi.Following(13)==13,"s.following() 13");
				assertTrue(false,"no exception");
			}
			catch (Exception e) 
			{
				assertTrue(true,"correct exception "+e);
			}
			cwi.SetText("one! 'two three?");
			assertTrue(cwi.Following(0)==3,"s.following() 0!");
			assertTrue(cwi.Following(3)==6,"s.following() 3?");
			cwi.SetText("  one two three");
			assertTrue(cwi.Following(0)==2,"spaces");
			cwi.SetText("don't   couldn't 'quote'");
			// "don't" now ends at 3 and "couldn't" at 14, so the apostrophe ends the word before
			// it.
			assertTrue(cwi.Following(0)==3,"s.following() 0'1");
			assertTrue(cwi.Following(8)==14,"s.following() 8'1");
			assertTrue(cwi.Following(16)==18,"s.following() 16'1");
			assertTrue(cwi.Following(18)==23,"s.following() 18'1");
			cwi.SetText("don't   couldn't ");
			// From 5 the previous boundary is 4, the start of "t"; from 16 it is 15, and from 14
			// it is 8, the start of "couldn".
			assertTrue(cwi.Preceding(5)==4,"s.Preceding() 5'2");
			assertTrue(cwi.Preceding(16)==15,"s.Preceding() 16'2");
			assertTrue(cwi.Preceding(14)==8,"s.Preceding() 14'2");
			// "sho'ufld" splits into 0–3 and 4–8, and 4 becomes a boundary, unlike under default
			// parsing.
			cwi.SetText("sho'ufld");
			assertTrue(cwi.Preceding(4)==3,"s.Preceding() 0'2");
			assertTrue(cwi.Following(4)==8,"s.following() 4'2");
			assertTrue(cwi.Following(0)==3,"s.following() 0'2");
			assertTrue(cwi.IsBoundary(4)==ALL_BUT_FIRST,"s.IsBoundary 4'");
			cwi.SetText("'dogn't'");
			assertTrue(cwi.Following(0)==1,"s.following() 0'3");
			// From 7 the previous boundary is 6, the "t" after the inner apostrophe, where default
			// parsing gives 1.
			assertTrue(cwi.Preceding(7)==6,"s.Preceding() 7'3");
			assertTrue(cwi.Preceding(8)==7,"s.Preceding() 8'3");
			assertTrue(cwi.Following(0)==1,"s.following() 0");
			assertTrue(cwi.IsBoundary(1)==ALL_BUT_FIRST,"s.IsBoundary 1'3");

			cwi.SetText("wordEnd. word");
			assertTrue(cwi.Following(2)==7,"s.following() 2."+cwi.Following(2));
			assertTrue(cwi.Preceding(10)==9,"s.Preceding() 10."+cwi.Preceding(9));
			assertTrue(cwi.IsBoundary(7)==ALL_BUT_FIRST,"s.IsBoundary 7.");

			// Periods and hyphens are handled the same way as under default parsing.
			cwi.SetText("word-end. word");
			assertTrue(cwi.Following(0)==8,"s.following() 0."+cwi.Following(8));
			assertTrue(cwi.Preceding(8)==0,"s.Preceding() 8."+cwi.Preceding(8));
			assertTrue(cwi.IsBoundary(8)==ALL_BUT_FIRST,"s.IsBoundary 0.");
			assertTrue(!cwi.IsBoundary(4),"s.IsBoundary 4.");

			cwi.SetText("word-d word");
			assertTrue(cwi.Following(0)==6,"s.following() 0."+cwi.Following(6));
			assertTrue(cwi.Preceding(5)==0,"s.Preceding() 5."+cwi.Preceding(5));

		}

	}
}
