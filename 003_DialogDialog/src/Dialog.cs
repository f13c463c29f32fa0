using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Serialization;


namespace Dialog.Dialog
{
    /// <summary>
    /// Hidden from the designer toolbox because the part only hosts the user control loaded from
    /// the fixed path; LoadControl throws if that template is missing, and nothing else is rendered
    /// here.
    /// </summary>
    [ToolboxItem(false)]
    public class Dialog : WebPart
    {
        // The path to the ascx file that contains the code for rendering this object.
        private const string _ascxPath = @"~/_CONTROLTEMPLATES/Dialog/Dialog/DialogUserControl.ascx";

        /// <summary>
        /// This function is used to load the dynamic ascx user control that is used to control this object's
        /// layout
        /// </summary>
        protected override void CreateChildControls()
        {
            // We instantiate the dynamic ascx file
            Control control = Page.LoadControl(_ascxPath);

            // Next we add the ascx to the UI tree
            Controls.Add(control);
        }
    }
}
