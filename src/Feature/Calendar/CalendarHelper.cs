/*
 * Converts between a colour's alpha byte and a transparency percentage, where 0% is opaque and
 * 100% is fully transparent, and builds a colour carrying a chosen transparency.
 */
namespace PAShell.Feature.Calendar
{
    using System.Windows;
    using System.Windows.Media;
    using System.Globalization;

    public class CalendarHelper
    {
        public static int TransparentToPercentage(byte colorA)
        {
            // Truncates: alpha 128 gives 127/255*100 = 49.8, returned as 49.
            return (int)((255 - colorA)/ 255.0 * 100);
        }

        public static byte PercentageToTransparent(int transparentPercentage)
        {
            // Expects 0 to 100 and truncates, so 49 gives 255 - 124.95 = 130.05, stored as 130; a
            // round trip from 128 ends at 130.
            return (byte)(255 - transparentPercentage / 100.0 * 255);
        }

        public static Color ComposeColor(Color rgb, int transparentPercentage)
        {
            //
            // rgb has only RGB, transparent is 100%
            //

            Color newColor = rgb;
            // Color is a struct, so only the copy's alpha changes and the caller's colour keeps
            // its own alpha.
            newColor.A = PercentageToTransparent(transparentPercentage);
            return newColor;
        }
    }
}
