namespace PAShell
{
    // Topic numbers of the reference help file for the insert browsers.
    public enum HelpIDs
    {
        InsertBackgroundList = 110,
        InsertBorderList = 120
    }
}
