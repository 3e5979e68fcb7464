using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Zallavio.Conveyor.ReverseProxyService;

namespace Zallavio.Conveyor.Tests
{
    /// <summary>
    /// A proxy in front of a small site; both listen here and the test talks to 127.0.0.1 only.
    /// </summary>
    public class ReverseProxyServerTests : IDisposable
    {
        private readonly HttpListener site = new HttpListener();
        private readonly int sitePort = TestPlace.FreePort();
        private readonly ProxyServers proxyServers = new ProxyServers();
        private readonly ManualResetEventSlim heldArrived = new ManualResetEventSlim(), released = new ManualResetEventSlim();

        public ReverseProxyServerTests()
        {
            TestPlace.Use();
            site.Prefixes.Add("http://127.0.0.1:" + sitePort + "/");
            site.Start();
            Task.Run(() =>
            {
                while (site.IsListening)
                {
                    HttpListenerContext context;
                    try { context = site.GetContext(); } catch (Exception) { return; }
                    var path = context.Request.Url.AbsolutePath;
                    if (path == "/login")
                    {
                        context.Response.StatusCode = 302;
                        context.Response.RedirectLocation = "http://127.0.0.1:" + sitePort + "/home";
                    }
                    else if (path == "/echo")
                    {
                        var h = context.Request.Headers;
                        var text = h["Forwarded"] + "|" + h["X-Forwarded-Host"] + "|" + h["X-Forwarded-Proto"] + "|" + context.Request.Url.Authority;
                        var bytes = Encoding.UTF8.GetBytes(text);
                        context.Response.ContentType = "text/plain";
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                    else if (path == "/elsewhere")
                    {
                        context.Response.StatusCode = 302;
                        context.Response.RedirectLocation = "https://127.0.0.1:" + context.Request.QueryString["port"] + "/home";
                    }
                    else if (path == "/held")
                    {
                        var held = context;
                        heldArrived.Set();
                        Task.Run(() =>
                        {
                            released.Wait(10000);
                            held.Response.StatusCode = 302;
                            held.Response.RedirectLocation = "/home";
                            held.Response.Close();
                        });
                        continue;
                    }
                    else if (path == "/release")
                    {
                        released.Set();
                        context.Response.StatusCode = 302;
                        context.Response.RedirectLocation = "/home";
                    }
                    else if (path == "/post")
                    {
                        var bytes = Encoding.UTF8.GetBytes(new StreamReader(context.Request.InputStream).ReadToEnd().Length.ToString());
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    context.Response.Close();
                }
            });
        }

        public void Dispose()
        {
            proxyServers.Stop();
            site.Close();
        }

        private ReverseProxyServer StartProxy(int port, bool useSSL)
        {
            var proxy = TestPlace.Proxy("http://127.0.0.1:" + sitePort + "/", port, new ConveyorGUID("web"), "web", useSSL, "", false, new UserSettings2(), proxyServers);
            proxyServers.Add(proxy, action => action());
            proxy.AddAndStart();
            return proxy;
        }

        /// <summary>A GET, or a POST of postBody (sent with Expect: 100-continue) when one is given.</summary>
        private static HttpWebResponse Get(string url, string postBody = null, string host = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            if (host != null)
            {
                request.Host = host;
            }
            request.AllowAutoRedirect = false;
            request.Proxy = null;
            request.Timeout = 20000;
            request.ServerCertificateValidationCallback = (s, c, ch, e) => true;
            try
            {
                if (postBody != null)
                {
                    request.Method = "POST";
                    var bytes = Encoding.ASCII.GetBytes(postBody);
                    request.GetRequestStream().Write(bytes, 0, bytes.Length);
                }
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException exception) when (exception.Response != null)
            {
                return (HttpWebResponse)exception.Response;
            }
        }

        private static string Read(HttpWebResponse response)
        {
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void ProxiesTheSiteRewritesRedirectsAnswersCertificateCapturesAndStops()
        {
            var port = TestPlace.FreePort();
            var proxy = StartProxy(port, false);
            var proxyAuthority = "127.0.0.1:" + port;
            var captured = new TaskCompletionSource<RequestResponsePair>();
            proxy.NewRequestAdded += (o, e) =>
            {
                if (e.RequestResponsePair.Request.RequestUri.AbsolutePath == "/echo")
                {
                    captured.TrySetResult(e.RequestResponsePair);
                }
            };

            Assert.Equal("host=" + proxyAuthority + "; proto=http|" + proxyAuthority + "|http|127.0.0.1:" + sitePort,
                Read(Get("http://" + proxyAuthority + "/echo")));
            Assert.Equal("3000", Read(Get("http://" + proxyAuthority + "/post", new string('x', 3000))));

            using (var redirect = Get("http://" + proxyAuthority + "/login"))
            {
                Assert.Equal(HttpStatusCode.Found, redirect.StatusCode);
                Assert.Equal("http://" + proxyAuthority + "/home", redirect.Headers["Location"]);
            }

            using (var certificateResponse = Get("http://" + proxyAuthority + "/conveyor.crt"))
            using (var body = new MemoryStream())
            {
                Assert.Equal(HttpStatusCode.OK, certificateResponse.StatusCode);
                certificateResponse.GetResponseStream().CopyTo(body);
                var certificate = new X509Certificate2(body.ToArray());
                Assert.Contains(ReverseProxyServer.rootCAName, certificate.Issuer);
                Assert.Contains(new Uri(proxy.RemoteURL).Host, certificate.Subject);
            }

            Assert.True(captured.Task.Wait(10000));
            var pair = captured.Task.Result;
            Assert.Equal("GET", pair.Request.Method);
            Assert.Equal(200, pair.Response.StatusCode);
            Assert.StartsWith("host=", Encoding.UTF8.GetString(pair.ResponseBody));

            Assert.True(proxyServers.IsRunning);
            proxyServers.Stop();
            Assert.False(proxy.ProxyRunning);
            var listener = new TcpListener(IPAddress.Any, port);
            listener.Start();
            listener.Stop();
        }

        [Fact]
        public void RedirectKeepsItsOwnRequestsHostWhileAnotherHostsRequestIsHandled()
        {
            var port = TestPlace.FreePort();
            StartProxy(port, false);

            var first = Task.Run(() => Get("http://127.0.0.1:" + port + "/held"));
            Assert.True(heldArrived.Wait(10000));
            Get("http://127.0.0.1:" + port + "/release", host: "localhost:" + port).Close();
            using (var redirect = first.Result)
            {
                Assert.Equal(HttpStatusCode.Found, redirect.StatusCode);
                Assert.Equal("http://127.0.0.1:" + port + "/home", redirect.Headers["Location"]);
            }
        }

        [Fact]
        public void HttpsProxyServesTheSiteWithItsOwnCertificate()
        {
            var port = TestPlace.FreePort();
            var proxy = StartProxy(port, true);

            Assert.StartsWith("https://", proxy.RemoteURL);
            Assert.Equal("host=127.0.0.1:" + port + "; proto=https|127.0.0.1:" + port + "|https|127.0.0.1:" + sitePort,
                Read(Get("https://127.0.0.1:" + port + "/echo")));
            Assert.Equal("3000", Read(Get("https://127.0.0.1:" + port + "/post", new string('x', 3000))));
        }

        [Fact]
        public void RedirectToAPortSharedByTwoHttpsSitesGoesToTheFirstSitesProxy()
        {
            var port = TestPlace.FreePort();
            StartProxy(port, false);
            var sharedPort = TestPlace.FreePort();
            var first = TestPlace.Proxy("https://127.0.0.1:" + sharedPort + "/", TestPlace.FreePort(), new ConveyorGUID("one"), "one", true, "", false, new UserSettings2(), proxyServers);
            var second = TestPlace.Proxy("https://127.0.0.1:" + sharedPort + "/", TestPlace.FreePort(), new ConveyorGUID("two"), "two", true, "", false, new UserSettings2(), proxyServers);
            proxyServers.Add(first, action => action());
            proxyServers.Add(second, action => action());

            using (var redirect = Get("http://127.0.0.1:" + port + "/elsewhere?port=" + sharedPort))
            {
                Assert.Equal(HttpStatusCode.Found, redirect.StatusCode);
                Assert.Equal(new Uri(new Uri(first.RemoteURL), "/home").AbsoluteUri, redirect.Headers["Location"]);
            }
        }
    }
}
