<%@ Page Language="C#" Inherits="ConfigPage" %>
<%@ Register Src="~/control_dhdb.ascx" TagPrefix="uc" TagName="dhdb" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<uc:dhdb ID="Database" runat="server" />
</body>
</html>
