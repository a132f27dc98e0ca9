<%@ Page Language="C#" Inherits="admin2_o5c" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
</body>
</html>
