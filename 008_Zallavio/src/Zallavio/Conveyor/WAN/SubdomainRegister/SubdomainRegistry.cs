using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.Client.Core.IPC;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Zallavio.Conveyor.ReverseProxyService;

namespace Zallavio.Conveyor.WAN.SubdomainRegister
{
    /// <summary>
    /// Gives each proxied project its public (internet) URL: the subdomain kept for the project in the settings, or a
    /// new one reserved with the Conveyor service.
    /// </summary>
    public static class SubdomainRegistry
    {
        /// <summary>
        /// Fills in the external URL of every proxy. A project without a kept subdomain (or every project, when
        /// refreshing) gets one made from its name and reserved with the service; the first free of name,
        /// name-2, name-3... is taken. The settings are saved when asked.
        /// </summary>
        public static async Task FillExternalURLs(string userName, TunnelToken token, ProxyServers proxyServers, WebAPIClient webAPIClient,
            UserSettings2 userSettings, Logging logging, bool refreshCache, bool saveSettings)
        {
            foreach (var server in proxyServers.Where(s => !(s is ReverseProxyServerWrapper wrapper && wrapper.IsNewItemPlaceholder)).ToList())
            {
                if (refreshCache || !userSettings.SubdomainCacheMap.TryGetValue(server.ConveyorGUID, out string subdomain))
                {
                    subdomain = await ReserveSubdomain(server, webAPIClient, logging);
                    if (subdomain == null)
                    {
                        continue;
                    }
                    userSettings.SubdomainCacheMap[server.ConveyorGUID] = subdomain;
                }
                server.AddExternalUrl(subdomain);
                logging.WriteOutputLog("External URL " + server.ExternalURL + " for " + server.LocalURL);
            }
            if (saveSettings)
            {
                UserSettings2.Save(userSettings);
            }
        }

        private static async Task<string> ReserveSubdomain(IReverseProxyServer server, WebAPIClient webAPIClient, Logging logging)
        {
            var name = Regex.Replace((server.ProjectName ?? "site").ToLowerInvariant(), "[^a-z0-9-]+", "-").Trim('-');
            if (name.Length == 0)
            {
                name = "site";
            }
            for (int attempt = 1; attempt <= 10; attempt++)
            {
                var subdomain = new SubdomainViewModel
                {
                    ProjectGUID = server.ConveyorGUID.GetProjectGUID(),
                    ProjectName = server.ProjectName,
                    Subdomain = attempt == 1 ? name : name + "-" + attempt
                };
                if (await webAPIClient.IsSubdomainFree(subdomain) && await webAPIClient.ModifySubdomain(subdomain))
                {
                    return subdomain.Subdomain;
                }
            }
            logging.WriteOutputLog("No subdomain could be reserved for " + server.ProjectName);
            return null;
        }

        /// <summary>The saved tunnel sign-in as (e-mail, password), or null when there is none.</summary>
        public static Tuple<string, string> LoadSavedCredentials(UserSettings2 userSettings)
        {
            return Client.Core.Auth.PassiveLoginManager.Decode(userSettings.Credentials);
        }

        /// <summary>Forgets every kept subdomain.</summary>
        public static void ResetCache(UserSettings2 userSettings)
        {
            userSettings.SubdomainCacheMap.Clear();
        }
    }
}
