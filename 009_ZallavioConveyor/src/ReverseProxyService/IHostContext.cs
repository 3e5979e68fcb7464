using System;
using System.Collections.Generic;

namespace Zallavio.Conveyor.ReverseProxyService
{
    public class WebSitesChangeEventArgs : EventArgs
    {
        public WebSitesChangeEventArgs(List<IISWebSite> change)
        {
            Change = change;
        }

        public List<IISWebSite> Change { get; }
    }

    /// <summary>
    /// The program that runs the local web sites: Visual Studio with its solution, or IIS Express for the tray app.
    /// </summary>
    public interface IHostContext
    {
        /// <summary>The sites running now; null when they cannot be listed.</summary>
        List<IISWebSite> GetWebSites();

        /// <summary>Looks for sites again, raising WebSitesAdded and WebSitesRemoved for the differences.</summary>
        void Refresh();

        /// <summary>Tells the host about a site that another program proxies.</summary>
        void NotifyNewWebsite(IISWebSite website);

        void NotifyRemovedWebsites(List<IISWebSite> websites);

        event EventHandler HostStopping;

        event EventHandler NeedDockerPortToBeSet;

        event EventHandler<WebSitesChangeEventArgs> WebSitesAdded;

        event EventHandler<WebSitesChangeEventArgs> WebSitesRemoved;
    }
}
