/*
 * Shows a double as whole points for one-way display, truncating so 12.7 becomes "12 pt.";
 * ConvertBack returns null rather than a number.
 */
namespace PAShell.Feature.Calendar
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Globalization;

    public class DoubleToPointStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((int)(Double)value).ToString() + " pt.";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
