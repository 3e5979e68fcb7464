// Stands in for Titanium.Web.Proxy (the HTTP(S) proxy library that Conveyor's reverse proxy is built on), which no
// package registry serves. Only the members that Conveyor calls: requests, responses and their headers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Titanium.Web.Proxy.Models
{
    public class HttpHeader
    {
        public HttpHeader(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// The headers of a request or response, in their order; names compare without case.
    /// </summary>
    public class HeaderCollection : IEnumerable<HttpHeader>
    {
        private readonly List<HttpHeader> headers = new List<HttpHeader>();

        /// <summary>The first header of each name.</summary>
        public Dictionary<string, HttpHeader> Headers
        {
            get
            {
                var result = new Dictionary<string, HttpHeader>(StringComparer.OrdinalIgnoreCase);
                foreach (var header in headers)
                {
                    if (!result.ContainsKey(header.Name))
                    {
                        result[header.Name] = header;
                    }
                }
                return result;
            }
        }

        public bool HeaderExists(string name)
        {
            return headers.Any(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public void AddHeader(string name, string value)
        {
            headers.Add(new HttpHeader(name, value));
        }

        public bool RemoveHeader(string name)
        {
            return headers.RemoveAll(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase)) > 0;
        }

        internal string GetHeaderValue(string name)
        {
            return headers.FirstOrDefault(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase))?.Value;
        }

        public IEnumerator<HttpHeader> GetEnumerator()
        {
            return headers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace Titanium.Web.Proxy.Http
{
    using Titanium.Web.Proxy.Models;

    public abstract class RequestResponseBase
    {
        public HeaderCollection Headers { get; } = new HeaderCollection();

        public Version HttpVersion { get; set; } = new Version(1, 1);

        public string ContentType
        {
            get { return Headers.GetHeaderValue("Content-Type"); }
        }

        /// <summary>The charset named by Content-Type, else UTF-8.</summary>
        public Encoding Encoding
        {
            get
            {
                var contentType = ContentType;
                if (contentType != null)
                {
                    foreach (var part in contentType.Split(';'))
                    {
                        var pair = part.Trim().Split('=');
                        if (pair.Length == 2 && pair[0].Trim().Equals("charset", StringComparison.OrdinalIgnoreCase))
                        {
                            try
                            {
                                return Encoding.GetEncoding(pair[1].Trim().Trim('"'));
                            }
                            catch (ArgumentException)
                            {
                            }
                        }
                    }
                }
                return Encoding.UTF8;
            }
        }
    }

    public class Request : RequestResponseBase
    {
        public string Method { get; set; }

        /// <summary>The address the request goes to; setting it sends the request elsewhere.</summary>
        public Uri RequestUri { get; set; }

        public string Url
        {
            get { return RequestUri.OriginalString; }
        }

        /// <summary>Set by a handler to keep the request from going to the server.</summary>
        public bool CancelRequest { get; set; }
    }

    public class Response : RequestResponseBase
    {
        public int StatusCode { get; set; }

        public string StatusDescription { get; set; }

        public string ContentEncoding
        {
            get { return Headers.GetHeaderValue("Content-Encoding"); }
        }

        public byte[] Body { get; set; }
    }

    /// <summary>The request and response of one session.</summary>
    public class HttpWebClient
    {
        public Request Request { get; internal set; }

        public Response Response { get; internal set; }
    }
}

namespace Titanium.Web.Proxy.Http.Responses
{
    public class OkResponse : Response
    {
        public OkResponse()
        {
            StatusCode = 200;
            StatusDescription = "OK";
        }
    }
}
