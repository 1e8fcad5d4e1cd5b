/*
 * Formats a zoom value held as a double into percent text and parses such text back into a double,
 * so a zoom box can bind to it both ways.
 */
namespace PAShell.Feature.Print
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Globalization;

    [ValueConversion(typeof(double), typeof(string))]
    public class Double2ZoomConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The double is truncated toward zero before formatting, so 87.9 shows as "87%".
            return string.Format("{0}%", (int)(double)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string strVal = value as string;
            strVal = strVal.Trim(new[] { '%' });
            double db = 100.0;
            // "150%" loses its percent signs to become "150" and parses to 150.0 using the current
            // culture; text that still fails to parse throws instead of returning a value.
            if (double.TryParse(strVal, out db))
            {
                return db;
            }
            throw new ArgumentOutOfRangeException();
        }
    }
}
