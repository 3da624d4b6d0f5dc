<%@ Control Language="C#" Inherits="top" %>
<%@ Register TagPrefix="uc" TagName="TypeList" Src="TypeList.ascx" %>
<h1><a href="index.aspx"><%= access.web_name %></a></h1>
<uc:TypeList ID="TypeList1" runat="server" />
