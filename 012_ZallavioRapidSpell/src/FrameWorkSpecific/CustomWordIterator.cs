using System;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
    class CustomWordIterator : SimpleTextBoundary
    {
        private SimpleTextBoundary iterator;
        /// <summary>
        /// The email scans index into this copy, so SetText must run before Following or Preceding.
        /// </summary>
        private string text;

        private bool treatEmailsAsWords;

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

        public override void SetText(string t)
        {
            this.text = t;
            iterator.SetText(t);
        }

        public override int Last()
        {
            return iterator.Last();
        }

       
        
        public override int Following(int offset)
        {
            if(treatEmailsAsWords && offset < text.Length && 
                Char.IsLetter(text[offset])){
                return followingEmailSpaceBreak(offset);
            }else{
                return iterator.Following(offset);
            }   
        }
       
        public int followingEmailSpaceBreak(int i)      
        {            
            int j = i;
            bool atFound = false;
            // Advances boundary by boundary until j reaches whitespace or the end of text,
            // covering the whole run of non-whitespace.
            while (j < text.Length &&
                    ((isEmailWhitespace(text[j])                            
                            && j + 1 < text.Length
                            && !isEmailWhitespace(text[j + 1]))
                        || !Char.IsWhiteSpace(text[j]))){

                if (text[j] == '@' && j + 1 < text.Length && !Char.IsWhiteSpace(text[j+1]))
                    atFound = true;
                j = iterator.Following(j);
            }

            if (atFound)
            {
                return j;
            }else{
                // Without an '@' the run is an ordinary word, so the inner iterator's next
                // boundary after i is used.
                return iterator.Following(i);
            }
        }
        public int precedingEmailSpaceBreak(int i)
        {
            int j = i;
            bool atFound = false;
            bool periodFound = false;
            // The j > 0 and j < Length - 1 bounds keep text[j - 1] and text[j + 1] in range.
            while (j > 0 && j < text.Length - 1 &&
                    ((isEmailWhitespace(text[j])
                           && !isEmailWhitespace(text[j - 1])
                           && !Char.IsWhiteSpace(text[j - 1])
                            && !Char.IsWhiteSpace(text[j+1]))
                        || (!Char.IsWhiteSpace(text[j])
                                && (!Char.IsWhiteSpace(text[j - 1])
                                        || isEmailWhitespace(text[j - 1]))))){

                if (text[j] == '@' && !Char.IsWhiteSpace(text[j-1]))
                    atFound = true;
                if (text[j] == '.' && !Char.IsWhiteSpace(text[j - 1])
                    && !Char.IsWhiteSpace(text[j+1]))
                    periodFound = true;
                j = iterator.Preceding(j);
            }

            if (atFound)
            {
                return j;                
            }else if (periodFound)
            {
                int k = followingEmailSpaceBreak(j);
                if (k > j && text.IndexOf('@', j, k - j) >= 0)
                {
                    return precedingEmailSpaceBreak(k);
                }
                return iterator.Preceding(i);
            }else{
                return iterator.Preceding(i);
            }
        }

        private bool isEmailWhitespace(char c)
        {
            return c == '@' || c == '.';
        }

       
        public override int Preceding(int offset)
        {
            if (treatEmailsAsWords && offset < text.Length &&
               Char.IsLetter(text[offset]))
            {                
                return precedingEmailSpaceBreak(offset);                
            }else{
                return iterator.Preceding(offset);
            }
        }

        /// <summary>
        /// This check is not email-aware; it answers from the inner iterator alone.
        /// </summary>
        public override bool IsBoundary(int offset)
        {
            return iterator.IsBoundary(offset);
        }
    }
}
