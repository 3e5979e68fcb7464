<%@ Page Language="C#" %>
<%@ Register TagPrefix="RapidSpell" Namespace="Zallavio.RapidSpell" Assembly="Zallavio.RapidSpellWeb" %>
<html><body><form id="f1" runat="server">
<RapidSpell:RapidSpellCheckerClient id="rsc1" runat="server" RapidSpellWInlineHelperPage="helper.aspx"/>
<RapidSpell:RapidSpellCheckerClient id="rsc2" runat="server" RapidSpellWInlineHelperPage="helper.aspx"/>
</form></body></html>
