<%@ Page Language="C#" Inherits="admin2_n36" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<asp:Label ID="Label1" runat="server" />
<asp:Label ID="Label2" runat="server" />
<asp:Label ID="Label3" runat="server" />
<%= ActiveTab %>
<%= ViewMode %>
</body>
</html>
