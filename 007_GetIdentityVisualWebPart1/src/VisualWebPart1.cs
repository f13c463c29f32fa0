using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;

namespace GetIdentity.VisualWebPart1
{
    /// <summary>
    /// Hidden from the designer toolbox; the part is added through the portal instead.
    /// </summary>
    [ToolboxItemAttribute(false)]
    public class VisualWebPart1 : WebPart
    {
        // Visual Studio might automatically update this path when you change the Visual Web Part project item.
        private const string _ascxPath = @"~/_CONTROLTEMPLATES/GetIdentity/VisualWebPart1/VisualWebPart1UserControl.ascx";

        protected override void CreateChildControls()
        {
            // The user control must be loaded through the page, so it gets its markup and its
            // label fields set; the web part only hosts it.
            Control control = Page.LoadControl(_ascxPath);
            Controls.Add(control);
        }
    }
}
