using System.Drawing;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Used for event RapidSpellDialog.OnProgressUnderline. Allows developers to specify an Underline that RapidSpell
    /// will draw after a certain number of characters.
    /// </summary>
    public class UnderlineEventArgs
    {
        private int start;

        private int end;

        private UnderlineStyle u;

        private Color c;

        /// <summary>
        /// Creates a new UnderlineEventArgs object
        /// </summary>
        /// <param name="start">Start position of the underline</param>
        /// <param name="end">End position of the underline</param>
        /// <param name="u">Underline Style</param>
        /// <param name="c">Color of the underline</param>
        public UnderlineEventArgs(int start, int end, UnderlineStyle u, Color c)
        {
            // Values are fixed here and there are no setters. Start and end are stored as given,
            // with no check of their order or range.
            this.start = start;
            this.end = end;
            this.u = u;
            this.c = c;
        }

        /// <summary>
        /// start index of the string to underline. IF previous content is deleted, this may be 
        /// shifted.
        /// </summary>
        public int Start
        {
            // Returns the constructor value unchanged; nothing in this class shifts it.
            get { return start; }
        }
        /// <summary>
        /// end index of the string to underline
        /// </summary>
        public int End
        {
            get { return end; }
        }
        /// <summary>
        /// the underline style, can be none, double wavy or single
        /// </summary>
        public UnderlineStyle UnderlineStyle
        {
            get { return u; }
        }
        /// <summary>
        /// Color of the underline
        /// </summary>
        public Color Color
        {
            get { return c; }
        }
    }
}
