<%@ Page Language="C#" Inherits="Microsoft.SharePoint.WebPartPages.WebPartPage" %>
<%-- Stand-in: the host's web part page; see WebPartPage in stubs/WebControls.cs. --%>
<html>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
