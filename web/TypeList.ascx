<%@ Control Language="C#" Inherits="TypeList" %>
<asp:Repeater ID="Repeater1" runat="server">
  <ItemTemplate><a href="news.aspx?id=<%# Eval("id") %>"><%# HttpUtility.HtmlEncode(Eval("class_name")) %></a> </ItemTemplate>
</asp:Repeater>
