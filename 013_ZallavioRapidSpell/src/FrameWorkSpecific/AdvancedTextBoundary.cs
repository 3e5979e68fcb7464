using System;
using System.Text.RegularExpressions;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
    /// <summary>
    /// Word break iterator with XML/HTML awareness and sentence starts. With IgnoreXML set, tags
    /// and character entities do not count as words: a tag is passed over like whitespace,
    /// except that a formatting tag (b, i, u, font...) or a character entity other than &amp;nbsp;
    /// inside a word keeps the word whole ("eleven&lt;b&gt;twelve", "AT&amp;amp;T").
    /// </summary>
    public class AdvancedTextBoundary : SimpleTextBoundary
    {
        private static readonly Regex formattingTag = new Regex(@"^</?(font|strong|basefont|big|small|tt|em|pre|b|s|i|u)\b", RegexOptions.IgnoreCase);
        private static readonly Regex entity = new Regex("&(#[0-9]+|#[xX][0-9a-fA-F]+|[A-Za-z][A-Za-z0-9]*);");

        private bool ignoreXML;
        private bool v2Parser = true;
        private bool[] xmlWordChars;
        private string xmlText;
        private bool xmlSeparateHyphenWords;
        private int xmlLanguageParsing;

        /// <summary>
        /// Whether the start of the text counts as the start of a sentence; false when the text
        /// is a part taken from within a longer text.
        /// </summary>
        internal bool textStartsSentence = true;

        /// <summary>
        /// Whether tags and entities are stepped over.
        /// </summary>
        public bool IgnoreXML
        {
            get { return ignoreXML; }
            set { ignoreXML = value; }
        }

        /// <summary>
        /// Whether the version 2 parser is in use (the default).
        /// </summary>
        public bool V2Parser
        {
            get { return v2Parser; }
            set { v2Parser = value; }
        }

        public override bool IsWordChar(int position)
        {
            if (!ignoreXML)
                return base.IsWordChar(position);
            if (!ReferenceEquals(xmlText, theText) || xmlSeparateHyphenWords != SeparateHyphenWords || xmlLanguageParsing != LanguageParsing)
            {
                xmlText = theText;
                xmlSeparateHyphenWords = SeparateHyphenWords;
                xmlLanguageParsing = LanguageParsing;
                xmlWordChars = FindXmlWordChars();
            }
            return xmlWordChars[position];
        }

        /// <summary>
        /// Marks each character of the text as word or not, with tags and entities as the
        /// class summary says.
        /// </summary>
        private bool[] FindXmlWordChars()
        {
            bool[] word = new bool[theText.Length];
            for (int i = 0; i < theText.Length; i++)
                word[i] = base.IsWordChar(i);
            for (int i = 0; i < theText.Length; i++)
            {
                int end = -1;
                bool joins = false;
                if (theText[i] == '<')
                {
                    int open = 0;
                    for (int j = i; j < theText.Length && end < 0; j++)
                    {
                        if (theText[j] == '<')
                            open++;
                        else if (theText[j] == '>' && --open == 0)
                            end = j + 1;
                    }
                    joins = end > 0 && i > 0 && end < theText.Length && word[i - 1] && word[end] &&
                        formattingTag.IsMatch(theText.Substring(i, end - i));
                }
                else if (theText[i] == '&')
                {
                    Match m = entity.Match(theText, i);
                    if (m.Success && m.Index == i)
                    {
                        end = i + m.Length;
                        joins = Char.IsLetter(theText[i + 1]) && m.Value.ToLower() != "&nbsp;" &&
                            ((i > 0 && word[i - 1]) || (end < theText.Length && word[end]));
                    }
                }
                if (end < 0)
                    continue;
                for (int j = i; j < end; j++)
                    word[j] = joins;
                i = end - 1;
            }
            return word;
        }

        /// <summary>
        /// Whether the word at position opens a sentence: only whitespace, quotes or brackets lie
        /// between it and the start of the text or a '.', '!' or '?' followed by whitespace.
        /// </summary>
        public bool IsStartOfSentence(int position)
        {
            int i = position - 1;
            bool sawSpace = false;
            while (i >= 0 && (Char.IsWhiteSpace(theText[i]) || "\"'(\u201C\u2018[".IndexOf(theText[i]) > -1))
            {
                sawSpace |= Char.IsWhiteSpace(theText[i]);
                i--;
            }
            if (i < 0)
                return textStartsSentence;
            return sawSpace && (theText[i] == '.' || theText[i] == '!' || theText[i] == '?');
        }
    }
}
