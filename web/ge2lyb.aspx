<%@ Page Language="C#" Inherits="PagedContentPage" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
</body>
</html>
