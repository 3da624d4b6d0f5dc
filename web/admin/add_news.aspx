<%@ Page Language="C#" Inherits="admin_add_news" ValidateRequest="false" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBox" %>
<html>
<body>
<form id="form1" runat="server">
<a href="add_news.aspx">添加新闻</a> <a href="main_manage.aspx">管理新闻</a>
<asp:Label ID="Label1" runat="server" /><br />
分类 <asp:DropDownList ID="DropDownList1" runat="server" /><br />
标题 <asp:TextBox ID="TextBox1" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="TextBox1" ErrorMessage="请输入标题" /><br />
来源 <asp:TextBox ID="TextBox2" runat="server" /><br />
作者 <asp:TextBox ID="TextBox3" runat="server" /><br />
图片 <asp:TextBox ID="TextBox4" runat="server" /> <asp:Image ID="Image1" runat="server" ImageUrl="~/images/nonebig.gif" /><br />
<asp:FileUpload ID="FileUpload1" runat="server" />
<asp:Button ID="Button2" runat="server" Text="上传" OnClick="Button2_Click" CausesValidation="false" /><br />
<FTB:FreeTextBox ID="FreeTextBox1" runat="server" /><br />
<asp:Button ID="Button1" runat="server" Text="提交" OnClick="Button1_Click" />
</form>
</body>
</html>
