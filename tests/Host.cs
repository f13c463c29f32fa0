/*
 * Each Host runs its own host process from its own temporary folder and port, so several hosts
 * never share content or state. The constructor returns only once /default.aspx answers 200, so
 * callers can send requests right away. Send carries every request and hands back status, Location
 * and body without following redirects or throwing on error status; Get, Part and PostBack build
 * on it. Output gathers stdout and stderr from the process's reader threads, so anyone reading it
 * locks it. Dispose stops the process and deletes the folder, which removes the changed content
 * copy.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace Tests
{
    // Starts the host (stubs/start.sh) on a free port with a copy of the content file, changed by
    // the caller where a test needs other content, and stops it afterwards.
    public class Host : IDisposable
    {
        /// <summary>
        /// For a base directory such as &lt;root&gt;/tests/bin/Debug/&lt;framework&gt;/, four steps
        /// up give &lt;root&gt;/, where stubs/ is looked for.
        /// </summary>
        static readonly string Top = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../"));
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so every Host gets a folder name of
        /// its own.
        /// </summary>
        public readonly string Run = Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Written from the process's reader threads, so every access, here and in tests, locks
        /// this object.
        /// </summary>
        public readonly StringBuilder Output = new StringBuilder();
        readonly Process process;
        readonly string url;

        public Host() : this(content => { }) { }

        protected Host(Action<XElement> change)
        {
            Directory.CreateDirectory(Run);
            XDocument content = XDocument.Load(Top + "stubs/site/App_Data/content.xml");
            change(content.Root);
            content.Save(Run + "/content.xml");
            // Port 0 lets the system pick a free port. The listener is stopped again so that the
            // host can bind that port itself.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            url = "http://127.0.0.1:" + port;
            // Both paths are quoted so that spaces in them survive bash's word splitting.
            ProcessStartInfo start = new ProcessStartInfo("bash", "\"" + Top + "stubs/start.sh\" " + port + " \"" + Run + "/content.xml\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            start.EnvironmentVariables["RUN"] = Run;
            process = Process.Start(start);
            // The handlers must be attached before BeginOutputReadLine and BeginErrorReadLine,
            // which start raising them. At end of stream, e.Data is null and adds an empty line.
            process.OutputDataReceived += (s, e) => { lock (Output) Output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (Output) Output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Send returns an empty Response with status 0 while nothing listens, so the loop
            // keeps polling. It throws at i == 120, after 121 failed tries about a second apart.
            for (int i = 0; Send("/default.aspx").Status != HttpStatusCode.OK; i++)
            {
                if (i == 120) throw new Exception("the host did not start: " + Output);
                Thread.Sleep(1000);
            }
        }

        public class Response
        {
            public HttpStatusCode Status;
            public string Location;
            public string Body;
        }

        public Response Send(string path, NameValueCollection form = null, string soapAction = null, string body = null)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url + path);
            // Redirects are not followed, so callers see the redirect status and Location
            // themselves.
            request.AllowAutoRedirect = false;
            request.Timeout = 120000;
            if (form != null)
                body = string.Join("&", form.AllKeys.Select(k => k + "=" + HttpUtility.UrlEncode(form[k])));
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = soapAction == null ? "application/x-www-form-urlencoded" : "text/xml; charset=utf-8";
                if (soapAction != null) request.Headers["SOAPAction"] = soapAction;
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                using (Stream stream = request.GetRequestStream()) stream.Write(bytes, 0, bytes.Length);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = (HttpWebResponse)e.Response;
            }
            catch (WebException)
            {
                // With no response at all, such as a refused connection or a timeout, the result
                // has status 0 and Location and Body are null.
                return new Response();
            }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return new Response { Status = response.StatusCode, Location = response.Headers["Location"], Body = reader.ReadToEnd() };
        }

        public string Get(string path)
        {
            Response response = Send(path);
            if (response.Status != HttpStatusCode.OK) throw new Exception(path + ": " + response.Status + " " + response.Body);
            // The body is HTML-decoded so tests can look for plain text such as quotes and
            // umlauts.
            return HttpUtility.HtmlDecode(response.Body);
        }

        public string Part(string type)
        {
            return Get("/default.aspx?part=" + type);
        }

        // Posts the page back with its view state and the fields given.
        public Response PostBack(string path, params string[] fields)
        {
            // The page is fetched first because the postback must carry its current __VIEWSTATE
            // and __EVENTVALIDATION.
            string page = Send(path).Body;
            NameValueCollection form = new NameValueCollection();
            foreach (string name in new[] { "__VIEWSTATE", "__EVENTVALIDATION" })
                form[name] = HttpUtility.HtmlDecode(Regex.Match(page, "id=\"" + name + "\" value=\"([^\"]*)\"").Groups[1].Value);
            // fields holds name, value pairs. A later pair with the same name replaces the earlier
            // value, including a hidden field.
            for (int i = 0; i < fields.Length; i += 2)
                form[fields[i]] = fields[i + 1];
            // The raw Response is returned, with no status check and no HTML decoding, unlike Get.
            return Send(path, form);
        }

        public void Dispose()
        {
            // SIGTERM goes to the bash process started above, and at most 30 seconds are then
            // allowed for it to exit.
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            process.WaitForExit(30000);
            Directory.Delete(Run, true);
        }
    }
}
