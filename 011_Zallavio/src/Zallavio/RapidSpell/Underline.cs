using System.Drawing;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
	/// <summary>
	/// This class encapsulates teh information about an underline for a TextBoxUtilityAdapter (a
	/// start and end position, the style, and the color).
	/// </summary>
	internal class Underline
	{
		/// <summary>
		/// Start and End are character indices into the box text; End is inclusive for hit tests.
		/// </summary>
		private int s;
		private int e;
		private UnderlineStyle u;
		private Color c;
		private BadWord originalBadWord;
		private bool hidden;

		public Underline(int start, int end, UnderlineStyle u, Color c)
		{
			// All four values stay writable after construction; the text-change handler moves
			// Start and End as the user edits.
			s=start;
			e=end;
			this.u=u;
			this.c=c;

		}//method

		public Underline(int start, int end, UnderlineStyle u, Color c, BadWord originalBadWord) : this(start, end, u, c)
		{
			this.originalBadWord = originalBadWord;
		}//method

		/// <summary>
		/// The bad word the underline was drawn for, null if none was given.
		/// </summary>
		public BadWord OriginalBadWord
		{
			get
			{
				return originalBadWord;
			}

			set
			{
				originalBadWord=value;
			}
		}//prop

		/// <summary>
		/// Whether the underline is kept but not drawn.
		/// </summary>
		public bool Hidden
		{
			get
			{
				return hidden;
			}

			set
			{
				hidden=value;
			}
		}//prop

		public int Start
		{
			get
			{
				return s;
			}

			set
			{
				s=value;
			}
		}//prop

		public int End
		{
			get
			{
				return e;
			}

			set
			{
				e=value;
			}
		}//prop

		public UnderlineStyle Style
		{
			get
			{
				return u;
			}

			set
			{
				u=value;
			}
		}//prop

		public Color Color
		{
			get
			{
				return c;
			}

			set
			{
				c=value;
			}
		}//prop
	}//class
}//namespace
