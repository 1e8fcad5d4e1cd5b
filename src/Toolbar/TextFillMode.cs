/*
 * Two ways text can fill: stretched to its frame or fixed. StretchToFrame is the default.
 */
namespace PAShell.Toolbar
{
    public enum TextFillMode
    {
        StretchToFrame,
        FixedPoint
    }
}
