<%@ Page Language="C#" %>
<%@ Register TagPrefix="RapidSpell" Namespace="Zallavio.RapidSpell" Assembly="Zallavio.RapidSpellWeb" %>
<script runat="server">void Done(object s, EventArgs e) { Result.Text = "Finish raised"; }</script>
<html><body><form id="f1" runat="server">
<asp:TextBox id="t1" runat="server"/><RapidSpell:RapidSpellWebLauncher id="l1" runat="server" TextComponentName="t1" RapidSpellWebPage="check.aspx"/>
<asp:TextBox id="t2" runat="server"/><RapidSpell:RapidSpellWebLauncher id="l2" runat="server" TextComponentName="t2" RapidSpellWebPage="check.aspx"/>
<RapidSpell:RapidSpellWebMultiple id="m1" runat="server" RapidSpellWebLaunchers="l1,l2" PostBackOnFinish="true" OnFinish="Done"/>
<asp:Label id="Result" runat="server"/>
</form></body></html>
