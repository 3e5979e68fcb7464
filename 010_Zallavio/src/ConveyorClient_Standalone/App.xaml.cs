using System.Windows;

namespace ConveyorClient_Standalone;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
}
