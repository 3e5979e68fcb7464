/*
 * Declares an empty public class in the RapidSpell namespace, with no members.
 */
namespace Com.Zallavio.RapidSpell {

    public class WordListInfo {
    }
}
