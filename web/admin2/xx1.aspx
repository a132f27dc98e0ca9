<%@ Page Language="C#" Inherits="admin2_xx1" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<form id="form1" runat="server">
<asp:HiddenField ID="hiddenCode" runat="server" />
<asp:HiddenField ID="Hidsc" runat="server" />
<asp:Label ID="titleLabel" runat="server" />
<asp:Label ID="contentLabel" runat="server" />
<asp:Label ID="summaryLabel" runat="server" />
<asp:Label ID="infoLabel" runat="server" />
<asp:Label ID="pagerLabel" runat="server" />
<asp:Label ID="Label1" runat="server" />
<asp:Label ID="sizeLabel" runat="server" />
<div id="PageInfo" runat="server"></div>
<%= pageParam %>
<%= sortOrder %>
<%= listKind %>
<%= keyword %>
<%= glid %>
<%= keywordType %>
</form>
</body>
</html>
