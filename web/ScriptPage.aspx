<%@ Page Language="C#" Inherits="ScriptPage" %>
<%@ Register Src="~/control_dhdb.ascx" TagPrefix="uc" TagName="dhdb" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<uc:dhdb ID="DbPanel" runat="server" />
<asp:Label ID="Labeljs" runat="server" />
</body>
</html>
