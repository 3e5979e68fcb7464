using System;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
    /// <summary>
    /// Word break iterator. A boundary lies at the start and end of the text and wherever the
    /// text passes between word characters (letters, digits, and an apostrophe or hyphen joining
    /// two of them) and other characters. For "one two three" the boundaries are 0, 3, 4, 7, 8
    /// and 13.
    /// </summary>
    public class SimpleTextBoundary
    {
        /// <summary>
        /// English parsing: an apostrophe between letters belongs to the word ("don't").
        /// </summary>
        public static readonly int ENGLISH = 0;

        /// <summary>
        /// French parsing: an apostrophe separates words ("l'eau" is "l" and "eau").
        /// </summary>
        public static readonly int FRENCH = 1;

        /// <summary>
        /// German parsing: as English.
        /// </summary>
        public static readonly int GERMAN = 2;

        protected string theText = "";

        private int languageParsing = ENGLISH;
        private bool separateHyphenWords;

        /// <summary>
        /// One of ENGLISH, FRENCH or GERMAN.
        /// </summary>
        public int LanguageParsing
        {
            get { return languageParsing; }
            set { languageParsing = value; }
        }

        /// <summary>
        /// Whether a hyphen between letters separates two words.
        /// </summary>
        public bool SeparateHyphenWords
        {
            get { return separateHyphenWords; }
            set { separateHyphenWords = value; }
        }

        public virtual void SetText(string text)
        {
            theText = text == null ? "" : text;
        }

        /// <summary>
        /// The last boundary, the length of the text.
        /// </summary>
        public virtual int Last()
        {
            return theText.Length;
        }

        /// <summary>
        /// The first boundary after offset. Throws ArgumentOutOfRangeException when offset is not
        /// inside the text.
        /// </summary>
        public virtual int Following(int offset)
        {
            if (offset < 0 || offset >= theText.Length)
                throw new ArgumentOutOfRangeException("offset", offset, "Following needs an offset inside the text.");
            bool inWord = IsWordChar(offset);
            int i = offset + 1;
            while (i < theText.Length && IsWordChar(i) == inWord)
                i++;
            return i;
        }

        /// <summary>
        /// The last boundary before offset, or -1 when there is none.
        /// </summary>
        public virtual int Preceding(int offset)
        {
            if (offset > theText.Length)
                offset = theText.Length;
            if (offset <= 0)
                return -1;
            int i = offset - 1;
            while (i > 0 && !IsBoundary(i))
                i--;
            return i;
        }

        public virtual bool IsBoundary(int offset)
        {
            if (offset <= 0 || offset >= theText.Length)
                return offset == 0 || offset == theText.Length;
            return IsWordChar(offset - 1) != IsWordChar(offset);
        }

        /// <summary>
        /// Whether a word starts at position.
        /// </summary>
        public bool IsBoundaryLeft(int position)
        {
            return position >= 0 && position < theText.Length && IsBoundary(position) && IsWordChar(position);
        }

        /// <summary>
        /// Whether a word ends at position.
        /// </summary>
        public bool IsBoundaryRight(int position)
        {
            return position > 0 && position <= theText.Length && IsBoundary(position) && IsWordChar(position - 1);
        }

        /// <summary>
        /// Whether the character at position belongs to a word.
        /// </summary>
        public virtual bool IsWordChar(int position)
        {
            char c = theText[position];
            if (Char.IsLetterOrDigit(c))
                return true;
            bool joins = position > 0 && position < theText.Length - 1 &&
                Char.IsLetterOrDigit(theText[position - 1]) && Char.IsLetterOrDigit(theText[position + 1]);
            if (c == '\'' || c == '\u2019')
                return joins && languageParsing != FRENCH;
            if (c == '-')
                return joins && !separateHyphenWords;
            return false;
        }

        protected virtual bool isAtNonWhiteSpace(int position)
        {
            return !Char.IsWhiteSpace(theText[position]);
        }
    }
}
