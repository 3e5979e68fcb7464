/*
 * Left, top, right and bottom edges; FORMATRANGE and PAINTSTRUCT both embed it.
 */
namespace Zallavio.RapidSpell.FrameWorkSpecific
{
	//Size 0x10
	internal struct RECT
	{
		internal int left;
		internal int top;
		internal int right;
		internal int bottom;
	}
}
