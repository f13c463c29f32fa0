/*
 * Hosts a user control inside a SharePoint web part by loading its ascx file and adding it as the
 * part's only child control.
 */
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Serialization;
using System.ComponentModel;

namespace RunWithElevatedPrivileges.VisualWebPart1
{
    [ToolboxItemAttribute(false)]
    public class VisualWebPart1 : WebPart
    {
        private const string _ascxPath = @"~/_CONTROLTEMPLATES/RunWithElevatedPrivileges/VisualWebPart1/VisualWebPart1UserControl.ascx";

        protected override void CreateChildControls()
        {
            // LoadControl resolves the virtual path against the control templates folder.
            Control control = Page.LoadControl(_ascxPath);
            Controls.Add(control);
        }
    }
}
