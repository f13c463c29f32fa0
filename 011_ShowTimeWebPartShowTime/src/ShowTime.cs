using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace ShowTimeWebPart.ShowTime
{
    [ToolboxItem(false)]
    public class ShowTime : WebPart
    {
        private Label _CurrentTime;
        // Kept in the view state, so a postback that doesn't change the selection keeps it.
        private bool _ShowTimeOnly
        {
            get { return ViewState["ShowTimeOnly"] as bool? ?? false; }
            set { ViewState["ShowTimeOnly"] = value; }
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            this.Controls.Add(new LiteralControl("Bitte wählen: "));
            // AutoPostBack makes each selection post back at once.
            var rd = new RadioButtonList { AutoPostBack = true };
            rd.Items.Add("Datum");
            rd.Items.Add("Zeit");
            rd.SelectedIndexChanged += RadioButtonClick;
            _CurrentTime = new Label();
            this.Controls.Add(rd);
            this.Controls.Add(_CurrentTime);
        }
        void RadioButtonClick(object sender, EventArgs e)
        {
            // Item texts double as values, so SelectedValue is "Zeit" or "Datum"; the event fires
            // only when the selection changes, and the flag keeps its value until then.
            _ShowTimeOnly = ((RadioButtonList)sender).SelectedValue == "Zeit";
        }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Runs after postback events, so the flag set by the click handler is already applied.
            if (_ShowTimeOnly == true)
                _CurrentTime.Text = DateTime.Now.ToShortTimeString();
            else _CurrentTime.Text = DateTime.Now.ToShortDateString();  
        }
    }
}
