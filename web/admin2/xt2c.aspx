<%@ Page Language="C#" Inherits="admin2_xt2c" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
</body>
</html>
