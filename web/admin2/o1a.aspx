<%@ Page Language="C#" Inherits="admin2_o1a" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<%= PageToken %>
</body>
</html>
