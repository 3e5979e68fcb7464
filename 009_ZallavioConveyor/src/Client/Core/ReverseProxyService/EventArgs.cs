using System;

namespace Zallavio.Conveyor.Client.Core.ReverseProxyService
{
    public class NewRequestEventArgs : EventArgs
    {
        public NewRequestEventArgs(RequestResponsePair requestResponsePair)
        {
            RequestResponsePair = requestResponsePair;
        }

        public RequestResponsePair RequestResponsePair { get; }
    }

    /// <summary>
    /// A redirect from the proxied site; a handler that knows the proxy for the redirect's port sets
    /// AdjustedRedirectUri.
    /// </summary>
    public class LocalServerRedirectRequestedEventArgs : EventArgs
    {
        public LocalServerRedirectRequestedEventArgs(UriBuilder redirectUri, UriBuilder localServerUri, IReverseProxyServer reverseProxyServer)
        {
            RedirectUri = redirectUri;
            LocalServerUri = localServerUri;
            ReverseProxyServer = reverseProxyServer;
        }

        /// <summary>
        /// A builder, so a handler may change it in place; every handler gets the same instance.
        /// </summary>
        public UriBuilder RedirectUri { get; }

        public UriBuilder LocalServerUri { get; }

        public IReverseProxyServer ReverseProxyServer { get; }

        /// <summary>
        /// Stays null when no handler knows a proxy for the redirect's port.
        /// </summary>
        public string AdjustedRedirectUri { get; set; }
    }

    public delegate void OptionsChangedEventHandler(object sender, OptionsChangedEventArgs e);

    /// <summary>
    /// A proxy was switched on or off.
    /// </summary>
    public class OptionsChangedEventArgs : EventArgs
    {
        public OptionsChangedEventArgs(ReverseProxyServer reverseProxyServer, bool enabled)
        {
            ReverseProxyServer = reverseProxyServer;
            Enabled = enabled;
        }

        public ReverseProxyServer ReverseProxyServer { get; }

        public bool Enabled { get; }
    }
}
