<%@ Control Language="C#" Inherits="ALREVIO.CitiesPerCountryWebpart.CitiesPerCountryUserControl" %>
<asp:Literal ID="Literal1" runat="server" />
<asp:DropDownList ID="LaenderDDL" runat="server" />
