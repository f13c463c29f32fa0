<%@ Control Language="C#" Inherits="RunWithElevatedPrivileges.VisualWebPart1.VisualWebPart1UserControl" %>
Benutzer: <asp:Label ID="lblSPIdentity" runat="server" /><br />
Erhöht: <asp:Label ID="lblSPIdentityElevated" runat="server" /><br />
Angenommen: <asp:Label ID="lblSPIdentityImpersonated" runat="server" />
