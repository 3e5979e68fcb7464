/*
 * Declares only an empty internal class named NamespaceDoc in this namespace.
 */
namespace Zallavio.RapidSpell
{
    class NamespaceDoc
    {
    }
}
