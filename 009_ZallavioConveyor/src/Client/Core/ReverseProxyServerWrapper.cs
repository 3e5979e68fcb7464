/*
 * Describes one reverse-proxied web site as a data contract that can cross an IPC boundary,
 * implementing IReverseProxyServer with several operations left as no-ops or fixed results. Most
 * properties just read and write a backing field, while RemoteURL, ExternalURL, LocalURL and
 * IsUserDefined raise PropertyChanged only when their value actually changes. The three
 * startup-URL properties share one startUpPath: each setter splits an absolute URL into a
 * scheme-host-port base and a path, and each getter rejoins its current base with that shared
 * path. A RemoteIPResolver, given to the full constructor or to UpdateRemoteIPResolver, pushes its
 * SelectedIP into the host of RemoteURL.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using Zallavio.Conveyor.ReverseProxyService;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using System.Net.NetworkInformation;
using System.ComponentModel;
using System.Security.Cryptography;
using System.IO;

namespace Zallavio.Conveyor.Client.Core
{
    namespace IPC
    {
        /// <summary>
        /// Only members marked DataMember take part in data-contract serialization, so
        /// IsNewItemPlaceholder and the private startUpPath and remoteIPResolver fields are not
        /// carried across.
        /// </summary>
        [DataContract]
        public class ReverseProxyServerWrapper: IReverseProxyServer, INotifyPropertyChanged
        {
            [DataMember]
            public ConveyorGUID ConveyorGUID
            {
                get { return conveyorGUID; }
                set { conveyorGUID = value; }
            }
            [DataMember]
            public string ProjectName
            {
                get { return projectName; }
                set { projectName = value; }
            }
            [DataMember]
            public string ProxiedURL
            {
                get { return proxiedURL; }
                set { proxiedURL = value; }
            }
            [DataMember]
            public bool ProxyRunning
            {
                get { return proxyRunning; }
                set { proxyRunning = value; }
            }
            [DataMember]
            public string RemoteURL
            {
                get
                {
                    return remoteURL;
                }
                set
                {
                    // Skipping equal values means a resolver that reselects the same host produces
                    // no extra notification.
                    if (value != remoteURL)
                    {
                        remoteURL = value;
                        NotifyPropertyChanged();
                    }
                }
            }
            [DataMember]
            public string VirtualFolder
            {
                get { return virtualFolder; }
                set { virtualFolder = value; }
            }
            [DataMember]
            public bool Enabled
            {
                get { return enabled; }
                set { enabled = value; }
            }
            [DataMember]
            public string ExternalSubdomain
            {
                get { return externalSubdomain; }
                set { externalSubdomain = value; }
            }
            [DataMember]
            public string ExternalURL
            {
                get { return externalURL; }
                set
                {
                    if (value != externalURL)
                    {
                        externalURL = value;
                        NotifyPropertyChanged();
                    }
                }
            }
            [DataMember]
            public bool IsHttpShadow
            {
                get { return isHttpShadow; }
                set { isHttpShadow = value; }
            }
            [DataMember]
            public string LocalURL
            {
                get { return localURL; }
                set
                {
                    if (localURL != value)
                    {
                        localURL = value;
                        if (localURL != null && Uri.TryCreate(localURL, UriKind.Absolute, out Uri u))
                        {
                            LocalPort = u.Port;
                        }
                        NotifyPropertyChanged();
                    }
                }
            }
            [DataMember]
            public string PhysicalPath
            {
                get { return physicalPath; }
                set { physicalPath = value; }
            }
            [DataMember]
            public int Port
            {
                get { return port; }
                set { port = value; }
            }
            [DataMember]
            public bool IsHTTPS
            {
                get { return useSSL; }
                set { useSSL = value; }
            }
            /// <summary>
            /// This is not a DataMember, so its value is lost when the object is serialized.
            /// </summary>
            public bool IsNewItemPlaceholder { get; set; }

            [DataMember]
            public int LocalPort
            {
                get => localPort;
                // LocalPort is normally written through the LocalURL setter and raises no
                // notification of its own.
                internal set
                {
                    localPort = value;
                }
            }

            [DataMember]
            public bool IsUserDefined { get => isUserDefined; set { if (isUserDefined != value) { isUserDefined = value; NotifyPropertyChanged(); } } }

            [DataMember]
            public string LocalStartupURL { get
                {
                    if (Uri.IsWellFormedUriString(LocalURL, UriKind.Absolute))
                    {
                        var builder = new UriBuilder(LocalURL);
                        builder.Path = this.startUpPath;
                        return builder.Uri.AbsoluteUri;
                    }
                    return LocalURL;
                }
                set {
                    if (Uri.IsWellFormedUriString(value, UriKind.Absolute))
                    {
                        var builder = new UriBuilder(value);
                        LocalURL = builder.Scheme+"://"+builder.Host+":"+builder.Port + "/";
                        startUpPath = builder.Path;
                    }
                }
            }
            [DataMember]
            public string RemoteStartupURL
            {
                get
                {
                    if (Uri.IsWellFormedUriString(RemoteURL, UriKind.Absolute))
                    {
                        var builder = new UriBuilder(RemoteURL);
                        builder.Path = this.startUpPath;
                        return builder.Uri.AbsoluteUri;
                    }
                    return RemoteURL;
                }
                set
                {
                    // Same split as LocalStartupURL. Assigning through RemoteURL raises its change
                    // notification.
                    if (Uri.IsWellFormedUriString(value, UriKind.Absolute))
                    {
                        var builder = new UriBuilder(value);
                        RemoteURL = builder.Scheme + "://" + builder.Host + ":" + builder.Port + "/";
                        startUpPath = builder.Path;
                    }
                }
            }
            [DataMember]
            public string ExternalStartupURL
            {
                get
                {
                    // Unlike the other two getters, this one checks only that ExternalURL is
                    // non-empty, and it returns an empty string rather than the raw value when
                    // there is none.
                    if (ExternalURL != null && ExternalURL.Length > 0)
                    {
                        var builder = new UriBuilder(ExternalURL);
                        builder.Path = this.startUpPath;
                        return builder.Uri.AbsoluteUri;
                    }
                    return "";
                }
                set
                {
                    // Same split as the other startup setters. The base goes through ExternalURL,
                    // so subscribers are notified.
                    if (Uri.IsWellFormedUriString(value, UriKind.Absolute))
                    {
                        var builder = new UriBuilder(value);
                        ExternalURL = builder.Scheme + "://" + builder.Host + ":" + builder.Port + "/";
                        startUpPath = builder.Path;
                    }
                }
            }

            

            private ConveyorGUID conveyorGUID;
            private string projectName;
            private string proxiedURL;
            private bool proxyRunning;
            private string remoteURL;
            private string virtualFolder;
            private bool enabled;
            private string externalSubdomain;
            private string externalURL;
            private bool isHttpShadow;
            private bool isUserDefined;
            private string localURL;
            private string physicalPath;
            private int port;
            private int localPort;
            private bool useSSL;

            /// <summary>
            /// One path is shared by the local, remote and external startup URLs, and any of their
            /// setters overwrites it.
            /// </summary>
            private string startUpPath;
            /// <summary>
            /// This is the source of SelectedIP changes and is held only in memory.
            /// </summary>
            private RemoteIPResolver remoteIPResolver;

            /// <summary>
            /// This constructor subscribes to no resolver. Resolver changes reach the object only
            /// after UpdateRemoteIPResolver is called.
            /// </summary>
            public ReverseProxyServerWrapper() { }
            /// <summary>
            /// Most values go through the properties, so LocalURL also derives LocalPort. useSSL
            /// and startUpPath are written straight to their fields. No handler can be subscribed
            /// yet, so the notifying setters raise nothing here. remoteIPResolver is dereferenced
            /// by AttachEventHandlers at the end, so it has to be non-null.
            /// </summary>
            public ReverseProxyServerWrapper(ConveyorGUID conveyorGUID, string projectName, string proxiedURL, bool proxyRunning, string remoteURL, string virtualFolder, bool enabled, string externalSubdomain, string externalURL, bool isHttpShadow, string localURL, string physicalPath, int port, bool useSSL, bool isUserDefined, string startUpPath, RemoteIPResolver remoteIPResolver)
            {
                ConveyorGUID = conveyorGUID;
                ProjectName = projectName;
                ProxiedURL = proxiedURL;
                ProxyRunning = proxyRunning;
                RemoteURL = remoteURL;
                VirtualFolder = virtualFolder;
                Enabled = enabled;
                ExternalSubdomain = externalSubdomain;
                ExternalURL = externalURL;
                IsHttpShadow = isHttpShadow;
                LocalURL = localURL;
                PhysicalPath = physicalPath;
                Port = port;
                this.useSSL = useSSL;
                IsUserDefined = isUserDefined;
                this.startUpPath = startUpPath;
                this.remoteIPResolver = remoteIPResolver;

                this.AttachEventHandlers();
            }

            private void RemoteIPResolver_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "SelectedIP")
                {
                    var builder = new UriBuilder(RemoteURL);
                    builder.Host = this.remoteIPResolver.SelectedIP;
                    this.RemoteURL = builder.Uri.AbsoluteUri;
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// CallerMemberName fills in the calling property's name. An
            /// ArgumentOutOfRangeException thrown by a handler is swallowed, so the setter's new
            /// value stays stored. Any other exception propagates to whoever assigned the property.
            /// </summary>
            void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
            {
                if (PropertyChanged != null)
                {
                    try
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                    }
                    catch (ArgumentOutOfRangeException) { }

                }
            }
            #region methods
            /// <summary>
            /// Only ExternalSubdomain is set. ExternalURL and ExternalStartupURL are left
            /// untouched.
            /// </summary>
            public void AddExternalUrl(string externalSubdomain)
            {
                ExternalSubdomain = externalSubdomain;
            }
            public event ReverseProxyServer.LocalServerRedirectRequestedEventHandler LocalServerRedirectRequested;
            public void AddAndStart()
            {
                
            }
            /// <summary>
            /// Returns this same instance rather than a copy.
            /// </summary>
            public ReverseProxyServerWrapper GetProxiedWebSite()
            {
                return this;
            }
            /// <summary>
            /// The incoming URL is normalized by ReverseProxyServer.NormalizeUrl and then compared
            /// exactly and case-sensitively with ProxiedURL, which is used as stored.
            /// </summary>
            public bool IsHandlingBackendURL(string url)
            {
                url = ReverseProxyServer.NormalizeUrl(url);
                return url == this.ProxiedURL;
            }
            
            public void Stop() { }
            internal static string NormalizeUrl(string backendURL)
            {
                while (backendURL.EndsWith("/"))
                {
                    backendURL = backendURL.Substring(0, backendURL.Length - 1);
                }
                return backendURL;
            }

            /// <summary>
            /// Returns true without attempting any connection.
            /// </summary>
            public bool TestRemoteURLConnection()
            {
                return true;
            }
            #endregion
            

            /// <summary>
            /// The new resolver replaces the stored one and is subscribed to, so its SelectedIP
            /// changes rewrite RemoteURL from then on.
            /// </summary>
            public void UpdateRemoteIPResolver(RemoteIPResolver remoteIPResolver)
            {
                this.remoteIPResolver = remoteIPResolver;
                this.AttachEventHandlers();
            }

            /// <summary>
            /// Each call adds one more subscription to the current resolver's PropertyChanged.
            /// </summary>
            private void AttachEventHandlers()
            {
                this.remoteIPResolver.PropertyChanged += this.RemoteIPResolver_PropertyChanged;
            }

            /// <summary>
            /// Like TestRemoteURLConnection, this returns true without checking anything.
            /// </summary>
            public bool TestInternetURLConnection()
            {
                return true;
            }
        }
    }
}
