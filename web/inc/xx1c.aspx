<%@ Page Language="C#" Inherits="inc_xx1c" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<form id="form1" runat="server">
<%= RequestStamp %>
</form>
</body>
</html>
