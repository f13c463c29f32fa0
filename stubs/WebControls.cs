// Stand-in for SharePoint's web controls, utilities, diagnostics and service attribute, and for the
// host's web part page (default.aspx), which hosts the parts as a SharePoint page does.
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Compilation;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint.Workflow;

namespace Microsoft.SharePoint.WebControls
{
    public class LayoutsPageBase : Page
    {
        // Under Mono the abort of Response.End, once a page's catch has swallowed it, is sometimes
        // not raised again, so the page would render after the ended response; the host renders
        // nothing then, as it does when the abort ends the request.
        protected override void Render(HtmlTextWriter writer)
        {
            if ((System.Threading.Thread.CurrentThread.ThreadState & System.Threading.ThreadState.AbortRequested) != 0)
                System.Threading.Thread.ResetAbort();
            else
                base.Render(writer);
        }
    }

    public class SPGridView : GridView
    {
        public SPGridView()
        {
            AutoGenerateColumns = false;
        }
    }

    public class SPBoundField : BoundField
    {
    }

    public enum SPDataSourceMode
    {
        List
    }

    // In List mode: one row per list of the current web.
    public class SPDataSource : DataSourceControl
    {
        public SPDataSourceMode DataSourceMode { get; set; }

        protected override DataSourceView GetView(string viewName)
        {
            // The view name and DataSourceMode are ignored, so this always gives the web's lists;
            // in SharePoint, List mode returns the items of one list, and ListOfLists returns a
            // web's lists.
            return new ListsView(this);
        }

        class ListsView : DataSourceView
        {
            public ListsView(IDataSource owner) : base(owner, "") { }

            protected override IEnumerable ExecuteSelect(DataSourceSelectArguments arguments)
            {
                DataTable table = new DataTable();
                foreach (string column in new[] { "__spID", "__spTitle", "__spRootFolderUrl", "__spParentWebUrl" })
                    table.Columns.Add(column);
                table.Columns.Add("__spCreated", typeof(DateTime));
                SPWeb web = SPContext.Current.Web;
                foreach (SPList list in web.Lists)
                    table.Rows.Add(list.ID, list.Title, list.RootFolderUrl, web.Url, list.Created);
                return table.DefaultView;
            }
        }
    }

    // Renders nothing by itself; an SPMenuField shows its items.
    public class MenuTemplate : Control
    {
        public bool CompactMode { get; set; }

        protected override void Render(HtmlTextWriter writer) { }
    }

    public class MenuItemTemplate : Control
    {
        public string Text { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public string ClientOnClickNavigateUrl { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write(Html(ClientOnClickNavigateUrl));
        }

        internal string Html(string url)
        {
            string image = string.IsNullOrEmpty(ImageUrl) ? "" : "<img src=\"" + HttpUtility.HtmlAttributeEncode(ImageUrl) + "\" alt=\"\"/>";
            string text = image + HttpUtility.HtmlEncode(Text);
            return (url == null ? text : "<a href=\"" + HttpUtility.HtmlAttributeEncode(url) + "\">" + text + "</a>")
                + " <span>" + HttpUtility.HtmlEncode(Description) + "</span>";
        }

        internal static string List(ControlCollection items, Func<MenuItemTemplate, string> url)
        {
            return "<ul>" + string.Concat(items.OfType<MenuItemTemplate>().Select(i => "<li>" + i.Html(url(i)) + "</li>")) + "</ul>";
        }
    }

    public class SubMenuTemplate : MenuItemTemplate
    {
        public int Sequence { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write(Html(null) + List(Controls, i => i.ClientOnClickNavigateUrl));
        }
    }

    // Each row's title as a link, with the items of its menu template; %NAME% tokens in their links
    // take the row's values named by TokenNameAndValueFields.
    public class SPMenuField : DataControlField
    {
        public string MenuTemplateId { get; set; }
        public string TextFields { get; set; }
        public string NavigateUrlFields { get; set; }
        public string NavigateUrlFormat { get; set; }
        public string TokenNameAndValueFields { get; set; }

        protected override DataControlField CreateField()
        {
            return new SPMenuField();
        }

        public override void InitializeCell(DataControlFieldCell cell, DataControlCellType cellType, DataControlRowState rowState, int rowIndex)
        {
            base.InitializeCell(cell, cellType, rowState, rowIndex);
            if (cellType == DataControlCellType.DataCell)
                cell.DataBinding += BindCell;
        }

        void BindCell(object sender, EventArgs e)
        {
            TableCell cell = (TableCell)sender;
            object row = DataBinder.GetDataItem(cell.NamingContainer);
            Func<string, string> value = field => Convert.ToString(DataBinder.GetPropertyValue(row, field.Trim()));
            string url = string.Format(NavigateUrlFormat, NavigateUrlFields.Split(',').Select(value).ToArray<object>());
            MenuTemplate menu = (MenuTemplate)Control.NamingContainer.FindControl(MenuTemplateId);
            cell.Text = "<a href=\"" + HttpUtility.HtmlAttributeEncode(url) + "\">" + HttpUtility.HtmlEncode(string.Join(" ", TextFields.Split(',').Select(value))) + "</a>"
                + MenuItemTemplate.List(menu.Controls, i => TokenNameAndValueFields.Split(',').Select(t => t.Split('='))
                    .Aggregate(i.ClientOnClickNavigateUrl, (link, t) => link.Replace("%" + t[0].Trim() + "%", value(t[1]))));
        }
    }
}

namespace Microsoft.SharePoint.WebPartPages
{
    using Microsoft.SharePoint.WebControls;

    // The host's web part page, default.aspx: ?part=<type> hosts that web part or control in the
    // page's server form; ?feature=<receiver type> activates that feature on the site collection;
    // ?list=<title>&item=<id> shows the item's workflow tasks and history, after starting the
    // workflow ?workflow=<type> on it. The web's title and description head the page.
    public class WebPartPage : Page
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Form.Controls.Add(new LiteralControl("<h1>" + HttpUtility.HtmlEncode(SPContext.Current.Web.Title) + "</h1><p>"
                + HttpUtility.HtmlEncode(SPContext.Current.Web.Description) + "</p>"));
            if (Request["part"] != null)
                Form.Controls.Add((Control)Activator.CreateInstance(BuildManager.GetType(Request["part"], true)));
            if (Request["feature"] != null)
            {
                SPFeatureReceiver receiver = (SPFeatureReceiver)Activator.CreateInstance(BuildManager.GetType(Request["feature"], true));
                receiver.FeatureActivated(new SPFeatureReceiverProperties { Feature = new SPFeature { Parent = SPContext.Current.Site } });
                Response.Redirect(Request.Path);
            }
            if (Request["list"] != null)
                ShowWorkflow(SPContext.Current.Web.Lists.TryGetList(Request["list"]).GetItemById(int.Parse(Request["item"])));
        }

        void ShowWorkflow(SPListItem item)
        {
            if (Request["workflow"] != null)
                SPWorkflow.Start(item, BuildManager.GetType(Request["workflow"], true));
            SPWeb web = new SPSite(SPContext.Current.Web.Url).RootWeb;
            StringBuilder html = new StringBuilder("<h2>Aufgaben</h2><ul>");
            SPList tasks = SPWorkflow.AssociatedList(item.ParentList, "taskList", web);
            foreach (SPListItem task in SPWorkflow.ItemsOf(tasks, item))
                html.AppendFormat("<li><a href=\"/_layouts/AngebotWorkflow/GetAngebotData.aspx?List={0}&amp;ID={1}\">{2}</a> | {3} | {4} | {5}</li>",
                    tasks.ID, task.ID, HttpUtility.HtmlEncode(task.Title), HttpUtility.HtmlEncode(task["AssignedTo"]), task["DueDate"], HttpUtility.HtmlEncode(task["Status"]));
            html.Append("</ul><h2>Workflowverlauf</h2><ul>");
            foreach (SPListItem entry in SPWorkflow.ItemsOf(SPWorkflow.AssociatedList(item.ParentList, "historyList", web), item))
                html.AppendFormat("<li>{0} | {1} | {2}</li>", HttpUtility.HtmlEncode(entry["Outcome"]), HttpUtility.HtmlEncode(entry["Description"]), entry["User"]);
            Form.Controls.Add(new LiteralControl(html + "</ul>"));
        }
    }
}

namespace Microsoft.SharePoint.Utilities
{
    [Flags]
    public enum SPRedirectFlags
    {
        CheckUrl = 1,
        RelativeToLayoutsPage = 2
    }

    public static class SPUtility
    {
        // Ends the request with an error page that shows the message.
        public static void TransferToErrorPage(string message)
        {
            // This writes the error markup into the current response, whereas SharePoint transfers
            // the request to its own error page.
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.Write("<html><body><h1>Fehler</h1><p class=\"ms-error\">" + HttpUtility.HtmlEncode(message) + "</p></body></html>");
            response.End();
        }

        public static bool Redirect(string url, SPRedirectFlags flags, HttpContext context, string queryString)
        {
            if ((flags & SPRedirectFlags.RelativeToLayoutsPage) != 0)
                url = SPContext.Current.Web.Url + "/_layouts/" + url;
            // CheckUrl is ignored and the result is always true, whereas SharePoint checks the URL
            // under that flag and can return false without redirecting.
            context.Response.Redirect(string.IsNullOrEmpty(queryString) ? url : url + "?" + queryString.TrimStart('?'));
            return true;
        }
    }
}

namespace Microsoft.SharePoint.Administration
{
    public enum TraceSeverity
    {
        /// <summary>
        /// Only High exists here, while SharePoint's TraceSeverity also has levels such as
        /// Unexpected, Medium and Verbose.
        /// </summary>
        High
    }

    public enum EventSeverity
    {
        Error
    }

    public class SPDiagnosticsCategory
    {
        public SPDiagnosticsCategory(string name, TraceSeverity traceSeverity, EventSeverity eventSeverity)
        {
            // Both severities are dropped, whereas SharePoint keeps them as the category's trace
            // and event levels.
            Name = name;
        }

        public string Name { get; private set; }
    }

    // The trace log is the server's output.
    public class SPDiagnosticsService
    {
        public static SPDiagnosticsService Local { get; } = new SPDiagnosticsService();

        public void WriteTrace(uint id, SPDiagnosticsCategory category, TraceSeverity severity, string output, params object[] data)
        {
            Console.WriteLine("TRACE {0:u} {1} {2}: {3}", DateTime.Now, category.Name, severity, string.Format(output, data));
        }
    }
}

namespace Microsoft.SharePoint.Client.Services
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BasicHttpBindingServiceMetadataExchangeEndpointAttribute : Attribute
    {
    }
}
