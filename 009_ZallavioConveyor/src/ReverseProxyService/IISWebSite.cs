using System;
using System.Runtime.Serialization;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;

namespace Zallavio.Conveyor.ReverseProxyService
{
    /// <summary>
    /// A local web site that the host (Visual Studio, IIS Express) runs or the user added, to be proxied.
    /// </summary>
    [DataContract]
    public class IISWebSite
    {
        public IISWebSite(string siteName, string physicalPath, Uri uri, string virtualFolder, ConveyorGUID conveyorGUID,
            bool isUserDefined, string startupPath = null)
        {
            SiteName = siteName;
            PhysicalPath = physicalPath;
            Uri = uri;
            VirtualFolder = virtualFolder;
            ConveyorGUID = conveyorGUID;
            IsUserDefined = isUserDefined;
            StartupPath = startupPath;
        }

        [DataMember]
        public string SiteName { get; set; }

        [DataMember]
        public string PhysicalPath { get; set; }

        [DataMember]
        public Uri Uri { get; set; }

        [DataMember]
        public string VirtualFolder { get; set; }

        [DataMember]
        public ConveyorGUID ConveyorGUID { get; set; }

        [DataMember]
        public bool IsUserDefined { get; set; }

        /// <summary>The page the site starts on, e.g. /Index.</summary>
        [DataMember]
        public string StartupPath { get; set; }

        public bool IsHTTPS
        {
            get { return Uri.Scheme == Uri.UriSchemeHttps; }
        }
    }
}
