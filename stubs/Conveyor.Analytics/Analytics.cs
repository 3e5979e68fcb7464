// Stands in for Conveyor's usage analytics, which report each hit to a remote service that cannot be had here.
// This stand-in keeps the singleton that the program sets up and records nothing.
using Zallavio.Conveyor.Client.Core;

namespace Zallavio.Conveyor.Analytics
{
    public class Analytics
    {
        public static Analytics Singleton { get; private set; }

        public static void InitializeAnalyticsSingleton(string version, UserSettings2 userSettings, Logging logging)
        {
            Singleton = new Analytics();
        }

        public void RegisterHit(string category, string action, bool interactive = true)
        {
        }
    }
}
