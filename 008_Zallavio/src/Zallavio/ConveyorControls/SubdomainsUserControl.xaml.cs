using System.Windows.Controls;
using Conveyor_Extension_Shared.ViewModels;

namespace Zallavio.ConveyorControls
{
    /// <summary>
    /// The panel listing the user's reserved subdomains, to change or delete them.
    /// </summary>
    public partial class SubdomainsUserControl : UserControl
    {
        public SubdomainsUserControl()
        {
            ViewModel = new SubdomainsViewModel();
            InitializeComponent();
        }

        public SubdomainsViewModel ViewModel { get; }
    }
}
