<%@ Page Language="C#" Inherits="admin2_o4c" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
</body>
</html>
