using System;
using System.Windows;
using System.Windows.Controls;

namespace Zallavio.ConveyorControls
{
    /// <summary>
    /// Shown while the connection to the tray app is broken.
    /// </summary>
    public partial class CannotConnectUserControl : UserControl
    {
        public event EventHandler ReconnectToIPCRequested;

        public CannotConnectUserControl()
        {
            InitializeComponent();
        }

        private void Reconnect_Click(object sender, RoutedEventArgs e)
        {
            ReconnectToIPCRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
