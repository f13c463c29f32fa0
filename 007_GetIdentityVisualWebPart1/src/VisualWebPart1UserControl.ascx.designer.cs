namespace GetIdentity.VisualWebPart1
{
    public partial class VisualWebPart1UserControl
    {
        protected global::System.Web.UI.WebControls.Label lblWindowsIdentity;

        protected global::System.Web.UI.WebControls.Label lblIsAdmin;

        protected global::System.Web.UI.WebControls.Label lblHttpIdentity;

        protected global::System.Web.UI.WebControls.Label lblSPIdentity;
    }
}
