/*
 * Builds a submenu that lists every non-hidden list in the current SharePoint web. Each item opens
 * that list's default view. ASP.NET calls CreateChildControls to build the submenu, and the
 * control adds it to its own children.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.WebPartPages;

namespace SharePointCustomActions {
    public class ListSettingsMenu : WebControl {
        protected override void CreateChildControls() {
            SubMenuTemplate subMenuTemplate = new SubMenuTemplate();
            subMenuTemplate.Sequence = 1;
            subMenuTemplate.Text = "Alle Listen";
            subMenuTemplate.Description = "Direkter Zugriff auf alle Listen.";
            subMenuTemplate.ImageUrl = "/_layouts/images/allcontent32.png";
            // Lists come from SPContext at the time the menu is built, so a SharePoint web request
            // is required and the menu shows the lists that exist at that moment.
            foreach (SPList list in SPContext.Current.Web.Lists) {
                if (!list.Hidden) {
                    MenuItemTemplate menuItemTemplate = new MenuItemTemplate();
                    menuItemTemplate.Text = list.Title;
                    menuItemTemplate.Description = list.Description;
                    menuItemTemplate.ImageUrl = list.ImageUrl;
                    // The browser navigates straight to the list's default view, without a
                    // postback.
                    menuItemTemplate.ClientOnClickNavigateUrl = list.DefaultViewUrl;
                    subMenuTemplate.Controls.Add(menuItemTemplate);
                }
            }
            this.Controls.Add(subMenuTemplate);
        }
        
        /// <summary>
        /// This only calls the base implementation and adds no behaviour.
        /// </summary>
        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);
        }
    }
}
