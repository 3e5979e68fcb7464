/*
 * Start and end character positions; FORMATRANGE embeds it as its chrg field.
 */
namespace Zallavio.RapidSpell.FrameWorkSpecific
{
	//Size 0x8
	internal struct CHARRANGE
	{
		internal int cpMin;
		internal int cpMax;
	}
}
