<%@ Page Language="C#" Inherits="inc_mzlc" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
</body>
</html>
