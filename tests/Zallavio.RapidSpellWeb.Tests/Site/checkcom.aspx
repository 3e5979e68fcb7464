<%@ Page Language="C#" %>
<%@ Register TagPrefix="RapidSpell" Namespace="Com.Zallavio.RapidSpell" Assembly="Zallavio.RapidSpellWeb" %>
<html><body><RapidSpell:RapidSpellWeb id="rsw1" runat="server"/></body></html>
