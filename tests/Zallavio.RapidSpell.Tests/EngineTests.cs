using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Xunit;
using Zallavio.RapidSpell;

namespace Zallavio.RapidSpell.Tests
{
    public class EngineTests
    {
        /// <summary>
        /// Starts a new check of text and collects bad words until NextBadWord returns null.
        /// </summary>
        static ArrayList BadWords(RapidSpellChecker checker, string text)
        {
            checker.Check(text);
            ArrayList list = new ArrayList();
            BadWord bw;
            while ((bw = checker.NextBadWord()) != null)
                list.Add(bw);
            return list;
        }

        [Fact]
        public void TwoMisspellingsGiveBothWithPositionsAndSuggestionsByBothMethods()
        {
            RapidSpellChecker checker = new RapidSpellChecker();
            checker.Check("This is a nesessary tset.");
            BadWord first = checker.NextBadWord();
            // Positions are character offsets and the end is exclusive: "nesessary" starts at 10,
            // and 10 + 9 = 19.
            Assert.Equal(new object[] { "nesessary", 10, 19 }, new object[] { first.Word, first.StartPosition, first.EndPosition });
            Assert.Equal("necessary", checker.FindSuggestions()[0]);
            // Both suggestion methods must rank "necessary" first for the same bad word.
            checker.SetSuggestionsMethod(RapidSpellChecker.HASHING_SUGGESTIONS);
            Assert.Equal("necessary", checker.FindSuggestions()[0]);
            BadWord second = checker.NextBadWord();
            Assert.Equal(new object[] { "tset", 20, 24 }, new object[] { second.Word, second.StartPosition, second.EndPosition });
            Assert.Contains("test", checker.FindSuggestions().ToArray());
            checker.SetSuggestionsMethod(RapidSpellChecker.PHONETIC_SUGGESTIONS);
            Assert.Contains("test", checker.FindSuggestions().ToArray());
            Assert.Null(checker.NextBadWord());
        }

        [Fact]
        public void EmptyTextGivesNoBadWord()
        {
            Assert.Empty(BadWords(new RapidSpellChecker(), ""));
        }

        [Fact]
        public void WordAddedToUserDictionaryFileIsAcceptedAlsoAfterReload()
        {
            // A unique temporary file per run, deleted in the finally block.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            try
            {
                RapidSpellChecker checker = new RapidSpellChecker();
                checker.SetUserDictionary(file);
                // Setting the user dictionary by path creates the file if it does not exist.
                Assert.True(File.Exists(file));
                Assert.Single(BadWords(checker, "Zallavio rocks"));
                Assert.True(checker.AddWord("Zallavio"));
                Assert.Empty(BadWords(checker, "Zallavio rocks"));

                RapidSpellChecker other = new RapidSpellChecker();
                // A second checker reading the same file sees the word that the first checker
                // added.
                other.SetUserDictionary(new UserDictionary(file));
                Assert.Empty(BadWords(other, "Zallavio rocks"));
                // After the file is emptied and reloaded, the word is flagged again, so the
                // checker holds no copy of the word apart from the file.
                File.WriteAllText(file, "");
                other.ReloadUserDictionary();
                Assert.Single(BadWords(other, "Zallavio rocks"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void IgnoreAllSkipsTheWordAndRaisesWordIgnored()
        {
            RapidSpellChecker checker = new RapidSpellChecker();
            int ignored = 0;
            checker.WordIgnored += delegate { ignored++; };
            checker.Check("Qwzx and qwzx and Qwzx");
            Assert.Equal("Qwzx", checker.NextBadWord().Word);
            // IgnoreAll matches case: the lowercase "qwzx" at 9 is still reported, but the final
            // "Qwzx" is not.
            checker.IgnoreAll("Qwzx");
            BadWord next = checker.NextBadWord();
            Assert.Equal(new object[] { "qwzx", 9 }, new object[] { next.Word, next.StartPosition });
            Assert.Null(checker.NextBadWord());
            // WordIgnored is raised once, by the IgnoreAll call, and not again for the occurrence
            // it skips.
            Assert.Equal(1, ignored);
        }

        [Fact]
        public void UrlsAndEmailAddressesIgnoredAndReportedWhenOff()
        {
            RapidSpellChecker checker = new RapidSpellChecker();
            string text = "Mail someone@mail.example or see http://www.site.example/page today";
            // URLs and e-mail addresses are both skipped by default.
            Assert.Empty(BadWords(checker, text));
            checker.IgnoreURLsAndEmailAddresses = false;
            ArrayList bad = BadWords(checker, text);
            Assert.Equal(2, bad.Count);
            Assert.Equal("someone@mail.example", ((BadWord)bad[0]).Word);
            Assert.Equal("http://www.site.example/page", ((BadWord)bad[1]).Word);
        }

        [Fact]
        public void XmlTagsSkippedWithIgnoreXML()
        {
            RapidSpellChecker checker = new RapidSpellChecker();
            string text = "<p class=\"xyzzyq\">Some <b>boldd</b> text&nbsp;here</p>";
            checker.IgnoreXML = true;
            ArrayList bad = BadWords(checker, text);
            Assert.Single(bad);
            // With IgnoreXML on, tag names, attribute values and the entity are all skipped.
            // "boldd" keeps its offset in the full text, 26.
            Assert.Equal(new object[] { "boldd", 26 }, new object[] { ((BadWord)bad[0]).Word, ((BadWord)bad[0]).StartPosition });
            checker.IgnoreXML = false;
            Assert.Contains("xyzzyq", BadWordTexts(BadWords(checker, text)).ToArray());
        }

        static ArrayList BadWordTexts(ArrayList bad)
        {
            ArrayList words = new ArrayList();
            foreach (BadWord b in bad)
                words.Add(b.Word);
            return words;
        }

        [Fact]
        public void RepeatedWordFlaggedAsDuplicate()
        {
            RapidSpellChecker checker = new RapidSpellChecker();
            // Only "is is" is flagged; a repeat across punctuation, as in "fine. Fine" or "Fine,
            // fine", is not a duplicate.
            ArrayList bad = BadWords(checker, "This is is fine. Fine, fine.");
            Assert.Single(bad);
            BadWord dup = (BadWord)bad[0];
            Assert.Equal(new object[] { "is", 8, BadWord.REASON_DUPLICATE }, new object[] { dup.Word, dup.StartPosition, dup.Reason });
            checker.WarnDuplicates = false;
            Assert.Empty(BadWords(checker, "This is is fine."));
        }

        [Fact]
        public void CaseDigitAndSentenceRules()
        {
            RapidSpellChecker checker = new RapidSpellChecker();
            // By default, all-capital words, capitalized names, words with digits and "i.e." all
            // pass.
            Assert.Empty(BadWords(checker, "NASA in VANCOUVER, Vancouver Table A10 i.e."));
            // By default, a lowercase proper name and a lone lowercase "i" are flagged.
            Assert.Equal(new object[] { "vancouver", "i" }, BadWordTexts(BadWords(checker, "In vancouver i went")).ToArray());
            checker.AllowAnyCase = true;
            checker.IgnoreInEnglishLowerCaseI = true;
            checker.IgnoreWordsWithDigits = false;
            Assert.Equal(new object[] { "A10" }, BadWordTexts(BadWords(checker, "In vancouver i went A10")).ToArray());
            // With true, a lowercase word at the start of the text or after a full stop is flagged
            // for capitalization.
            checker.Check("one. two", true);
            BadWord b = checker.NextBadWord();
            Assert.Equal(new object[] { "one", BadWord.REASON_CAPITALIZATION }, new object[] { b.Word, b.Reason });
            Assert.Equal("One", checker.FindSuggestions()[0]);
            Assert.Equal("two", checker.NextBadWord().Word);
        }

        [Fact]
        public void ChangeBadWordAndUndoStatePoint()
        {
            RapidSpellChecker checker = new RapidSpellChecker();
            checker.Check("A tset here");
            checker.NextBadWord();
            // The state point is taken after the bad word is found and before it is changed.
            RapidSpellChecker.State state = checker.GetUndoableStatePoint();
            checker.ChangeBadWord("test");
            Assert.Equal("A test here", checker.Text);
            Assert.Null(checker.NextBadWord());
            checker.ChangeBadWord(new BadWord("test", 2, 6), "tset");
            // After the revert, "tset" is returned again, so the state from before both changes is
            // restored.
            checker.RevertToUndoableStatePoint(state);
            Assert.Equal("tset", checker.NextBadWord().Word);
            // Changing a word when there is no current bad word throws.
            Assert.Throws<NoCurrentBadWordException>(delegate { new RapidSpellChecker().ChangeBadWord("x"); });
        }

        [Fact]
        public void DictionaryFromAWordListFileOrStream()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            try
            {
                File.WriteAllText(file, "zorbly\nquxx\n");
                RapidSpellChecker checker = new RapidSpellChecker();
                // A word-list file replaces the built-in dictionary, so "house" is unknown while
                // it is set.
                checker.DictFilePath = file;
                Assert.True(checker.LookUp("zorbly"));
                Assert.False(checker.LookUp("house"));
                // A stream replaces the file in the same way.
                checker.SetDictFileStream(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("house\n")));
                Assert.True(checker.LookUp("house"));
                Assert.False(checker.LookUp("zorbly"));
                // Setting the path to null goes back to the built-in dictionary, which knows
                // "zymurgy".
                checker.DictFilePath = null;
                Assert.True(checker.LookUp("zymurgy"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The engine's own suite (005 Test*.cs): the parts that need no Windows paths or timing.
        /// </summary>
        [Theory]
        [InlineData("testSimpleTextBoundary")]
        [InlineData("testSimpleTextBoundaryWithSeparateHyphenWords")]
        [InlineData("testSimpleTextBoundaryFrench")]
        [InlineData("testSimpleTextBoundaryWithIgnoreXML")]
        [InlineData("testBench")]
        [InlineData("testIEEG")]
        [InlineData("testConvertHtmlEntities")]
        [InlineData("testAddRemoveIgnorePatterns")]
        [InlineData("testDuplicate")]
        [InlineData("testCapitals")]
        [InlineData("testIgnoreCapitals")]
        [InlineData("testLookIntoHyphens")]
        [InlineData("testCompoundWords")]
        [InlineData("testWordLookUp")]
        [InlineData("testDictionaryBoundaries")]
        [InlineData("testDigitFindSuggestions")]
        public void EngineOwnSuiteHolds(string method)
        {
            // The suite is looked up by name and its methods are non-public, so reflection is
            // needed.
            Type type = typeof(RapidSpellChecker).Assembly.GetType("Zallavio.RapidSpell.Test");
            // The object is created without running any constructor, so the listed methods must
            // not depend on fields a constructor would set.
            object suite = FormatterServices.GetUninitializedObject(type);
            StringWriter output = new StringWriter();
            TextWriter original = Console.Out;
            // Failures show up as "assertion failed" on the console rather than as exceptions, so
            // the output is captured and searched.
            Console.SetOut(output);
            try
            {
                type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(suite, null);
            }
            finally
            {
                // The console is restored even if the method throws. Invoke wraps that exception
                // in TargetInvocationException, which fails the test.
                Console.SetOut(original);
            }
            Assert.DoesNotContain("assertion failed", output.ToString());
        }

        [Fact]
        public void SeveralUserDictionaryFilesReadOnceAndAddsGoToTheFileThatStays()
        {
            string first = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            string second = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            try
            {
                File.WriteAllText(first, "Zorbly\n");
                File.WriteAllText(second, "Quxx\n");
                MultiFileUserDictionary dictionaries = new MultiFileUserDictionary(new List<UserDictionary>(new UserDictionary[] { new UserDictionary(first), new UserDictionary(second) }));
                ArrayList words = new ArrayList();
                // ReadAll returns the number of files, 2. The words do not come back in file
                // order.
                Assert.Equal(2, dictionaries.ReadAll(words));
                Assert.Equal(new object[] { "Quxx", "Zorbly" }, words.ToArray());

                // Once the first file is removed, words added afterwards go to the remaining
                // second file.
                dictionaries.RemoveFile(first);
                Assert.True(dictionaries.AddWord("Blorp"));
                Assert.Contains("Blorp", File.ReadAllLines(second));
            }
            finally
            {
                File.Delete(first);
                File.Delete(second);
            }
        }
    }
}
