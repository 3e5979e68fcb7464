<%@ Page Language="C#" ValidateRequest="false" %>
<%@ Register TagPrefix="RapidSpell" Namespace="Zallavio.RapidSpell" Assembly="Zallavio.RapidSpellWeb" %>
<RapidSpell:RapidSpellWInlineHelper id="h1" runat="server"/>
