// Stands in for Conveyor's web API client, whose whole work is calling the Conveyor web service (account sign-in,
// subdomain reservations, user messages and the published extension version). That service cannot be had here:
// this stand-in answers as the service would when it cannot be reached: sign-in fails with "NoConnectAuth", no
// subdomain is free, reserved, changed or deleted, there are no messages and no published version is known.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.Client.Core.Auth;

namespace Zallavio.Conveyor
{
    public class WebAPIClient
    {
        private readonly Logging logging;

        public WebAPIClient(Logging logging, ProjectSettingsHolder projectSettings, WebProxy webProxy, UserSettings2 userSettings)
        {
            this.logging = logging;
        }

        private void Unreachable(string call)
        {
            logging.WriteOutputLog(call + ": the Conveyor web service is not available");
        }

        public Task<TunnelToken> GetAuthenticationToken(CredentialsViewModel credentials)
        {
            Unreachable("GetAuthenticationToken");
            throw new ConveyorServiceException("NoConnectAuth", new WebException("The Conveyor web service is not available.", WebExceptionStatus.ConnectFailure));
        }

        public Task<bool> IsSubdomainFree(SubdomainViewModel subdomain)
        {
            Unreachable("IsSubdomainFree");
            return Task.FromResult(false);
        }

        public Task<bool> ModifySubdomain(SubdomainViewModel subdomain)
        {
            Unreachable("ModifySubdomain");
            return Task.FromResult(false);
        }

        public Task<bool> DeleteRegisteredSubdomain(SubdomainViewModel subdomain)
        {
            Unreachable("DeleteRegisteredSubdomain");
            return Task.FromResult(false);
        }

        public Task<List<SubdomainViewModel>> GetRegisteredSubdomains()
        {
            Unreachable("GetRegisteredSubdomains");
            return Task.FromResult(new List<SubdomainViewModel>());
        }

        public Task<List<UserMessage>> GetUserMessages(string userId, string anonymousId)
        {
            Unreachable("GetUserMessages");
            return Task.FromResult(new List<UserMessage>());
        }

        public Task<Version> GetPublishedExtensionVersionAsync()
        {
            Unreachable("GetPublishedExtensionVersionAsync");
            return Task.FromResult<Version>(null);
        }
    }
}
