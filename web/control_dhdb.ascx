<%@ Control Language="C#" Inherits="control_dhdb" %>
