namespace PAShell
{
    // Help topics of the background and border lists.
    public enum HelpIDs
    {
        InsertBackgroundList = 103,
        InsertBorderList = 105
    }
}
