<%@ Page Language="C#" Inherits="news_show" %>
<%@ Register TagPrefix="uc" TagName="top" Src="top.ascx" %>
<%@ Register TagPrefix="uc" TagName="search" Src="search.ascx" %>
<%@ Register TagPrefix="uc" TagName="bottom" Src="bottom.ascx" %>
<html>
<head runat="server" id="Head1"><title>新闻</title></head>
<body>
<form id="form1" runat="server">
<uc:top ID="Top1" runat="server" />
<asp:Label ID="Label1" runat="server" /> &gt; <asp:Label ID="Label2" runat="server" />
<asp:Repeater ID="Repeater1" runat="server">
  <ItemTemplate>
    <h2><%# HttpUtility.HtmlEncode(Eval("title")) %></h2>
    <p>作者：<%# HttpUtility.HtmlEncode(Eval("oAuthor")) %> 来源：<%# HttpUtility.HtmlEncode(Eval("oSource")) %>
      日期：<%# Eval("data") %> 点击：<%# Eval("hklick") %></p>
    <div><%# Eval("contents") %></div>
  </ItemTemplate>
</asp:Repeater>
<p>下一篇：<asp:HyperLink ID="HyperLink1" runat="server" /></p>
<p>上一篇：<asp:HyperLink ID="HyperLink2" runat="server" /></p>
<uc:search ID="Search1" runat="server" />
<asp:DataList ID="DataList4" runat="server">
  <ItemTemplate><a href="NewsShow.aspx?id=<%# Eval("id") %>"><img src="<%# Eval("picurl") %>" alt="<%# HttpUtility.HtmlEncode(Eval("title")) %>" /></a></ItemTemplate>
</asp:DataList>
<asp:DataList ID="DataList2" runat="server">
  <ItemTemplate><a href="NewsShow.aspx?id=<%# Eval("id") %>"><%# HttpUtility.HtmlEncode(Eval("title")) %></a></ItemTemplate>
</asp:DataList>
<uc:bottom ID="bottom" runat="server" />
</form>
</body>
</html>
