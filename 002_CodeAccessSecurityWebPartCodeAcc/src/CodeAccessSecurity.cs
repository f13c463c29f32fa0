/*
 * Renders the name of each file in the temporary folder of the running process, one per line, as
 * literal child controls of a web part.
 */
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace CodeAccessSecurityWebPart.CodeAccessSecurity
{
    /// <summary>
    /// Keeps the web part out of the designer toolbox.
    /// </summary>
    [ToolboxItem(false)]
    public class CodeAccessSecurity : WebPart
    {
        protected override void CreateChildControls()
        {
            System.IO.DirectoryInfo tempFolder = new System.IO.DirectoryInfo(System.IO.Path.GetTempPath());
            // GetFiles returns only the files directly in the folder, so subfolders are not
            // listed; an empty folder renders no output.
            foreach (var file in tempFolder.GetFiles())
            {
                 // File names are HTML-encoded, so a name containing markup characters renders as
                 // text.
                 Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(file.Name) + "<br/>"));   
            }
        }
    }
}
