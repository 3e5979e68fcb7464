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
            // Each button only raises its event with this control as sender. Handlers are attached
            // after InitializeComponent, which creates the named buttons.
            forgetCredentialsBT.Click += (s, e) => ForgetCredentialsRequested?.Invoke(this, EventArgs.Empty);
            resetBT.Click += (s, e) => ResetRequested?.Invoke(this, EventArgs.Empty);
            logBT.Click += (s, e) => LogRequested?.Invoke(this, EventArgs.Empty);
            installTrayBT.Click += (s, e) => InstallTrayRequested?.Invoke(this, EventArgs.Empty);
            proxySettingsBT.Click += (s, e) => ProxySettingsRequested?.Invoke(this, EventArgs.Empty);
            firewallCheckBT.Click += (s, e) => FirewallCheckRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
