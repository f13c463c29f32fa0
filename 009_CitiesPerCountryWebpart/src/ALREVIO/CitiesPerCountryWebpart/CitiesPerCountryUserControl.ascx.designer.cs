using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.WebPartPages;

namespace ALREVIO.CitiesPerCountryWebpart
{
    public partial class CitiesPerCountryUserControl
    {
        protected System.Web.UI.WebControls.Literal Literal1;
        protected System.Web.UI.WebControls.DropDownList LaenderDDL;
    }
}
