using System;

namespace Zallavio.Conveyor.Client.Core
{
    /// <summary>
    /// Why a sign-in failed. The Visual Studio and tray front ends name the same failures differently.
    /// </summary>
    public enum AuthenticationError
    {
        None,
        Credentials,
        BackendError,
        TokenExpired,
        NotAuthorized,
        InvalidCredentials = Credentials,
        ServerError = BackendError,
        InvalidToken = TokenExpired,
        Banned = NotAuthorized
    }

    /// <summary>
    /// The answer to a tunnel sign-in: the user's plan, or why there is none.
    /// </summary>
    public class TunnelToken
    {
        public AuthenticationError AuthenticationError { get; set; }

        public string ErrorDetails { get; set; }

        public string UserId { get; set; }

        public bool IsFreePlan { get; set; }

        public int ReservedSubdomainLimit { get; set; }

        public DateTime Expires { get; set; }

        public bool IsExpired()
        {
            return DateTime.UtcNow >= Expires;
        }
    }
}
