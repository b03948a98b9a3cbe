/*
 * Runs the real portal site in the test process. ApplicationHost creates PortalHost in a separate
 * ASP.NET application domain over a temporary copy of the site, and test code calls Get, Post and
 * Send across that boundary, getting serializable PortalResponse copies back. Each call builds a
 * Worker, passes it to HttpRuntime and waits for EndOfRequest, while the Worker records status,
 * Location, the session cookie and the raw bytes. The session to inject and the database name
 * travel through the hosted domain's static fields, which SessionModule reads, so parallel tests
 * are turned off for the assembly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Hosting;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace NortaZo.TC.WebPortal.Tests
{
    /// <summary>A rendered response of the hosted portal.</summary>
    [Serializable]
    public class PortalResponse
    {
        /// <summary>
        /// Starts at 200 in the Worker and holds the last code ASP.NET sent.
        /// </summary>
        public int Status;
        /// <summary>
        /// Holds the Location header of a redirect, and stays null otherwise.
        /// </summary>
        public string Location;
        public string Body;
        /// <summary>
        /// Holds only the name=value part of the last Set-Cookie, or the request's own cookie when
        /// none was set, so chained calls keep one session.
        /// </summary>
        public string Cookie;
        /// <summary>The body as sent (a download's bytes).</summary>
        public byte[] Data;

        /// <summary>Text of the element with the given client id (labels, spans); Mono prefixes the master's ctl00_.</summary>
        public string Text(string id)
        {
            // Matches the first element with this id, with or without ctl00_, and takes its text
            // up to the next closing tag, HTML-decoded; it returns null when no such element
            // exists.
            Match match = Regex.Match(Body, "id=\"(ctl00_)?" + Regex.Escape(id) + "\"[^>]*>(.*?)</", RegexOptions.Singleline);
            return match.Success ? HttpUtility.HtmlDecode(match.Groups[2].Value) : null;
        }

        /// <summary>The hidden and named input fields of the form, as a postback sends them back.</summary>
        public Dictionary<string, string> Fields()
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            // Leaves out unnamed inputs, buttons of every kind and unchecked check boxes and
            // radios, as a browser does. A box counts as checked when its tag text contains
            // "checked".
            foreach (Match input in Regex.Matches(Body, "<input[^>]*>"))
            {
                string name = Attribute(input.Value, "name");
                string type = Attribute(input.Value, "type") ?? "text";
                if (name == null || type == "submit" || type == "button" || type == "image" || ((type == "checkbox" || type == "radio") && !input.Value.Contains("checked")))
                {
                    continue;
                }
                // A checked box without a value posts "on" and any other input without a value
                // posts empty; a later input with the same name overwrites an earlier one.
                fields[name] = HttpUtility.HtmlDecode(Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : string.Empty));
            }
            foreach (Match select in Regex.Matches(Body, "<select[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // The selected attribute may come before or after value, hence two alternatives.
                // Only one group matches, so joining groups 1 and 2 yields the value. Without a
                // selected option the first option is posted, and a select with no options is left
                // out.
                Match selected = Regex.Match(select.Groups[2].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"|<option[^>]*value=\"([^\"]*)\"[^>]*selected");
                Match first = Regex.Match(select.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                Match chosen = selected.Success ? selected : first;
                if (chosen.Success)
                {
                    fields[select.Groups[1].Value] = HttpUtility.HtmlDecode(chosen.Groups[1].Value + chosen.Groups[2].Value);
                }
            }
            foreach (Match area in Regex.Matches(Body, "<textarea[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
            {
                // Trims leading line breaks, because HTML drops the first newline after an opening
                // textarea tag.
                fields[area.Groups[1].Value] = HttpUtility.HtmlDecode(area.Groups[2].Value.TrimStart('\r', '\n'));
            }
            return fields;
        }

        private static string Attribute(string tag, string name)
        {
            // Needs whitespace before the name and a double-quoted value; an attribute with single
            // or no quotes gives null.
            Match match = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return match.Success ? match.Groups[1].Value : null;
        }
    }

    /// <summary>
    /// Hosts the real 003_WebPortal/site folder in its own ASP.NET runtime and runs whole page life cycles in it.
    /// A request may carry the session a successful log-in leaves: the values are put into the
    /// request's session right after ASP.NET acquired it, before the page runs.
    /// </summary>
    public class PortalHost : MarshalByRefObject
    {
        /// <summary>
        /// A proxy in the test domain to the object that lives in the hosted domain.
        /// </summary>
        private static PortalHost instance;
        private static readonly object gate = new object();

        /// <summary>
        /// pendingSession and database are touched only by code that runs in the hosted domain, so
        /// they are that domain's copies.
        /// </summary>
        private static Dictionary<string, object> pendingSession;

        /// <summary>The portal's site folder (the build writes its assemblies to site/bin).</summary>
        public static string SiteFolder
        {
            get
            {
                // Walks up from the test binaries until a folder contains 003_WebPortal; if none
                // does, GetDirectoryName reaches null and Path.Combine throws.
                string folder = AppDomain.CurrentDomain.BaseDirectory;
                while (!Directory.Exists(Path.Combine(folder, "003_WebPortal")))
                {
                    folder = Path.GetDirectoryName(folder);
                }
                return Path.Combine(folder, "003_WebPortal", "site");
            }
        }

        /// <summary>The copy of the site folder the host runs (where the site writes its files).</summary>
        public static string HostedFolder { get; private set; }

        /// <summary>
        /// The one host of this test run, on the site database named. It runs a copy of the site folder, so that a build
        /// or another test run meanwhile does not restart it.
        /// </summary>
        public static PortalHost For(string dbName)
        {
            lock (gate)
            {
                if (instance == null)
                {
                    // A new GUID folder keeps concurrent runs apart and is deleted when the
                    // process exits.
                    string site = Path.Combine(Path.GetTempPath(), "totalcontrol-site-" + Guid.NewGuid().ToString("N"));
                    copy(SiteFolder, site);
                    HostedFolder = site;
                    AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(site, true);
                    // ApplicationHost loads PortalHost in the new domain from the site's bin
                    // folder, so this assembly must be copied there first.
                    File.Copy(typeof(PortalHost).Assembly.Location, Path.Combine(site, "bin", Path.GetFileName(typeof(PortalHost).Assembly.Location)), true);
                    instance = (PortalHost)ApplicationHost.CreateApplicationHost(typeof(PortalHost), "/", site);
                }
                // Runs on every call, not just the first, so the database named last is the one
                // used.
                instance.UseDatabase(dbName);
                return instance;
            }
        }

        private static void copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string folder in Directory.GetDirectories(from))
            {
                copy(folder, Path.Combine(to, Path.GetFileName(folder)));
            }
        }

        public PortalHost()
        {
            // Registers SessionModule for the hosted application, which must happen before the
            // application starts, so it is done in the constructor that CreateApplicationHost
            // runs.
            HttpApplication.RegisterModule(typeof(SessionModule));
        }

        public override object InitializeLifetimeService()
        {
            // A null lease keeps the remoting proxy from ever expiring, so the host stays usable
            // through a long test run.
            return null;
        }

        private static string database;

        private void UseDatabase(string dbName)
        {
            database = dbName;
        }

        /// <summary>Points the site's "dbName" setting at the test database (the web configuration is loaded with the first request).</summary>
        private static void applyDatabase()
        {
            NameValueCollection settings = ConfigurationManager.AppSettings;
            // AppSettings is read-only once loaded, so reflection clears the collection's
            // IsReadOnly flag to change dbName; the comparison skips this when dbName is already
            // set.
            if (settings["dbName"] != database)
            {
                typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false, null);
                settings["dbName"] = database;
            }
        }

        /// <summary>A value of the hosted site's application state (ASP.NET keeps it in its internal application factory).</summary>
        public string ApplicationValue(string key)
        {
            // Reads the static ApplicationState of ASP.NET's internal HttpApplicationFactory by
            // reflection; a missing key gives an empty string through Convert.ToString.
            PropertyInfo state = typeof(HttpApplication).Assembly.GetType("System.Web.HttpApplicationFactory").GetProperty("ApplicationState", BindingFlags.Static | BindingFlags.NonPublic);
            return Convert.ToString(((HttpApplicationState)state.GetValue(null, null))[key]);
        }

        /// <summary>GET of a page, optionally with a session that already holds the given values.</summary>
        public PortalResponse Get(string page, string query = "", Dictionary<string, object> session = null, string cookie = null)
        {
            return Run(page, query, null, session, cookie);
        }

        /// <summary>Postback to the page that gave the previous response: its form fields, changed by the values given (query: the page's own).</summary>
        public PortalResponse Post(string page, PortalResponse previous, Dictionary<string, string> values, string eventTarget = null, Dictionary<string, object> session = null, string query = "")
        {
            // Starts from the previous page's fields, hidden state included, and lets the given
            // values override them; the previous response's cookie ties the post to its session.
            Dictionary<string, string> fields = previous.Fields();
            foreach (KeyValuePair<string, string> value in values)
            {
                fields[value.Key] = value.Value;
            }
            if (eventTarget != null)
            {
                fields["__EVENTTARGET"] = eventTarget;
            }
            // URL-encodes the fields into a form body, whose length the Worker reports in UTF-8
            // bytes.
            string body = string.Join("&", fields.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value)));
            return Run(page, query, body, session, previous.Cookie);
        }

        /// <summary>POST of a body of its own content type (e.g. a SOAP call of the web service).</summary>
        public PortalResponse Send(string page, string body, string contentType, string cookie = null, Dictionary<string, object> session = null)
        {
            return Run(page, string.Empty, body, session, cookie, contentType);
        }

        private PortalResponse Run(string page, string query, string body, Dictionary<string, object> session, string cookie, string contentType = "application/x-www-form-urlencoded")
        {
            StringWriter output = new StringWriter();
            Worker worker = new Worker(page, query, body, cookie, contentType, output);
            // Set just before ProcessRequest and cleared after it, so the session applies to this
            // request alone.
            pendingSession = session;
            HttpRuntime.ProcessRequest(worker);
            // Waits up to 60 seconds; after a timeout the response is built from whatever was
            // captured.
            worker.Done.WaitOne(60000);
            pendingSession = null;
            return new PortalResponse { Status = worker.Status, Location = worker.Location, Body = output.ToString(), Data = worker.Data.ToArray(), Cookie = worker.Cookie ?? cookie };
        }

        private class SessionModule : IHttpModule
        {
            public void Init(HttpApplication application)
            {
                // Session is available by PostAcquireRequestState, so the injected values are
                // written there; a request whose Session is null is skipped.
                application.PostAcquireRequestState += (sender, e) =>
                {
                    HttpContext context = HttpContext.Current;
                    Dictionary<string, object> values = context.Items["test-session"] as Dictionary<string, object>;
                    if (values != null && context.Session != null)
                    {
                        foreach (KeyValuePair<string, object> value in values)
                        {
                            context.Session[value.Key] = value.Value;
                        }
                    }
                };
                application.BeginRequest += (sender, e) =>
                {
                    // Runs on each request before any page reads the setting, and hands
                    // pendingSession to the request through Items.
                    applyDatabase();
                    if (pendingSession != null)
                    {
                        HttpContext.Current.Items["test-session"] = pendingSession;
                    }
                };
            }

            public void Dispose()
            {
            }
        }

        private class Worker : SimpleWorkerRequest
        {
            private readonly string body;
            private readonly string cookie;
            private readonly string contentType;
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public int Status = 200;
            public string Location;
            public string Cookie;

            public Worker(string page, string query, string body, string cookie, string contentType, TextWriter output) : base(page, query, output)
            {
                this.body = body;
                this.cookie = cookie;
                this.contentType = contentType;
            }

            public override string GetHttpVerbName()
            {
                // A null body means GET; any body, even an empty one, means POST.
                return body == null ? "GET" : "POST";
            }

            public override string GetKnownRequestHeader(int index)
            {
                if (index == HeaderCookie)
                {
                    return cookie;
                }
                if (body != null && index == HeaderContentType)
                {
                    return contentType;
                }
                if (body != null && index == HeaderContentLength)
                {
                    // Counts the same UTF-8 bytes that GetPreloadedEntityBody returns.
                    return Encoding.UTF8.GetByteCount(body).ToString();
                }
                return base.GetKnownRequestHeader(index);
            }

            public override byte[] GetPreloadedEntityBody()
            {
                return body == null ? null : Encoding.UTF8.GetBytes(body);
            }

            public override bool IsEntireEntityBodyIsPreloaded()
            {
                // The whole body is handed over at once, so the runtime does not ask for more.
                return true;
            }

            public override void SendStatus(int statusCode, string statusDescription)
            {
                Status = statusCode;
            }

            public override void SendKnownResponseHeader(int index, string value)
            {
                if (index == HeaderLocation)
                {
                    Location = value;
                }
                else if (index == HeaderSetCookie)
                {
                    // Keeps only the name=value part; with several Set-Cookie headers the last one
                    // wins.
                    Cookie = value.Split(';')[0];
                }
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (string.Equals(name, "Location", StringComparison.OrdinalIgnoreCase))
                {
                    Location = value;
                }
                else if (string.Equals(name, "Set-Cookie", StringComparison.OrdinalIgnoreCase))
                {
                    Cookie = value.Split(';')[0];
                }
            }

            public readonly MemoryStream Data = new MemoryStream();

            /// <summary>
            /// Copies the raw bytes for downloads before the base class writes them as text to the
            /// output writer.
            /// </summary>
            public override void SendResponseFromMemory(byte[] data, int length)
            {
                Data.Write(data, 0, length);
                base.SendResponseFromMemory(data, length);
            }

            public override void EndOfRequest()
            {
                // Releases Run's wait on Done once the response is complete.
                Done.Set();
            }
        }
    }
}
