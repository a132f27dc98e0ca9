<%@ Page Language="C#" Inherits="admin2_o4" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="Label1" runat="server" />
<div id="PageInfo" runat="server"></div>
</form>
</body>
</html>
