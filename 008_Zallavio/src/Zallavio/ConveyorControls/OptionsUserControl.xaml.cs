using System;
using System.Windows;
using System.Windows.Controls;

namespace Zallavio.ConveyorControls
{
    /// <summary>
    /// The options panel; each button asks its subscriber (the OptionsController) to act.
    /// </summary>
    public partial class OptionsUserControl : UserControl
    {
        public event EventHandler ForgetCredentialsRequested;
        public event EventHandler ResetRequested;
        public event EventHandler LogRequested;
        public event EventHandler InstallTrayRequested;
        public event EventHandler ProxySettingsRequested;
        public event EventHandler FirewallCheckRequested;

        public OptionsUserControl()
        {
            InitializeComponent();
        }

        private void ForgetCredentials_Click(object sender, RoutedEventArgs e)
        {
            ForgetCredentialsRequested?.Invoke(this, EventArgs.Empty);
        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            ResetRequested?.Invoke(this, EventArgs.Empty);
        }

        private void Log_Click(object sender, RoutedEventArgs e)
        {
            LogRequested?.Invoke(this, EventArgs.Empty);
        }

        private void InstallTray_Click(object sender, RoutedEventArgs e)
        {
            InstallTrayRequested?.Invoke(this, EventArgs.Empty);
        }

        private void ProxySettings_Click(object sender, RoutedEventArgs e)
        {
            ProxySettingsRequested?.Invoke(this, EventArgs.Empty);
        }

        private void FirewallCheck_Click(object sender, RoutedEventArgs e)
        {
            FirewallCheckRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
