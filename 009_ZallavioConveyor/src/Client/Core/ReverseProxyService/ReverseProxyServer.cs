/*
 * Runs one reverse proxy per local website. Requests arriving on Port are redirected to the
 * backend address in ProxiedURL, and the responses have their Location and forwarding headers
 * rewritten back to the address the client used. BeforeRequest stores each request's original
 * authority and scheme, weakly keyed by that request's header collection. BeforeResponse (through
 * FixHeaders) and OnProxyHeadersReady read those values back. AfterResponse wraps every finished
 * exchange in a RequestResponsePair and raises NewRequestAdded, while URLs containing conveyor.crt
 * or conveyor_root.crt are answered directly with certificate downloads. URL properties feed each
 * other: ProxiedURL sets LocalURL, LocalURL sets LocalPort, and RemoteURL is rebuilt from the
 * resolver's SelectedIP.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Net.Http;
using System.Collections.ObjectModel;
using Titanium.Web.Proxy;
using Titanium.Web.Proxy.EventArguments;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Titanium.Web.Proxy.Models;
using System.Net.Sockets;
using System.IO;
using System.Runtime.Serialization;
using System.Reflection;
using Titanium.Web.Proxy.Network;
using Zallavio.Conveyor.Utility;
using Zallavio.Conveyor.RequestInspector;
using Zallavio.Conveyor.Client;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.ReverseProxyService;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using System.IO.Compression;
using Zallavio.Conveyor.Client.Core.IPC;
using Zallavio.Conveyor.Analytics;
using Titanium.Web.Proxy.Http.Responses;

namespace Zallavio.Conveyor.Client.Core.ReverseProxyService
{
    [DataContract]
    public class ReverseProxyServer : ProxyServer, IReverseProxyServer, INotifyPropertyChanged
    {
        private Logging logging;
        /// <summary>
        /// Chooses http or https for the listening endpoint and for RemoteURL. It is exposed as
        /// IsHTTPS and only assigned in the constructor.
        /// </summary>
        private bool useSSL;
        private IProjectSettingsHolder projectSettings;
        private bool isHttpShadow;
        /// <summary>
        /// Backend address that BeforeRequest appends each request's path and query to, and whose
        /// host FixHeaders compares redirect targets against.
        /// </summary>
        private string proxiedURL;
        /// <summary>
        /// Path plus optional query that BuildStartupURL puts on a base URL; the LocalStartupURL
        /// setter replaces it.
        /// </summary>
        private string startUpPath;
        private bool isUserDefined;
        private string localURL;
        private string remoteURL;
        private string externalURL;
        /// <summary>The authority and scheme each request came in with, kept with that request's headers.</summary>
        private readonly System.Runtime.CompilerServices.ConditionalWeakTable<HeaderCollection, Tuple<string, string>> originalRequests = new System.Runtime.CompilerServices.ConditionalWeakTable<HeaderCollection, Tuple<string, string>>();
        private string originalRequestClientIP;
        /// <summary>
        /// Supplies the address used in RemoteURL; when it reports a new SelectedIP, the
        /// constructor's handler rebuilds RemoteURL.
        /// </summary>
        private RemoteIPResolver remoteIPResolver;
        /// <summary>
        /// Backing value of Enabled; the setter compares against it before assigning, so Start or
        /// Stop run only when the value actually changes.
        /// </summary>
        private bool enabled;
        /// <summary>
        /// Raised by the Enabled setter after a start or stop, carrying the new value.
        /// </summary>
        internal event OptionsChangedEventHandler OptionChanged;

        [DataMember]
        public bool IsHttpShadow
        {
            get
            {
                return isHttpShadow;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public delegate void LocalServerRedirectRequestedEventHandler(object sender, LocalServerRedirectRequestedEventArgs e);
        /// <summary>
        /// Raised by FixHeaders for each response that carries a Location header; a handler that
        /// sets AdjustedRedirectUri replaces the header and skips the built-in host rewrite.
        /// </summary>
        public event LocalServerRedirectRequestedEventHandler LocalServerRedirectRequested;

        public ObservableCollection<RequestResponsePair> Requests { get => requests; }
        public delegate void NewRequestEventHandler(object sender, NewRequestEventArgs e);
        /// <summary>
        /// Raised from AfterResponse once per completed exchange, with the request, response and
        /// both bodies.
        /// </summary>
        public event NewRequestEventHandler NewRequestAdded;

        /// <summary>
        /// Builds a new wrapper from the current values of this server's properties and fields.
        /// </summary>
        public ReverseProxyServerWrapper GetProxiedWebSite()
        {
            return new ReverseProxyServerWrapper(ConveyorGUID, ProjectName, ProxiedURL, ProxyRunning, RemoteURL, VirtualFolder,
                Enabled, ExternalSubdomain, ExternalURL, IsHttpShadow, LocalURL, PhysicalPath, Port, useSSL, 
                isUserDefined, startUpPath,
                 remoteIPResolver);
        }

        /// <summary>
        /// Get the proxy server object so that this is ready to respond to requests that are meant for this website
        /// </summary>
        /// <param name="backendURL">The url of the real website you want to intercept. E.g http://localhost:44350/</param>
        /// <returns></returns>
        public static ReverseProxyServer ObtainProxyServer(string physicalPath, string backendURL, int port, ConveyorGUID conveyorGUID, 
            string name, bool useSSL, string virtualFolder, bool httpShadow, string startUpPath, Logging logging, 
            IProjectSettingsHolder projectSettings, bool isUserDefined, RemoteIPResolver remoteIPResolver, 
            ProxyServers proxyServers, Action newRootCertificateCreatedHandler)
        {
            // The server is fully wired by its constructor; the steps below only add
            // root-certificate trust, exception logging and cross-port redirect handling.
            ReverseProxyServer proxyServer = new ReverseProxyServer(physicalPath, backendURL, port, 
                conveyorGUID, name, useSSL, virtualFolder, httpShadow, projectSettings, isUserDefined,
                startUpPath, remoteIPResolver, logging, newRootCertificateCreatedHandler);
            proxyServer.CertificateManager.UserTrustRoot = true;
            proxyServer.CertificateManager.EnsureRootCertificate(true, false, false);
            // Exceptions reported by the proxy engine through this hook are written to the output
            // log.
            proxyServer.ExceptionFunc = (Exception exception) =>
            {
                logging.WriteOutputLog("proxyServer.ExceptionFunc:" + exception.ToString());
            };
            // Subscribes this server to redirect rewriting against the shared server collection;
            // the proxy is returned without calling Start, which AddAndStart or the Enabled setter
            // do.
            ListenForCrossPortRedirects(proxyServer, proxyServers);
            logging.WriteOutputLog("Listening for " + backendURL + " ==> " + port.ToString());
            return proxyServer;
        }

        private ObservableCollection<RequestResponsePair> requests = new ObservableCollection<RequestResponsePair>();

        [DataMember]
        public string ProxiedURL { get => proxiedURL;
            set {
                // Setting the same value raises no notification and leaves LocalURL untouched.
                if (value != proxiedURL)
                {
                    proxiedURL = value;
                    LocalURL = proxiedURL  + VirtualFolder;
                    NotifyPropertyChanged("ProxiedURL");
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged; callers here pass the property name explicitly, and the default
        /// falls back to the calling member's name.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [DataMember]
        public string LocalURL
        {
            get => localURL;
            set
            {
                if (value != localURL)
                {
                    localURL = value;
                    // Null or empty leaves LocalPort as it was. Otherwise the port comes from the
                    // parsed URI: when no port is written it is the scheme default (80 for http,
                    // 443 for https), and a non-absolute value makes the Uri constructor throw.
                    if (localURL != null && localURL.Length > 0)
                    {
                        this.LocalPort = new Uri(localURL).Port;
                    }
                    NotifyPropertyChanged("LocalURL");
                }
            }
        }

        ///<summary>The URL to open the the applicable startup page, e.g. https://localhost:56570/Index </summary>
        [DataMember]
        public string LocalStartupURL
        {
            get
            {
                // Null or non-absolute LocalURL is returned unchanged instead of being combined
                // with the startup path.
                if (Uri.IsWellFormedUriString(LocalURL, UriKind.Absolute))
                {
                    return BuildStartupURL(LocalURL);
                }
                else
                {
                    return LocalURL;//odd but it gives a place to look incase of error
                }
            }
            set
            {
                if (Uri.IsWellFormedUriString(value, UriKind.Absolute))
                {
                    UriBuilder uri = new UriBuilder(value);
                    LocalURL = uri.Scheme + "://" + uri.Host + ":" + uri.Port.ToString() + "/";
                    startUpPath = uri.Path;
                }
            }
        }

        private string BuildStartupURL(string baseURL)
        {
            return new UriBuilder(baseURL)
            {
                Path = startUpPath.TextPreceding("?"),
                Query = (startUpPath.TextFollowing("?") ?? "")
            }.Uri.AbsoluteUri;
        }

        ///<summary>The URL to access The local startup page, just under the web root for the backend, e.g. http://localhost:56571/Index</summary>
        [DataMember]
        public string RemoteStartupURL
        {
            get
            {
                if (Uri.IsWellFormedUriString(RemoteURL, UriKind.Absolute))
                {
                    return BuildStartupURL(RemoteURL);
                }
                else
                {
                    return RemoteURL;
                }
            }
            //getter only
        }

        [DataMember]
        public string ExternalStartupURL
        {
            get
            {
                // Returns an empty string, not null, while no external URL has been set; the
                // constructor sets it empty and AddExternalUrl fills it in.
                if (ExternalURL != null && ExternalURL.Length > 0)
                {
                    return BuildStartupURL(ExternalURL);
                }
                return "";
            }
            //getter only
        }

        [DataMember]
        public string RemoteURL
        {
            get => remoteURL;
            set
            {
                if (value != remoteURL)
                {
                    remoteURL = value;
                    NotifyPropertyChanged("RemoteURL");
                }
            }
        }

        [DataMember]
        public string ExternalURL
        {
            get => externalURL;
            set
            {
                if (value != externalURL)
                {
                    externalURL = value;
                    NotifyPropertyChanged("ExternalURL");
                }
            }
        }
        /// <summary>
        /// Records the last on or off choice made through the Enabled setter.
        /// </summary>
        internal bool UserPreferEnabled { get; set; }

        public void AddExternalUrl(string externalSubdomain)
        {
            this.ExternalSubdomain = externalSubdomain;
            this.ExternalURL = "https://" + this.ExternalSubdomain + "." + projectSettings.Get("Host") + this.VirtualFolder;
        }

        internal string GetProxyURL()
        {
            string scheme = "http://";
            if (this.IsHTTPS)
            {
                scheme = "https://";
            }
            if (remoteIPResolver.SelectedIP.Contains(":"))
            {
                return scheme + "[" + remoteIPResolver.SelectedIP + "]:" + this.Port + this.VirtualFolder;
            }
            else
            {
                return scheme + remoteIPResolver.SelectedIP + ":" + this.Port + this.VirtualFolder;
            }
        }

        [DataMember]
        public int Port { get; set; }

        /// <summary>
        /// Port of LocalURL, kept in step by its setter and matched by the cross-port redirect
        /// handler.
        /// </summary>
        [DataMember]
        public int LocalPort { get; internal set; }

        [DataMember]
        public string PhysicalPath { get; set; }

        /// <summary>
        /// Parameterless constructor; it sets no URLs and attaches none of the request, response or
        /// certificate handlers the private constructor adds.
        /// </summary>
        public ReverseProxyServer() : base(true, false, false)
        {
        }

        private ReverseProxyServer(string physicalPath, string backendURL, int port, ConveyorGUID conveyorGUID, 
            string projectName, bool useSSL, string virtualFolder, bool isHttpShadow, IProjectSettingsHolder projectSettings,
            bool isUserDefined, string startUpPath, RemoteIPResolver remoteIPResolver, Logging logging,
            Action newRootCertificateCreatedHandler) :

            base(rootCAName, "Zallavio Conveyor - For development testing only!", true/*user trust cert*/,
                false, false)
        {
            // Limits the TLS versions the proxy negotiates to 1.0, 1.1 and 1.2.
            this.SupportedSslProtocols = System.Security.Authentication.SslProtocols.Tls | System.Security.Authentication.SslProtocols.Tls11 | System.Security.Authentication.SslProtocols.Tls12;
            this.PhysicalPath = physicalPath;
            this.projectSettings = projectSettings;
            this.isUserDefined = isUserDefined;
            this.isHttpShadow = isHttpShadow;
            this.remoteIPResolver = remoteIPResolver;
            this.startUpPath = startUpPath;
            ConveyorGUID = conveyorGUID;
            ProjectName = projectName;
            // A null virtual folder becomes empty, so concatenations in the URL setters and
            // GetProxyURL never insert the text of a null.
            if (virtualFolder == null)
            {
                virtualFolder = "";
            }
            VirtualFolder = virtualFolder;
            this.logging = logging;
            // Forwards root-certificate reissue notifications to the caller's handler; the handler
            // must be non-null or the invocation throws.
            RootCertificateReissued += (object o, EventArgs e) =>
            {
                newRootCertificateCreatedHandler();
            };
            this.CertificateManager.CheckRootCertificateValid();
            // The certificate engine, the isolated-storage cache and saving of generated
            // certificates are set after the root check; GetCertificateFor and AddAndStart's
            // endpoint depend on this manager.
            this.CertificateManager.CertificateEngine = CertificateEngine.BouncyCastle;
            this.CertificateManager.CertificateStorage = new IsolatedStorageCertificateCache(this.CertificateManager.RootCertificateValidDays, 30);
            this.CertificateManager.SaveFakeCertificates = true;
            // Stored without trailing slashes, so BeforeRequest can append PathAndQuery (which
            // starts with '/') without doubling it; this also sets LocalURL through the ProxiedURL
            // setter.
            ProxiedURL = NormalizeUrl(backendURL);
            this.useSSL = useSSL;
            Port = port;
            // Builds the captured exchange after the response is sent; the request URL is wrapped
            // together with RemoteURL.
            AfterResponse += new AsyncEventHandler<SessionEventArgs>(async (object o, SessionEventArgs e) =>
            {
                byte[] requestBody = null;
                // A WebException while reading the request body leaves requestBody null, and the
                // pair is still recorded.
                try
                {
                    requestBody = e.RequestBody;
                }
                catch (WebException)
                {
                    //ignore
                }

                var rrPair = new RequestResponsePair(new StubHttpRequest(e.HttpClient.Request, RemoteURL), e.HttpClient.Response, e.ResponseBody, requestBody);
                this.NewRequestAdded?.Invoke(o, new NewRequestEventArgs(rrPair));
            });

            // Redirects each incoming request to the backend, first recording how the client
            // addressed it.
            BeforeRequest += new AsyncEventHandler<SessionEventArgs>(async (object e, SessionEventArgs args) =>
            {
                try
                {
                    // The body is read only for methods beginning with 'P' (POST, PUT, PATCH), so
                    // AfterResponse can read RequestBody later; read failures are ignored.
                    if (args.HttpClient.Request.Method.StartsWith("P"))
                    {
                        await args.GetRequestBody();
                    }
                }
                catch (Exception ex)
                {
                    //fine, just couldn't read request body
                }

                var newUri = new Uri(NormalizeUrl(ProxiedURL) + args.HttpClient.Request.RequestUri.PathAndQuery);
                string originalRequestAuthority, originalRequestScheme;

                if (args.HttpClient.Request.RequestUri.Host.Contains("devtunnel.example"))
                {
                    originalRequestAuthority = args.HttpClient.Request.RequestUri.Host;
                    originalRequestClientIP = args.ClientRemoteEndPoint.Address.ToString();
                }
                else
                {
                    originalRequestAuthority = args.HttpClient.Request.RequestUri.Authority;
                    originalRequestClientIP = args.ClientRemoteEndPoint.Address.ToString();
                }

                if (args.HttpClient.Request.RequestUri.Host.Contains("devtunnel.example"))
                {
                    originalRequestScheme = "https";
                    originalRequestClientIP = args.ClientRemoteEndPoint.Address.ToString();
                }
                else
                {
                    originalRequestScheme = args.HttpClient.Request.RequestUri.Scheme;
                    originalRequestClientIP = args.ClientRemoteEndPoint.Address.ToString();
                }

                // ConditionalWeakTable.Add throws if the same header collection is already a key;
                // the entry disappears once that headers object is garbage collected.
                originalRequests.Add(args.HttpClient.Request.Headers, Tuple.Create(originalRequestAuthority, originalRequestScheme));
                // The rewrite comes after the capture so the stored values describe the client's
                // URL rather than the backend's.
                args.HttpClient.Request.RequestUri = newUri;
            });


            BeforeResponse += new AsyncEventHandler<SessionEventArgs>(async (object s, SessionEventArgs e) =>
            {

                // With no stored entry, originalRequest stays null and FixHeaders receives null
                // for both authority and scheme.
                originalRequests.TryGetValue(e.HttpClient.Request.Headers, out var originalRequest);
                FixHeaders(e.HttpClient.Response.Headers, originalRequest?.Item1, originalRequest?.Item2);

                if ((e.HttpClient != null & e.HttpClient.Request != null))
                {
                    // Answers certificate downloads itself. 'conveyor_root.crt' does not contain
                    // 'conveyor.crt', so a request for either file matches only its own branch.
                    if (e.HttpClient.Request.Url.Contains("conveyor.crt"))
                    {
                        var response = new OkResponse();
                        // The body is this server's certificate for RemoteURL in DER form, or an
                        // empty array when the manager returns none.
                        response.Body = GetCertificateFor(RemoteURL);
                        response.HttpVersion = e.HttpClient.Request.HttpVersion;
                        response.StatusCode = (int)HttpStatusCode.OK;
                        response.Headers.AddHeader("Content-Disposition", "attachment; filename=conveyor.crt");

                        e.Respond(response);
                        // Marks the request cancelled and disposes the session once the generated
                        // response is set.
                        e.HttpClient.Request.CancelRequest = true;
                        e.Dispose();
                    }
                    if (e.HttpClient.Request.Url.Contains("conveyor_root.crt"))
                    {
                        var response = new OkResponse();
                        if (response.Headers.HeaderExists("Content-type"))
                        {
                            response.Headers.RemoveHeader("Content-type");
                        }
                        

                        // A separate manager with the same root name and the BouncyCastle engine
                        // creates the root certificate that is exported; when it yields none, no
                        // response is set here.
                        var certificateManager = new CertificateManager(rootCAName, "Zallavio Conveyor - For development testing only!", false, false, false, null)
                        {
                            CertificateEngine = CertificateEngine.BouncyCastle
                        };
                        certificateManager.CertificateStorage = new IsolatedStorageCertificateCache(certificateManager.RootCertificateValidDays, 30);
                        certificateManager.SaveFakeCertificates = true;
                        certificateManager.CreateRootCertificate(true);
                        var cert = certificateManager.RootCertificate;
                        if (cert != null)
                        {
                            // DER bytes go out with an explicit length and the CA certificate
                            // content type; any existing Content-type header was removed above so
                            // only one remains.
                            byte[] certContents = cert.Export(X509ContentType.Cert);
                            response.Headers.AddHeader("Content-Disposition", "attachment; filename=conveyor_root.crt");
                            response.Headers.AddHeader("Content-type", "application/x-x509-ca-cert");
                            response.Headers.AddHeader("Content-Length", certContents.Length.ToString());
                            response.HttpVersion = e.HttpClient.Request.HttpVersion;
                            response.StatusCode = (int)HttpStatusCode.OK;
                            response.Body = certContents;

                            e.Respond(response);
                        }
                    }
                }
            });

            CertificateManager.UserTrustRoot = true;
            ServerCertificateValidationCallback += async (object sender, CertificateValidationEventArgs e) =>
            {
                e.IsValid = true;
                await Task.FromResult(0);
            };

            // Rebuilds RemoteURL and announces RemoteStartupURL whenever the resolver's selected
            // address changes; with no resolver, no handler is attached.
            if (remoteIPResolver != null)
            {
                remoteIPResolver.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "SelectedIP")
                    {
                        RemoteURL = GetProxyURL();
                        NotifyPropertyChanged("RemoteStartupURL");
                    }
                };
            }

            // The first RemoteURL is computed here from the resolver. ExternalURL starts empty, so
            // ExternalStartupURL is empty until AddExternalUrl runs.
            RemoteURL = GetProxyURL();
            ExternalURL = "";
        }

        /// <summary>
        /// Rewrites a response's Location and Forwarded headers so the client is sent back through
        /// the address it used. The redirect handlers get the first chance; otherwise only
        /// redirects to the backend's own host are adjusted.
        /// </summary>
        private void FixHeaders(HeaderCollection headers, string originalRequestAuthority, string originalRequestScheme)
        {
            if (headers.HeaderExists("Location"))
            {
                var loc = headers.Headers["Location"];
                if (loc != null)
                {
                    string uri = loc.Value;

                    UriBuilder proxiedLocation;
                    if (!uri.StartsWith("http://") && !uri.StartsWith("https://"))
                    {//was relative
                        if (uri.StartsWith("/"))
                        {
                            proxiedLocation = new UriBuilder(originalRequestScheme + "://" + originalRequestAuthority + uri);
                        }
                        else
                        {
                            proxiedLocation = new UriBuilder(originalRequestScheme + "://" + originalRequestAuthority + "/" + uri);
                        }
                    }
                    else
                    {
                        proxiedLocation = new UriBuilder(uri);
                    }

                    // Backend address, used both as event data and for the host comparison below.
                    UriBuilder localServerURI = new UriBuilder(proxiedURL);

                    var localServerRedirectRequestedEventArgs = new LocalServerRedirectRequestedEventArgs(proxiedLocation, localServerURI, this);
                    LocalServerRedirectRequested?.Invoke(this, localServerRedirectRequestedEventArgs);
                    // A handler such as the one from ListenForCrossPortRedirects has chosen the
                    // target, so it is used as is.
                    if (localServerRedirectRequestedEventArgs.AdjustedRedirectUri != null)
                    {
                        //the above event was handled by other code
                        headers.RemoveHeader("Location");
                        headers.AddHeader("Location", localServerRedirectRequestedEventArgs.AdjustedRedirectUri);

                    }
                    else if (proxiedLocation.Host == localServerURI.Host)//then port is different in this context so needs fixing
                    {
                        string correctAuthority = (new Uri(RemoteURL)).Authority;

                        if (originalRequestAuthority != null && originalRequestAuthority.Length > 0)
                        {
                            correctAuthority = originalRequestAuthority;
                        }

                        // When the authority has a port, host and port are taken from a parsed
                        // URI. Without one, Port -1 makes UriBuilder omit the port, so the
                        // scheme's default applies.
                        if (correctAuthority.Contains(":"))
                        {
                            Uri premadeUri = new Uri("http://" + originalRequestAuthority);
                            proxiedLocation.Host = premadeUri.Host;
                            proxiedLocation.Port = premadeUri.Port;
                        }
                        else
                        {
                            proxiedLocation.Host = correctAuthority;
                            proxiedLocation.Port = -1;
                        }


                        proxiedLocation.Scheme = originalRequestScheme;

                        headers.RemoveHeader("Location");
                        headers.AddHeader("Location", proxiedLocation.Uri.AbsoluteUri);
                    }
                }
                //else ignore, there isn't one for some reason to sort out
            }

            // The response's Forwarded header is replaced, not added to. With no stored request,
            // it reads 'host=; proto='.
            if (headers.HeaderExists("Forwarded"))
            {
                headers.RemoveHeader("Forwarded");
            }
            headers.AddHeader("Forwarded", "host=" + originalRequestAuthority + "; proto=" + originalRequestScheme);
        }

        /// <summary>
        /// Reads the whole embedded page into memory. GetManifestResourceStream returns null for a
        /// missing resource name, and the BinaryReader constructor then throws.
        /// </summary>
        private byte[] Get404NotFound()
        {
            var resourceName = "404NotFound" + "-" + "Titanium" + ".html";
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Zallavio.Conveyor.Client.Core.Resources." + resourceName);

            using (var reader = new BinaryReader(stream))
            {
                return reader.ReadBytes((int)stream.Length);
            }
        }
        /// <summary>
        /// Obtains the public certificate that we use for this server - the server key will be created by webserver to fit this cert
        /// </summary>
        /// <returns></returns>
        internal byte[] GetCertificateFor(string url)
        {
            // Asks the certificate manager for a certificate matching the given URL and exports
            // its public part in DER form. Returns an empty array when there is none.
            var cert = CertificateManager.GetCertificateFor(url);
            if (cert != null)
            {
                return cert.Export(X509ContentType.Cert);
            }
            else
            {
                return new byte[0];
            }
        }
        /// <summary>
        /// Replaces the Forwarded, X-Forwarded-Host and X-Forwarded-Proto headers with the values
        /// BeforeRequest stored for this header collection, removing any earlier copies so each
        /// appears once. Missing values become empty strings before the base class continues.
        /// </summary>
        protected override void OnProxyHeadersReady(HeaderCollection headers)
        {
            originalRequests.TryGetValue(headers, out var originalRequest);
            string originalRequestAuthority = originalRequest?.Item1, originalRequestScheme = originalRequest?.Item2;
            if (headers.HeaderExists("Forwarded"))
            {
                headers.RemoveHeader("Forwarded");
            }
            headers.AddHeader("Forwarded", "host=" + originalRequestAuthority + "; proto=" + originalRequestScheme);

            if (headers.HeaderExists("X-Forwarded-Host"))
            {
                headers.RemoveHeader("X-Forwarded-Host");
            }
            headers.AddHeader("X-Forwarded-Host", originalRequestAuthority??"");//get nullcheck errors otherwise that don't stop app, just gunk it up

            if (headers.HeaderExists("X-Forwarded-Proto"))
            {
                headers.RemoveHeader("X-Forwarded-Proto");
            }
            headers.AddHeader("X-Forwarded-Proto", originalRequestScheme ?? "");//get nullcheck errors otherwise that don't stop app, just gunk it up

            base.OnProxyHeadersReady(headers);
        }

        private string StripSchemeFromUrl(string url)
        {
            if (url.Contains("://"))
            {
                return url.Substring(url.IndexOf("://"));
            }
            else
            {
                return url;
            }
        }

        /// <summary>
        /// Works out what ports need bouncing - for instance multiple https sites in IIS share a port, so we need to work out what to give back to browser, using host, and all matching to an https or http proxy
        /// </summary>
        /// <param name="proxyServer"></param>
        /// <param name="proxyServers"></param>
        private static void ListenForCrossPortRedirects(IReverseProxyServer proxyServer, ProxyServers proxyServers)
        {
            proxyServer.LocalServerRedirectRequested += (object o, LocalServerRedirectRequestedEventArgs e) =>
            {
                int originalPort = e.ReverseProxyServer.LocalPort;

                // A redirect to a port other than this site's LocalPort is treated as pointing at
                // another local site. Tunnel hosts are left alone.
                if (e.RedirectUri.Port != originalPort &&
                    !e.RedirectUri.Host.Contains("devtunnel.example"))
                {
                    //then we're dealing with a proxied sites port Uri
                    var matchingProxyServer = proxyServers.FirstOrDefault(s =>
                        s.LocalPort == e.RedirectUri.Port && s.IsHTTPS);

                    if (matchingProxyServer != null)
                    {
                        var remoteURI = new Uri(matchingProxyServer.RemoteURL);
                        e.RedirectUri.Port = remoteURI.Port;
                        e.RedirectUri.Host = remoteURI.Host;
                        e.AdjustedRedirectUri = e.RedirectUri.Uri.AbsoluteUri;
                    }
                    //else 404 or other result
                }
            };
        }

        [DataMember]
        public bool Enabled
        {
            get => enabled;
            set
            {
                // Off to on sets UserPreferEnabled, calls Start, then raises OptionChanged; on to
                // off does the reverse with Stop.
                if (!enabled && value)//enabled is field not property here!
                {
                    UserPreferEnabled = true;
                    Start();
                    OptionChanged?.Invoke(this, new OptionsChangedEventArgs(this, value));
                }
                else if (enabled && !value)
                {
                    UserPreferEnabled = false;
                    try
                    {
                        // A failing Stop is swallowed; OptionChanged is still raised and the field
                        // is still cleared.
                        Stop();
                    }
                    catch (Exception)
                    {
                        //swallow
                    }
                    OptionChanged?.Invoke(this, new OptionsChangedEventArgs(this, value));
                }
                enabled = value;
            }
        }
        [DataMember]
        public ConveyorGUID ConveyorGUID { get; set; }
        [DataMember]
        public string ProjectName { get; set; }
        [DataMember]
        public string ExternalSubdomain { get; internal set; }
        [DataMember]
        public string VirtualFolder { get; internal set; }
        /// <summary>
        /// Fixed at construction from the useSSL argument.
        /// </summary>
        public bool IsHTTPS { get => useSSL; }
        [DataMember]
        public bool IsUserDefined
        {
            get => isUserDefined;
            set
            {
                if (isUserDefined != value) 
                { 
                    isUserDefined = value;
                    NotifyPropertyChanged("IsUserDefined");
                }
            }
        }
        /// <summary>
        /// Keeps every transparent endpoint's generic certificate name equal to RemoteURL's host.
        /// Then it listens on all interfaces at Port, with TLS when IsHTTPS is set, and starts the
        /// proxy.
        /// </summary>
        public void AddAndStart()
        {
            PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "RemoteURL")
                {
                    foreach (ProxyEndPoint endPoint in this.ProxyEndPoints)
                    {
                        if (endPoint is TransparentProxyEndPoint)
                        {
                            (endPoint as TransparentProxyEndPoint).GenericCertificateName = GetHost(RemoteURL);
                        }
                    }
                }
            };
            // The certificate name is set from the current RemoteURL; the handler above only
            // covers later changes.
            AddEndPoint(new TransparentProxyEndPoint(IPAddress.Any, Port, IsHTTPS)
            {
                GenericCertificateName = GetHost(RemoteURL)
            });
            Start();
        }

        /// <summary>
        /// Root authority name passed to the base ProxyServer and to the manager that builds the
        /// downloadable root certificate; a changed value affects servers constructed afterwards.
        /// </summary>
        static public string rootCAName = "Zallavio Conveyor Root Certificate Authority 2 - For development testing only!";

        private string GetHost(string url)
        {
            // Throws UriFormatException for anything that is not an absolute URI.
            return new Uri(url).Host;
        }

        private string GetPrivateIPHost(string ip)
        {
            if (IPAddress.TryParse(ip, out IPAddress address))
            {
                ip = ip.Replace('.', '-').Replace(":", "--");
                return ip + ".local.devtunnel.example";
            }
            return ip;
        }

        /// <summary>
        /// Takes out trailing slashes from the given URL to normalize it so we can use it as a dictionary key, or to generate other URLs, e.g. to add a trailing slash to present to the user
        /// </summary>
        /// <param name="backendURL"></param>
        /// <returns></returns>
        public static string NormalizeUrl(string backendURL)
        {
            while (backendURL.EndsWith("/"))
            {
                backendURL = backendURL.Substring(0, backendURL.Length - 1);
            }
            return backendURL;
        }


        /// <summary>
        /// Find out if this server is handling the URL
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool IsHandlingBackendURL(string url)
        {
            url = NormalizeUrl(url);
            // Exact, case-sensitive string equality against ProxiedURL, which the constructor
            // stores already normalized.
            return url == ProxiedURL;
        }

        public bool TestRemoteURLConnection()
        {
            // Sends a HEAD request to RemoteURL with a 30-second timeout and the process's default
            // credentials.
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(RemoteURL);
            webRequest.Timeout = 30000;
            webRequest.Credentials = CredentialCache.DefaultCredentials;
            webRequest.Method = "HEAD";
            try
            {
                using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                }
            }
            catch (WebException we)
            {
                // Only these five transport statuses count as failure and are reported to
                // analytics as 'F_' plus the status. Other statuses, such as ProtocolError for an
                // HTTP error code, still return true because the server answered.
                if (we.Status == WebExceptionStatus.Timeout ||
                                    we.Status == WebExceptionStatus.UnknownError ||
                                    we.Status == WebExceptionStatus.SendFailure ||
                                    we.Status == WebExceptionStatus.ReceiveFailure ||
                                    we.Status == WebExceptionStatus.ConnectFailure)
                {
                    Analytics.Analytics.Singleton.RegisterHit("Test_RemoteURL_Connection", $"F_{we.Status}", false);
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// An empty ExternalStartupURL returns true without sending anything. Otherwise it sends a
        /// GET with a 30-second timeout and returns false on the listed transport failures or on a
        /// marker page.
        /// </summary>
        public bool TestInternetURLConnection()
        {
            if (!string.IsNullOrEmpty(ExternalStartupURL))
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(ExternalStartupURL);
                webRequest.Timeout = 30000;
                webRequest.Credentials = CredentialCache.DefaultCredentials;
                webRequest.Method = "GET";
                try
                {
                    using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse())
                    {
                        using (StreamReader responseStream = new StreamReader(webResponse.GetResponseStream()))
                        {
                            var responseStreamContent = responseStream.ReadToEnd();
                            // A body containing both 'Conveyor' and 'connect' counts as a failed
                            // check, even though the request itself succeeded.
                            if (responseStreamContent.Contains("Conveyor") &&
                                responseStreamContent.Contains("connect"))
                            {
                                return false;
                            }
                        }
                    }
                }
                catch (WebException we)
                {
                    if (we.Status == WebExceptionStatus.Timeout ||
                                        we.Status == WebExceptionStatus.UnknownError ||
                                        we.Status == WebExceptionStatus.SendFailure ||
                                        we.Status == WebExceptionStatus.ReceiveFailure ||
                                        we.Status == WebExceptionStatus.ConnectFailure)
                    {
                        Analytics.Analytics.Singleton.RegisterHit("Test_InternetURL_Connection", $"F_{we.Status}", false);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Porb not a good way to do things but allow us to test remote IP
        /// </summary>
        /// <param name="remoteIPResolver"></param>
        public void UpdateRemoteIPResolver(RemoteIPResolver remoteIPResolver)
        {
            // Only the field changes. The SelectedIP handler attached in the constructor stays on
            // the earlier resolver, RemoteURL is not recomputed here, and later GetProxyURL calls
            // read the new resolver.
            this.remoteIPResolver = remoteIPResolver;
        }
    }
}
