/*
 * Converts a colour channel between a fraction from 0 to 1 and its 0–255 text, and validates that
 * text. The converter and the validation rule parse with the same byte.TryParse, so text that
 * passes validation never reaches the exception in ConvertBack.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Globalization;
using System.Windows.Data;

namespace PAShell.Control.ColorUI
{
    /// <summary>
    /// Used to convert between percentage channel values (e.g. 0.309) and string-rendered values from 0-255 (e.g. 79).
    /// </summary>
    [ValueConversion(typeof(double), typeof(string))]
    public class ChannelConverter : IValueConverter
    {
        /// <summary>
        /// Convert a double to a string value.
        /// </summary>
        /// <param name="value">The double value provided.</param>
        /// <param name="targetType">The type of the data binding target property.</param>
        /// <param name="parameter">The optional converter parameter.</param>
        /// <param name="culture">The culture of the data binding.</param>
        /// <returns>A string value.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast needs a boxed double; any other boxed type throws
            // InvalidCastException.
            double doubleValue = (double)value;
            // The cast to byte truncates rather than rounds: 0.309 * 255 = 78.795 becomes "78",
            // and 1.0 becomes "255".
            return ((byte)(0 + (doubleValue * 255))).ToString();
        }

        /// <summary>
        /// Convert a string to a double.
        /// </summary>
        /// <param name="value">The string value provided.</param>
        /// <param name="targetType">The type of the target property, as a type reference.</param>
        /// <param name="parameter">An optional converter parameter.</param>
        /// <param name="culture">The culture of the binding operation.</param>
        /// <returns>A double value.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string stringValue = value as string;
            byte byteValue;
            // Only whole numbers from 0 to 255 parse. Null, empty, fractional or larger text such
            // as "256" fails and throws below.
            if (byte.TryParse(stringValue, out byteValue))
            {
                // Casting 255 to double forces floating-point division; integer division would
                // give 0 for every value below 255. For example, "79" gives 79 / 255 ≈ 0.3098.
                double result = byteValue / (double)255;
                return result;
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Class to validate string values.
    /// </summary>
    public class ChannelValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string stringValue = value as string;
            byte byteValue;
            // Null or non-string input makes stringValue null, which fails the parse and is
            // reported as invalid with the localized out-of-range message.
            if (!byte.TryParse(stringValue, out byteValue))
            {
                return new ValidationResult(false, App.StrDict["strColorUI_ValueOutOfRange"]);
            }
            else
            {
                return new ValidationResult(true, null);
            }
        }
    }
}
