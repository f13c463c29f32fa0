/*
 * Serves as the edit form for a workflow task item. OnLoad reads the list GUID and item ID from
 * the request, loads that task, and on the first request fills the two text boxes from the task's
 * fields. SubmitClick writes the box values back with SPWorkflowTask.AlterTask, then closes the
 * hosting modal dialog. CancelClick redirects instead. SubmitClick relies on _TaskListItem, which
 * OnLoad sets on every request, postbacks included, before click handlers run.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Web;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.WebControls;

namespace AngebotWorkflow.Layouts.AngebotWorkflow
{
    public class GetAngebotData : LayoutsPageBase
    {
        string _ListGuid;
        string _ListItemId;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox Kundenname;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox Angebotspreis;
        protected System.Web.UI.WebControls.Button Submit;
        protected System.Web.UI.WebControls.Button Cancel;
        SPList _TaskList;
        SPListItem _TaskListItem;

        protected override void OnLoad(EventArgs ea)
        {
            base.OnLoad(ea);

            try
            {
                _ListGuid = Request.Params["List"];
                _ListItemId = Request.Params["ID"];
                _TaskList = SPContext.Current.Web.Lists[new Guid(_ListGuid)];
                _TaskListItem = _TaskList.GetItemById(Convert.ToInt32(_ListItemId));

                // Fill the boxes only on the first request, so values the user typed survive the
                // postback that raises SubmitClick.
                if (!Page.IsPostBack)
                {
                    Kundenname.Text = _TaskListItem["Kundenname"] as string;
                    // A non-string field value gives null through "as", which leaves the box
                    // empty.
                    Angebotspreis.Text = _TaskListItem["Angebotspreis"] as string;
                }
            }
            catch (Exception ex)
            {
                SPUtility.TransferToErrorPage(String.Format(CultureInfo.CurrentCulture, "Error occured while associating Workflow template. {0}", ex.Message));
            }
        }

        protected void SubmitClick(object sender, EventArgs e)
        {
            try
            { 
                Hashtable _AlteredTaskPropertiesHash = new Hashtable();
                _AlteredTaskPropertiesHash["Kundenname"] = Kundenname.Text;
                _AlteredTaskPropertiesHash["Angebotspreis"] = Angebotspreis.Text;
                // The keys are the field internal names that the workflow's ExecuteTaskChanged
                // looks up. Changing the task is what raises the workflow's taskChanged event.
                SPWorkflowTask.AlterTask(_TaskListItem, _AlteredTaskPropertiesHash, true);

                Page.Response.Clear();
                // Returns dialog result 1 and the literal string 'null' to the client-side dialog
                // close call.
                Page.Response.Write(String.Format(CultureInfo.InvariantCulture, "<script type=\"text/javascript\"> window.frameElement.commonModalDialogClose(1, '{0}'); </script>", "null"));
                // Response.End aborts the thread with a ThreadAbortException. The empty catch
                // below swallows it so a successful submit is not sent to the error page.
                Page.Response.End();
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                SPUtility.TransferToErrorPage(String.Format(CultureInfo.CurrentCulture, "Error occured while associating Workflow template. {0}", ex.Message));
            }
        }

        protected void CancelClick(object sender, EventArgs e)
        {
            // Passes the current query string along to the workflow settings page under _layouts.
            SPUtility.Redirect("WrkSetng.aspx", SPRedirectFlags.CheckUrl | SPRedirectFlags.RelativeToLayoutsPage, HttpContext.Current, Page.ClientQueryString);
        }
    }
}
