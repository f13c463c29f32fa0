/*
 * On each page load, fills four labels with who the caller is as seen by three layers: the Windows
 * account the current thread runs as, plus whether it is in the Administrators group; the ASP.NET
 * request user; and the SharePoint site user.
 */
using System;
using System.Security.Principal;
using System.Web;
using System.Web.UI;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System.Web.UI.WebControls;

namespace GetIdentity.VisualWebPart1
{
    public partial class VisualWebPart1UserControl : UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            /* Current logged in identity (registered as IIS user) */
            WindowsIdentity WinIID = WindowsIdentity.GetCurrent();
            string WindowsIdentityName = WinIID.Name;
            lblWindowsIdentity.Text = WindowsIdentityName;

            /* Is current logged in user Administrator */
            WindowsPrincipal WinPrinc = new WindowsPrincipal(WinIID);
            // The label is only written when the check is true; otherwise it keeps its previous
            // text.
            if(WinPrinc.IsInRole("Administrators"))
            {
                lblIsAdmin.Text = "Ja";
            }

            /* HTTP-Context of current user */
            IPrincipal http = System.Web.HttpContext.Current.User;
            string HTTPIdentity = http.Identity.Name;
            lblHttpIdentity.Text = HTTPIdentity;

            /* Read Current User from SharePoint */
            SPUser currentuser = SPContext.Current.Web.CurrentUser;
            string userLoginName = currentuser.LoginName;
            string userDisplayname = currentuser.Name;
            string userEmail = currentuser.Email;
            Boolean userIsSiteAdmin = currentuser.IsSiteAdmin;
            // Displays the display name followed by the login name in parentheses.
            lblSPIdentity.Text = string.Format("{0} ({1})", userDisplayname, userLoginName);
        }
    }
}
