<%@ Page Language="C#" Inherits="admin2_o4a" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="StatusLabel" runat="server" />
<asp:TextBox ID="TextBox1" runat="server" />
<asp:DropDownList ID="DropDownList1" runat="server" />
<asp:TextBox ID="TextBox2" runat="server" />
<asp:TextBox ID="TitleBox" runat="server" />
<asp:Label ID="Label1" runat="server" />
<%= DefaultText %>
<%= Notice %>
</form>
</body>
</html>
