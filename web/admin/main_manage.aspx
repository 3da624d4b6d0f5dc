<%@ Page Language="C#" Inherits="admin_main_manage" %>
<html>
<body>
<form id="form1" runat="server">
<a href="add_news.aspx">添加新闻</a> <a href="main_manage.aspx">管理新闻</a>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" DataKeyNames="id" AllowPaging="true"
  OnPageIndexChanging="GridView1_PageIndexChanging" OnRowDeleting="GridView1_RowDeleting">
  <Columns>
    <asp:BoundField DataField="id" HeaderText="ID" />
    <asp:HyperLinkField DataTextField="title" DataNavigateUrlFields="id" DataNavigateUrlFormatString="update_news.aspx?id={0}" HeaderText="标题" />
    <asp:BoundField DataField="data" HeaderText="日期" />
    <asp:CommandField ShowDeleteButton="true" DeleteText="删除" />
  </Columns>
</asp:GridView>
</form>
</body>
</html>
