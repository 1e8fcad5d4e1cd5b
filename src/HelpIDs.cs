namespace PAShell
{
    // Help topics of the background and border lists (the replace browsers in Shell.2.cs use the same numbers).
    public enum HelpIDs
    {
        InsertBackgroundList = 103,
        InsertBorderList = 105
    }
}
