<%@ Page Language="C#" Inherits="admin2_htmlsc2" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
</body>
</html>
