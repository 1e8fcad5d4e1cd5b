namespace PAShell
{
    // Help topics of the background and border lists (the replace browsers in Shell.PrintAndDialogCommands.cs use the same numbers).
    public enum HelpIDs
    {
        InsertBackgroundList = 103,
        InsertBorderList = 105
    }
}
