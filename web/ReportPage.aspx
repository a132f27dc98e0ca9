<%@ Page Language="C#" Inherits="ReportPage" %>
<%@ Register Src="~/control_dhdb.ascx" TagPrefix="uc" TagName="dhdb" %>
<%@ Register Src="~/control_dhzj.ascx" TagPrefix="uc" TagName="dhzj" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<form id="form1" runat="server">
<uc:dhzj ID="ZjPanel" runat="server" />
<asp:Label ID="Label1" runat="server" />
<asp:TextBox ID="TextBox1" runat="server" />
<uc:dhdb ID="DbPanel" runat="server" />
<asp:Label ID="Labeljs" runat="server" />
<%= PageNumberText %>
<%= ItemId %>
</form>
</body>
</html>
