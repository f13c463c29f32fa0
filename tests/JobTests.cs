/*
 * Drives each web part, feature, SOAP service and workflow through one shared Host and checks the
 * returned HTML, status codes or redirect locations. xUnit builds a single Host for the whole
 * class and hands it to the constructor, so temp files, feature changes and workflow progress made
 * by one test stay visible to the others. Most tests pick a part with the part query parameter,
 * then match exact fragments or regexes against the markup. The workflow test chains a start
 * request, a cancel postback and a submit postback against the same task form.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // One test a job, each from the host with the shipped content.
    public class JobTests : IClassFixture<Host>
    {
        /// <summary>
        /// Shared by every test in the class, so no test can rely on a fresh state.
        /// </summary>
        readonly Host host;

        public JobTests(Host host)
        {
            this.host = host;
        }

        [Fact]
        public void ShowTimeShowsTheDateAndOnZeitTheTime()
        {
            const string part = "/default.aspx?part=ShowTimeWebPart.ShowTime.ShowTime";
            string page = host.Get(part);
            // The part shows today's date as day.month.year, for example 10.05.2024 for 10 May
            // 2024.
            Assert.Contains("<span>" + DateTime.Today.ToString("dd.MM.yyyy") + "</span>", page);
            // The radio button's generated name is read from the page rather than hard-coded. If
            // nothing matches, Groups[1].Value is an empty string and the postback then carries no
            // valid field name.
            string radio = Regex.Match(page, "name=\"([^\"]+)\" value=\"Zeit\"").Groups[1].Value;
            string answer = host.PostBack(part, radio, "Zeit").Body;
            // After the postback with value Zeit, the span holds hours and minutes instead of the
            // date.
            Assert.Matches("<span>\\d{2}:\\d{2}</span>", answer);
        }

        [Fact]
        public void CodeAccessSecurityListsTheTempFilesAsText()
        {
            // The file name contains angle brackets, so the assertion below can only pass if the
            // listing HTML-encodes names instead of emitting them as tags.
            File.WriteAllText(host.Run + "/tmp/<b>x.txt", "");
            string page = host.Send("/default.aspx?part=CodeAccessSecurityWebPart.CodeAccessSecurity.CodeAccessSecurity").Body;
            Assert.Contains("&lt;b&gt;x.txt<br/>", page);
        }

        [Theory]
        [InlineData("StatusBar.StatusBar.StatusBar")]
        [InlineData("Dialog.Dialog.Dialog")]
        public void PartLoadsItsTemplate(string type)
        {
            // Only the status is checked; OK shows that the part loaded its template, and the
            // markup is not inspected.
            Assert.Equal(HttpStatusCode.OK, host.Send("/default.aspx?part=" + type).Status);
        }

        [Fact]
        public void EvledexGridShowsTheCustomers()
        {
            // Whitespace between tags is collapsed, so the expected rows match as single strings
            // whatever the indentation.
            string page = Regex.Replace(host.Send("/default.aspx?part=Evledex.EvledexWebPart.EvledexWebPart").Body, ">\\s+<", "><");
            Assert.Contains("<th scope=\"col\">Firma</th><th scope=\"col\">Name</th><th scope=\"col\">Vorname</th>", page);
            Assert.Contains("<td>Becker AG</td><td>Becker</td><td>Petra</td>", page);
            // An empty first name is rendered as &nbsp; in its cell.
            Assert.Contains("<td>Schulz KG</td><td>Schulz</td><td>&nbsp;</td>", page);
        }

        [Fact]
        public void EvledexFeatureSetsTitleAndDescription()
        {
            // Activating the feature answers with a redirect, and the home page then shows the
            // title and description the receiver set; this change persists in the shared host.
            Assert.Equal(HttpStatusCode.Found, host.Send("/default.aspx?feature=Evledex.Features.Evledex.EvledexEventReceiver").Status);
            Assert.Contains("<h1>Evledex Demowebseite</h1><p>Angepasste Beschreibung über einen Feature Receiver</p>", host.Get("/default.aspx"));
        }

        [Fact]
        public void GetIdentityShowsTheIdentities()
        {
            string page = host.Part("GetIdentity.VisualWebPart1.VisualWebPart1");
            // The Windows identity is the account running the tests, escaped because user names
            // may contain regex metacharacters. The admin flag may be either value, since it
            // depends on that account.
            Assert.Matches("lblWindowsIdentity\">" + Regex.Escape(Environment.UserName) + "<", page);
            Assert.Matches("lblIsAdmin\">(Ja|Nein)<", page);
            Assert.Contains("lblHttpIdentity\">BEISPIEL\\anna.schmidt<", page);
            Assert.Contains("lblSPIdentity\">Anna Schmidt (BEISPIEL\\anna.schmidt)<", page);
        }

        [Fact]
        public void RunWithElevatedPrivilegesShowsThreeAccounts()
        {
            string page = host.Part("RunWithElevatedPrivileges.VisualWebPart1.VisualWebPart1");
            Assert.Contains("lblSPIdentity\">BEISPIEL\\anna.schmidt<", page);
            // The three labels show the current user, the elevated system account and the
            // impersonated account, in that order.
            Assert.Contains("lblSPIdentityElevated\">SHAREPOINT\\system<", page);
            Assert.Contains("lblSPIdentityImpersonated\">exampledomain\\sampleuser<", page);
        }

        [Fact]
        public void ListSettingsMenuLinksEveryVisibleList()
        {
            string page = host.Part("SharePointCustomActions.ListSettingsMenu");
            Assert.Contains("Alle Listen <span>Direkter Zugriff auf alle Listen.</span><ul>", page);
            Assert.Contains("<li><a href=\"/Lists/Kunde123/AllItems.aspx\"><img src=\"/_layouts/images/itgen.gif\" alt=\"\"/>Kunde 123</a> <span>Kunden</span></li>", page);
            // Exactly five list entries are expected, and the workflow history list must not
            // appear in the menu.
            Assert.Equal(5, Regex.Matches(page, "<li>").Count);
            Assert.DoesNotContain("Workflowverlauf", page);
        }

        [Fact]
        public void LokaleListenShowsEachListWithItsMenu()
        {
            string page = host.Part("LokaleListen.LokaleListen.LokaleListen");
            Assert.Equal(6, Regex.Matches(page, "Zur Liste gehen").Count);
            // The second menu link begins with the loopback address and a port that changes per
            // run, so this match stops at the colon and the remainder is checked separately.
            Assert.Contains("<td><a href=\"/Lists/Staedte\">Städte</a><ul><li><a href=\"/Lists/Staedte\">Zur Liste gehen</a> <span></span></li>"
                + "<li><a href=\"http://127.0.0.1:", page);
            Assert.Contains("/_layouts/listedit.aspx?List=dc488e0b-90a1-4a1d-8999-04bed5ad2d5e\">Einstellungen der Liste</a> <span></span></li></ul></td><td>10.05.2024 14:05:00</td>", page);
        }

        [Fact]
        public void CitiesPerCountryShowsCitiesUnderTheirCountries()
        {
            string page = host.Send("/default.aspx?part=ALREVIO.CitiesPerCountryWebpart.CitiesPerCountryWebpart").Body;
            // Cities are indented by four &nbsp; under their country, Ö is emitted as &#214;, and
            // a country with no cities is still listed.
            Assert.Contains("Liste 1<br/></b>Deutschland<br/>&nbsp;&nbsp;&nbsp;&nbsp;Berlin<br/>&nbsp;&nbsp;&nbsp;&nbsp;Hamburg<br/>"
                + "&#214;sterreich<br/>&nbsp;&nbsp;&nbsp;&nbsp;Wien<br/>&nbsp;&nbsp;&nbsp;&nbsp;Graz<br/>Bosnien &amp; Herzegowina<br/><b>", page);
            Assert.Contains("<option value=\"3\">Bosnien &amp; Herzegowina</option>", page);
        }

        [Fact]
        public void CustomWcfServiceReturnsTheListTitles()
        {
            // A raw SOAP envelope for GetLists is posted together with the matching SOAPAction
            // value.
            string answer = host.Send("/_vti_bin/CustomWcfService.svc", null, "\"http://tempuri.org/IService1/GetLists\"",
                "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><GetLists xmlns=\"http://tempuri.org/\"/></s:Body></s:Envelope>").Body;
            // Titles are taken from every string element of the reply and compared in order;
            // unlike the menu, the workflow history list is included here.
            Assert.Equal(new[] { "Kunde 123", "Länder", "Städte", "Angebote", "Aufgaben", "Workflowverlauf" },
                Regex.Matches(answer, ":string>([^<]+)<").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void AngebotWorkflowRunsFromStartToTheSubmittedOffer()
        {
            // Starting the workflow on item 1 creates a task due two days from today, and the
            // regex captures the task form URL that the later postbacks target.
            string page = host.Get("/default.aspx?workflow=AngebotWorkflow.Workflow1.Workflow1&list=Angebote&item=1");
            Match task = Regex.Match(page, "<a href=\"(/_layouts/AngebotWorkflow/GetAngebotData.aspx[^\"]*)\">Neues Angebot :Büromöbel für Becker AG</a> \\| BEISPIEL\\\\anna.schmidt \\| "
                + DateTime.Today.AddDays(2).ToString("yyyy-MM-dd") + " \\| Nicht begonnen</li>");
            // The page is used as the failure message, so a mismatch shows the rendered task list.
            Assert.True(task.Success, page);
            Assert.Contains("<li>Der Workflow wurde gestartet |  | 1</li>", page);

            string form = task.Groups[1].Value;
            Host.Response cancel = host.PostBack(form, "Cancel", "Abbrechen");
            // Cancelling redirects to the list's workflow settings page; the ID varies, so it only
            // has to be digits.
            Assert.Matches("^http://127.0.0.1:\\d+/_layouts/WrkSetng.aspx\\?List=b959ce9b-5474-4327-a5de-cac1a8f9c894&ID=\\d+$", cancel.Location);

            // The price uses a comma as the decimal separator. The reply to the submit is only a
            // script that closes the modal dialog.
            Host.Response submit = host.PostBack(form, "Kundenname", "Becker AG", "Angebotspreis", "1500,50", "Submit", "Senden");
            Assert.Equal("<script type=\"text/javascript\"> window.frameElement.commonModalDialogClose(1, 'null'); </script>", submit.Body);
            // Reloading the form shows that the submitted price was stored.
            Assert.Contains("value=\"1500,50\"", host.Get(form));
            page = host.Get("/default.aspx?list=Angebote&item=1");
            Assert.Contains("| Abgeschlossen</li>", page);
            // The completed run logs the customer and the sum, and this entry ends in -1 where the
            // start entry ended in 1.
            Assert.Contains("<li>Der Kunde ist 'Becker AG', die Angebotssumme 1500,50€ |  | -1</li>", page);
        }
    }
}
