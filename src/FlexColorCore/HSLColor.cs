/*
 * Interfaces that expose a color as hue, saturation and lightness, as red, green and blue, or as
 * alpha, each component a settable double.
 */
namespace FlexColorCore
{
    public interface IHSLColor
    {
        double HSL_Hue { get; set; }

        double HSL_Saturation { get; set; }

        double HSL_Lightness { get; set; }
    }

    public interface IRGBColor
    {
        double RGB_Red { get; set; }

        double RGB_Green { get; set; }

        double RGB_Blue { get; set; }
    }

    public interface IAlpha
    {
        double Alpha { get; set; }
    }
}
