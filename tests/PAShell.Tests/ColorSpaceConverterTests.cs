using FlexColorCore;
using Xunit;

namespace PAShell.Tests
{
    // Colour picker: the HSL sliders and the RGB fields are kept in step through these conversions.
    public class ColorSpaceConverterTests
    {
        [Theory]
        [InlineData(1, 0, 0, 0, 1, 0.5)]            // pure red
        [InlineData(0, 1, 0, 1.0 / 3, 1, 0.5)]      // pure green
        [InlineData(0, 0, 1, 2.0 / 3, 1, 0.5)]      // pure blue
        [InlineData(0.5, 0.5, 0.5, 0, 0, 0.5)]      // grey has no hue and no saturation
        [InlineData(0.9, 0.5, 0.7, 11.0 / 12, 2.0 / 3, 0.7)] // pink: light above a half, red highest and blue above green (hue wraps)
        [InlineData(0.2, 0.4, 0.8, 0.6111111111, 0.6, 0.5)]
        public void RgbToHslAndBack(double r, double g, double b, double h, double s, double l)
        {
            ColorSpaceConverter.RGB2HSL(r, g, b, out double h1, out double s1, out double l1);
            Assert.Equal(h, h1, 6);
            Assert.Equal(s, s1, 6);
            Assert.Equal(l, l1, 6);

            ColorSpaceConverter.HSL2RGB(h1, s1, l1, out double r2, out double g2, out double b2);
            Assert.Equal(r, r2, 6);
            Assert.Equal(g, g2, 6);
            Assert.Equal(b, b2, 6);
        }
    }
}
