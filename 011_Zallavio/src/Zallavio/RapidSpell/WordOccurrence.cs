using System;

namespace Zallavio.RapidSpell
{
    /* 
     * WordOccurrence class - used to signify where a word is within the text.
     * It has a starting and ending character position value.
     * NOTE: Starts at 0.
     * 
     */
    public class WordOccurrence
    {
        /// <summary>
        /// Zero-based. Nothing checks this against caretEnd, so callers must keep start at or below
        /// end themselves.
        /// </summary>
        private int caretStart;		//this words occurrance caret position
        private int caretEnd;		//this words occurrance caret position
        private string word;		//the word that is ocurring.
        
        /// <summary>
        /// This property and GetStartPosition read the same field, so setting it changes what
        /// GetStartPosition returns.
        /// </summary>
        public int StartPosition {
        	
        	get { return caretStart;}
        	
        	set { caretStart = value;}
        }
        public int EndPosition {
        	
        	get { return caretEnd;}
        	
        	set { caretEnd = value;}
        }
        /// <summary>
        /// May hold null: neither this setter nor the constructor checks it, and GetWord returns
        /// whatever was stored.
        /// </summary>
        public string Word {
        	
        	get { return word;}
        	
        	set { word = value;}
        }
        
        /// <summary>
        /// Returns the caret position at the beginning of the word
        /// </summary>
        /// <returns>the <see cref="Int32"/>caret position.</returns>
        public int GetStartPosition(){return caretStart;}
        
        /// <summary>
        /// Returns the caret position at the end of the word
        /// </summary>
        /// <returns>the <see cref="Int32"/>caret position.</returns>
        public int GetEndPosition(){return caretEnd;}
        
        /// <summary>
        /// Initializes a new instance of the <see cref="WordOccurrence"/> class.
        /// </summary>
        /// <param name="word">A <see cref="String"/> the word.</param>
        /// <param name="caretStart">A <see cref="Int32"/>the caret position at the 
        /// beginning of the word.</param>
        /// <param name="caretEnd">A <see cref="Int32"/>the caret position at the 
        /// end of the word.</param>
        public WordOccurrence(string word, int caretStart, int caretEnd)
        {
            // Stored unchecked, so a negative or reversed range is kept exactly as given.
            this.word = word;
            this.caretStart = caretStart;
            this.caretEnd = caretEnd;
        }
        
        /// <summary>
        /// Returns the <see cref="String"/> value of the word.
        /// </summary>
        /// <returns>A <see cref="String"/> The word.</returns>
        public String GetWord()
        {
            return word;
        }
    }
}
