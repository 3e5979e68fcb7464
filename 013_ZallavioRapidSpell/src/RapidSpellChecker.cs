using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Zallavio.RapidSpell.Event;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// The spell checking engine. Check(text) sets the text, NextBadWord() steps through the
    /// misspelt, duplicated and wrongly capitalised words, FindSuggestions() proposes
    /// corrections. With DictFilePath null the built-in US English dictionary is used; otherwise
    /// DictFilePath names a word list file (one word a line) or an embedded resource holding one.
    /// </summary>
    public class RapidSpellChecker : ICheckerEngine, IDisposable
    {
        /// <summary>
        /// Suggestions by sound-alike words (the default).
        /// </summary>
        public const int PHONETIC_SUGGESTIONS = 0;

        /// <summary>
        /// Suggestions by looking up spelling variants, a moderate speed increase.
        /// </summary>
        public const int HASHING_SUGGESTIONS = 1;

        /// <summary>
        /// The name of the built-in dictionary resource.
        /// </summary>
        internal const string BuiltInDictionaryResource = "Zallavio.RapidSpell.us-english.txt";

        private const string UrlAndEmailPattern =
            @"\b[A-Za-z][A-Za-z0-9+.\-]*://[^\s<>""]*[^\s<>"".,;:!?)']|\bwww\.[^\s<>""]*[^\s<>"".,;:!?)']|[A-Za-z0-9._%+\-]+@[A-Za-z0-9.\-]+\.[A-Za-z]{2,}";

        private const int MaxSuggestions = 10;

        /// <summary>
        /// A point of the checking to return to, see GetUndoableStatePoint.
        /// </summary>
        public class State
        {
            internal int position;
            internal BadWord badWord;

            internal State(int position, BadWord badWord)
            {
                this.position = position;
                this.badWord = badWord;
            }
        }

        /// <summary>
        /// A loaded word list with a case-blind index and, built when first needed, a
        /// sound-alike index.
        /// </summary>
        private class WordDictionary
        {
            internal List<string> list = new List<string>();
            internal HashSet<string> words = new HashSet<string>(StringComparer.Ordinal);
            internal Dictionary<string, string> byLower = new Dictionary<string, string>(StringComparer.Ordinal);
            private Dictionary<string, List<string>> byKey;

            internal WordDictionary(TextReader reader)
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || !words.Add(line))
                        continue;
                    list.Add(line);
                    string lower = line.ToLowerInvariant();
                    string forms;
                    byLower[lower] = byLower.TryGetValue(lower, out forms) ? forms + "\n" + line : line;
                }
            }

            internal Dictionary<string, List<string>> PhoneticIndex
            {
                get
                {
                    lock (this)
                    {
                        if (byKey == null)
                        {
                            Dictionary<string, List<string>> index = new Dictionary<string, List<string>>(StringComparer.Ordinal);
                            foreach (string lower in byLower.Keys)
                            {
                                string key = PhoneticKey(lower);
                                List<string> l;
                                if (!index.TryGetValue(key, out l))
                                    index[key] = l = new List<string>();
                                l.Add(lower);
                            }
                            byKey = index;
                        }
                        return byKey;
                    }
                }
            }
        }

        private static Dictionary<string, WordDictionary> sharedDictionaries = new Dictionary<string, WordDictionary>();

        private WordDictionary dictionary;
        private string dictFilePath;
        private Stream dictFileStream;
        private bool shareDictionary = true;
        private string licenseKey;

        private string text = "";
        private int position;
        private BadWord currentBadWord;
        private string lastWord;
        private bool startOfText;
        private string optionalContextBefore;
        private List<int[]> ignoredRanges = new List<int[]>();
        private List<int[]> urlRanges = new List<int[]>();

        internal int _WordStart;
        internal int _WordEnd;
        internal bool _IgnoreIncorrectSentenceCapitalization;

        private AdvancedTextBoundary textBoundary = new AdvancedTextBoundary();
        private ArrayList ignoreList = new ArrayList();
        private ArrayList ignorePatterns = new ArrayList();

        /// <summary>
        /// The number of ignore patterns in use.
        /// </summary>
        public int ignorePatternEndPtr;

        private UserDictionary theUserDictionary;
        private HashSet<string> userWords = new HashSet<string>(StringComparer.Ordinal);

        private bool includeUserDictionaryInSuggestions;
        private int suggestionsMethod = PHONETIC_SUGGESTIONS;
        private bool ignoreCapitalizedWords;
        private int considerationRange = 500;
        private LanguageType languageParser = LanguageType.ENGLISH;
        private bool lookIntoHyphenatedText = true;
        private bool checkCompoundWords;
        private bool suggestSplitWords;
        private bool warnDuplicates = true;
        private bool ignoreWordsWithDigits = true;
        private bool allowMixedCase;
        private bool allowAnyCase;
        private bool findCapitalizedSuggestions = true;
        private bool ignoreInEnglishLowerCaseI;

        public event WordAddedEventHandler WordAdded;
        public event WordChangedEventHandler WordChanged;
        public event WordIgnoredEventHandler WordIgnored;

        public RapidSpellChecker()
        {
            IgnoreURLsAndEmailAddresses = true;
        }

        public RapidSpellChecker(string licenseKey) : this()
        {
            this.licenseKey = licenseKey;
        }

        #region dictionary

        /// <summary>
        /// The main dictionary: a word list file (one word a line) or the name of an embedded
        /// resource holding one. Null for the built-in US English dictionary.
        /// </summary>
        public string DictFilePath
        {
            get { return dictFilePath; }
            set
            {
                dictFilePath = value;
                dictFileStream = null;
                dictionary = null;
            }
        }

        /// <summary>
        /// Takes the main dictionary, a word list one word a line, from a stream.
        /// </summary>
        public void SetDictFileStream(Stream dictFileStream)
        {
            this.dictFileStream = dictFileStream;
            dictionary = null;
        }

        /// <summary>
        /// Whether a loaded dictionary is kept for every checker that uses the same one.
        /// </summary>
        public bool ShareDictionary
        {
            get { return shareDictionary; }
            set { shareDictionary = value; }
        }

        public bool IsDictionaryLoaded()
        {
            return dictionary != null;
        }

        /// <summary>
        /// Loads the dictionary; called on a background thread so the first check need not wait.
        /// </summary>
        public void LoadDictionaryCallback(object state)
        {
            EnsureDictionary();
        }

        private WordDictionary EnsureDictionary()
        {
            WordDictionary d = dictionary;
            if (d != null)
                return d;
            lock (this)
            {
                if (dictionary != null)
                    return dictionary;
                if (dictFileStream != null)
                {
                    dictionary = new WordDictionary(new StreamReader(dictFileStream, Encoding.UTF8));
                    return dictionary;
                }
                string source = dictFilePath == null ? BuiltInDictionaryResource : dictFilePath;
                if (shareDictionary)
                {
                    lock (sharedDictionaries)
                    {
                        if (!sharedDictionaries.TryGetValue(source, out d))
                            sharedDictionaries[source] = d = LoadDictionary(source);
                    }
                }
                else
                {
                    d = LoadDictionary(source);
                }
                dictionary = d;
                return d;
            }
        }

        private static WordDictionary LoadDictionary(string source)
        {
            if (File.Exists(source))
            {
                using (StreamReader reader = new StreamReader(source, Encoding.UTF8))
                    return new WordDictionary(reader);
            }
            List<Assembly> assemblies = new List<Assembly>();
            assemblies.Add(typeof(RapidSpellChecker).Assembly);
            if (Assembly.GetEntryAssembly() != null)
                assemblies.Add(Assembly.GetEntryAssembly());
            assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies());
            foreach (Assembly a in assemblies)
            {
                Stream s = null;
                try
                {
                    s = a.GetManifestResourceStream(source);
                }
                catch (NotSupportedException)
                {
                }
                if (s != null)
                {
                    using (StreamReader reader = new StreamReader(s, Encoding.UTF8))
                        return new WordDictionary(reader);
                }
            }
            throw new ApplicationException("Couldn't find the dictionary " + source + " as a file or an embedded resource.");
        }

        #endregion

        #region user dictionary

        public UserDictionary userDictionary
        {
            get { return theUserDictionary; }
        }

        public void SetUserDictionary(UserDictionary userDictionary)
        {
            if (theUserDictionary != null)
                theUserDictionary.ListChanged -= new ListChangedEventHandler(UserDictionary_ListChanged);
            theUserDictionary = userDictionary;
            if (theUserDictionary != null)
                theUserDictionary.ListChanged += new ListChangedEventHandler(UserDictionary_ListChanged);
            RefreshUserWords();
        }

        public void SetUserDictionary(string userDictionary)
        {
            SetUserDictionary(new UserDictionary(userDictionary));
        }

        /// <summary>
        /// Reads the user dictionary file again.
        /// </summary>
        public void ReloadUserDictionary()
        {
            if (theUserDictionary != null)
                theUserDictionary.ReloadDictionary();
            RefreshUserWords();
        }

        private void UserDictionary_ListChanged(object sender, ListChangedEventArgs e)
        {
            RefreshUserWords();
        }

        private void RefreshUserWords()
        {
            HashSet<string> set = new HashSet<string>(StringComparer.Ordinal);
            if (theUserDictionary != null)
            {
                ArrayList list = new ArrayList();
                theUserDictionary.ReadAll(list);
                foreach (object o in list)
                    set.Add(o.ToString());
            }
            userWords = set;
        }

        public void SetIncludeUserDictionaryInSuggestions(bool includeUserDictionaryInSuggestions)
        {
            this.includeUserDictionaryInSuggestions = includeUserDictionaryInSuggestions;
        }

        public bool GetIncludeUserDictionaryInSuggestions()
        {
            return includeUserDictionaryInSuggestions;
        }

        /// <summary>
        /// Adds word to the user dictionary (when there is a valid one) and to the words accepted
        /// for this session. Raises WordAdded when the word was new.
        /// </summary>
        public bool AddWord(string word)
        {
            bool added = false;
            if (theUserDictionary != null && theUserDictionary.IsValid())
                added = theUserDictionary.AddWord(word);
            if (!ignoreList.Contains(word))
            {
                ignoreList.Add(word);
                added = true;
            }
            if (added && WordAdded != null)
                WordAdded(this, new WordAddedEventArgs(BadWordFor(word), GetUndoableStatePoint(), null));
            return added;
        }

        #endregion

        #region options

        public AdvancedTextBoundary TextBoundary
        {
            get { return textBoundary; }
            set { textBoundary = value; }
        }

        /// <summary>
        /// Words that are not flagged.
        /// </summary>
        public ArrayList IgnoreList
        {
            get { return ignoreList; }
            set { ignoreList = value; }
        }

        public void SetSuggestionsMethod(int method)
        {
            suggestionsMethod = method;
        }

        public int GetSuggestionsMethod()
        {
            return suggestionsMethod;
        }

        /// <summary>
        /// Whether words in capitals (eg. NASA) are not flagged.
        /// </summary>
        public void SetIgnoreCapitalizedWords(bool ignore)
        {
            ignoreCapitalizedWords = ignore;
        }

        public bool GetIgnoreCapitalizedWords()
        {
            return ignoreCapitalizedWords;
        }

        public bool IgnoreXML
        {
            get { return textBoundary.IgnoreXML; }
            set { textBoundary.IgnoreXML = value; }
        }

        /// <summary>
        /// How many sound-alike words are weighed for suggestions; values &lt;= 1 set no limit.
        /// </summary>
        public void SetConsiderationRange(int range)
        {
            considerationRange = range;
        }

        public int GetConsiderationRange()
        {
            return considerationRange;
        }

        public void SetSeparateHyphenWords(bool separate)
        {
            textBoundary.SeparateHyphenWords = separate;
        }

        public LanguageType LanguageParser
        {
            get { return languageParser; }
            set
            {
                languageParser = value;
                if (value == LanguageType.ENGLISH || value == LanguageType.AMERICAN)
                    textBoundary.LanguageParsing = SimpleTextBoundary.ENGLISH;
                else if (value == LanguageType.GERMAN)
                    textBoundary.LanguageParsing = SimpleTextBoundary.GERMAN;
                else
                    textBoundary.LanguageParsing = SimpleTextBoundary.FRENCH;
            }
        }

        /// <summary>
        /// Whether a hyphenated word is accepted when each of its parts is a word.
        /// </summary>
        public bool LookIntoHyphenatedText
        {
            get { return lookIntoHyphenatedText; }
            set { lookIntoHyphenatedText = value; }
        }

        /// <summary>
        /// Whether a word made of two or more dictionary words joined together is accepted.
        /// </summary>
        public bool CheckCompoundWords
        {
            get { return checkCompoundWords; }
            set { checkCompoundWords = value; }
        }

        /// <summary>
        /// Whether two words run together are suggested split ("thecat" gives "the cat").
        /// </summary>
        public bool SuggestSplitWords
        {
            get { return suggestSplitWords; }
            set { suggestSplitWords = value; }
        }

        public bool WarnDuplicates
        {
            get { return warnDuplicates; }
            set { warnDuplicates = value; }
        }

        public bool IgnoreWordsWithDigits
        {
            get { return ignoreWordsWithDigits; }
            set { ignoreWordsWithDigits = value; }
        }

        public bool IgnoreURLsAndEmailAddresses
        {
            get { return ignorePatterns.Contains(UrlAndEmailPattern); }
            set
            {
                if (value && !ignorePatterns.Contains(UrlAndEmailPattern))
                    AddIgnorePattern(UrlAndEmailPattern);
                else if (!value)
                    RemoveIgnorePattern(UrlAndEmailPattern);
            }
        }

        public bool V2Parser
        {
            get { return textBoundary.V2Parser; }
            set { textBoundary.V2Parser = value; }
        }

        /// <summary>
        /// Whether words in mixed case (eg. MIxEd) are accepted when the word exists in any case.
        /// </summary>
        public bool AllowMixedCase
        {
            get { return allowMixedCase; }
            set { allowMixedCase = value; }
        }

        /// <summary>
        /// Whether any word is accepted when it exists in another case (eg. 'africa').
        /// </summary>
        public bool AllowAnyCase
        {
            get { return allowAnyCase; }
            set { allowAnyCase = value; }
        }

        /// <summary>
        /// Whether suggestions for a capitalised word are capitalised.
        /// </summary>
        public bool FindCapitalizedSuggestions
        {
            get { return findCapitalizedSuggestions; }
            set { findCapitalizedSuggestions = value; }
        }

        /// <summary>
        /// Whether a lower case 'i' standing as a word is accepted in English.
        /// </summary>
        public bool IgnoreInEnglishLowerCaseI
        {
            get { return ignoreInEnglishLowerCaseI; }
            set { ignoreInEnglishLowerCaseI = value; }
        }

        /// <summary>
        /// Whether a sentence starting with a lower case letter is not flagged.
        /// </summary>
        public bool IgnoreIncorrectSentenceCapitalization
        {
            get { return _IgnoreIncorrectSentenceCapitalization; }
            set { _IgnoreIncorrectSentenceCapitalization = value; }
        }

        /// <summary>
        /// Text matching the regular expression pattern is not checked.
        /// </summary>
        public void AddIgnorePattern(string pattern)
        {
            ignorePatterns.Add(pattern);
            ignorePatternEndPtr = ignorePatterns.Count;
        }

        public void RemoveIgnorePattern(string pattern)
        {
            ignorePatterns.Remove(pattern);
            ignorePatternEndPtr = ignorePatterns.Count;
        }

        #endregion

        #region checking

        /// <summary>
        /// The text being checked.
        /// </summary>
        public string Text
        {
            get { return text; }
        }

        public BadWord CurrentBadWord
        {
            get { return currentBadWord; }
        }

        /// <summary>
        /// Sets the text to check, taken as a part from within a longer text.
        /// </summary>
        public void Check(string text)
        {
            Check(text, false);
        }

        /// <summary>
        /// Sets the text to check; startOfText tells whether it starts where the whole text
        /// starts, so that a lower case first word is a sentence capitalisation error.
        /// </summary>
        public void Check(string text, bool startOfText)
        {
            this.text = text == null ? "" : text;
            this.startOfText = startOfText;
            position = 0;
            currentBadWord = null;
            lastWord = null;
            textBoundary.SetText(this.text);
            string before = optionalContextBefore == null ? "" : optionalContextBefore.TrimEnd();
            textBoundary.textStartsSentence = startOfText ||
                (before.Length > 0 && ".!?".IndexOf(before[before.Length - 1]) > -1);
            optionalContextBefore = null;
            FindRanges();
        }

        /// <summary>
        /// Gives the text before (and after) the text passed to the next Check.
        /// </summary>
        public void SetOptionalContext(string before, string after)
        {
            optionalContextBefore = before;
        }

        public void SetPosition(int pos)
        {
            position = pos;
            currentBadWord = null;
            lastWord = null;
        }

        private void FindRanges()
        {
            ignoredRanges.Clear();
            urlRanges.Clear();
            foreach (string pattern in ignorePatterns)
                foreach (Match m in Regex.Matches(text, pattern))
                    if (m.Length > 0)
                        ignoredRanges.Add(new int[] { m.Index, m.Index + m.Length });
            foreach (Match m in Regex.Matches(text, UrlAndEmailPattern))
                urlRanges.Add(new int[] { m.Index, m.Index + m.Length });
        }

        private static int[] RangeAt(List<int[]> ranges, int pos)
        {
            foreach (int[] r in ranges)
                if (pos >= r[0] && pos < r[1])
                    return r;
            return null;
        }

        /// <summary>
        /// The next word of the text from the current position, or null at the end. Its place is
        /// left in _WordStart and _WordEnd. Ignored patterns, and with IgnoreXML tags and
        /// entities (see AdvancedTextBoundary), are passed over.
        /// </summary>
        public string GetNextWord()
        {
            while (position < text.Length)
            {
                int p = position;
                int[] r = RangeAt(ignoredRanges, p);
                if (r != null)
                {
                    position = r[1];
                    continue;
                }
                r = RangeAt(urlRanges, p);
                if (r != null)
                {
                    _WordStart = r[0];
                    _WordEnd = r[1];
                    position = r[1];
                    return text.Substring(r[0], r[1] - r[0]);
                }
                if (!textBoundary.IsWordChar(p))
                {
                    position++;
                    continue;
                }
                int end = textBoundary.Following(p);
                string word = text.Substring(p, end - p);
                if (textBoundary.IgnoreXML)
                    word = convertHtmlEntities(Regex.Replace(word, "<[^>]*>", ""));
                _WordStart = p;
                _WordEnd = end;
                position = end;
                if (word.Length > 0)
                    return word;
            }
            return null;
        }

        private static Regex entityRegex = new Regex("&(#[0-9]+|#[xX][0-9a-fA-F]+|[A-Za-z][A-Za-z0-9]*);");

        /// <summary>
        /// The next bad word, or null when the rest of the text has none.
        /// </summary>
        public BadWord NextBadWord()
        {
            string word;
            while ((word = GetNextWord()) != null)
            {
                string previous = lastWord;
                lastWord = word;
                BadWord bw = null;
                if (Flagged(word))
                    bw = new BadWord(word, _WordStart, _WordEnd);
                else if (warnDuplicates && IsDuplicateWord(previous, word, _WordStart, text))
                    bw = new BadWord(word, _WordStart, _WordEnd, BadWord.REASON_DUPLICATE);
                else if (!_IgnoreIncorrectSentenceCapitalization && textBoundary.IsStartOfSentence(_WordStart)
                    && Char.IsLetter(word[0]) && Char.IsLower(word[0]) && !IsUrl(_WordStart))
                    bw = new BadWord(word, _WordStart, _WordEnd, BadWord.REASON_CAPITALIZATION);
                if (bw != null)
                {
                    currentBadWord = bw;
                    return bw;
                }
            }
            currentBadWord = null;
            return null;
        }

        private bool IsUrl(int pos)
        {
            return RangeAt(urlRanges, pos) != null;
        }

        /// <summary>
        /// Whether word, the word last returned by GetNextWord, is misspelt: it is not in the
        /// dictionaries, not ignored and not passed over by the case and digit rules.
        /// </summary>
        public bool Flagged(string word)
        {
            if (word == null || word.Length == 0)
                return false;
            bool hasLetter = false, hasDigit = false;
            foreach (char c in word)
            {
                hasLetter |= Char.IsLetter(c);
                hasDigit |= Char.IsDigit(c);
            }
            if (!hasLetter || (hasDigit && ignoreWordsWithDigits) || ignoreList.Contains(word))
                return false;
            if (word == "i" && (languageParser == LanguageType.ENGLISH || languageParser == LanguageType.AMERICAN)
                && !ignoreInEnglishLowerCaseI && !(_WordEnd < text.Length && text[_WordEnd] == '.'))
                return true;
            return !LookUp(word);
        }

        /// <summary>
        /// Whether word is in the dictionary or the user dictionary, allowing for case, hyphens
        /// and compound words as the options say.
        /// </summary>
        public bool LookUp(string word)
        {
            if (word == null || word.Length == 0)
                return false;
            word = word.Replace('\u2019', '\'');
            if (ignoreCapitalizedWords && IsAllCaps(word))
                return true;
            if (InDictionary(word))
                return true;
            if (lookIntoHyphenatedText && word.IndexOf('-') > -1)
            {
                bool any = false;
                foreach (string part in word.Split('-'))
                {
                    if (part.Length == 0)
                        continue;
                    if (!InDictionary(part))
                        return false;
                    any = true;
                }
                if (any)
                    return true;
            }
            return checkCompoundWords && FindCompoundWords(word, new ArrayList());
        }

        private bool InDictionary(string word)
        {
            WordDictionary d = EnsureDictionary();
            if (d.words.Contains(word) || userWords.Contains(word))
                return true;
            string lower = word.ToLowerInvariant();
            bool mixed = !IsAllCaps(word) && word.Substring(1) != word.Substring(1).ToLowerInvariant();
            if (IsAllCaps(word) || allowAnyCase || (allowMixedCase && mixed))
                return d.byLower.ContainsKey(lower) || ContainsIgnoreCase(userWords, word);
            if (IsStartsWithCap(word) && !mixed)
                return d.words.Contains(lower) || userWords.Contains(lower);
            return false;
        }

        private static bool ContainsIgnoreCase(HashSet<string> set, string word)
        {
            foreach (string s in set)
                if (String.Equals(s, word, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        /// <summary>
        /// Whether the text from start to end is one word.
        /// </summary>
        public bool IsWord(int start, int end)
        {
            return start >= 0 && start < end && end <= text.Length &&
                textBoundary.IsBoundaryLeft(start) && textBoundary.IsBoundaryRight(end);
        }

        /// <summary>
        /// Whether word repeats lastWord (in any case) with only whitespace between them in text.
        /// </summary>
        public static bool IsDuplicateWord(string lastWord, string word, int wordStart, string text)
        {
            if (lastWord == null || word == null || word.Length == 0 || !Char.IsLetter(word[0]) ||
                !String.Equals(lastWord, word, StringComparison.CurrentCultureIgnoreCase))
                return false;
            int i = wordStart - 1;
            if (i < 0 || i >= text.Length || !Char.IsWhiteSpace(text[i]))
                return false;
            while (i >= 0 && Char.IsWhiteSpace(text[i]))
                i--;
            int s = i - lastWord.Length + 1;
            return s >= 0 && String.Compare(text, s, lastWord, 0, lastWord.Length, StringComparison.CurrentCultureIgnoreCase) == 0;
        }

        #endregion

        #region changes, ignoring and undo

        /// <summary>
        /// Replaces the current bad word with newWord in the text being checked; checking goes on
        /// after it. Raises WordChanged.
        /// </summary>
        public void ChangeBadWord(string newWord)
        {
            if (currentBadWord == null)
                throw new NoCurrentBadWordException("There is no current bad word to change.");
            BadWord old = currentBadWord;
            ReplaceText(old.StartPosition, old.EndPosition, newWord);
            currentBadWord = new BadWord(newWord, old.StartPosition, old.StartPosition + newWord.Length, old.Reason);
            position = currentBadWord.EndPosition;
            if (WordChanged != null)
                WordChanged(this, new WordChangedEventArgs(false, old, newWord, GetUndoableStatePoint(), null, 0, null));
        }

        /// <summary>
        /// Replaces the text at badWord's positions with newWord.
        /// </summary>
        public void ChangeBadWord(BadWord badWord, string newWord)
        {
            int delta = newWord.Length - (badWord.EndPosition - badWord.StartPosition);
            ReplaceText(badWord.StartPosition, badWord.EndPosition, newWord);
            if (position >= badWord.EndPosition)
                position += delta;
            else if (position > badWord.StartPosition)
                position = badWord.StartPosition;
            if (currentBadWord != null && currentBadWord.StartPosition >= badWord.EndPosition)
                currentBadWord.Shift(delta);
        }

        private void ReplaceText(int start, int end, string newWord)
        {
            text = text.Substring(0, start) + newWord + text.Substring(end);
            bool sentenceStart = textBoundary.textStartsSentence;
            textBoundary.SetText(text);
            textBoundary.textStartsSentence = sentenceStart;
            FindRanges();
        }

        /// <summary>
        /// Ignores word everywhere from now on. Raises WordIgnored when it was not ignored yet.
        /// </summary>
        public void IgnoreAll(string word)
        {
            if (ignoreList.Contains(word))
                return;
            ignoreList.Add(word);
            if (WordIgnored != null)
                WordIgnored(this, new WordIgnoredEventArgs(true, BadWordFor(word), null, GetUndoableStatePoint()));
        }

        private BadWord BadWordFor(string word)
        {
            if (currentBadWord != null && currentBadWord.Word == word)
                return currentBadWord.Clone();
            return new BadWord(word, 0, word.Length);
        }

        /// <summary>
        /// The point to come back to when the last operation is undone: checking resumes at the
        /// current bad word.
        /// </summary>
        public State GetUndoableStatePoint()
        {
            return new State(currentBadWord != null ? currentBadWord.StartPosition : position,
                currentBadWord != null ? currentBadWord.Clone() : null);
        }

        public void RevertToUndoableStatePoint(State state)
        {
            if (state == null)
                return;
            position = Math.Min(state.position, text.Length);
            currentBadWord = state.badWord;
            lastWord = null;
        }

        #endregion

        #region suggestions

        /// <summary>
        /// Suggestions for the current bad word.
        /// </summary>
        public ArrayList FindSuggestions()
        {
            if (currentBadWord == null)
                return new ArrayList();
            if (currentBadWord.Reason == BadWord.REASON_CAPITALIZATION)
                return new ArrayList(new string[] { MakeCap(currentBadWord.Word) });
            if (currentBadWord.Reason == BadWord.REASON_DUPLICATE)
                return new ArrayList();
            return FindSuggestions(currentBadWord.Word);
        }

        /// <summary>
        /// Suggestions for word, best first, by the suggestions method set.
        /// </summary>
        public ArrayList FindSuggestions(string word)
        {
            ArrayList result = new ArrayList();
            if (word == null || word.Length == 0)
                return result;
            bool hasLetter = false;
            foreach (char c in word)
                hasLetter |= Char.IsLetter(c);
            if (!hasLetter)
                return result;
            WordDictionary d = EnsureDictionary();
            string lower = word.Replace('\u2019', '\'').ToLowerInvariant();
            string key = PhoneticKey(lower);
            Dictionary<string, int> scores = new Dictionary<string, int>(StringComparer.Ordinal);
            List<string> edits = Edits(lower);
            foreach (string e in edits)
                Score(d, e, lower, key, scores);
            if (suggestionsMethod == PHONETIC_SUGGESTIONS)
            {
                List<string> alike;
                if (d.PhoneticIndex.TryGetValue(key, out alike))
                {
                    List<string> considered = new List<string>(alike);
                    if (considerationRange > 1 && considered.Count > considerationRange)
                    {
                        considered.Sort(delegate(string a, string b) { return Math.Abs(a.Length - lower.Length).CompareTo(Math.Abs(b.Length - lower.Length)); });
                        considered.RemoveRange(considerationRange, considered.Count - considerationRange);
                    }
                    foreach (string candidate in considered)
                        Score(d, candidate, lower, key, scores);
                }
            }
            else if (scores.Count < 3 && lower.Length < 16)
            {
                foreach (string e in edits)
                    foreach (string e2 in Edits(e))
                        Score(d, e2, lower, key, scores);
            }
            if (includeUserDictionaryInSuggestions)
            {
                foreach (string u in userWords)
                {
                    int dist = Distance(lower, u.ToLowerInvariant());
                    if (dist <= 2)
                        scores[u] = dist * 4 + (PhoneticKey(u.ToLowerInvariant()) == key ? 0 : 2);
                }
            }
            List<string> ordered = new List<string>(scores.Keys);
            ordered.Sort(delegate(string a, string b)
            {
                int c = scores[a].CompareTo(scores[b]);
                return c != 0 ? c : String.CompareOrdinal(a, b);
            });
            foreach (string s in ordered)
            {
                if (result.Count >= MaxSuggestions)
                    break;
                string suggestion = s;
                if (IsAllCaps(word) && word.Length > 1)
                    suggestion = s.ToUpperInvariant();
                else if (findCapitalizedSuggestions && IsStartsWithCap(word))
                    suggestion = MakeCap(s);
                if (suggestion != word && !result.Contains(suggestion))
                    result.Add(suggestion);
            }
            if (suggestSplitWords)
            {
                for (int i = 1; i < word.Length; i++)
                {
                    string a = word.Substring(0, i), b = word.Substring(i);
                    if (Char.IsLetter(a[a.Length - 1]) && Char.IsLetter(b[0]) && InDictionary(a) && InDictionary(b))
                        result.Insert(Math.Min(result.Count, 1), a + " " + b);
                }
            }
            return result;
        }

        /// <summary>
        /// Scores the dictionary forms of candidate (lower case) against word: lower is better.
        /// </summary>
        private void Score(WordDictionary d, string candidate, string lower, string key, Dictionary<string, int> scores)
        {
            string forms;
            if (!d.byLower.TryGetValue(candidate, out forms))
                return;
            int dist = Distance(lower, candidate);
            if (dist > Math.Max(2, lower.Length / 3))
                return;
            int score = dist * 4 + (PhoneticKey(candidate) == key ? 0 : 2) + (candidate[0] == lower[0] ? 0 : 1);
            foreach (string form in forms.Split('\n'))
            {
                // A capitalised form (a name) ranks after the lower case word of the same score.
                int formScore = score + (form == candidate ? 0 : 1);
                int old;
                if (!scores.TryGetValue(form, out old) || formScore < old)
                    scores[form] = formScore;
            }
        }

        /// <summary>
        /// Every string one deletion, transposition, replacement or insertion away from word.
        /// </summary>
        private static List<string> Edits(string word)
        {
            List<string> edits = new List<string>();
            string letters = "abcdefghijklmnopqrstuvwxyz'";
            foreach (char c in word)
                if (Char.IsLetter(c) && letters.IndexOf(c) < 0)
                    letters += c;
            for (int i = 0; i <= word.Length; i++)
            {
                string head = word.Substring(0, i), tail = word.Substring(i);
                if (tail.Length > 0)
                    edits.Add(head + tail.Substring(1));
                if (tail.Length > 1)
                    edits.Add(head + tail[1] + tail[0] + tail.Substring(2));
                foreach (char c in letters)
                {
                    if (tail.Length > 0 && c != tail[0])
                        edits.Add(head + c + tail.Substring(1));
                    edits.Add(head + c + tail);
                }
            }
            return edits;
        }

        /// <summary>
        /// Edit distance counting a swap of two neighbouring letters as one edit.
        /// </summary>
        private static int Distance(string a, string b)
        {
            int[,] m = new int[a.Length + 1, b.Length + 1];
            for (int i = 0; i <= a.Length; i++)
                m[i, 0] = i;
            for (int j = 0; j <= b.Length; j++)
                m[0, j] = j;
            for (int i = 1; i <= a.Length; i++)
            {
                for (int j = 1; j <= b.Length; j++)
                {
                    int cost = a[i - 1] == b[j - 1] ? 0 : 1;
                    m[i, j] = Math.Min(Math.Min(m[i - 1, j] + 1, m[i, j - 1] + 1), m[i - 1, j - 1] + cost);
                    if (i > 1 && j > 1 && a[i - 1] == b[j - 2] && a[i - 2] == b[j - 1])
                        m[i, j] = Math.Min(m[i, j], m[i - 2, j - 2] + 1);
                }
            }
            return m[a.Length, b.Length];
        }

        /// <summary>
        /// A sound-alike key of a lower case word: consonants grouped by sound, vowels dropped
        /// after the first letter, repeats merged. "necessary" and "nesessary" both give "NSSR".
        /// </summary>
        internal static string PhoneticKey(string word)
        {
            StringBuilder key = new StringBuilder();
            char last = '\0';
            for (int i = 0; i < word.Length; i++)
            {
                char c = word[i];
                char next = i + 1 < word.Length ? word[i + 1] : '\0';
                char code;
                switch (c)
                {
                    case 'b': code = 'P'; break;
                    case 'p': code = next == 'h' ? 'F' : 'P'; break;
                    case 'f': case 'v': code = 'F'; break;
                    case 'c': code = next == 'e' || next == 'i' || next == 'y' ? 'S' : (next == 'h' ? 'X' : 'K'); break;
                    case 'k': case 'q': code = 'K'; break;
                    case 'g': code = next == 'e' || next == 'i' || next == 'y' ? 'J' : 'K'; break;
                    case 'j': code = 'J'; break;
                    case 's': code = next == 'h' ? 'X' : 'S'; break;
                    case 'z': case 'x': code = 'S'; break;
                    case 'd': case 't': code = 'T'; break;
                    case 'l': code = 'L'; break;
                    case 'm': case 'n': code = 'N'; break;
                    case 'r': code = 'R'; break;
                    default: code = i == 0 && Char.IsLetter(c) ? 'A' : '\0'; break;
                }
                if (code == '\0')
                {
                    if (c != 'h' && c != 'w' && c != '\'')
                        last = '\0';
                    continue;
                }
                if (code != last)
                    key.Append(code);
                last = code;
            }
            return key.ToString();
        }

        /// <summary>
        /// Adds to solutions the dictionary words made of the same letters as word.
        /// </summary>
        public void FindAnagrams(string word, ArrayList solutions)
        {
            string sorted = SortLetters(word.ToLowerInvariant());
            foreach (string w in EnsureDictionary().list)
                if (w.Length == word.Length && w != word && SortLetters(w.ToLowerInvariant()) == sorted)
                    solutions.Add(w);
        }

        private static string SortLetters(string s)
        {
            char[] c = s.ToCharArray();
            Array.Sort(c);
            return new string(c);
        }

        /// <summary>
        /// Whether word is made of dictionary words of three letters or more; they are added to
        /// subWords from the last to the first.
        /// </summary>
        public bool FindCompoundWords(string word, ArrayList subWords)
        {
            for (int i = 3; i <= word.Length - 3; i++)
            {
                string head = word.Substring(0, i), tail = word.Substring(i);
                if (!InDictionary(head))
                    continue;
                if (InDictionary(tail))
                    subWords.Add(tail);
                else if (!FindCompoundWords(tail, subWords))
                    continue;
                subWords.Add(head);
                return true;
            }
            return false;
        }

        #endregion

        #region static helpers

        /// <summary>
        /// The word with its first letter in upper case.
        /// </summary>
        public static string MakeCap(string word)
        {
            if (word == null || word.Length == 0)
                return word;
            return Char.ToUpper(word[0]) + word.Substring(1);
        }

        /// <summary>
        /// Whether every letter of word is upper case (and it has one).
        /// </summary>
        public static bool IsAllCaps(string word)
        {
            bool hasLetter = false;
            foreach (char c in word)
            {
                if (Char.IsLower(c))
                    return false;
                hasLetter |= Char.IsLetter(c);
            }
            return hasLetter;
        }

        public static bool IsStartsWithCap(string word)
        {
            return word != null && word.Length > 0 && Char.IsUpper(word[0]);
        }

        /// <summary>
        /// Replaces HTML character entities with the characters; unknown ones are dropped.
        /// </summary>
        public static string convertHtmlEntities(string text)
        {
            return convertHtmlEntities(text, true);
        }

        /// <summary>
        /// As convertHtmlEntities(text), but with convertMarkupCharacters false the entities of
        /// the markup characters (&amp;lt; &amp;gt; &amp;amp; &amp;quot; &amp;apos;) stay as they are.
        /// </summary>
        public static string convertHtmlEntities(string text, bool convertMarkupCharacters)
        {
            return entityRegex.Replace(text, delegate(Match m)
            {
                string name = m.Groups[1].Value.ToLowerInvariant();
                if (!convertMarkupCharacters && (name == "lt" || name == "gt" || name == "amp" || name == "quot" || name == "apos"))
                    return m.Value;
                string decoded = WebUtility.HtmlDecode(m.Value);
                return decoded == m.Value ? "" : decoded;
            });
        }

        #endregion

        public void Dispose()
        {
            SetUserDictionary((UserDictionary)null);
            dictionary = null;
        }
    }
}
