<%@ Page Language="C#" Inherits="admin2_xt1" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="Label1" runat="server" />
<asp:TextBox ID="FirstSettingBox" runat="server" />
<asp:TextBox ID="SecondSettingBox" runat="server" />
<asp:TextBox ID="SixthSettingBox" runat="server" />
<asp:TextBox ID="TextBox1" runat="server" />
<asp:TextBox ID="TextBox2" runat="server" />
<asp:TextBox ID="TextBox3" runat="server" />
<asp:TextBox ID="TextBox4" runat="server" />
<asp:TextBox ID="TextBox5" runat="server" />
<asp:TextBox ID="TextBox6" runat="server" />
<asp:DropDownList ID="DropDownList1" runat="server" />
<asp:TextBox ID="TextBox7" runat="server" />
<asp:TextBox ID="SeventhSettingBox" runat="server" />
<asp:TextBox ID="ThirdSettingBox" runat="server" />
</form>
</body>
</html>
