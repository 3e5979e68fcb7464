/*
 * Exercises the text boundary classes and the spell checker through private methods of the partial
 * Test class. The boundary tests load a string with SetText, then check the offsets returned by
 * Following, Preceding and the IsBoundary family, passing each condition and a message to
 * assertTrue. A boundary object is reused across several SetText calls within one method, so
 * options set earlier, such as SeparateHyphenWords, IgnoreXML and V2Parser, still apply to later
 * texts. The speed tests build a fresh RapidSpellChecker for each run and warm it with one Check
 * call. They then time the real call with DateTime.Now and compare words per second against 3000.
 */
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.FrameWorkSpecific;
using System;
using System.Collections;
using System.IO;

namespace Zallavio.RapidSpell
{
	partial class Test
	{
		/// <summary>
		/// Boundaries are the start and end offsets of each word. Following gives the next boundary
		/// strictly after an offset, and Preceding gives the last one strictly before it. In "one
		/// two three", 0 gives 3 (the end of "one") and 3 gives 4 (the start of "two");
		/// Preceding(0) is -1 because nothing lies before the start.
		/// </summary>
		private void testSimpleTextBoundaryWithSeparateHyphenWords(){

            // result stays true, so the later IsBoundary(...)==result checks require a boundary at
            // those offsets.
            bool result = true;
			Console.WriteLine("Testing SimpleTextBoundary With Separate Hyphen Words:");
			SimpleTextBoundary s=new SimpleTextBoundary();
            // Set before the first SetText; the "word-end. word" case at the end of this method
            // still expects the split at the hyphen after several SetText calls.
            s.SeparateHyphenWords = true; 
			s.SetText("one two three");
			assertTrue(s.Following(0)==3,"s.following() 0 "+s.Following(0));
			assertTrue(s.IsBoundary(s.Following(0)),"IsBoundary");
			assertTrue(s.Following(3)==4,"s.following() 3");
			assertTrue(s.IsBoundary(s.Following(3)),"IsBoundary");
			assertTrue(s.Following(4)==7,"s.following() 4");
			assertTrue(s.IsBoundary(s.Following(4)),"IsBoundary");
			assertTrue(s.Following(7)==8,"s.following() 7");
			assertTrue(s.IsBoundary(s.Following(7)),"IsBoundary");
			assertTrue(s.Following(8)==13,"s.following() 8");

			// Preceding(6) and Preceding(7) both give 4: 7 is itself the end of "two", but the
			// result must lie before the offset, so the start 4 is returned.
			assertTrue(s.Preceding(0)==-1,"s.preceding() 0");
			assertTrue(s.Preceding(1)==0,"s.preceding() 1");
			assertTrue(s.Preceding(6)==4,"s.preceding() 6");
			assertTrue(s.Preceding(7)==4,"s.preceding() 7");
			assertTrue(s.Preceding(8)==7,"s.preceding() 8");
			assertTrue(s.Preceding(9)==8,"s.preceding() 9");
			// At the text length 13 there is no later boundary; a thrown exception counts as the
			// pass, and the "no exception" assertion is reached only if Following returns
			// normally.
			try{
				
				assertTrue(s.Following(13)==13,"s.following() 13");
				assertTrue(false,"no exception");
			}
			catch(Exception e){
				assertTrue(true,"correct exception "+e);
			}

			// Punctuation and a leading quote add no boundaries, so from 3, the end of "one", the
			// next boundary is 6, where "two" starts after "! '".
			s.SetText("one! 'two three?");
			assertTrue(s.Following(0)==3,"s.following() 0!");
			assertTrue(s.Following(3)==6,"s.following() 3?");
			
			// Leading spaces are passed over, so the first boundary is 2, the start of "one".
			s.SetText("  one two three");
			assertTrue(s.Following(0)==2,"spaces");

			// Apostrophes inside a word keep it whole ("don't" is 0 to 5, "couldn't" is 8 to 16),
			// while the quotes around "quote" are left out. From 16 the next boundary is 18, past
			// the space and the quote at 17, and the word ends at 23, before the closing quote.
			s.SetText("don't   couldn't 'quote'");
			assertTrue(s.Following(0)==5,"s.following() 0'1");
			assertTrue(s.Following(8)==16,"s.following() 8'1");
			assertTrue(s.Following(16)==18,"s.following() 16'1");
			assertTrue(s.Following(18)==23,"s.following() 18'1");

			// Preceding from a word's end returns that word's start: 5 gives 0 and 16 gives 8.
			s.SetText("don't   couldn't ");
			assertTrue(s.Preceding(5)==0,"s.Preceding() 0'2");
			assertTrue(s.Preceding(16)==8,"s.Preceding() 8'2");
			
			// Offset 4 lies right after the apostrophe inside "sho'ufld" and is not a boundary, so
			// Preceding(4) is 0 and Following(4) is 8, the whole word.
			s.SetText("sho'ufld");
			assertTrue(s.Preceding(4)==0,"s.Preceding() 0'2");
			assertTrue(s.Following(4)==8,"s.following() 4'2");
			assertTrue(!s.IsBoundary(4),"s.IsBoundary 4'");

			// In "'dogn't'" the word runs from 1 to 7. Preceding(7) skips past the inner
			// apostrophe at 5 and returns 1, and Preceding(8) returns 7, the end before the
			// closing quote.
			s.SetText("'dogn't'");
			assertTrue(s.Following(0)==1,"s.following() 0'3");
			assertTrue(s.Preceding(7)==1,"s.Preceding() 7'3");
			assertTrue(s.Preceding(8)==7,"s.Preceding() 8'3");
			assertTrue(s.IsBoundary(1)==result,"s.IsBoundary 1'3");

			// A full stop ends the word, so from 2 the next boundary is 7; Preceding(10) gives 9,
			// the start of "word" after ". ".
			s.SetText("wordEnd. word");
			assertTrue(s.Following(2)==7,"s.following() 2."+s.Following(2));
			assertTrue(s.Preceding(10)==9,"s.Preceding() 10."+s.Preceding(9));
			assertTrue(s.IsBoundary(7)==result,"s.IsBoundary 7.");

			// With hyphens separated, "word-end" is two words, 0 to 4 and 5 to 8. Preceding(8)
			// gives 5 and Preceding(5) gives 4, so both sides of the hyphen are boundaries.
			s.SetText("word-end. word");
			assertTrue(s.Following(0)==4,"word-end. word s.following() 0."+s.Following(8));
			assertTrue(s.Preceding(8)==5,"word-end. word s.Preceding() 8."+s.Preceding(8));
			assertTrue(s.Preceding(5)==4,"word-end. word s.Preceding() 5."+s.Preceding(5));
			assertTrue(s.IsBoundary(8)==result,"s.IsBoundary 0.");
			assertTrue(s.IsBoundary(4)==result,"s.IsBoundary 4.");
			
		}

		/// <summary>
		/// Checks AdvancedTextBoundary with IgnoreXML on, where markup from "&lt;" to "&gt;" is
		/// passed over. In "one two &lt;three&gt; four &lt;five&gt;six seven", from 7 the next
		/// boundary is 16, the start of "four". From 21, the "&lt;" of "&lt;five&gt;", it is 27,
		/// the start of "six".
		/// </summary>
		private void testSimpleTextBoundaryWithIgnoreXML(){
			
			Console.WriteLine("Testing AdvancedTextBoundary With IgnoreXML:");
			AdvancedTextBoundary s=new AdvancedTextBoundary();
			s.IgnoreXML = true;
			s.SetText("one two <three> four <five>six seven");
			assertTrue(s.Following(0)==3,"s.following() 0 "+s.Following(0));
			assertTrue(s.IsBoundary(s.Following(0)),"IsBoundary");
			assertTrue(s.Following(3)==4,"s.following() 3");
			assertTrue(s.IsBoundary(s.Following(3)),"IsBoundary");
			assertTrue(s.Following(4)==7,"s.following() 4 "+s.Following(4));
			assertTrue(s.IsBoundary(s.Following(4)),"IsBoundary");
			assertTrue(s.Following(7)==16,"s.following() 7 "+s.Following(7));
			assertTrue(s.IsBoundary(s.Following(7)),"IsBoundary");
			assertTrue(s.Following(21)==27,"s.following() 21 "+s.Following(21));
			// Offset 36 is the text length. The flag records whether Following threw there, and
			// the assertion after the try requires that it did.
			bool exceptionHappened=false;
			try { 
				assertTrue(s.Following(36)==36,"s.following() 36 "+s.Following(36));
			} catch (Exception) {
				exceptionHappened=true;
			}
			assertTrue(exceptionHappened,"exception didnt occurr");

			// Same text plus "<blah >" with V2Parser on: a tag holding a space is still skipped,
			// so from its "<" at 37 the next boundary is 44, the start of "eight".
			s.IgnoreXML = true;
			s.V2Parser=true;
			s.SetText("one two <three> four <five>six seven <blah >eight");
			assertTrue(s.Following(0)==3,"V2Parser s.following() 0 "+s.Following(0));
			assertTrue(s.IsBoundary(s.Following(0)),"IsBoundary");
			assertTrue(s.Following(3)==4,"V2Parser s.following() 3");
			assertTrue(s.IsBoundary(s.Following(3)),"IsBoundary");
			assertTrue(s.Following(4)==7,"V2Parser s.following() 4 "+s.Following(4));
			assertTrue(s.IsBoundary(s.Following(4)),"IsBoundary");
			assertTrue(s.Following(7)==16,"V2Parser s.following() 7 "+s.Following(7));
			assertTrue(s.IsBoundary(s.Following(7)),"IsBoundary");
			assertTrue(s.Following(21)==27,"V2Parser s.following() 21 "+s.Following(21));
			assertTrue(s.Following(37)==44,"V2Parser s.following() 37 "+s.Following(37));

			// With V2Parser off again, the expected offsets differ by tag. "w<three>oo" ends "w"
			// at 9 and "five<six>seven" ends "five" at 28, while "eleven<b>twelve" stays one word
			// from 60 to 75 and "word<b>word" stays one word from 88. Preceding(80), inside
			// "<ijiji>", gives 75, the end of "twelve".
			s.V2Parser=false;
			s.SetText("one two w<three>oo four five<six>seven<eight>nine ten<font> eleven<b>twelve <ijiji>text word<b>word");
			assertTrue(s.Following(8)==9,"s.following() 8 "+s.Following(8));
			assertTrue(s.Following(24)==28,"s.following() 24 "+s.Following(24));
			assertTrue(s.Following(50)==53,"s.following() 50 "+s.Following(50));
			assertTrue(s.Following(60)==75,"s.following() 60 "+s.Following(60));
			assertTrue(s.Preceding(86)==83,"s.Preceding() 86 "+s.Preceding(86));
			assertTrue(s.Preceding(80)==75,"s.Preceding() 80 "+s.Preceding(80));
			assertTrue(s.Preceding(71)==60,"s.Preceding() 71 "+s.Preceding(71));
			assertTrue(s.Preceding(74)==60,"s.Preceding() 74 "+s.Preceding(74));
			assertTrue(s.Preceding(97)==88,"s.Preceding() 97 "+s.Preceding(97));

			// Entities such as "&nbsp;" and "&amp;" are expected to be skipped like tags, and
			// "AT&amp;T" to stay one word from 25 to 33.
			s.SetText("one two &nbsp; sep &amp; AT&amp;T ending &nbsp;");
			// From 8, the "&" of the first "&nbsp;", the next boundary is 15, the start of "sep".
			// From 19 it is 25, the start of "AT&amp;T".
			assertTrue(s.Following(8)==15,"s.following() 8 "+s.Following(8));
			assertTrue(s.Following(4)==7,"s.following() 4 "+s.Following(4));
			assertTrue(s.Following(15)==18,"s.following() 15 "+s.Following(15));
			assertTrue(s.Following(19)==25,"s.following() 19 "+s.Following(19));
			assertTrue(s.Following(25)==33,"s.following() 25 "+s.Following(25));

			// "ending" runs from 34 to 40. From 41, the "&" of the trailing "&nbsp;", the next
			// boundary is 47, the text length, since the entity adds none.
			assertTrue(s.Following(34)==40,"s.following() 34 "+s.Following(34));
			assertTrue(s.Following(41)==47,"s.following() 41 "+s.Following(41));

			// Closing tags end a word as well: "two" ends at 7, where "</font>" starts, and
			// "three" ends at 20.
			s.SetText("one two</font> three</font>");
			assertTrue(s.Following(4)==7,"s.following()c 4 "+s.Following(4));
			assertTrue(s.Following(15)==20,"s.following()c 15 "+s.Following(15));

			// The expected offsets treat tags as nested, so a tag ends only at the ">" matching
			// its first "<". "<xxx<gggg<ffff>ff>>" opens three times and closes three times, so
			// from its "<" at 75 the next boundary is 94, the start of "yy". "<<<<>>>>" likewise
			// leads from 96 to "tt" at 105.
			s.SetText("one two</font> three</fon<gr>gdfgt> dd <aaaaaa<bbbb>aaa<bbbb>aaa> aaaaa bbb<xxx<gggg<ffff>ff>>yy <<<<>>>>tt");
			assertTrue(s.Following(20)==36,"s.following()c 20 "+s.Following(20));
			assertTrue(s.Following(39)==66,"s.following()c 39 "+s.Following(39));
			assertTrue(s.Following(75)==94,"s.following()c 75 "+s.Following(75));
			assertTrue(s.Following(96)==105,"s.following()c 96 "+s.Following(96));

			// A lone "&" followed by a space is not taken as an entity; from 8 the next boundary
			// is 10, the start of "sand".
			s.SetText("illegal & sand;");
			assertTrue(s.Following(8)==10,"s.following() 8 on illegal & "+s.Following(8));

			// A nested tag, a tag broken by another tag, and a "<!-- -->" comment are each skipped
			// whole. The expected offsets 30, 34 and 39 are the starts of "here" in each text.
			s.SetText("test of <inner <tags> <num1>> here");
			assertTrue(s.Following(8)==30,"s.following()d 8 "+s.Following(8));
			s.SetText("test of <inner <t<bla>gs> <num1>> here");
			assertTrue(s.Following(8)==34,"s.following()e 8 "+s.Following(34));
			s.SetText("test of <!--inner <t<bla>gs> <num1>--> here");
			assertTrue(s.Following(8)==39,"s.following()f 8 "+s.Following(8));

			// Named entities within a word ("&eacute;", "&ouml;") keep the word whole up to 28,
			// and "&nbsp;" between "i" and "dfs" acts as a separator.
			s.SetText("hi Wald&eacute;nstr&ouml;m's i&nbsp;dfs");
			s.V2Parser=false;
			assertTrue(s.Following(3)==28,"s.following() 3 on &eacute "+s.Following(3));
			Console.WriteLine("-----");
			// "i" runs from 29 to 30, and after the "&nbsp;" at 30 the next boundary is 36, the
			// start of "dfs".
			assertTrue(s.Following(29)==30,"s.following() 29 on &nbsp; "+s.Following(29));
			assertTrue(s.Following(30)==36,"s.following() 30 on &nbsp; "+s.Following(30));
		}

		/// <summary>
		/// Reads the dictionary's words into a list that nothing checks; only AddWord returning
		/// true for "testWord" is asserted.
		/// </summary>
		private void testUserDictionary(){
			Console.WriteLine("Testing UserDictionary:");
			UserDictionary u=new UserDictionary("userDict.txt");
			ArrayList words=new ArrayList();
			u.ReadAll(words);
			assertTrue(u.AddWord("testWord"),"user dict add word");
		}
		
		/// <summary>
		/// Times RapidSpellChecker.Check on two text files and two inline strings, and LookUp with
		/// compound words off and on. Each rate is a fixed word count divided by the elapsed
		/// seconds.
		/// </summary>
		private void testCheckSpeed(){
			Console.Write("Testing Check Speed standard benchmark 1:");
			string text;
			
			try{					
				// The relative path resolves against the current working directory. If the file
				// can't be opened, the catch below prints the error and the method goes on to the
				// next benchmark.
				StreamReader sr=File.OpenText("..\\dev\\versailles treaty 1-26.txt");
				text=sr.ReadToEnd();		

				RapidSpellChecker checker=new RapidSpellChecker();
				// The warm-up call keeps one-time set-up out of the timed span, so the measured
				// time covers only the large text.
				checker.Check("a"); //to initialize hashtable.

				DateTime start=DateTime.Now;
            
				checker.Check(text);
				DateTime stop=DateTime.Now;

				TimeSpan span=stop-start;
				// 4167 serves as this file's word count, so a run of 1000 ms reports 4167 w/s.
				// Passing the 3000 threshold needs under about 1389 ms; a 0 ms span makes the
				// double division infinite, which passes.
				Console.WriteLine(span.TotalMilliseconds+"ms => "+(4167.0/(span.TotalMilliseconds/1000.0))+"w/s");

				assertTrue(4167.0/(span.TotalMilliseconds/1000.0)>3000,"too slow!");
			}
			catch(Exception e){Console.WriteLine("\nError: \n"+e);}			
			
			// Collects garbage left by the first benchmark before the second one is timed.
			System.GC.Collect();
			Console.Write("Testing Check Speed standard benchmark 2:");
			try{					
				StreamReader sr=File.OpenText("..\\dev\\versailles treaty 1-26x2.txt");
				string text2=sr.ReadToEnd();		
					

				RapidSpellChecker checker=new RapidSpellChecker();
				checker.Check("a"); //to initialize hashtable.
				

				DateTime start=DateTime.Now;
        
				checker.Check(text2);
				
				DateTime stop=DateTime.Now;

				TimeSpan span=stop-start;
				// 8334 is twice 4167, which puts the 3000 w/s limit at about 2778 ms.
				Console.WriteLine(span.TotalMilliseconds+"ms => "+(8334.0/(span.TotalMilliseconds/1000.0))+"w/s");
				
				assertTrue(8334.0/(span.TotalMilliseconds/1000.0)>3000,"too slow!");
				}
			catch(Exception e){
				Console.WriteLine("\nError: \n"+e);
			}				

			// Unlike the file benchmarks, these runs catch only ApplicationException and then end
			// the process with exit code 0, so later tests don't run. Any other exception leaves
			// this method.
			Console.Write("Testing Check Speed:");
			try{
				RapidSpellChecker checker=new RapidSpellChecker();
				checker.Check("a"); //to initialize hashtable.

				DateTime start=DateTime.Now;
        
				// The string repeats one sentence with a few altered words such as "zalword",
				// "ahere" and "qtest".
				checker.Check("necessary! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt zalword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten ahere! 1234 is some qtest tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten ");
				DateTime stop=DateTime.Now;

				TimeSpan span=stop-start;
				// 900 is the word count applied to the inline string, so passing needs the check
				// to finish in under 300 ms.
				Console.WriteLine((900/(span.TotalMilliseconds/1000.0))+"w/s");
            
				assertTrue((900/(span.TotalMilliseconds/1000.0))>3000,"too slow!");

			}catch(ApplicationException e){
				Console.WriteLine("\nError: Couldn't start RapidSpellChecker;\n"+e);
				System.Environment.Exit(0);
			}
			
			Console.Write("Testing Check Speed with IgnoreXML:");
			
			try{
				RapidSpellChecker checker=new RapidSpellChecker();
				// IgnoreXML is set before the first Check call, so the set-up call and the timed
				// run use the same setting; the string adds "&eacute;" entities.
				checker.IgnoreXML=true;
				checker.Check("a"); //to initialize hashtable.
				DateTime start=DateTime.Now;
				
				checker.Check("necessary! 1234 is some test t&eacute;sdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test t&eacute;sdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt zalword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten ahere! 1234 is some qtest t&eacute;sdxt alword then ten nine ten here! 1234 is some test t&eacute;sdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten here! 1234 is some test tesdxt alword then ten nine ten ");
				DateTime stop=DateTime.Now;

				TimeSpan span=stop-start;
				Console.WriteLine((900/(span.TotalMilliseconds/1000.0))+"w/s");
            
				// Same 900-word rate and 300 ms limit as the plain run.
				assertTrue((900/(span.TotalMilliseconds/1000.0))>3000,"too slow!");

			}catch(ApplicationException e){
				Console.WriteLine("\nError: Couldn't start RapidSpellChecker;\n"+e);
				System.Environment.Exit(0);
			}				

			// Times 10000 LookUp calls on the same checker, first with CheckCompoundWords off and
			// then on, and prints how much slower the second run was. Nothing is asserted.
			Console.Write("Testing LookUp Speed With CheckCompoundWords ON:");

			try{
				RapidSpellChecker checker=new RapidSpellChecker();
				checker.CheckCompoundWords=false;
				checker.Check("a"); //to initialize hashtable.
				DateTime start=DateTime.Now;
				for(int i=0;i<10000;i++)
					checker.LookUp("zzzzzzzz");
				DateTime stop=DateTime.Now;
                
				TimeSpan span=stop-start;
                
				
				checker.CheckCompoundWords=true;
				start=DateTime.Now;
				for(int i=0;i<10000;i++)
					checker.LookUp("zzzzzzzz");
				stop=DateTime.Now;
                
				TimeSpan span2=stop-start;

				// The difference is divided by the compound-word time, not by the baseline: 100 ms
				// then 150 ms prints 50/150*100, about 33.3 "% slower". A faster second run prints
				// a negative value, and two 0 ms spans print NaN.
				Console.WriteLine(((span2.TotalMilliseconds-span.TotalMilliseconds)/span2.TotalMilliseconds*100)+"% slower");

			}catch(ApplicationException e){
				Console.WriteLine("\nError: Couldn't start RapidSpellChecker;\n"+e);
				System.Environment.Exit(0);
			}				

		}
		/// <summary>
		/// On "onf two three hhhh ", right edges are the word ends 3, 7, 13 and 18, and left edges
		/// are the word starts 0, 4 and 8. Offset 7, the end of "two", is not a left edge, and
		/// neither is 6, inside it.
		/// </summary>
		private void testBench(){
			Console.WriteLine("Test bench");
			SimpleTextBoundary s=new SimpleTextBoundary();
			s.SetText("onf two three hhhh ");
			assertTrue(s.IsBoundaryRight(3),"Failed boundary right1");
			assertTrue(s.IsBoundaryRight(7),"Failed boundary right2");
			assertTrue(s.IsBoundaryRight(13),"Failed boundary right3");
			assertTrue(s.IsBoundaryRight(18),"Failed boundary right3");

			assertTrue(s.IsBoundaryLeft(0),"Failed boundary Left1");
			assertTrue(s.IsBoundaryLeft(4),"Failed boundary Left2");
			assertTrue(s.IsBoundaryLeft(8),"Failed boundary Left3");
			assertTrue(!s.IsBoundaryLeft(7),"Failed boundary Left4");
			assertTrue(!s.IsBoundaryLeft(6),"Failed boundary Left5");
		}
	}
}
