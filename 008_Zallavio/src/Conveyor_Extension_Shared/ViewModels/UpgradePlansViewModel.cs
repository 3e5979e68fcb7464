/*
 * Declares an empty view model deriving from DependencyObject, with no state or behavior.
 */
using Zallavio.Conveyor.Client.Core;
using System.Windows;

namespace Conveyor_Extension_Shared.ViewModels
{
    public class UpgradePlansViewModel : DependencyObject
    {
    }
}
