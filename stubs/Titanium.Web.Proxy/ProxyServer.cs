// Stands in for Titanium.Web.Proxy (the HTTP(S) proxy library that Conveyor's reverse proxy is built on), which no
// package registry serves. Only the members that Conveyor calls: a proxy server with transparent endpoints that
// reads each client request, lets the handlers rewrite or answer it, forwards it to the server it names (HTTP or
// HTTPS) and writes the response back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;
using System.Threading.Tasks;
using Titanium.Web.Proxy.EventArguments;
using Titanium.Web.Proxy.Http;
using Titanium.Web.Proxy.Models;
using Titanium.Web.Proxy.Network;

namespace Titanium.Web.Proxy
{
    public delegate void ExceptionHandler(Exception exception);

    public class ProxyServer : IDisposable
    {
        private readonly List<TcpListener> listeners = new List<TcpListener>();

        public ProxyServer(bool userTrustRootCertificate = true, bool machineTrustRootCertificate = false, bool trustRootCertificateAsAdmin = false)
            : this(null, null, userTrustRootCertificate, machineTrustRootCertificate, trustRootCertificateAsAdmin)
        {
        }

        public ProxyServer(string rootCertificateName, string rootCertificateIssuerName, bool userTrustRootCertificate = true,
            bool machineTrustRootCertificate = false, bool trustRootCertificateAsAdmin = false)
        {
            CertificateManager = new CertificateManager(rootCertificateName, rootCertificateIssuerName, userTrustRootCertificate,
                machineTrustRootCertificate, trustRootCertificateAsAdmin, e => ExceptionFunc?.Invoke(e));
            CertificateManager.RootCertificateReissued += (s, e) => RootCertificateReissued?.Invoke(this, e);
        }

        public CertificateManager CertificateManager { get; }

        public ExceptionHandler ExceptionFunc { get; set; }

        public SslProtocols SupportedSslProtocols { get; set; } = SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12;

        public bool ProxyRunning { get; private set; }

        public List<ProxyEndPoint> ProxyEndPoints { get; } = new List<ProxyEndPoint>();

        public event AsyncEventHandler<SessionEventArgs> BeforeRequest;

        public event AsyncEventHandler<SessionEventArgs> BeforeResponse;

        public event AsyncEventHandler<SessionEventArgs> AfterResponse;

        public event AsyncEventHandler<CertificateValidationEventArgs> ServerCertificateValidationCallback;

        /// <summary>Raised when an expired root certificate has been replaced by a new one.</summary>
        public event EventHandler RootCertificateReissued;

        public void AddEndPoint(ProxyEndPoint endPoint)
        {
            // Titanium refuses a second endpoint on the same address and port. This stub does not
            // check for that, so a duplicate fails only when its listener starts.
            ProxyEndPoints.Add(endPoint);
            if (ProxyRunning)
            {
                Listen(endPoint);
            }
        }

        /// <summary>Starts listening on every endpoint; does nothing when already running.</summary>
        public void Start()
        {
            // Titanium throws when Start is called on a proxy that is already running; this stub
            // returns quietly.
            if (ProxyRunning)
            {
                return;
            }
            foreach (var endPoint in ProxyEndPoints)
            {
                Listen(endPoint);
            }
            ProxyRunning = true;
        }

        /// <summary>Stops listening and frees the ports; does nothing when not running.</summary>
        public void Stop()
        {
            // Titanium throws when Stop is called on a proxy that is not running; this stub
            // returns quietly.
            if (!ProxyRunning)
            {
                return;
            }
            lock (listeners)
            {
                foreach (var listener in listeners)
                {
                    listener.Stop();
                }
                listeners.Clear();
            }
            ProxyRunning = false;
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Called with the request headers just before the request goes to the server.
        /// </summary>
        protected virtual void OnProxyHeadersReady(HeaderCollection headers)
        {
        }

        private void Listen(ProxyEndPoint endPoint)
        {
            var listener = new TcpListener(endPoint.IpAddress, endPoint.Port);
            listener.Start();
            lock (listeners)
            {
                listeners.Add(listener);
            }
            Task.Run(() => AcceptClients(listener, endPoint));
        }

        private async Task AcceptClients(TcpListener listener, ProxyEndPoint endPoint)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return; // the listener was stopped
                }
                var _ = Task.Run(() => HandleClient(client, endPoint));
            }
        }

        private async Task HandleClient(TcpClient client, ProxyEndPoint endPoint)
        {
            try
            {
                using (client)
                {
                    Stream stream = client.GetStream();
                    if (endPoint.DecryptSsl)
                    {
                        var sslStream = new SslStream(stream, false);
                        var certificate = CertificateManager.GetCertificateFor((endPoint as TransparentProxyEndPoint)?.GenericCertificateName);
                        await sslStream.AuthenticateAsServerAsync(certificate, false, SupportedSslProtocols, false);
                        stream = sslStream;
                    }
                    var reader = new HttpStreamReader(stream);
                    var clientEndPoint = (IPEndPoint)client.Client.RemoteEndPoint;
                    while (await HandleRequest(reader, stream, endPoint.DecryptSsl ? "https" : "http", clientEndPoint))
                    {
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionFunc?.Invoke(exception);
            }
        }

        /// <summary>
        /// Handles one request on the client connection; false when the connection is to be closed.
        /// </summary>
        private async Task<bool> HandleRequest(HttpStreamReader reader, Stream clientStream, string scheme, IPEndPoint clientEndPoint)
        {
            var requestLine = await reader.ReadLineAsync();
            if (string.IsNullOrEmpty(requestLine))
            {
                return false;
            }
            var parts = requestLine.Split(' ');
            if (parts.Length != 3)
            {
                throw new IOException("Invalid request line: " + requestLine);
            }
            var request = new Request { Method = parts[0], HttpVersion = ParseVersion(parts[2]) };
            await reader.ReadHeadersAsync(request.Headers);
            request.RequestUri = Uri.IsWellFormedUriString(parts[1], UriKind.Absolute)
                ? new Uri(parts[1])
                : new Uri(scheme + "://" + request.Headers.GetHeaderValue("Host") + parts[1]);

            var session = new SessionEventArgs(request, clientEndPoint);
            session.RequestBody = await reader.ReadBodyAsync(request.Headers, false);

            await RaiseAsync(BeforeRequest, session);
            if (!session.Responded && !request.CancelRequest)
            {
                try
                {
                    await SendToServer(session);
                }
                catch (Exception exception)
                {
                    ExceptionFunc?.Invoke(exception);
                    session.Respond(new Response
                    {
                        StatusCode = 502,
                        StatusDescription = "Bad Gateway",
                        Body = Encoding.UTF8.GetBytes(exception.Message)
                    });
                }
                await RaiseAsync(BeforeResponse, session);
            }

            var response = session.HttpClient.Response;
            var keepAlive = request.HttpVersion >= new Version(1, 1)
                && !"close".Equals(request.Headers.GetHeaderValue("Connection"), StringComparison.OrdinalIgnoreCase)
                && !session.CloseConnection;
            await WriteResponse(clientStream, request, response, session.ResponseBody, keepAlive);
            await RaiseAsync(AfterResponse, session);
            return keepAlive;
        }

        private async Task SendToServer(SessionEventArgs session)
        {
            var request = session.HttpClient.Request;
            OnProxyHeadersReady(request.Headers);
            var uri = request.RequestUri;

            var builder = new StringBuilder();
            builder.Append(request.Method).Append(' ').Append(uri.PathAndQuery).Append(" HTTP/1.1\r\n");
            builder.Append("Host: ").Append(uri.Authority).Append("\r\n");
            foreach (var header in request.Headers)
            {
                switch (header.Name.ToLowerInvariant())
                {
                    case "host":
                    case "connection":
                    case "keep-alive":
                    case "proxy-connection":
                    case "content-length":
                    case "transfer-encoding":
                    case "expect":
                        break;
                    default:
                        builder.Append(header.Name).Append(": ").Append(header.Value).Append("\r\n");
                        break;
                }
            }
            var body = session.RequestBody ?? new byte[0];
            if (body.Length > 0 || request.Headers.HeaderExists("Content-Length"))
            {
                builder.Append("Content-Length: ").Append(body.Length).Append("\r\n");
            }
            builder.Append("Connection: close\r\n\r\n");

            using (var server = new TcpClient())
            {
                await server.ConnectAsync(uri.Host, uri.Port);
                Stream stream = server.GetStream();
                if (uri.Scheme == Uri.UriSchemeHttps)
                {
                    var sslStream = new SslStream(stream, false, (sender, certificate, chain, errors) =>
                    {
                        var args = new CertificateValidationEventArgs(errors);
                        RaiseAsync(ServerCertificateValidationCallback, args).GetAwaiter().GetResult();
                        return args.IsValid;
                    });
                    await sslStream.AuthenticateAsClientAsync(uri.Host, null, SupportedSslProtocols, false);
                    stream = sslStream;
                }
                var head = Encoding.ASCII.GetBytes(builder.ToString());
                await stream.WriteAsync(head, 0, head.Length);
                await stream.WriteAsync(body, 0, body.Length);
                await stream.FlushAsync();

                var reader = new HttpStreamReader(stream);
                var statusLine = await reader.ReadLineAsync();
                if (statusLine == null)
                {
                    throw new IOException("The server closed the connection without a response.");
                }
                var status = statusLine.Split(new[] { ' ' }, 3);
                var response = new Response
                {
                    HttpVersion = ParseVersion(status[0]),
                    StatusCode = int.Parse(status[1]),
                    StatusDescription = status.Length > 2 ? status[2] : ""
                };
                await reader.ReadHeadersAsync(response.Headers);
                var noBody = request.Method == "HEAD" || response.StatusCode / 100 == 1 || response.StatusCode == 204 || response.StatusCode == 304;
                response.Body = noBody ? new byte[0] : await reader.ReadBodyAsync(response.Headers, true);
                session.HttpClient.Response = response;
                session.ResponseBody = response.Body;
            }
        }

        private static async Task WriteResponse(Stream stream, Request request, Response response, byte[] body, bool keepAlive)
        {
            body = body ?? new byte[0];
            var isHead = request.Method == "HEAD";
            var builder = new StringBuilder();
            builder.Append("HTTP/1.1 ").Append(response.StatusCode).Append(' ')
                .Append(response.StatusDescription ?? ((HttpStatusCode)response.StatusCode).ToString()).Append("\r\n");
            foreach (var header in response.Headers)
            {
                switch (header.Name.ToLowerInvariant())
                {
                    case "connection":
                    case "keep-alive":
                    case "transfer-encoding":
                        break;
                    case "content-length":
                        if (isHead)
                        {
                            builder.Append(header.Name).Append(": ").Append(header.Value).Append("\r\n");
                        }
                        break;
                    default:
                        builder.Append(header.Name).Append(": ").Append(header.Value).Append("\r\n");
                        break;
                }
            }
            if (!isHead)
            {
                builder.Append("Content-Length: ").Append(body.Length).Append("\r\n");
            }
            builder.Append(keepAlive ? "Connection: keep-alive\r\n\r\n" : "Connection: close\r\n\r\n");
            var head = Encoding.ASCII.GetBytes(builder.ToString());
            await stream.WriteAsync(head, 0, head.Length);
            if (!isHead)
            {
                await stream.WriteAsync(body, 0, body.Length);
            }
            await stream.FlushAsync();
        }

        private static async Task RaiseAsync<T>(AsyncEventHandler<T> handlers, T args)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (AsyncEventHandler<T> handler in handlers.GetInvocationList())
            {
                await handler(null, args);
            }
        }

        private static Version ParseVersion(string httpVersion)
        {
            return httpVersion.EndsWith("1.0") ? new Version(1, 0) : new Version(1, 1);
        }
    }

    /// <summary>Reads HTTP lines, headers and bodies from a stream.</summary>
    internal class HttpStreamReader
    {
        private readonly Stream stream;
        private readonly byte[] buffer = new byte[8192];
        private int position;
        private int length;

        public HttpStreamReader(Stream stream)
        {
            this.stream = stream;
        }

        private async Task<bool> FillAsync()
        {
            position = 0;
            length = await stream.ReadAsync(buffer, 0, buffer.Length);
            return length > 0;
        }

        /// <summary>One line without its CRLF; null at the end of the stream.</summary>
        public async Task<string> ReadLineAsync()
        {
            var line = new List<byte>();
            while (true)
            {
                if (position >= length && !await FillAsync())
                {
                    return line.Count > 0 ? Encoding.ASCII.GetString(line.ToArray()) : null;
                }
                var b = buffer[position++];
                if (b == '\n')
                {
                    return Encoding.ASCII.GetString(line.ToArray()).TrimEnd('\r');
                }
                line.Add(b);
            }
        }

        public async Task ReadHeadersAsync(HeaderCollection headers)
        {
            string line;
            while (!string.IsNullOrEmpty(line = await ReadLineAsync()))
            {
                var colon = line.IndexOf(':');
                if (colon > 0)
                {
                    headers.AddHeader(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
                }
            }
        }

        private async Task<byte[]> ReadBytesAsync(int count)
        {
            var result = new byte[count];
            var read = 0;
            while (read < count)
            {
                if (position >= length && !await FillAsync())
                {
                    throw new IOException("The connection closed inside a message body.");
                }
                var n = Math.Min(count - read, length - position);
                Buffer.BlockCopy(buffer, position, result, read, n);
                position += n;
                read += n;
            }
            return result;
        }

        /// <summary>
        /// Reads a body framed by Content-Length or chunked transfer coding (chunks are joined and the header
        /// dropped); without either, a response body runs to the end of the stream and a request has none.
        /// </summary>
        public async Task<byte[]> ReadBodyAsync(HeaderCollection headers, bool isResponse)
        {
            if ("chunked".Equals(headers.GetHeaderValue("Transfer-Encoding"), StringComparison.OrdinalIgnoreCase))
            {
                var body = new MemoryStream();
                while (true)
                {
                    var sizeLine = await ReadLineAsync();
                    var size = Convert.ToInt32(sizeLine.Split(';')[0].Trim(), 16);
                    if (size == 0)
                    {
                        while (!string.IsNullOrEmpty(await ReadLineAsync()))
                        {
                        }
                        break;
                    }
                    var chunk = await ReadBytesAsync(size);
                    body.Write(chunk, 0, chunk.Length);
                    await ReadLineAsync();
                }
                headers.RemoveHeader("Transfer-Encoding");
                return body.ToArray();
            }
            var contentLength = headers.GetHeaderValue("Content-Length");
            if (contentLength != null)
            {
                return await ReadBytesAsync(int.Parse(contentLength));
            }
            if (!isResponse)
            {
                return new byte[0];
            }
            var rest = new MemoryStream();
            while (position < length || await FillAsync())
            {
                rest.Write(buffer, position, length - position);
                position = length;
            }
            return rest.ToArray();
        }
    }
}

namespace Titanium.Web.Proxy.Models
{
    public abstract class ProxyEndPoint
    {
        protected ProxyEndPoint(IPAddress ipAddress, int port, bool decryptSsl)
        {
            IpAddress = ipAddress;
            Port = port;
            DecryptSsl = decryptSsl;
        }

        public IPAddress IpAddress { get; }

        public int Port { get; }

        public bool DecryptSsl { get; }
    }

    /// <summary>
    /// An endpoint that clients talk to as if it were the server itself; with SSL it presents a certificate for
    /// GenericCertificateName.
    /// </summary>
    public class TransparentProxyEndPoint : ProxyEndPoint
    {
        public TransparentProxyEndPoint(IPAddress ipAddress, int port, bool decryptSsl = true)
            : base(ipAddress, port, decryptSsl)
        {
        }

        public string GenericCertificateName { get; set; }
    }
}
