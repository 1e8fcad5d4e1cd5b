namespace PAShell
{
    // Topic numbers in the reference help file that Win32Helpers.ShowContextHelp opens.
    public enum HELP_FILE_TEXT
    {
        BODYTEXT_LINK = 120
    }

    public enum HELP_FILE_LAYER
    {
        WINDOW_LAYER = 130
    }

    public static class HelpContexts
    {
        public enum Contexts
        {
            Insert_SpecialCharacters = 320
        }
    }
}
