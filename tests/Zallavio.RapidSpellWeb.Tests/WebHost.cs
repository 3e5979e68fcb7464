using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace Zallavio.RapidSpellWeb.Tests
{
    /// <summary>
    /// Runs page requests in-process in an ASP.NET application host over a temp copy of Site/ (pages and bin/).
    /// </summary>
    public class WebHost : MarshalByRefObject
    {
        /// <summary>
        /// One host is shared by all tests and created on the first Get.
        /// </summary>
        static WebHost host;
        public static string SiteDir;

        public static WebHost Get()
        {
            // The lock makes concurrent first calls build only one host and one site folder.
            lock (typeof(WebHost))
            {
                if (host == null)
                {
                    // A fresh site folder per process, so runs never see each other's copies.
                    SiteDir = Path.Combine(Path.GetTempPath(), "rswtest-" + Guid.NewGuid().ToString("N"));
                    string bin = Path.Combine(SiteDir, "bin");
                    Directory.CreateDirectory(bin);
                    string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                    foreach (string f in Directory.GetFiles(Path.Combine(baseDir, "Site")))
                        File.Copy(f, Path.Combine(SiteDir, Path.GetFileName(f)));
                    // Only Zallavio.*.dll goes into bin/, the folder ASP.NET loads page assemblies
                    // from.
                    foreach (string f in Directory.GetFiles(baseDir, "Zallavio.*.dll"))
                        File.Copy(f, Path.Combine(bin, Path.GetFileName(f)));
                    // The host lives in a separate AppDomain and this is a proxy to it. That is
                    // why WebHost derives from MarshalByRefObject.
                    host = (WebHost)ApplicationHost.CreateApplicationHost(typeof(WebHost), "/", SiteDir);
                    // If a file is still locked at exit, the IOException is swallowed and the
                    // folder is left behind.
                    AppDomain.CurrentDomain.ProcessExit += delegate { try { Directory.Delete(SiteDir, true); } catch (IOException) { } };
                }
                return host;
            }
        }

        /// <summary>
        /// A null lease keeps the proxy alive however long the gap between tests.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        /// <summary>Sends one request; a non-null form is posted (url-encoded). Returns the response body.</summary>
        public string Request(string page, string query, string[] form, string localAddr = "127.0.0.1")
        {
            StringWriter output = new StringWriter();
            byte[] body = null;
            if (form != null)
            {
                StringBuilder sb = new StringBuilder();
                // form must have an even length; an odd one indexes past the end.
                for (int i = 0; i < form.Length; i += 2)
                    sb.Append((i > 0 ? "&" : "") + HttpUtility.UrlEncode(form[i]) + "=" + HttpUtility.UrlEncode(form[i + 1]));
                body = Encoding.UTF8.GetBytes(sb.ToString());
            }
            HttpRuntime.ProcessRequest(new Request(page, query ?? "", output, body, localAddr));
            return output.ToString();
        }
    }

    class Request : SimpleWorkerRequest
    {
        byte[] body; string localAddr;

        public Request(string page, string query, TextWriter output, byte[] body, string localAddr) : base(page, query, output)
        {
            this.body = body; this.localAddr = localAddr;
        }

        /// <summary>
        /// Whether a body is present alone decides GET or POST.
        /// </summary>
        public override string GetHttpVerbName() { return body == null ? "GET" : "POST"; }
        public override string GetLocalAddress() { return localAddr; }
        public override string GetRemoteAddress() { return "127.0.0.1"; }
        public override string GetServerName() { return "localhost"; }
        public override byte[] GetPreloadedEntityBody() { return body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }

        public override string GetKnownRequestHeader(int index)
        {
            // The form headers are only sent with a body, so ASP.NET parses it as form fields.
            if (body != null && index == HeaderContentType) return "application/x-www-form-urlencoded";
            if (body != null && index == HeaderContentLength) return body.Length.ToString();
            // Every request reports the same desktop browser, so output that depends on the
            // browser stays the same across tests.
            if (index == HeaderUserAgent) return "Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Safari/537.36";
            return base.GetKnownRequestHeader(index);
        }
    }
}
