<%@ Control Language="C#" Inherits="control_dhzj" %>
