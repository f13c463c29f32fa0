<%@ Control Language="C#" Inherits="Evledex.EvledexWebPart.EvledexWebPartUserControl" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<SharePoint:SPGridView ID="gridViewCustomers" runat="server" />
