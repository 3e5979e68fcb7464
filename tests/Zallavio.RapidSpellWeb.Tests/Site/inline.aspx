<%@ Page Language="C#" %>
<%@ Register TagPrefix="RapidSpell" Namespace="Zallavio.RapidSpell" Assembly="Zallavio.RapidSpellWeb" %>
<html><body><form id="f1" runat="server">
<RapidSpell:RapidSpellWInlineTextBox id="tb1" runat="server" TextMode="MultiLine"/>
<RapidSpell:RapidSpellWInline id="rsi" runat="server" TextComponentName="tb1" RapidSpellWInlineHelperPage="helper.aspx"/>
<RapidSpell:RapidSpellCheckerClient id="rsc" runat="server" RapidSpellWInlineHelperPage="helper.aspx"/>
</form></body></html>
