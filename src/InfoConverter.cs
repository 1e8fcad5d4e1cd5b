/*
 * Converts between a zoom percentage held as a double and its text form, checks that a zoom stays
 * within range, and turns a checked flag into a visibility. ZoomConverter shows the zoom as a
 * whole-number percent and parses typed text back into a double. ZoomValidateRule accepts values
 * from 10 to 400 inclusive. MenuShowTextConverter maps true to Visible and false to Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Linq.Expressions;

namespace PAShell
{
    public class ZoomConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// The cast to int truncates rather than rounds, so 125.7 is shown as "125%"; the value
        /// must be a boxed double or the unboxing cast throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double zoom = (double)value;
            string result = string.Format("{0}%", (int)zoom);
            return result;
        }

        /// <summary>
        /// All trailing percent signs are removed before parsing, so "150%" gives 150.0 and "150%%"
        /// also gives 150.0; text that does not parse, such as "abc%", gives 0.0.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string proportion = value as string;
            proportion = proportion.TrimEnd(new char[] { '%' });
            double dResult;
            if (double.TryParse(proportion, out dResult))
                return dResult;
            return 0.0;
        }
        #endregion
    }

    public class ZoomValidateRule : ValidationRule
    {
        /// <summary>
        /// Both bounds are inclusive, so 10 and 400 pass while 9.9 and 400.1 fail with the
        /// localized out-of-range message.
        /// </summary>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            double zoom = (double)value;
            if (zoom < 10 || zoom > 400)
            {
                return new ValidationResult(false, App.StrDict["strOutofzoomrange"]);
            }
            return new ValidationResult(true, null);
        }
    }
    public class MenuShowTextConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isChecked = (bool)value;
            return isChecked ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Returns null, so no reverse mapping from visibility back to the checked flag is
        /// provided.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
