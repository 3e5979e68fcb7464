<%@ Page Language="C#" %>
<%@ Register TagPrefix="RapidSpell" Namespace="Zallavio.RapidSpell" Assembly="Zallavio.RapidSpellWeb" %>
<script runat="server">
void Page_Load(object sender, EventArgs e)
{
    rsi.UserDictionaryFile = rsc.UserDictionaryFile = Server.MapPath("~/App_Data/userdict.txt");
}
</script>
<html><head><title>RapidSpell Web: inline</title></head><body>
<p><a href="Default.aspx">Launcher</a> | <a href="multi.aspx">Several boxes</a> | <a href="inline.aspx">Inline</a></p>
<form id="f1" runat="server">
<RapidSpell:RapidSpellWInlineTextBox id="tb1" runat="server" TextMode="MultiLine" Width="400" Height="100"/><br/>
<RapidSpell:RapidSpellWInline id="rsi" runat="server" TextComponentName="tb1" RapidSpellWInlineHelperPage="helper.aspx"/>
<RapidSpell:RapidSpellCheckerClient id="rsc" runat="server" RapidSpellWInlineHelperPage="helper.aspx"/>
</form></body></html>
