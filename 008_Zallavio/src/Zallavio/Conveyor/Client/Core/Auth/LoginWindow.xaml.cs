using System.Windows;

namespace Zallavio.Conveyor.Client.Core.Auth
{
    /// <summary>
    /// Asks for the Conveyor account (bound to a CredentialsViewModel); the password is read from Password.
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            InitializeComponent();
        }

        private void SignIn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
