<%@ Page Language="C#" Inherits="admin2_o5" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="HeaderLabel" runat="server" />
<asp:Label ID="Label3" runat="server" />
<asp:Label ID="Label1" runat="server" />
<%= encodedContent %>
<%= pageQuery %>
</form>
</body>
</html>
