using System.Windows;

namespace Zallavio.Conveyor
{
    /// <summary>
    /// Asks for a licence key (lkText); returns true when the user chose to activate it.
    /// </summary>
    public partial class LicenseEntryDialog : Window
    {
        public LicenseEntryDialog()
        {
            InitializeComponent();
            lkText.Focus();
        }

        private void Activate_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = lkText.Text.Trim().Length > 0;
        }
    }
}
