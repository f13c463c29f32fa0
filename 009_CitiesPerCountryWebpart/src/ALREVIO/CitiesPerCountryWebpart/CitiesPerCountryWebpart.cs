/*
 * Web part that shows the countries-and-cities user control by loading it from the control
 * templates folder and adding it as a child control.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;

namespace ALREVIO.CitiesPerCountryWebpart
{
    [ToolboxItemAttribute(false)]
    public class CitiesPerCountryWebpart : WebPart
    {
        /// <summary>
        /// Must match the deployed .ascx location, or LoadControl fails.
        /// </summary>
        private const string AscxPath = @"~/_CONTROLTEMPLATES/CountriesAndCities/CitiesPerCountryWebpart/CitiesPerCountryUserControl.ascx";

        protected override void CreateChildControls()
        {
            Control oControl = Page.LoadControl(CitiesPerCountryWebpart.AscxPath);
            Controls.Add(oControl);
            base.CreateChildControls();
        }
    }
}
