/*
 * Contract for obtaining a pair of login strings, dropping stored credentials and reporting a
 * failed credential.
 */
using System;

namespace IxviRel.RemoteDev.Login
{
    public interface ILoginManager
    {
        Tuple<String, String> RequestLogin();

        void ForgetCredentials();

        void CredentialFail();

        event EventHandler ForgetCredentialsRequested;
    }
}
