<%@ Page Language="C#" %>
<%@ Register TagPrefix="RapidSpell" Namespace="Zallavio.RapidSpell" Assembly="Zallavio.RapidSpellWeb" %>
<html><body><form id="f1" runat="server">
<asp:TextBox id="t1" runat="server"/><RapidSpell:RapidSpellWebLauncher id="l1" runat="server" TextComponentName="t1" RapidSpellWebPage="check.aspx"/>
<RapidSpell:RapidSpellWebMultiple id="m1" runat="server" RapidSpellWebLaunchers="l1" ButtonImageMouseOut="out.gif" Enabled="false"/>
</form></body></html>
