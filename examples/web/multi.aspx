<%@ Page Language="C#" %>
<%@ Register TagPrefix="RapidSpell" Namespace="Zallavio.RapidSpell" Assembly="Zallavio.RapidSpellWeb" %>
<script runat="server">
void Page_Load(object sender, EventArgs e)
{
    l1.UserDictionaryFile = l2.UserDictionaryFile = Server.MapPath("~/App_Data/userdict.txt");
}
void m1_Finish(object sender, EventArgs e) { Result.Text = "Finish raised on the server."; }
</script>
<html><head><title>RapidSpell Web: several boxes</title></head><body>
<p><a href="Default.aspx">Launcher</a> | <a href="multi.aspx">Several boxes</a> | <a href="inline.aspx">Inline</a></p>
<form id="f1" runat="server">
<asp:TextBox id="t1" runat="server" TextMode="MultiLine" Rows="3" Columns="50"/>
<RapidSpell:RapidSpellWebLauncher id="l1" runat="server" TextComponentName="t1" RapidSpellWebPage="check.aspx" Style="display:none"/><br/>
<asp:TextBox id="t2" runat="server" TextMode="MultiLine" Rows="3" Columns="50"/>
<RapidSpell:RapidSpellWebLauncher id="l2" runat="server" TextComponentName="t2" RapidSpellWebPage="check.aspx" Style="display:none"/><br/>
<RapidSpell:RapidSpellWebMultiple id="m1" runat="server" RapidSpellWebLaunchers="l1,l2" PostBackOnFinish="true" OnFinish="m1_Finish"/>
<asp:Label id="Result" runat="server"/>
</form></body></html>
