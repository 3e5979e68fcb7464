using System.Windows;

namespace Zallavio.ConveyorControls
{
    /// <summary>
    /// Edits the outgoing internet proxy of the settings it is bound to; the password is read from Password.
    /// </summary>
    public partial class ProxyServerWindow : Window
    {
        public ProxyServerWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
