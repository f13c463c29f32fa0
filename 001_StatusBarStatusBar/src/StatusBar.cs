using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.ComponentModel;

namespace StatusBar.StatusBar
{
    [ToolboxItemAttribute(false)]
    public class StatusBar : WebPart
    {
        // Visual Studio might automatically update this path when you change the Visual Web Part project item.
        private const string _ascxPath = @"~/_CONTROLTEMPLATES/StatusBar/StatusBar/StatusBarUserControl.ascx";
        protected override void CreateChildControls()
        {
            // The user control template must be deployed at this path, or LoadControl throws when
            // the part builds its children.
            Control control = Page.LoadControl(_ascxPath);
            // Adding it catches the control up on the page lifecycle.
            Controls.Add(control);
        }
    }
}
