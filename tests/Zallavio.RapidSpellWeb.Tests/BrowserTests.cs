using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using Xunit;

namespace Zallavio.RapidSpellWeb.Tests
{
    /// <summary>
    /// The example site started by examples/web/start.sh (nginx and fastcgi-mono-server4 on 127.0.0.1),
    /// used in Debian's headless Chromium through chromedriver (packages chromium, chromium-driver).
    /// </summary>
    public class BrowserTests : IDisposable
    {
        Process site, driver;
        string siteUrl, driverUrl, session;
        /// <summary>
        /// The W3C WebDriver key under which an element reference is returned.
        /// </summary>
        const string ElementKey = "element-6066-11e4-a52e-4f735466cecf";
        static readonly JavaScriptSerializer Json = new JavaScriptSerializer();

        /// <summary>
        /// Port 0 lets the OS pick a free port, which is read back and released for the child
        /// process to bind.
        /// </summary>
        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static bool Answers(string url)
        {
            // WebClient throws WebException for error statuses too, so only a success counts as
            // answering.
            try { using (WebClient c = new WebClient()) c.DownloadString(url); return true; }
            catch (WebException) { return false; }
        }

        static void WaitFor(Func<bool> done, int seconds, string what)
        {
            // Polls every 250 ms and throws TimeoutException naming what once seconds have passed.
            for (DateTime end = DateTime.Now.AddSeconds(seconds); !done(); Thread.Sleep(250))
                if (DateTime.Now > end) throw new TimeoutException(what);
        }

        public BrowserTests()
        {
            // Walks up from the test binaries to the folder holding examples/web/start.sh; the
            // trailing '/' is trimmed so GetDirectoryName moves up a level.
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "examples/web/start.sh"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            int port = FreePort();
            siteUrl = "http://127.0.0.1:" + port + "/";
            site = Process.Start(new ProcessStartInfo("sh", Path.Combine(root, "examples/web/start.sh") + " " + port) { UseShellExecute = false });
            int driverPort = FreePort();
            driverUrl = "http://127.0.0.1:" + driverPort;
            driver = Process.Start(new ProcessStartInfo("chromedriver", "--port=" + driverPort) { UseShellExecute = false, RedirectStandardOutput = true });
            WaitFor(() => Answers(driverUrl + "/status"), 30, "chromedriver");
            // The site gets far longer than chromedriver, as start.sh must bring up nginx and the
            // fastcgi server.
            WaitFor(() => Answers(siteUrl), 300, "example site");
            // Prompts are accepted, so the dialog's finished message does not stall the session; a
            // fresh user-data-dir keeps runs from sharing a profile.
            session = (string)Call("POST", "/session", new { capabilities = new { alwaysMatch = new Dictionary<string, object> {
                { "browserName", "chrome" }, { "unhandledPromptBehavior", "accept" },
                { "goog:chromeOptions", new { binary = "/usr/bin/chromium", args = new[] { "--headless=new", "--no-sandbox", "--disable-gpu", "--disable-quic", "--no-first-run",
                    "--disable-background-networking", "--disable-component-update", "--disable-sync",
                    "--user-data-dir=" + Path.Combine(Path.GetTempPath(), "rsw-chromium-" + Guid.NewGuid().ToString("N")) } } } } } })["sessionId"];
        }

        public void Dispose()
        {
            // A failed session delete is ignored so the driver and the site still stop.
            if (session != null) try { Call("DELETE", "/session/" + session, null); } catch (WebException) { }
            if (driver != null) driver.Kill();
            // start.sh stops nginx and the fastcgi server when it gets TERM.
            if (site != null) Process.Start("kill", "-TERM " + site.Id).WaitForExit();
        }

        Dictionary<string, object> Call(string method, string path, object body)
        {
            WebRequest req = WebRequest.Create(driverUrl + path);
            req.Method = method;
            if (body != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(Json.Serialize(body));
                req.ContentType = "application/json";
                using (Stream s = req.GetRequestStream()) s.Write(data, 0, data.Length);
            }
            WebResponse res;
            // WebDriver reports errors with an error status and a JSON body, so that body is read;
            // a failure with no response still throws.
            try { res = req.GetResponse(); }
            catch (WebException e) when (e.Response != null) { res = e.Response; }
            using (StreamReader r = new StreamReader(res.GetResponseStream()))
            {
                Dictionary<string, object> answer = Json.Deserialize<Dictionary<string, object>>(r.ReadToEnd());
                object value = answer["value"];
                if (value is Dictionary<string, object> && ((Dictionary<string, object>)value).ContainsKey("error"))
                    throw new WebException(path + ": " + ((Dictionary<string, object>)value)["message"]);
                // Values that are not objects are wrapped under "value", so callers always index
                // ["value"].
                return value as Dictionary<string, object> ?? new Dictionary<string, object> { { "value", value } };
            }
        }

        object Script(string js)
        {
            return Call("POST", "/session/" + session + "/execute/sync", new { script = js, args = new object[0] })["value"];
        }

        void Click(string css)
        {
            // css is put in single quotes inside the script, so a selector must not hold one.
            WaitFor(() => Script("return document.querySelector('" + css + "') != null") as bool? == true, 60, css);
            Dictionary<string, object> el = Call("POST", "/session/" + session + "/element", new { @using = "css selector", value = css });
            Call("POST", "/session/" + session + "/element/" + el[ElementKey] + "/click", new { });
        }

        void Type(string css, string text)
        {
            Dictionary<string, object> el = Call("POST", "/session/" + session + "/element", new { @using = "css selector", value = css });
            Call("POST", "/session/" + session + "/element/" + el[ElementKey] + "/value", new { text = text });
        }

        void SwitchToWindow(object handle)
        {
            Call("POST", "/session/" + session + "/window", new { handle = handle });
        }

        object OtherWindow(object handle)
        {
            object other = null;
            // The popup is the first handle other than the main window's.
            WaitFor(() => (other = ((System.Collections.ArrayList)Call("GET", "/session/" + session + "/window/handles", null)["value"]).ToArray().FirstOrDefault(h => !h.Equals(handle))) != null, 30, "popup");
            return other;
        }

        [Fact]
        public void LauncherDialogChangesOneWordIgnoresTheOtherAndFinishesIntoTheBox()
        {
            Call("POST", "/session/" + session + "/url", new { url = siteUrl + "Default.aspx" });
            object main = Call("GET", "/session/" + session + "/window", null)["value"];
            Type("#t1", "Thiss is sume text");
            Click("#l1 input");
            SwitchToWindow(OtherWindow(main));
            // The dialog is ready once its word field holds a word.
            WaitFor(() => (Script("return document.forms[0] && document.forms[0].word ? document.forms[0].word.value : ''") as string ?? "") != "", 60, "dialog");
            // Selects "This" and calls changeSuggestions, as choosing it by hand would.
            string pickThis = "var s = document.forms[0].suggestions; for (var i = 0; i < s.options.length; i++) if (s.options[i].text == 'This') s.selectedIndex = i; changeSuggestions();";
            Script(pickThis);
            Click("#changeButton");
            // the example's launcher turns Undo on: it brings the word back, and the next Change goes on
            Click("#undoButton");
            // The dialog page's text variable is back to the original after Undo.
            Assert.Equal("Thiss is sume text", Script("return text"));
            Script(pickThis);
            Click("#changeButton");
            // Ignoring "sume" ends the check.
            Click("#ignoreButton");
            // the finished message is accepted and the dialog closes
            try { Script("return 1"); } catch (WebException) { }
            SwitchToWindow(main);
            WaitFor(() => Script("return document.getElementById('t1').value") as string == "This is sume text", 30, "corrected text");
        }
    }
}
