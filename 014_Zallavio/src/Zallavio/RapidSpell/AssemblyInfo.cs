/// <summary>
/// Home to RapidSpell's ToolBar and TextBox controls. Also, RapidSpell_HtmlBridge helper control and RapidSpell_Server ajax-style service control.
/// </summary>
namespace Zallavio.RapidSpell{
	class NamespaceDoc{}
}
/// <summary>
/// UI Type Editors and other graphical designer helpers (property editor, custom tooltips, etc)
/// </summary>
namespace Zallavio.RapidSpell.Design{
	class NamespaceDoc{}
}

/// <summary>
/// Event arguments for events shared by .NET web controls and Windows Forms controls
/// </summary>
namespace Zallavio.RapidSpell.Event{
	class NamespaceDoc{}
}
