// Stands in for Titanium.Web.Proxy (the HTTP(S) proxy library that Conveyor's reverse proxy is built on), which no
// package registry serves. Only the members that Conveyor calls: the session and certificate-check event arguments.
using System;
using System.Net;
using System.Net.Security;
using System.Threading.Tasks;
using Titanium.Web.Proxy.Http;

namespace Titanium.Web.Proxy.EventArguments
{
    public delegate Task AsyncEventHandler<in TEventArgs>(object sender, TEventArgs e);

    /// <summary>
    /// One request from a client and its response, handed to BeforeRequest, BeforeResponse and AfterResponse.
    /// </summary>
    public class SessionEventArgs : EventArgs, IDisposable
    {
        internal SessionEventArgs(Request request, IPEndPoint clientRemoteEndPoint)
        {
            HttpClient = new HttpWebClient { Request = request };
            ClientRemoteEndPoint = clientRemoteEndPoint;
        }

        public HttpWebClient HttpClient { get; }

        public IPEndPoint ClientRemoteEndPoint { get; }

        /// <summary>The request body as the client sent it (read before the handlers run).</summary>
        public byte[] RequestBody { get; internal set; }

        /// <summary>The body of the response that goes back to the client.</summary>
        public byte[] ResponseBody { get; internal set; }

        /// <summary>True once a handler has answered the request itself.</summary>
        internal bool Responded { get; private set; }

        public Task<byte[]> GetRequestBody()
        {
            return Task.FromResult(RequestBody);
        }

        /// <summary>
        /// Answers the client with the given response in place of the server's.
        /// </summary>
        public void Respond(Response response)
        {
            HttpClient.Response = response;
            ResponseBody = response.Body ?? new byte[0];
            Responded = true;
        }

        /// <summary>
        /// Ends the session's connection to the server once the response is written.
        /// </summary>
        public void Dispose()
        {
            CloseConnection = true;
        }

        internal bool CloseConnection { get; set; }
    }

    public class CertificateValidationEventArgs : EventArgs
    {
        internal CertificateValidationEventArgs(SslPolicyErrors sslPolicyErrors)
        {
            IsValid = sslPolicyErrors == SslPolicyErrors.None;
        }

        public bool IsValid { get; set; }
    }
}
