namespace Zallavio.Conveyor.ViewModels
{
    /// <summary>
    /// Event information for when a custom site name is needed.
    /// </summary>
    public class NeedCustomSiteNameEventArgs
    {
        /// <summary>
        /// Starts null; an event handler sets it to supply the site name.
        /// </summary>
        private string siteName;

        /// <summary>
        /// Constructor.
        /// </summary>
        public NeedCustomSiteNameEventArgs()
        {           
        }

        /// <summary>
        /// Gets or sets a specified site name for a URL.
        /// </summary>
        public string SiteName { get => siteName; set => siteName = value; }
    }

    /// <summary>
    /// Event information for when a new proxy server is requested.
    /// </summary>
    public class NewProxyServerRequestEventArgs
    {
        /// <summary>
        /// Both are set once in the constructor and read-only afterwards, kept exactly as passed
        /// with no null or format check.
        /// </summary>
        string localURL;
        string siteName;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="localURL">The local URL that will be used to access the local development site.</param>
        /// <param name="siteName">The name of the local site being developed.</param>
        public NewProxyServerRequestEventArgs(string localURL, string siteName)
        {
            this.localURL = localURL;
            this.siteName = siteName;
        }

        /// <summary>
        /// Gets the local URL that will be used to access the local development site.
        /// </summary>
        public string LocalURL { get => localURL; }

        /// <summary>
        /// Gets the name of the local site being developed.
        /// </summary>
        public string SiteName { get => siteName; }
    }
}
