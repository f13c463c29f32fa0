/*
 * Checks that web parts, a layouts page and a workflow still answer with status 200 when the
 * content is broken, and that each reports its error: error spans with a stack trace, a message
 * for a missing list, no grid, an error paragraph or a history entry. Get throws on any other
 * status, so the plain calls below already check it. Through xUnit's IClassFixture, all tests in
 * the class share one BrokenHost. The host therefore starts once, and every test reads the same
 * content and the same Output log.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    // The host with broken content: a list whose created date can't be read, no lists "Städte"
    // and "Kunde 123", and a task list without the field Angebotspreis.
    public class BrokenHost : Host
    {
        /// <summary>
        /// The lambda runs on the loaded content root before Host saves its copy, so the file under
        /// stubs stays unchanged. Single throws if a list or field is absent or appears twice, and
        /// the host is then never started.
        /// </summary>
        public BrokenHost() : base(site =>
        {
            site.Elements("list").Single(l => (string)l.Attribute("title") == "Länder").SetAttributeValue("created", "gestern");
            site.Elements("list").Single(l => (string)l.Attribute("title") == "Städte").Remove();
            site.Elements("list").Single(l => (string)l.Attribute("title") == "Kunde 123").Remove();
            site.Descendants("field").Single(f => (string)f.Attribute("name") == "Angebotspreis").Remove();
        })
        {
        }
    }

    public class ErrorPathTests : IClassFixture<BrokenHost>
    {
        readonly BrokenHost host;

        public ErrorPathTests(BrokenHost host)
        {
            this.host = host;
        }

        [Fact]
        public void LokaleListenShowsAndTracesTheError()
        {
            string page = host.Part("LokaleListen.LokaleListen.LokaleListen");
            // Group 1 takes the text of an error span. The span right after it must start with
            // whitespace and "at ", which is the first line of a stack trace.
            Match error = Regex.Match(page, "<span class=\"ms-error\">([^<]+)</span><span class=\"ms-error\">\\s+at ");
            Assert.True(error.Success, page);
            Assert.Contains("at Microsoft.SharePoint.SPList.get_Created", page);
            Assert.DoesNotContain("<table", page);
            // The host's reader threads keep appending to Output, so it is read under the same
            // lock Host takes when it writes.
            lock (host.Output)
            {
                // The message must appear in the host's log as a whole line after this prefix. The
                // next assertion wants a trace line logged with the same prefix.
                Assert.Contains("Web Part Name High: " + error.Groups[1].Value + "\n", host.Output.ToString());
                Assert.Matches("Web Part Name High: +at ", host.Output.ToString());
            }
        }

        [Fact]
        public void CitiesPerCountryShowsAMissingList()
        {
            Assert.Contains("Die Liste \"Städte\" ist nicht vorhanden.", host.Part("ALREVIO.CitiesPerCountryWebpart.CitiesPerCountryWebpart"));
        }

        [Fact]
        public void EvledexWithoutItsListShowsNoGrid()
        {
            Assert.DoesNotContain("<table", host.Part("Evledex.EvledexWebPart.EvledexWebPart"));
        }

        [Fact]
        public void TaskFormForNoListShowsTheErrorPage()
        {
            // This GUID names no list in the content, so the page must give its error paragraph
            // instead of the form.
            Assert.Contains("<p class=\"ms-error\">Error occured while associating Workflow template. Die Liste 00000000-0000-0000-0000-000000000001 ist nicht vorhanden.</p>",
                host.Get("/_layouts/AngebotWorkflow/GetAngebotData.aspx?List=00000000-0000-0000-0000-000000000001&ID=1"));
        }

        [Fact]
        public void WorkflowFaultEndsInTheHistory()
        {
            string page = host.Get("/default.aspx?workflow=AngebotWorkflow.Workflow1.Workflow1&list=Angebote&item=1");
            // Takes the first link into the AngebotWorkflow layouts folder that appears on the
            // page returned after the start.
            string form = Regex.Match(page, "href=\"(/_layouts/AngebotWorkflow/[^\"]*)\"").Groups[1].Value;
            // Fields go in name, value pairs, and the price is written with a decimal comma.
            host.PostBack(form.Replace("&amp;", "&"), "Kundenname", "Becker AG", "Angebotspreis", "1500,50", "Submit", "Senden");
            page = host.Get("/default.aspx?list=Angebote&item=1");
            Assert.Contains("<li>Das Feld \"Angebotspreis\" ist nicht vorhanden. |   at Microsoft.SharePoint.SPFieldCollection.GetFieldByInternalName", page);
            // The task still has the status CreateTaskWithContentType gives it, so nothing changed
            // the task's status after the fault.
            Assert.Contains("| Nicht begonnen</li>", page);
        }
    }
}
