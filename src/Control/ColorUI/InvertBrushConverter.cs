/*
 * Turns a Color into a SolidColorBrush of that same colour for the swatch rectangles in the custom
 * colour list. The binding is one-way: ConvertBack always throws. The value must be a boxed
 * System.Windows.Media.Color; any other type fails the unboxing cast.
 */
using System;
using System.Windows;
using System.Drawing;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace PAShell.Control.ColorUI
{
    public class InvertBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            System.Windows.Media.Color clr = (System.Windows.Media.Color)value;
            System.Windows.Media.SolidColorBrush br = new SolidColorBrush(clr);
            return br;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
