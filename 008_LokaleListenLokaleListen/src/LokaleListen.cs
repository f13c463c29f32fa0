/*
 * Shows a SharePoint web part with a grid fed by an SPDataSource in List mode: a title column with
 * a two-entry drop-down menu and a created-date column. CreateChildControls builds the data
 * source, menu template, grid and columns, and OnPreRender binds the grid unless an error
 * occurred. Any exception goes to HandleException, which sets _Error, replaces all child controls
 * with error labels and writes the message and stack trace to the SharePoint trace log. Because
 * OnPreRender checks _Error, a failure while building controls skips the later DataBind on a grid
 * that may never have been created.
 */
using System;
using System.ComponentModel;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint.Administration;
using System.Web.UI.WebControls;
using System.Web.UI;
using Microsoft.SharePoint.WebControls;

namespace LokaleListen.LokaleListen
{
    [ToolboxItemAttribute(false)]
    public class LokaleListen : WebPart
    {
        protected override void CreateChildControls()
        {
            try
            {
                var dataSource = new SPDataSource() { DataSourceMode = SPDataSourceMode.List };
                this.Controls.Add(dataSource);

                // The %URL%, %WEBURL% and %ID% tokens are filled for each row through the
                // TokenNameAndValueFields mapping of the menu field below, which finds this menu
                // by its ID.
                var menu = new MenuTemplate()
                {
                    ID = "ListMenu",
                    CompactMode = true,
                    Controls =
                    {
                        new MenuItemTemplate()
                        {
                            Text = "Zur Liste gehen",
                            ClientOnClickNavigateUrl = "%URL%"
                        },
                        new MenuItemTemplate()
                        {
                            Text = "Einstellungen der Liste",
                            ClientOnClickNavigateUrl = "%WEBURL%/_layouts/listedit.aspx?List=%ID%"
                        }
                    }
                };
                this.Controls.Add(menu);

                this._GridView = new SPGridView()
                        {
                            DataSource = dataSource,
                            AutoGenerateColumns = false
                        };
                this.Controls.Add(this._GridView);

                // With NavigateUrlFormat "{0}", the title link is the __spRootFolderUrl value
                // unchanged.
                var menuField = new SPMenuField()
                {
                    MenuTemplateId = menu.ID,
                    HeaderText = "Titel",
                    TextFields = "__spTitle",
                    NavigateUrlFields = "__spRootFolderUrl",
                    NavigateUrlFormat = "{0}",
                    TokenNameAndValueFields = "WEBURL=__spParentWebUrl,URL=__spRootFolderUrl,ID=__spID" // field name / value pairs separated by comma
                };
                this._GridView.Columns.Add(menuField);

                var createdField = new SPBoundField()
                {
                    HeaderText = "Erstellt",
                    DataField = "__spCreated",
                };
                this._GridView.Columns.Add(createdField);
            }
            catch (Exception e)
            {
                this.HandleException(e);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            try
            {
                if (this._Error)
                    return;

                // Binding waits until PreRender, when CreateChildControls has already added the
                // grid and its columns.
                this._GridView.DataBind();
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        private SPGridView _GridView;
        private bool _Error = false;

        private void HandleException(Exception ex)
        {
            this._Error = true;
            // Clearing drops the partly built data source, menu and grid so only the error labels
            // render.
            this.Controls.Clear();
            this.Controls.Add(new Label() { CssClass = "ms-error", Text = ex.Message });
            var category = new SPDiagnosticsCategory("Web Part Name", TraceSeverity.High, EventSeverity.Error);
            // Passing the text as an argument to "{0}" keeps any braces in the message from being
            // read as format placeholders.
            SPDiagnosticsService.Local.WriteTrace(0, category, TraceSeverity.High, "{0}", ex.Message);
            this.Controls.Add(new Label() { CssClass = "ms-error", Text = ex.StackTrace });
            SPDiagnosticsService.Local.WriteTrace(0, category, TraceSeverity.High, "{0}", ex.StackTrace);
        }
    }
}
