/*
 * Hosts a user control: when the web part builds its child controls, it loads the control from its
 * template path and adds it to itself.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;

namespace Evledex.EvledexWebPart
{
    [ToolboxItem(false)]
    public class EvledexWebPart : WebPart
    {
        const string _ascxPath = @"~/_CONTROLTEMPLATES/Evledex/EvledexWebPart/EvledexWebPartUserControl.ascx";

        protected override void CreateChildControls()
        {
            Control control = Page.LoadControl(_ascxPath);
            Controls.Add(control);
        }
    }
}
