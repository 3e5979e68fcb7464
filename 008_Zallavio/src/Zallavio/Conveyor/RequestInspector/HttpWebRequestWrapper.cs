/*
 * A plain settable holder for a request's URI, method, content type and response, with no logic.
 */
using System;
using System.Net;

namespace Zallavio.Conveyor.RequestInspector
{
    public class HttpWebRequestWrapper
    {
        public Uri RequestUri { get; set; }
        public WebResponse Response { get; set; }
        public string Method { get; set; }
        public string ContentType { get; set; }
    }
}
