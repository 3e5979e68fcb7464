using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using IxviRel.RemoteDev.Login;

namespace Zallavio.Conveyor.Client.Core.Auth
{
    /// <summary>
    /// Signs in with the credentials kept (protected for this Windows user) in the settings, and asks for them only
    /// when there are none or the last sign-in with them failed.
    /// </summary>
    public class PassiveLoginManager : ILoginManager
    {
        private readonly UserSettings2 userSettings;
        private bool lastLoginFailed;

        public PassiveLoginManager(UserSettings2 userSettings)
        {
            this.userSettings = userSettings;
        }

        public event EventHandler ForgetCredentialsRequested;

        /// <summary>(e-mail, password); an empty password when the user cancelled.</summary>
        public Tuple<string, string> RequestLogin()
        {
            // The settings are read on every call, so credentials changed elsewhere are picked up.
            var saved = Decode(userSettings.Credentials);
            // After CredentialFail the saved credentials are not returned again until a password
            // entered in the dialog resets the flag.
            if (saved != null && !lastLoginFailed)
            {
                return saved;
            }
            var credentials = new CredentialsViewModel { Email = saved?.Item1 };
            var window = new LoginWindow { DataContext = credentials, Owner = Application.Current?.MainWindow };
            // On cancel or an empty password, the flag and the settings stay as they were.
            if (window.ShowDialog() != true || string.IsNullOrEmpty(window.Password.Password))
            {
                return new Tuple<string, string>(credentials.Email ?? "", "");
            }
            credentials.Password = window.Password.Password;
            lastLoginFailed = false;
            // The credentials are stored before any sign-in with them has been tried.
            userSettings.Credentials = Encode(credentials.Email, credentials.Password);
            return new Tuple<string, string>(credentials.Email, credentials.Password);
        }

        public void ForgetCredentials()
        {
            // An empty value makes Decode return null, so the next RequestLogin shows the dialog.
            userSettings.Credentials = "";
            ForgetCredentialsRequested?.Invoke(this, EventArgs.Empty);
        }

        public void CredentialFail()
        {
            lastLoginFailed = true;
        }

        public static string Encode(string email, string password)
        {
            var plain = Encoding.UTF8.GetBytes(email + "\n" + password);
            // With CurrentUser scope, only the same Windows user can unprotect the data; for
            // anyone else Decode gets a CryptographicException and returns null.
            return Convert.ToBase64String(ProtectedData.Protect(plain, null, DataProtectionScope.CurrentUser));
        }

        /// <summary>The (e-mail, password) kept in the settings, or null when none can be read.</summary>
        public static Tuple<string, string> Decode(string credentials)
        {
            if (string.IsNullOrEmpty(credentials))
            {
                return null;
            }
            try
            {
                var plain = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(credentials), null, DataProtectionScope.CurrentUser));
                var separator = plain.IndexOf('\n');
                return separator < 0 ? null : new Tuple<string, string>(plain.Substring(0, separator), plain.Substring(separator + 1));
            }
            catch (Exception exception) when (exception is FormatException || exception is CryptographicException)
            {
                return null;
            }
        }
    }
}
