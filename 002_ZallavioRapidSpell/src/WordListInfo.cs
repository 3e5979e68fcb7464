/*
 * Declares an empty public WordListInfo class with no fields or methods.
 */
using Zallavio.RapidSpell;

namespace Zallavio.RapidSpell
{
	public class WordListInfo
	{

	}



}
