/*
 * Fills a SharePoint grid with customer data on a page's first load. Page_Load finds the list by
 * its title. BindToGrid copies three fields of each item into a DataTable, adds one bound column
 * per field and binds the grid to the table's view.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;

namespace Evledex.EvledexWebPart
{
    public class EvledexWebPartUserControl : System.Web.UI.UserControl
    {
        protected SPGridView gridViewCustomers;

        protected void Page_Load(object sender, EventArgs e)
        {
            SPWeb web = SPContext.Current.Web;
            // TryGetList returns null when no list has this title; then no grid is bound.
            SPList customerList = web.Lists.TryGetList("Kunde 123");

            if (!Page.IsPostBack && customerList != null)
                BindToGrid(customerList, gridViewCustomers);
        }

        private void BindToGrid(SPList myList, SPGridView gridView)
        {
            SPListItemCollection items = myList.Items;

            System.Data.DataTable dataTable = new System.Data.DataTable();
            dataTable.Columns.Add("Company", typeof(String));
            dataTable.Columns.Add("Title", typeof(String));
            dataTable.Columns.Add("FirstName", typeof(String));

            foreach (SPListItem item in items)
            {
                System.Data.DataRow row = dataTable.Rows.Add();

                row["Company"] = item["Company"].ToString();
                // The item's Name field goes into the table's Title column, which the second grid
                // column shows under the header Name.
                row["Title"] = item["Name"].ToString();
                // A missing FirstName value becomes an empty string instead of calling ToString on
                // null.
                row["FirstName"] = item["FirstName"] != null ? item["FirstName"].ToString() : string.Empty;
            }

            // Each SPBoundField's DataField must match a DataTable column name; HeaderText is only
            // the caption shown above it.
            SPBoundField bound = new SPBoundField();
            bound.HeaderText = "Firma";
            bound.DataField = "Company";
            gridView.Columns.Add(bound);

            bound = new SPBoundField();
            bound.HeaderText = "Name";
            bound.DataField = "Title";
            gridView.Columns.Add(bound);

            bound = new SPBoundField();
            bound.HeaderText = "Vorname";
            bound.DataField = "FirstName";
            gridView.Columns.Add(bound);

            // Setting DataSource alone shows nothing; DataBind is what creates the grid rows from
            // the view.
            gridView.DataSource = dataTable.DefaultView;
            gridView.DataBind();
        }
    }
}
