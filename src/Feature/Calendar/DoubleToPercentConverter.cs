/*
 * Shows a double as a whole-number percent for one-way display, truncating so 12.7 becomes "12%";
 * ConvertBack returns null rather than a number.
 */
namespace PAShell.Feature.Calendar
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Globalization;

    public class DoubleToPercentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((int)(Double)value).ToString() + "%";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
