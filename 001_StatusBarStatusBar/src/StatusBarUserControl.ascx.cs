/*
 * Its page-load handler is empty, so this code-behind adds no behavior when the page loads.
 */
using System;
using System.Web.UI;

namespace StatusBar.StatusBar
{
    public class StatusBarUserControl : UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
