<%@ Page Language="C#" Inherits="AngebotWorkflow.Layouts.AngebotWorkflow.GetAngebotData" %>
<html>
<body>
<form id="form1" runat="server">
<asp:Label ID="Label1" runat="server" Text="Kundenname" /> <asp:TextBox ID="Kundenname" runat="server" /><br />
<asp:Label ID="Label2" runat="server" Text="Angebotspreis" /> <asp:TextBox ID="Angebotspreis" runat="server" /><br />
<asp:Button ID="Submit" runat="server" Text="Senden" OnClick="SubmitClick" />
<asp:Button ID="Cancel" runat="server" Text="Abbrechen" OnClick="CancelClick" />
</form>
</body>
</html>
