/*
 * Runs the example site as an xUnit collection fixture. The constructor picks a free loopback
 * port, launches example/run on it through bash, and polls until Default.aspx answers; Dispose
 * stops the process. Tests send requests through Client, Get and Post, and use HiddenFields to
 * copy a page's state fields into the next post. Root is computed once by walking up from the test
 * binaries to the directory that holds example/run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace SpartansControls.Tests
{
    /// <summary>
    /// Starts example/run (the library built into the example site, served by Mono behind nginx)
    /// on a free loopback port for the tests, and stops it afterwards.
    /// </summary>
    public sealed class ExampleSite : IDisposable
    {
        public static readonly string Root = FindRoot();
        private readonly Process run;
        public HttpClient Client { get; }

        public ExampleSite()
        {
            // Port 0 lets the OS choose a free port; the listener is stopped at once so
            // example/run can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            run = Process.Start("bash", new[] { Path.Combine(Root, "example", "run"), port.ToString() });
            Client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + port + "/") };
            // Polls once a second. Connection failures during startup surface from .Result as
            // AggregateException and are ignored; an exited script, or five minutes without
            // success, aborts.
            for (var waited = Stopwatch.StartNew(); ; Thread.Sleep(1000))
            {
                if (run.HasExited || waited.Elapsed > TimeSpan.FromMinutes(5))
                    throw new InvalidOperationException("example/run did not serve Default.aspx");
                try
                {
                    if (Client.GetAsync("Default.aspx").Result.IsSuccessStatusCode)
                        return;
                }
                catch (AggregateException)
                {
                }
            }
        }

        /// <summary>
        /// The page's hidden fields, to post back as a browser would.
        /// </summary>
        public static Dictionary<string, string> HiddenFields(string html)
        {
            var fields = new Dictionary<string, string>();
            // Matches only hidden inputs whose attributes appear in the order type, name, id,
            // value. Values are HTML-decoded so they are posted as a browser would, and a repeated
            // name keeps its last value.
            foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                fields[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            return fields;
        }

        public string Get(string url)
        {
            return Client.GetStringAsync(url).Result;
        }

        public string Post(string url, HttpContent content, string? header = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = content };
            if (header != null)
                request.Headers.Add("X-MicrosoftAjax", header);
            HttpResponseMessage response = Client.SendAsync(request).Result;
            // Any status other than 200 fails the calling test here, so callers only ever receive
            // successful bodies.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        public void Dispose()
        {
            // Sends TERM to the bash process, then allows up to 30 seconds for it to exit before
            // releasing the client.
            Process.Start("kill", new[] { "-TERM", run.Id.ToString() }).WaitForExit();
            run.WaitForExit(30000);
            Client.Dispose();
        }

        private static string FindRoot()
        {
            string dir = AppContext.BaseDirectory;
            // Walks up parent directories; GetDirectoryName returns null at the filesystem root,
            // which ends the search with an exception.
            while (!File.Exists(Path.Combine(dir, "example", "run")))
                dir = Path.GetDirectoryName(dir) ?? throw new InvalidOperationException("no example/run above the tests");
            return dir;
        }
    }

    /// <summary>
    /// Binds the "site" collection to one ExampleSite instance shared by all its test classes.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<ExampleSite>
    {
    }
}
