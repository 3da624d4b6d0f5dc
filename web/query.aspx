<%@ Page Language="C#" Inherits="query" %>
<%@ Register TagPrefix="uc" TagName="top" Src="top.ascx" %>
<%@ Register TagPrefix="uc" TagName="search" Src="search.ascx" %>
<%@ Register TagPrefix="uc" TagName="bottom" Src="bottom.ascx" %>
<html>
<head runat="server" id="Head1"><title>搜索</title></head>
<body>
<form id="form1" runat="server">
<uc:top ID="Top1" runat="server" />
<uc:search ID="Search1" runat="server" />
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true"
  OnPageIndexChanging="GridView1_PageIndexChanging">
  <Columns>
    <asp:TemplateField HeaderText="标题">
      <ItemTemplate><a href="NewsShow.aspx?id=<%# Eval("id") %>"><%# HttpUtility.HtmlEncode(Eval("title")) %></a></ItemTemplate>
    </asp:TemplateField>
    <asp:BoundField DataField="data" HeaderText="日期" />
  </Columns>
</asp:GridView>
<asp:Label ID="Label1" runat="server" /><asp:Label ID="Label2" runat="server" /><asp:Label ID="Label3" runat="server" />
<asp:HyperLink ID="HyperLink1" runat="server" Text="首页" />
<asp:HyperLink ID="Hyperlink2" runat="server" Text="上一页" />
<asp:HyperLink ID="Hyperlink3" runat="server" Text="下一页" />
<asp:HyperLink ID="Hyperlink4" runat="server" Text="尾页" />
<uc:bottom ID="bottom" runat="server" />
</form>
</body>
</html>
