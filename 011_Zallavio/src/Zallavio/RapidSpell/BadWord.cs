using System;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// A WordOccurrence with extra info about WHY it is bad
    /// </summary>
    public class BadWord : WordOccurrence
    {
        /// <summary>
        /// Set only in the constructors. Reason has no setter, so the value is fixed for the
        /// object's life.
        /// </summary>
        private int reason;
        
        /// <summary>
        /// Why the word is bad (REASON_DUPLICATE or REASON_SPELLING).
        /// </summary>       
        public int GetReason()
        {
            return reason;
        }
        
        /// <summary>
        /// Returns the same field as GetReason.
        /// </summary>
        public int Reason {
        	
        	get {return reason;}
        }
                
        /// <summary>
        /// Initializes a new instance of the <see cref="BadWord"/> class.
        /// </summary>
        /// <param name="word">A <see cref="String"/> the bad word.</param>
        /// <param name="caretStart">A <see cref="Int32"/> where the word starts in
        /// the text.</param>
        /// <param name="caretEnd">A <see cref="Int32"/> where the word finishes in
        /// the text.</param>
        public BadWord(string word, int caretStart, int caretEnd):
        	base(word, caretStart,caretEnd) 
        {
            // Reads REASON_SPELLING when the object is built and stores a copy. Reason keeps that
            // stored copy.
            reason = REASON_SPELLING;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="BadWord"/> class.
        /// </summary>
        /// <param name="word">A <see cref="String"/> the bad word.</param>
        /// <param name="caretStart">A <see cref="Int32"/> where the word starts in
        /// the text.</param>
        /// <param name="caretEnd">A <see cref="Int32"/> where the word finishes in
        /// the text.</param>
        /// <param name="reason">A <see cref="Int32"/> why this is bad</param>
        public BadWord(string word, int caretStart, int caretEnd, int reason):
        	base(word,caretStart,caretEnd) 
        {
            // Not checked against REASON_DUPLICATE or REASON_SPELLING, so any int is stored and
            // returned.
            this.reason = reason;
        }
        
        /// <summary>
        /// N.B. value is 1
        /// </summary>		
        public static int REASON_DUPLICATE = 1;

        /// <summary>
        /// N.B. value is 2
        /// </summary>
		public static int REASON_SPELLING = 2;        

        /// <summary>
        /// N.B. value is 3: a lower case word where a sentence starts.
        /// </summary>
        public static int REASON_CAPITALIZATION = 3;

        /// <summary>
        /// A copy with the same word, positions and reason.
        /// </summary>
        public BadWord Clone()
        {
            return new BadWord(Word, StartPosition, EndPosition, reason);
        }

        /// <summary>
        /// Moves both positions by offset.
        /// </summary>
        public void Shift(int offset)
        {
            StartPosition += offset;
            EndPosition += offset;
        }
    }
}
