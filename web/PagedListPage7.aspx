<%@ Page Language="C#" Inherits="PagedListPage7" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
</body>
</html>
