<%@ Page Language="C#" %>
<%@ Register TagPrefix="RapidSpell" Namespace="Zallavio.RapidSpell" Assembly="Zallavio.RapidSpellWeb" %>
<html><head><title>Spell Check</title></head><body>
<RapidSpell:RapidSpellWeb id="rsw1" runat="server"/>
</body></html>
