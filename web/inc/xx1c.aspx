<%@ Page Language="C#" Inherits="inc_xx1c" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<%= RequestStamp %>
</body>
</html>
