<%@ Page Language="C#" %>
<%@ Register TagPrefix="RapidSpell" Namespace="Zallavio.RapidSpell" Assembly="Zallavio.RapidSpellWeb" %>
<html><body><form id="f1" runat="server">
<asp:TextBox id="t1" runat="server" TextMode="MultiLine"/>
<RapidSpell:RapidSpellWebLauncher id="l1" runat="server" TextComponentName="t1" RapidSpellWebPage="check.aspx"/>
</form></body></html>
