<%@ Page Language="C#" Inherits="SegmentPage" %>
<%@ Register Src="~/control_dhdb.ascx" TagPrefix="uc" TagName="dhdb" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<uc:dhdb ID="DbPanel" runat="server" />
</body>
</html>
