/*
 * Card animation states and half-fold layouts; Unknown, listed first, is each enum's default.
 */
namespace PAShell.Feature.Preview3D
{
    #region Enum

    public enum CardAniState
    {
        Unknown,
        Closed,
        Opened,
        FullOpened,
        FullOpenAnimating,
        Animating
    }

    public enum CardType
    {
        Unknown,
        HalffoldTall,
        HalffoldWide
    }
    #endregion
}
