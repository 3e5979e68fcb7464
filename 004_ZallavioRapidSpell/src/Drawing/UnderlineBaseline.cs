/*
 * Baseline pairs a first-character offset with a vertical offset; Underline holds start and end
 * character indexes plus end coordinates, which its constructor sets to zero.
 */
namespace Zallavio.RapidSpell.Drawing
{
    internal struct Baseline
    {
        public int FirstCharOffset, Yoffset;
        public Baseline(int firstChar, int yOffset)
        {
            FirstCharOffset = firstChar;
            Yoffset = yOffset;
        }
    }

    internal struct Underline
    {
        public int StartChar, EndChar, EndX, EndY;
        public Underline(int start, int end)
        {
            StartChar = start;
            EndChar = end;
            EndX = 0;
            EndY = 0;
        }
    }
}
