<%@ Page Language="C#" Inherits="PageListing" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
</body>
</html>
