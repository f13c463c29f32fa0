<%@ Control Language="C#" Inherits="GetIdentity.VisualWebPart1.VisualWebPart1UserControl" %>
Windows-Identität: <asp:Label ID="lblWindowsIdentity" runat="server" /><br />
Administrator: <asp:Label ID="lblIsAdmin" runat="server" Text="Nein" /><br />
HTTP-Identität: <asp:Label ID="lblHttpIdentity" runat="server" /><br />
SharePoint-Benutzer: <asp:Label ID="lblSPIdentity" runat="server" />
