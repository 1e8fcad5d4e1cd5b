/*
 * Shows a 0-based page position as the page number the user sees, counted from 1, for one-way
 * display in the page lists of the add- and delete-pages dialogs.
 */
namespace PAShell.Feature.Navigation
{
    using System;
    using System.Windows.Data;
    using System.Globalization;

    public class PageNumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((int)value + 1).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
