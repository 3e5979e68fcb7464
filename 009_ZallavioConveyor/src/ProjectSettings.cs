using System.Collections.Generic;
using Zallavio.Conveyor.Client.Core;

namespace Zallavio.Conveyor
{
    /// <summary>
    /// The product's fixed settings: the file names of its programs and the host of its public URLs.
    /// </summary>
    public static class ProjectSettings
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>
        {
            { "ConveyorClientFileName", "ConveyorClient" },
            { "ConveyorStandaloneFileName", "ConveyorClient_Standalone" },
            { "ConveyorFirewallFileName", "ConveyorClient_FirewallApp.exe" },
            { "Host", "conveyor.cloud" }
        };

        private static readonly ProjectSettingsHolder holder = new ProjectSettingsHolder(values);

        public static ProjectSettingsHolder GetHolder()
        {
            return holder;
        }

        public static string Get(string key)
        {
            return holder.Get(key);
        }
    }
}
