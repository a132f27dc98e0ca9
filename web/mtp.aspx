<%@ Page Language="C#" Inherits="SitePage" %>
<%@ Register Src="~/control_dhdb.ascx" TagPrefix="uc" TagName="dhdb" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<uc:dhdb ID="Database" runat="server" />
<asp:Label ID="Labeljs" runat="server" />
<%= Segment1 %>
<%= Segment2 %>
<%= Segment3 %>
<%= Segment4 %>
<%= Segment5 %>
<%= Segment6 %>
<%= Segment7 %>
<%= Segment8 %>
<%= PageHeader %>
<%= StartTime %>
</body>
</html>
