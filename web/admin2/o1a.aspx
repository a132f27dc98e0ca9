<%@ Page Language="C#" Inherits="admin2_o1a" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
<form id="form1" runat="server">
<asp:HiddenField ID="HiddenXmlValue" runat="server" />
<asp:Label ID="StatusLabel" runat="server" />
<asp:TextBox ID="TitleTextBox" runat="server" />
<asp:DropDownList ID="DropDownList1" runat="server" />
<asp:TextBox ID="NoteTextBox" runat="server" />
<asp:DropDownList ID="RankSelect" runat="server" />
<asp:DropDownList ID="DropDownList9" runat="server" />
<asp:DropDownList ID="DropDownList8" runat="server" />
<asp:DropDownList ID="DropDownList2" runat="server" />
<asp:DropDownList ID="DropDownList3" runat="server" />
<asp:DropDownList ID="DropDownList4" runat="server" />
<asp:DropDownList ID="DropDownList5" runat="server" />
<asp:DropDownList ID="DropDownList6" runat="server" />
<asp:DropDownList ID="DropDownList7" runat="server" />
<asp:DropDownList ID="DropDownList10" runat="server" />
<asp:Label ID="Label1" runat="server" />
<%= PageToken %>
</form>
</body>
</html>
