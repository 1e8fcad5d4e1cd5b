/*
 * Checks that CalendarHelper maps alpha 255 to 0 % and 0 to 100 %, and back, truncating in
 * between.
 */
using PAShell.Feature.Calendar;
using Xunit;

namespace PAShell.Tests
{
    // Calendar backgrounds: the transparency slider shows the colour's alpha as a percentage.
    public class CalendarHelperTests
    {
        [Fact]
        public void TransparencyAndPercentageMeetAtTheirEndsAndTruncateBetween()
        {
            Assert.Equal(0, CalendarHelper.TransparentToPercentage(255));
            Assert.Equal(100, CalendarHelper.TransparentToPercentage(0));
            Assert.Equal(255, CalendarHelper.PercentageToTransparent(0));
            Assert.Equal(0, CalendarHelper.PercentageToTransparent(100));
            // Alpha 128 is 127/255 = 49.8 % transparent, truncated to 49; 49 % gives 51 % of 255 =
            // 130.05, truncated to 130.
            Assert.Equal(49, CalendarHelper.TransparentToPercentage(128));
            Assert.Equal(130, CalendarHelper.PercentageToTransparent(49));
        }
    }
}
