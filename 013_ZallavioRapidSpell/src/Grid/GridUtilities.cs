using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.RapidSpell.Grid
{
	/// <summary>
	/// Some handy measurement functions for drawing the underlines.
	/// </summary>
	public class GridUtilities
	{

		/// <summary>
		/// Method to measure the width of a string when it's drawn (as per TextRenderer.DrawText, in System.Windows.Forms).  
		/// </summary>
		/// <param name="graphics">The graphics to measure with.</param>
		/// <param name="text">The text to measure.</param>
		/// <param name="font">The font the text is drawn in.</param>
		/// <param name="maxWidth">The maximum width available.</param>
		/// <param name="formatString">unused</param>
		/// <returns>The width of the drawn text.</returns>
		public static int MeasureDisplayStringWidth(Graphics graphics, string text, Font font, int maxWidth, string formatString)
		{
			// Compute the size for drawing the string.
			if (text.Length == 0)
				return 0;
			StringFormat format = new StringFormat();
			// Without this flag, trailing spaces would add nothing to the measured width.
			format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			// The 1000 height is just the room given for measuring. Only the width matters.
			RectangleF rect = new RectangleF(0, 0, maxWidth, 1000);
			CharacterRange[] cr = {new CharacterRange(0, text.Length)};
			format.SetMeasurableCharacterRanges(cr);
			
			rect = graphics.MeasureCharacterRanges(text, font, rect, format)[0].GetBounds(graphics);

			// This is the right edge of the measured range, truncated to int.
			return (int)rect.Right;
		}
	}
}
