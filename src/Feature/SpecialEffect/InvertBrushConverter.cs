/*
 * Value converter for bindings that turns a Color into a new SolidColorBrush of that same color.
 * It works in one direction only, because ConvertBack throws NotSupportedException.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace PAShell.Feature.SpecialEffect
{
    public class InvertBrushConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast requires value to be a boxed Color.
            Color inputColor = (Color)value;
            SolidColorBrush result = new SolidColorBrush(inputColor);
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
