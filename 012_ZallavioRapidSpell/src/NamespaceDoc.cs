/*
 * Declares an empty, internal NamespaceDoc class with no members in each of four namespaces.
 */
namespace Zallavio.RapidSpell
{
    class NamespaceDoc
    {
    }
}

namespace Zallavio.RapidSpell.Grid
{
    class NamespaceDoc
    {
    }
}

namespace Zallavio.RapidSpell.Event
{
    class NamespaceDoc
    {
    }
}

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
    class NamespaceDoc
    {
    }
}
