<%@ Control Language="C#" Inherits="bottom" %>
<p><%= access.web_name %></p>
