<%@ Page Language="C#" Inherits="admin2_xt1" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
</body>
</html>
