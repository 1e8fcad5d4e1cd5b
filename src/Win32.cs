/*
 * Holds the integer value that a Win32 BOOL uses for true.
 */
namespace PAShell
{
    public static class Win32
    {
        public const int TRUE = 1;
    }
}
