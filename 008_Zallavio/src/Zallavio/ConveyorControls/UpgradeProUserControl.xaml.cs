using System;
using System.Windows;
using System.Windows.Controls;

namespace Zallavio.ConveyorControls
{
    /// <summary>
    /// The panel where a licence key is entered; Register asks for its activation.
    /// </summary>
    public partial class UpgradeProUserControl : UserControl
    {
        public event EventHandler Register;

        public UpgradeProUserControl()
        {
            InitializeComponent();
        }

        private void Register_Click(object sender, RoutedEventArgs e)
        {
            Register?.Invoke(this, EventArgs.Empty);
        }
    }
}
