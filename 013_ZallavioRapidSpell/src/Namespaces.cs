// Namespaces that files name in using directives and that hold no type of their own.

namespace Zallavio.RapidSpell.FrameWorkSpecific.MyWinForms
{
}

namespace Zallavio.RapidSpell.WinForms.Event
{
}

namespace Zallavio.RapidSpell.Resources
{
}
