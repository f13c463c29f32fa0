/*
 * Renders the countries of the current SharePoint site, each followed by its cities, and binds a
 * drop-down to the same countries. Page_Load opens a list context on the current web's URL, writes
 * the headings and titles as HTML-encoded literals, then binds LaenderDDL. If any step throws, the
 * encoded exception message is appended after whatever was already written. The context is
 * disposed in finally on both paths.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using Microsoft.SharePoint;

namespace ALREVIO.CitiesPerCountryWebpart
{
    public partial class CitiesPerCountryUserControl : System.Web.UI.UserControl
    {
        private SharePointLists _Listen;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                _Listen = new SharePointLists(SPContext.Current.Web.Url);
                Controls.Add(new LiteralControl("<b><br/>Liste 1<br/></b>"));

                foreach (var land in _Listen.Laender)
                {
                    Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(land.Titel) + "<br/>"));
                    // The city query is evaluated again for each country and matches on the
                    // lookup's ID, so a country with no cities shows only its title.
                    var stLinq = from s in _Listen.Staedte
                                 where s.Land.ID == land.ID
                                 select s;

                    foreach (var stadt in stLinq)
                    {
                        Controls.Add(new LiteralControl("&nbsp;&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(stadt.Titel) + "<br/>"));
                    }
                }

                Controls.Add(new LiteralControl(@"<b><br/>Liste 2 (Verschiebung DropDown-Listen in Code Behind)<br/></b><br/>"));
                // "ID" and "Titel" are resolved by name on Land at DataBind time, so renaming
                // those properties breaks binding at runtime rather than at compile time.
                LaenderDDL.DataSource = _Listen.Laender;
                LaenderDDL.DataValueField = "ID";
                LaenderDDL.DataTextField = "Titel";
                LaenderDDL.DataBind();
            }
            catch (Exception ex)
            {
                Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(ex.Message)));
            }
            finally
            {
                // The drop-down is bound above, so the context isn't needed after Page_Load.
                _Listen?.Dispose();
            }
        }
    }
}
