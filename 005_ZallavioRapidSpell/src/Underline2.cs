namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Keeps the colours that were there before highlighting so removal can restore them.
	/// </summary>
	internal class Underline2 : Underline
	{
		public System.Drawing.Color OriginalBackColor;
		public System.Drawing.Color OriginalForeColor;
		/// <summary>
		/// Constructor for the Underline2 class
		/// </summary>
		/// <param name="start">The 0 based index in the richtextbox's text of the first character to be underlined. Must be less than the value of 
		/// <see cref="End"/>.</param>
		/// <param name="end">The 0 based index in the richtextbox's text one past the last character to be underlined. Must be greater than the value of 
		/// <see cref="Start"/>.</param>
		/// <param name="u">The style of the underline.</param>
		/// <param name="c">The color of the underline.</param>
		public Underline2(int start, int end, UnderlineStyle u, System.Drawing.Color c, System.Drawing.Color o, System.Drawing.Color of) :base(start, end, u, c)
		{
			OriginalBackColor = o;
			OriginalForeColor = of;
		}
	}
}
