<%@ Page Language="C#" Inherits="admin2_tp1c" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
</body>
</html>
