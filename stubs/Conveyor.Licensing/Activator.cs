// Stands in for Conveyor's licence activation client, whose whole work is asking the licence server to activate a
// key and to confirm a key on this machine. That server cannot be had here: this stand-in refuses every activation
// and grants Pro to no one.
using System.Net;
using System.Threading.Tasks;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.ViewModels;

namespace Zallavio.Conveyor.Licensing
{
    public class ActivationResult
    {
        public bool ActivateOK { get; set; }

        public bool AlreadyActivated { get; set; }

        public string ErrorMessage { get; set; }
    }

    public class Activator
    {
        private readonly Logging logging;

        public Activator(Logging logging, ProjectSettingsHolder projectSettings, WebProxy webProxy, UserSettings userSettings)
        {
            this.logging = logging;
        }

        public Task<ActivationResult> Activate(ActivationViewModel activation)
        {
            logging.WriteOutputLog("Activation refused: the licence server is not available");
            return Task.FromResult(new ActivationResult { ActivateOK = false, ErrorMessage = "(the licence server is not available)" });
        }

        /// <summary>Whether the Pro licence is valid on this machine: never, without the licence server.</summary>
        public static bool GrantPro(UserSettings userSettings, Logging logging)
        {
            logging.WriteOutputLog("Pro not granted: the licence server is not available");
            return false;
        }
    }
}
