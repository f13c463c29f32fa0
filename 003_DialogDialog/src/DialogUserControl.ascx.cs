/*
 * Declares an ASP.NET user control whose page-load handler does nothing.
 */
using System;
using System.Web.UI;

namespace Dialog.Dialog
{
    public class DialogUserControl : UserControl
    {

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
