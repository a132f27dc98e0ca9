<%@ Page Language="C#" Inherits="admin2_yh1" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="Label1" runat="server" />
<asp:TextBox ID="TextBox1" runat="server" />
<asp:Button ID="Button1" runat="server" Text="OK" OnClick="Button1_Click" />
<div id="PageInfo" runat="server"></div>
<asp:TextBox ID="TextBox2" runat="server" />
</form>
</body>
</html>
