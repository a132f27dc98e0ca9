<%@ Page Language="C#" Inherits="admin2_gwc" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
</body>
</html>
