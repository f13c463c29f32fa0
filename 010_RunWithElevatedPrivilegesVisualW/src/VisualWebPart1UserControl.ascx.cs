/*
 * Fills three labels on page load with SharePoint login names: first the caller's, then the one
 * seen inside an elevated block, and last the one seen through a site opened with a specific
 * user's token. The elevated delegate reopens the current site by its ID, ensures the sample user
 * in a web, reads that user's token and opens the site again as that user.
 */
using System;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Security;
using System.Security.Principal;

namespace RunWithElevatedPrivileges.VisualWebPart1
{
    public class VisualWebPart1UserControl : System.Web.UI.UserControl
    {
        protected Label lblSPIdentity;
        protected Label lblSPIdentityElevated;
        protected Label lblSPIdentityImpersonated;

        protected void Page_Load(object sender, EventArgs e)
        {
            SPSite currentSite = SPContext.Current.Site;
            lblSPIdentity.Text = currentSite.RootWeb.CurrentUser.LoginName;

            SPSecurity.RunWithElevatedPrivileges(delegate()
            {
                // Objects taken from SPContext keep the caller's rights, so the site must be
                // reopened inside the delegate to run elevated.
                using (SPSite site = new SPSite(currentSite.ID))
                {
                    lblSPIdentityElevated.Text = site.RootWeb.CurrentUser.LoginName;

                    using (SPWeb web = site.OpenWeb())
                    {
                        // you need to create/ensure the user in SPWeb context first!
                        string userName = @"exampledomain\sampleuser";
                        web.EnsureUser(userName);

                        SPUser user = web.SiteUsers[userName];
                        SPUserToken userToken = user.UserToken;
                        // Opening the site with this token makes CurrentUser in its webs resolve
                        // to the sample user.
                        using (SPSite userSite = new SPSite(site.ID, userToken))
                        {
                            using (SPWeb userWeb = userSite.RootWeb)
                            {
                                SPUser userUser = userWeb.CurrentUser;
                                lblSPIdentityImpersonated.Text = userUser.LoginName;
                            }
                        }
                    }
                }
            });
        }
    }
}
