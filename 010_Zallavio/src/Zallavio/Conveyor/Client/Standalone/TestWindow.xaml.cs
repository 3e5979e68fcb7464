/*
 * A window that serves as its own binding source, with one bool dependency property that defaults
 * to false and is set to true once the XAML has loaded.
 */
using System.Windows;

namespace Zallavio.Conveyor.Client.Standalone
{
    public partial class TestWindow : Window
    {
        public bool Variable
        {
            get { return (bool)GetValue(VariableProperty); }
            set { SetValue(VariableProperty, value); }
        }
        public static readonly DependencyProperty VariableProperty =
            DependencyProperty.Register("Variable", typeof(bool), typeof(TestWindow), new PropertyMetadata(false));

        public TestWindow()
        {
            InitializeComponent();
            this.DataContext = this;
            Variable = true;
        }

    }
}
