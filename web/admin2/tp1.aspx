<%@ Page Language="C#" Inherits="admin2_tp1" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<asp:Label ID="Label1" runat="server" />
</body>
</html>
