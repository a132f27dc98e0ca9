<%@ Page Language="C#" Inherits="admin2_xt3" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="Label1" runat="server" />
<asp:TextBox ID="SettingBox1" runat="server" />
<asp:TextBox ID="SettingBox2" runat="server" />
<asp:TextBox ID="SettingBox3" runat="server" />
<asp:TextBox ID="SettingBox4" runat="server" />
<asp:TextBox ID="SettingBox5" runat="server" />
<asp:TextBox ID="SettingBox6" runat="server" />
<asp:TextBox ID="SettingBox7" runat="server" />
<asp:TextBox ID="SettingBox8" runat="server" />
<asp:TextBox ID="SettingBox9" runat="server" />
<asp:TextBox ID="SettingBox10" runat="server" />
<asp:Label ID="ReportLabel" runat="server" />
</form>
</body>
</html>
