using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Zallavio.Conveyor
{
    /// <summary>
    /// The about box: a popup that stays open until its Close button is clicked.
    /// </summary>
    public partial class PinnedPopup : Popup
    {
        public PinnedPopup()
        {
            InitializeComponent();
            versionTB.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            IsOpen = false;
        }
    }
}
