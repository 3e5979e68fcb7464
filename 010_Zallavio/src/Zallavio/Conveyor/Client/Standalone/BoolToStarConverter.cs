/*
 * Turns a bool into a WPF GridLength: true yields one star share, false collapses to zero, and
 * parameter "Inverse" flips the input.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace Zallavio.Conveyor.Client.Standalone
{
	public class BoolToStarConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Unboxing fails on null or non-bool input.
			bool b = (bool)value;
			if (parameter != null && parameter.ToString() == "Inverse")
			{
				b = !b;
			}
			return b ? new GridLength(1, GridUnitType.Star) : new GridLength(0);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
