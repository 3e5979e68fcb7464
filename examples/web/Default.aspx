<%@ Page Language="C#" %>
<%@ Register TagPrefix="RapidSpell" Namespace="Zallavio.RapidSpell" Assembly="Zallavio.RapidSpellWeb" %>
<script runat="server">
void Page_Load(object sender, EventArgs e) { l1.UserDictionaryFile = Server.MapPath("~/App_Data/userdict.txt"); }
</script>
<html><head><title>RapidSpell Web: launcher</title></head><body>
<p><a href="Default.aspx">Launcher</a> | <a href="multi.aspx">Several boxes</a> | <a href="inline.aspx">Inline</a></p>
<form id="f1" runat="server">
<asp:TextBox id="t1" runat="server" TextMode="MultiLine" Rows="6" Columns="50"/><br/>
<RapidSpell:RapidSpellWebLauncher id="l1" runat="server" TextComponentName="t1" RapidSpellWebPage="check.aspx" EnableUndo="true"/>
</form></body></html>
