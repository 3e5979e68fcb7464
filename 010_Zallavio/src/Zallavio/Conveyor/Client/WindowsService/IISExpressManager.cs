using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Zallavio.Conveyor.ReverseProxyService;

namespace Zallavio.Conveyor.Client.WindowsService
{
    /// <summary>
    /// The tray app's host: the sites of IIS Express's applicationhost.config (in the user's Documents\IISExpress\config
    /// unless ConfigPath is set), each with its http and https bindings. Changes to the file are reported as sites
    /// added and removed.
    /// </summary>
    public class IISExpressManager : IHostContext
    {
        private readonly Logging logging;
        private readonly List<IISWebSite> notifiedWebSites = new List<IISWebSite>();
        private List<IISWebSite> configWebSites = new List<IISWebSite>();
        private FileSystemWatcher watcher;
        private string configPath;

        public IISExpressManager(Logging logging)
        {
            this.logging = logging;
            // Set through the property so that the watcher is created.
            ConfigPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "IISExpress", "config", "applicationhost.config");
        }

        public string ConfigPath
        {
            get { return configPath; }
            set
            {
                configPath = value;
                // The old watcher is disposed first so that changes to a previous path stop
                // triggering Refresh.
                watcher?.Dispose();
                watcher = null;
                var folder = Path.GetDirectoryName(configPath);
                // When the folder does not exist there is no watcher. Changes then go unreported
                // until ConfigPath is set again, even if the folder appears later.
                if (Directory.Exists(folder))
                {
                    watcher = new FileSystemWatcher(folder, Path.GetFileName(configPath));
                    // Raised on a pool thread, possibly several times for one save. Repeats find
                    // no difference and report nothing.
                    watcher.Changed += (o, e) => Refresh();
                    watcher.EnableRaisingEvents = true;
                }
            }
        }

        public event EventHandler HostStopping;
        public event EventHandler NeedDockerPortToBeSet;
        public event EventHandler<WebSitesChangeEventArgs> WebSitesAdded;
        public event EventHandler<WebSitesChangeEventArgs> WebSitesRemoved;

        public List<IISWebSite> GetWebSites()
        {
            // Resets the baseline Refresh compares against, so the sites returned here are not
            // later reported as added.
            configWebSites = ReadConfig();
            return configWebSites.ToList();
        }

        private List<IISWebSite> ReadConfig()
        {
            var webSites = new List<IISWebSite>();
            if (!File.Exists(ConfigPath))
            {
                logging.WriteOutputLog("No IIS Express configuration at " + ConfigPath);
                // Empty, so a following Refresh reports every previously known site as removed.
                return webSites;
            }
            XDocument config;
            try
            {
                // FileShare.ReadWrite lets the file be read while another process has it open for
                // writing.
                using (var stream = new FileStream(ConfigPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    config = XDocument.Load(stream);
                }
            }
            catch (Exception exception) when (exception is IOException || exception is XmlException)
            {
                logging.WriteOutputLog("Could not read " + ConfigPath + ": " + exception.Message);
                // Keeps the previous list, so a half-written file does not make every site look
                // removed.
                return configWebSites;
            }
            foreach (var site in config.Descendants("sites").Elements("site"))
            {
                // Only the root application's root virtual directory gives the physical path.
                // Sites without one are skipped.
                var rootDirectory = site.Elements("application").Where(a => (string)a.Attribute("path") == "/")
                    .Elements("virtualDirectory").FirstOrDefault(v => (string)v.Attribute("path") == "/");
                var physicalPath = (string)rootDirectory?.Attribute("physicalPath");
                if (physicalPath == null)
                {
                    continue;
                }
                physicalPath = Environment.ExpandEnvironmentVariables(physicalPath);
                foreach (var binding in site.Elements("bindings").Elements("binding"))
                {
                    var protocol = (string)binding.Attribute("protocol");
                    // bindingInformation is "address:port:host". For example, "*:8080:" gives port
                    // 8080 and host localhost. A missing attribute splits into one part and is
                    // skipped.
                    var information = ((string)binding.Attribute("bindingInformation") ?? "").Split(':');
                    if ((protocol != "http" && protocol != "https") || information.Length != 3 || !int.TryParse(information[1], out int port))
                    {
                        continue;
                    }
                    var host = information[2].Length == 0 || information[2] == "*" ? "localhost" : information[2];
                    // One entry per binding, so a site with both http and https bindings yields
                    // two entries.
                    webSites.Add(new IISWebSite((string)site.Attribute("name"), physicalPath, new UriBuilder(protocol, host, port).Uri, "",
                        new ConveyorGUID(physicalPath.ToUpperInvariant(), physicalPath), false));
                }
            }
            return webSites;
        }

        /// <summary>
        /// Reads the configuration again and reports the sites added and removed; sites that Visual Studio proxies
        /// through the tray app are not reported as added.
        /// </summary>
        public void Refresh()
        {
            List<IISWebSite> added, removed;
            lock (notifiedWebSites)
            {
                var previous = configWebSites;
                var current = ReadConfig();
                configWebSites = current;
                // Sites are compared by Uri only.
                added = current.Where(s => !previous.Any(p => p.Uri == s.Uri) && !notifiedWebSites.Any(n => n.Uri == s.Uri)).ToList();
                removed = previous.Where(p => !current.Any(s => s.Uri == p.Uri)).ToList();
            }
            // Events are raised after the lock is released so handlers do not hold up other
            // threads' Refresh or Notify calls.
            if (added.Count > 0)
            {
                WebSitesAdded?.Invoke(this, new WebSitesChangeEventArgs(added));
            }
            if (removed.Count > 0)
            {
                WebSitesRemoved?.Invoke(this, new WebSitesChangeEventArgs(removed));
            }
        }

        /// <summary>A site that Visual Studio asked the tray app to proxy.</summary>
        public void NotifyNewWebsite(IISWebSite website)
        {
            lock (notifiedWebSites)
            {
                // Not checked for duplicates. NotifyRemovedWebsites removes every entry with a
                // matching Uri.
                notifiedWebSites.Add(website);
            }
        }

        public void NotifyRemovedWebsites(List<IISWebSite> websites)
        {
            lock (notifiedWebSites)
            {
                notifiedWebSites.RemoveAll(n => websites.Any(w => w.Uri == n.Uri));
            }
        }
    }
}
