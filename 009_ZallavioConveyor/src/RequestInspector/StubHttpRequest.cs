/*
 * Holds an editable copy of a proxied request that can be replayed as a new HttpWebRequest. The
 * constructor that takes a Titanium Request copies its content type, encoding, headers and method.
 * It keeps the request's path and query but takes the scheme, host and port from modifiedUrl.
 * GenerateHttpWebRequest builds a WebRequest from the stored Url, the headers and flags, and, for
 * methods starting with "P", the body. The setters of RequestUri, Url, Headers, Method and
 * RequestBody raise PropertyChanged only when the value differs; the other properties assign
 * without notifying.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.Text;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Titanium.Web.Proxy.Models;
using Titanium.Web.Proxy.Http;

namespace Zallavio.Conveyor.RequestInspector
{
    /// <remarks>
    /// Cannot use a HttpWebRequest in place of this object.. Fiddler DID have a wrapper around it, 
    /// but https://blogs.msdn.microsoft.com/dotnet/2014/05/06/net-framework-4-5-2-4-6-and-4-6-1-content-type-in-86b57048/
    /// makes the ContentType property only settable once with certain versions of .NET, which breaks the ClientRouter
    /// feature of Conveyor.
    /// </remarks>
    public class StubHttpRequest : INotifyPropertyChanged
    {
        private string _accept;

        private string _contentType;

        private Encoding _encoding;

        private CookieContainer _cookieContainer;

        private List<HttpHeader> _headers;

        private bool _keepAlive;

        private string _method;

        private bool _preAuthenticate;

        private bool _useDefaultCredentials;

        private string _userAgent;

        private string _url;

        private Uri _requestUri;

        private byte[] _requestBody;

        private string modifiedUrl;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling setter's name, so listeners receive names such as
        /// "Url" or "Method".
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Starts as an empty GET with keep-alive on and its own cookie container; Url, RequestUri,
        /// RequestBody and Encoding stay null until set, and Url must be set before
        /// GenerateHttpWebRequest.
        /// </summary>
        public StubHttpRequest()
		{
			_accept = string.Empty;
            
            _contentType = string.Empty;

            _cookieContainer = new CookieContainer();
            
            _headers = new List<HttpHeader>();

            _keepAlive = true;
            
            _method = "GET";

            _preAuthenticate = false;
            
            _useDefaultCredentials = false;
            
            _userAgent = string.Empty;
        }

        public StubHttpRequest(Request request, string modifiedUrl)
        {
            //the essential parts for loading a page:
            _contentType = request.ContentType;
            Encoding = request.Encoding;
            // ToList builds a new list, so adding or removing headers on this object leaves the
            // proxied request's own header list unchanged.
            _headers = request.Headers.ToList();
            _method = request.Method;

            // Only scheme, host and port come from modifiedUrl: a request for /path?q=1 on an
            // HTTPS host, with an HTTP modifiedUrl on port 8080, becomes an HTTP URL on that host
            // and port 8080, still ending in /path?q=1.
            UriBuilder newUrl = new UriBuilder(request.RequestUri);
            Uri modifiedUri = new Uri(modifiedUrl);

            newUrl.Host = modifiedUri.Host;
            newUrl.Port = modifiedUri.Port;
            newUrl.Scheme = modifiedUri.Scheme;

            this.modifiedUrl = modifiedUrl;
            _url = newUrl.ToString();
            _requestUri = newUrl.Uri;


            // Header names are matched exactly and case-sensitively; if no header matches, the
            // field becomes null.
            _userAgent = request.Headers.FirstOrDefault((h) => h.Name == "User-Agent")?.Value;
            _accept = request.Headers.FirstOrDefault((h) => h.Name == "Accept")?.Value;

        }

        public HttpWebRequest GenerateHttpWebRequest()
        {
            HttpWebRequest r = (HttpWebRequest) WebRequest.Create(new UriBuilder(_url).ToString());
            // The container is shared by reference with this object and its clones, so cookies set
            // by responses collect in one place.
            r.CookieContainer = _cookieContainer;
            r.Headers = new WebHeaderCollection();
            foreach (HttpHeader h in _headers)
            {
                // Host comes from the URL, and User-Agent and Accept are assigned through their
                // properties below, so those entries are skipped here.
                switch (h.Name)
                {
                    case "Host":
                    case "User-Agent":
                    case "Accept":
                    case "ContentLength":
                        break;
                    default:
                        // WebHeaderCollection throws ArgumentException for restricted headers;
                        // those are dropped, and Content-Type is applied below only when a body is
                        // written.
                        try //some headers will cause an exception eg content-type
                        {
                            r.Headers.Add(h.Name, h.Value);                           
                        }
                        catch (ArgumentException)
                        {
                        }
                        break;
                }
            }

            r.KeepAlive = _keepAlive;
            r.Method = _method;
            r.PreAuthenticate = _preAuthenticate;
            r.UseDefaultCredentials = _useDefaultCredentials;

            // NoCacheNoStore makes every replay go to the server and keeps the response out of the
            // cache.
            HttpRequestCachePolicy cachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
            r.CachePolicy = cachePolicy;

            r.UserAgent = _userAgent;
            r.Accept = _accept;

            // A body is sent only when it is non-empty and the method starts with "P" (POST, PUT,
            // PATCH); a GET that carries a body goes out with ContentLength 0. ContentLength and
            // ContentType must be set before GetRequestStream, because the request is committed
            // once the stream is opened.
            if (RequestBody != null && RequestBody.Length > 0 && Method.StartsWith("P")) {
                r.ContentLength = RequestBody.Length;
                r.ContentType = _contentType; //POSTs will have an X-Www-Form content type
                using (var stream = r.GetRequestStream()) {
                    using (var writer = new System.IO.BinaryWriter(stream)) {
                        writer.Write(RequestBody);
                    }
                }
            }
            else {
                r.ContentLength = 0;
            }

            return r;
        }

        /// <summary>
        /// A shallow copy: the header list, the body array and the cookie container are the same
        /// objects, so editing the clone's header list also changes this one's. KeepAlive and the
        /// credential flags take the default constructor's values.
        /// </summary>
        internal StubHttpRequest Clone()
        {
            return new StubHttpRequest() {
                Headers = Headers,
                Method = Method,
                RequestBody = RequestBody,
                RequestUri = RequestUri,
                Url = Url,
                ContentType = ContentType,
                Encoding = Encoding,
                UserAgent = _userAgent,
                Accept = _accept,
                _cookieContainer = _cookieContainer,
                modifiedUrl = this.modifiedUrl
            };
        }

        public Uri RequestUri
        {
            get { return _requestUri; }
            set {
                // Uri and string use value equality here, so assigning an equal value raises no
                // event.
                if (_requestUri != value)
                {
                    _requestUri = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                if (_url != value)
                {
                    _url = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string Accept
        {
            get { return _accept; }
            set { _accept = value; }
        }

        public string ContentType
		{
            get { return _contentType; }
            set { _contentType = value; }
        }

        public List<HttpHeader> Headers
		{
            get { return _headers; }
            set {
                // Lists are compared by reference, so changes made inside the same list never
                // raise an event.
                if (value != _headers) {
                    _headers = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string Method
		{
            get { return _method; }
            set
            {
                if(value != _method)
                {
                    _method = value;
                    NotifyPropertyChanged();
                }
            }
        }
		
		 public byte[] RequestBody
        {
            get { return _requestBody; }
            set
            {
                // Arrays are compared by reference, so a new array with identical bytes still
                // raises PropertyChanged.
                if (value != _requestBody)
                {
                    _requestBody = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public Encoding Encoding
        {
            get
            {
                return _encoding;
            }

            set
            {
                _encoding = value;
            }
        }

        public string UserAgent {
            get { return _userAgent; }
            set { _userAgent = value; }
        }
    }
}
