<%@ Page Language="C#" Inherits="PageLoader" %>
<%@ Register Src="~/control_dhdb.ascx" TagPrefix="uc" TagName="dhdb" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<uc:dhdb ID="DatabaseControl" runat="server" />
<asp:Label ID="Label1" runat="server" />
<asp:Label ID="Labeljs" runat="server" />
<asp:Label ID="Label2" runat="server" />
<%= str %>
<%= ContentText %>
<%= Subfolder %>
<%= LoadTime %>
</body>
</html>
