/*
 * Wraps another SimpleTextBoundary and forwards calls to it. The exception is treatEmailsAsWords:
 * when it is on, Following and Preceding from a letter walk the wrapped iterator's breaks across
 * '@' and '.', so an e-mail address comes back as one word. SetText must run before Following or
 * Preceding, since both read the stored text.
 */
using Zallavio.RapidSpell.FrameWorkSpecific;
using System;
namespace Zallavio.RapidSpell.FrameWorkSpecific
{
    /// <summary>
    /// This class wraps a class which extends Simpletextboundary class 
    /// in order to give custom controls over word breaks based on whether we are using the 
    /// underlying breakiterator in a dictionary implementation which is parsing words, or whether 
    /// we are using it in something like 'find next word' functionality 
    /// </summary>
    internal class CustomWordIterator : SimpleTextBoundary
    {

        SimpleTextBoundary iterator;
        string text;
        bool treatEmailsAsWords;

        public CustomWordIterator(SimpleTextBoundary iterator)
        {
            Init(iterator, false);
        }

        public CustomWordIterator(SimpleTextBoundary iterator, bool treatEmailsAsWords)
        {
            Init(iterator, treatEmailsAsWords);
        }

        private void Init(SimpleTextBoundary iterator, bool treatEmailsAsWords)
        {
            this.iterator = iterator;
            this.treatEmailsAsWords = treatEmailsAsWords;
        }

        public void SetTreatEmailsAsWords(bool v)
        {
            treatEmailsAsWords = v;
        }

        public bool GetTreatEmailsAsWords()
        {
            return treatEmailsAsWords;
        }

        /// <summary>
        /// Keeps its own copy of the text for the e-mail checks and hands it to the wrapped
        /// iterator; the base class's SetText is not called.
        /// </summary>
        public override void SetText(string t)
        {
            text = t;
            iterator.SetText(t);
        }

        public override int Last()
        {
            return iterator.Last();
        }

        /// <summary>
        /// Only an offset on a letter starts the e-mail scan. Digits, punctuation and the end of
        /// the text go straight to the wrapped iterator.
        /// </summary>
        public override int Following(int offset)
        {
            if (treatEmailsAsWords && offset < text.Length && Char.IsLetter(text[offset]))
            {
                return followingEmailSpaceBreak(offset);
            }
            else
            {
                return iterator.Following(offset);
            }
        }

        /// <summary>
        /// Steps through the wrapped iterator's breaks from i while each one lands on a
        /// non-whitespace character. It returns the last break if an '@' followed by non-whitespace
        /// was seen, and otherwise the plain next break from i. An '@' counts only when a break
        /// lands on it.
        /// </summary>
        public int followingEmailSpaceBreak(int i)
        {
            int nextBreak = i;
            bool isFullEmailWord = false;

            while (nextBreak+1 <= text.Length && ((isEmailWhitespace(text[nextBreak]) && nextBreak + 1 < text.Length && !isEmailWhitespace(text[nextBreak + 1])) || !Char.IsWhiteSpace(text[nextBreak])))
            {
                if (text[nextBreak] == '@' && nextBreak + 1 < text.Length && !Char.IsWhiteSpace(text[nextBreak + 1]))
                {
                    isFullEmailWord = true;
                }
                nextBreak = iterator.Following(nextBreak);

            }

            if (isFullEmailWord)
            {
                return nextBreak;
            }
            else
            {
                return iterator.Following(i);
            }
        }

        /// <summary>
        /// Walks breaks backwards while the current character and the one before it are not
        /// whitespace, stopping at 0 or at the last character. A landed '@' returns where the walk
        /// stopped. A landed '.' with text on both sides marks a possible domain.
        /// </summary>
        public int precedingEmailSpaceBreak(int i)
        {
            int nextBreak = i;
            bool isFullEmailWord = false;
            bool isPartOfDomainName = false;

            while (
            nextBreak >0 && nextBreak < text.Length - 1 && (

            (!Char.IsWhiteSpace(text[nextBreak + 1]) && isEmailWhitespace(text[nextBreak]) && !isEmailWhitespace(text[nextBreak - 1]) && !Char.IsWhiteSpace(text[nextBreak - 1])) ||
            (!Char.IsWhiteSpace(text[nextBreak]) && ((!Char.IsWhiteSpace(text[nextBreak - 1])) || isEmailWhitespace(text[nextBreak - 1])))))
            {
                if (text[nextBreak] == '@' && !Char.IsWhiteSpace(text[nextBreak - 1]))
                {
                    isFullEmailWord = true;
                }
                if (text[nextBreak] == '.' && !Char.IsWhiteSpace(text[nextBreak - 1]) && !Char.IsWhiteSpace(text[nextBreak+1]))
                {
                    isPartOfDomainName = true;
                }
                nextBreak = iterator.Preceding(nextBreak);


            }

            if (isFullEmailWord)
            {
                return nextBreak;
            }
            else if (isPartOfDomainName)
            {
                
                // If a forward e-mail scan from the stop point ends somewhere other than the plain
                // next break, an '@' lies ahead, and the backward walk restarts from that run end.
                int runEnd = followingEmailSpaceBreak(nextBreak);
                if (runEnd != iterator.Following(nextBreak))
                {
                    return precedingEmailSpaceBreak(runEnd);
                }
                return iterator.Preceding(i);
            }
            else
            {
                return iterator.Preceding(i);
            }
        }

        private bool isEmailWhitespace(char c)
        {
            return c == '@' || c == '.';
        }

        public override int Preceding(int offset)
        {
            if (treatEmailsAsWords && offset < text.Length && Char.IsLetter(text[offset]))
            {
                return precedingEmailSpaceBreak(offset);
            }
            else
            {
                return iterator.Preceding(offset);
            }

        }

        public override bool IsBoundary(int offset)
        {
            return iterator.IsBoundary(offset);
        }


    }
}
