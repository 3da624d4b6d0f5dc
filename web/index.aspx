<%@ Page Language="C#" Inherits="_Default" %>
<%@ Register TagPrefix="uc" TagName="top" Src="top.ascx" %>
<%@ Register TagPrefix="uc" TagName="bottom" Src="bottom.ascx" %>
<html>
<body>
<form id="form1" runat="server">
<uc:top ID="Top1" runat="server" />
<asp:DataList ID="DataList2" runat="server">
  <ItemTemplate>
    <h3><a href="news.aspx?id=<%# Eval("id") %>"><%# HttpUtility.HtmlEncode(Eval("class_name")) %></a></h3>
    <ul><%# newsindex((int)Eval("id")) %></ul>
  </ItemTemplate>
</asp:DataList>
<asp:DataList ID="DataList3" runat="server">
  <ItemTemplate><a href="<%# Eval("url") %>"><%# HttpUtility.HtmlEncode(Eval("name")) %></a></ItemTemplate>
</asp:DataList>
<asp:DataList ID="DataList1" runat="server">
  <ItemTemplate><a href="<%# Eval("url") %>"><img src="<%# Eval("logo") %>" alt="<%# Eval("name") %>" /></a></ItemTemplate>
</asp:DataList>
<uc:bottom ID="bottom" runat="server" />
</form>
</body>
</html>
