<%@ Page Language="C#" Inherits="news" %>
<%@ Register TagPrefix="uc" TagName="top" Src="top.ascx" %>
<%@ Register TagPrefix="uc" TagName="search" Src="search.ascx" %>
<%@ Register TagPrefix="uc" TagName="bottom" Src="bottom.ascx" %>
<html>
<body>
<form id="form1" runat="server">
<uc:top ID="Top1" runat="server" />
<h2><asp:Label ID="Label4" runat="server" /></h2>
<asp:DataList ID="DataList1" runat="server">
  <ItemTemplate><a href="NewsShow.aspx?id=<%# Eval("id") %>"><%# HttpUtility.HtmlEncode(Eval("title")) %></a> <%# Eval("data") %></ItemTemplate>
</asp:DataList>
<asp:Label ID="Label1" runat="server" /><asp:Label ID="Label2" runat="server" /><asp:Label ID="Label3" runat="server" />
<asp:HyperLink ID="HyperLink1" runat="server" Text="首页" />
<asp:HyperLink ID="Hyperlink2" runat="server" Text="上一页" />
<asp:HyperLink ID="Hyperlink3" runat="server" Text="下一页" />
<asp:HyperLink ID="Hyperlink4" runat="server" Text="尾页" />
<uc:search ID="Search1" runat="server" />
<h3>热门新闻</h3>
<asp:DataList ID="DataList2" runat="server">
  <ItemTemplate><a href="NewsShow.aspx?id=<%# Eval("id") %>"><%# HttpUtility.HtmlEncode(Eval("title")) %></a></ItemTemplate>
</asp:DataList>
<uc:bottom ID="bottom" runat="server" />
</form>
</body>
</html>
