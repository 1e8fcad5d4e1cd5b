/*
 * Printer paper feed directions and page flip modes; Invalid, listed first, is each default.
 */
namespace PAShell.Feature.Print
{
    public enum PrinterFeed
    {
        Invalid,
        Front,
        Top
    }

    public enum Flip
    {
        Invalid,
        NoFlip,
        Horizontal,
        Vertical,
        Both
    }
}
