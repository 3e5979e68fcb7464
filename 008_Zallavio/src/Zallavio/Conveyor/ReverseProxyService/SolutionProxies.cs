using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Newtonsoft.Json.Linq;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;

namespace Zallavio.Conveyor.ReverseProxyService
{
    /// <summary>
    /// The Visual Studio host: the web projects of the open solution and the URLs they run on, read through DTE from
    /// the project properties (WebApplication.IISUrl) or from Properties\launchSettings.json.
    /// </summary>
    public class SolutionProxies : IHostContext
    {
        private readonly DTE dte;
        private readonly IVsSolution solution;
        private readonly Logging logging;
        private readonly DTEEvents dteEvents;
        private readonly SolutionEvents solutionEvents;
        private List<IISWebSite> knownWebSites = new List<IISWebSite>();

        /// <summary>
        /// The DTE event objects are held in fields because handlers on a DTE events object stop
        /// firing once that object is collected.
        /// </summary>
        public SolutionProxies(DTE dte, IVsSolution solution, Logging logging)
        {
            this.dte = dte;
            this.solution = solution;
            this.logging = logging;
            dteEvents = dte.Events.DTEEvents;
            dteEvents.OnBeginShutdown += () => HostStopping?.Invoke(this, EventArgs.Empty);
            solutionEvents = dte.Events.SolutionEvents;
            solutionEvents.BeforeClosing += () => HostStopping?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler HostStopping;
        public event EventHandler NeedDockerPortToBeSet;
        public event EventHandler<WebSitesChangeEventArgs> WebSitesAdded;
        public event EventHandler<WebSitesChangeEventArgs> WebSitesRemoved;

        /// <summary>
        /// Null, not an empty list, when no solution is open; Refresh treats both as no sites.
        /// Every DTE call here must run on the UI thread.
        /// </summary>
        public List<IISWebSite> GetWebSites()
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            if (dte.Solution == null || !dte.Solution.IsOpen)
            {
                return null;
            }
            var webSites = new List<IISWebSite>();
            foreach (Project project in dte.Solution.Projects)
            {
                AddWebSites(project, webSites);
            }
            return webSites;
        }

        private void AddWebSites(Project project, List<IISWebSite> webSites)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            if (project == null)
            {
                return;
            }
            // A solution folder has no project file of its own, so its items' subprojects are
            // walked recursively; a null SubProject is dropped by the check above.
            if (project.Kind == EnvDteProjectKinds.vsProjectKindSolutionFolder)
            {
                foreach (ProjectItem item in project.ProjectItems)
                {
                    AddWebSites(item.SubProject, webSites);
                }
                return;
            }
            string fullName;
            // FullName can throw for a project that is not loaded; such projects, and those whose
            // file is missing, add no sites.
            try
            {
                fullName = project.FullName;
            }
            catch (Exception)
            {
                return; // unloaded project
            }
            if (string.IsNullOrEmpty(fullName) || !File.Exists(fullName))
            {
                return;
            }
            var physicalPath = Path.GetDirectoryName(fullName);
            // SameSite compares this ConveyorGUID as well as the URL, so the same URL from two
            // projects gives two sites.
            var guid = new ConveyorGUID(GetProjectGuid(project), physicalPath);
            foreach (var url in GetProjectUrls(project, physicalPath))
            {
                var normalized = GenerateNormalizedUri(url, out string normalizedLocalURL, logging);
                if (normalized != null)
                {
                    var virtualFolder = new Uri(url).AbsolutePath.TrimEnd('/');
                    webSites.Add(new IISWebSite(project.Name, physicalPath, normalized, virtualFolder, guid, false));
                }
            }
        }

        private string GetProjectGuid(Project project)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            // A nonzero HRESULT from either lookup means the GUID is unknown, and the project's
            // UniqueName is used instead.
            if (solution != null && solution.GetProjectOfUniqueName(project.UniqueName, out IVsHierarchy hierarchy) == 0
                && solution.GetGuidOfProject(hierarchy, out Guid guid) == 0)
            {
                return guid.ToString();
            }
            return project.UniqueName;
        }

        private IEnumerable<string> GetProjectUrls(Project project, string physicalPath)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            var urls = new List<string>();
            try
            {
                var iisUrl = project.Properties?.Item("WebApplication.IISUrl")?.Value as string;
                if (!string.IsNullOrEmpty(iisUrl))
                {
                    urls.Add(iisUrl);
                }
            }
            catch (ArgumentException)
            {
                // not a web application project
            }
            // launchSettings.json is read only when the project gave no IISUrl.
            var launchSettingsFile = Path.Combine(physicalPath, "Properties", "launchSettings.json");
            if (urls.Count == 0 && File.Exists(launchSettingsFile))
            {
                try
                {
                    var launchSettings = JObject.Parse(File.ReadAllText(launchSettingsFile));
                    var iisExpress = launchSettings["iisSettings"]?["iisExpress"];
                    var applicationUrl = (string)iisExpress?["applicationUrl"];
                    if (!string.IsNullOrEmpty(applicationUrl))
                    {
                        urls.Add(applicationUrl);
                        var sslPort = (int?)iisExpress["sslPort"] ?? 0;
                        if (sslPort > 0)
                        {
                            urls.Add(new UriBuilder(applicationUrl) { Scheme = "https", Port = sslPort }.Uri.AbsoluteUri);
                        }
                    }
                    var docker = launchSettings["profiles"]?["Docker"];
                    if (docker != null)
                    {
                        var dockerPort = (int?)docker["sslPort"] ?? (int?)docker["httpPort"] ?? 0;
                        if (dockerPort > 0)
                        {
                            urls.Add(((int?)docker["sslPort"] > 0 ? "https" : "http") + "://localhost:" + dockerPort + "/");
                        }
                        else
                        {
                            NeedDockerPortToBeSet?.Invoke(this, EventArgs.Empty);
                        }
                    }
                }
                catch (Exception exception) when (exception is IOException || exception is Newtonsoft.Json.JsonException || exception is FormatException)
                {
                    logging.WriteOutputLog("Could not read " + launchSettingsFile + ": " + exception.Message);
                }
            }
            // Distinct drops a URL listed twice, for example by both the IIS Express and the
            // Docker entries.
            return urls.Distinct();
        }

        /// <summary>
        /// The site root (scheme, host and port) of a project URL; normalizedLocalURL is its text without the
        /// trailing slash. Null (logged) for a URL that cannot be read.
        /// </summary>
        public static Uri GenerateNormalizedUri(string url, out string normalizedLocalURL, Logging logging)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                logging.WriteOutputLog("Not a valid project URL: " + url);
                normalizedLocalURL = null;
                return null;
            }
            var root = new UriBuilder(uri.Scheme, uri.Host.ToLowerInvariant(), uri.Port).Uri;
            normalizedLocalURL = root.AbsoluteUri.TrimEnd('/');
            return root;
        }

        /// <summary>Lists the sites again and reports those added and removed since the last time.</summary>
        public void Refresh()
        {
            // Added and removed are both computed against the old list before it is replaced. No
            // open solution counts as no sites, so every known site is reported removed.
            var current = GetWebSites() ?? new List<IISWebSite>();
            var added = current.Where(s => !knownWebSites.Any(k => SameSite(k, s))).ToList();
            var removed = knownWebSites.Where(k => !current.Any(s => SameSite(k, s))).ToList();
            knownWebSites = current;
            if (added.Count > 0)
            {
                WebSitesAdded?.Invoke(this, new WebSitesChangeEventArgs(added));
            }
            if (removed.Count > 0)
            {
                WebSitesRemoved?.Invoke(this, new WebSitesChangeEventArgs(removed));
            }
        }

        /// <summary>
        /// Records a site added elsewhere so the next Refresh does not report it again; a site
        /// already known is not added twice.
        /// </summary>
        public void NotifyNewWebsite(IISWebSite website)
        {
            if (!knownWebSites.Any(k => SameSite(k, website)))
            {
                knownWebSites.Add(website);
            }
        }

        /// <summary>
        /// The forgotten sites are reported as added by the next Refresh if the solution still has
        /// them.
        /// </summary>
        public void NotifyRemovedWebsites(List<IISWebSite> websites)
        {
            knownWebSites.RemoveAll(k => websites.Any(w => SameSite(k, w)));
        }

        /// <summary>
        /// Uri == compares by value; name and physical path are not part of the match.
        /// </summary>
        private static bool SameSite(IISWebSite a, IISWebSite b)
        {
            return a.Uri == b.Uri && Equals(a.ConveyorGUID, b.ConveyorGUID);
        }
    }
}
