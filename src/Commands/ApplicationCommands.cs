/*
 * Declares the application's shared routed commands as static properties, so XAML and code-behind
 * can bind to one instance of each. The static constructor creates every command once, before any
 * property is first read, and the private setters stop other code from replacing them. The
 * commands hold no logic of their own. WPF routes each one up the element tree to whichever
 * CommandBinding handles it, so what a command does depends on where it is bound. Each command
 * gets a name string and ApplicationCommands as its owner type.
 */
using System.Windows.Input;

namespace PAShell.Commands
{
    /// <summary>
    /// This class defines application-level commands.
    /// </summary>
    public static class ApplicationCommands
    {
        #region Constructors

        /// <summary>
        /// Runs once, before the first access to any property below, so every property is non-null
        /// when read. The string passed in becomes the command's Name. A CommandBinding matches on
        /// the command instance, not on this string.
        /// </summary>
        static ApplicationCommands()
        {
            GoToWelcomeScreen1Command = new RoutedCommand("GoToWelcomeScreen1Command",
                typeof(ApplicationCommands));
            GoToWelcomeScreen2Command = new RoutedCommand("GoToWelcomeScreen2Command",
                typeof(ApplicationCommands));
            ExitCommand = new RoutedCommand("ExitCommand",
                typeof(ApplicationCommands));
            LocateTemplateInBrowserCommand = new RoutedCommand("ChangeBrowseCategoryCommand",
                typeof(ApplicationCommands));
            ShowSubCategoriesCommand = new RoutedCommand("ShowSubCategoriesCommand",
                typeof(ApplicationCommands));
            RegisterOnlineCommand = new RoutedCommand("RegisterOnlineCommand",
                typeof(ApplicationCommands));
            OpenSelectedProjectCommand = new RoutedCommand("OpenSelectedProjectCommand",
                typeof(ApplicationCommands));
            HelpCommand = new RoutedCommand("HelpCommand",
                typeof(ApplicationCommands));
            OpenDebugLogCommand = new RoutedCommand("OpenDebugLogCommand",
                typeof(ApplicationCommands));
            ActivateDocumentCommand = new RoutedCommand("ActivateDocumentCommand",
                typeof(ApplicationCommands));
            UpgradeNowCommand = new RoutedCommand("UpgradeNowCommand",
                typeof(ApplicationCommands));
            EnterSerialNumber = new RoutedCommand("EnterSerialNumber",
                typeof(ApplicationCommands));
        }

        #endregion

        #region Public Properties

        public static RoutedCommand ExitCommand { get; private set; }
        public static RoutedCommand GoToWelcomeScreen1Command { get; private set; }
        public static RoutedCommand GoToWelcomeScreen2Command { get; private set; }
        public static RoutedCommand LocateTemplateInBrowserCommand { get; private set; }
        public static RoutedCommand ShowSubCategoriesCommand { get; private set; }
        public static RoutedCommand RegisterOnlineCommand { get; private set; }
        public static RoutedCommand OpenSelectedProjectCommand { get; private set; }
        public static RoutedCommand HelpCommand { get; private set; }
        public static RoutedCommand OpenDebugLogCommand { get; private set; }
        public static RoutedCommand ActivateDocumentCommand { get; private set; }
        public static RoutedCommand UpgradeNowCommand { get; private set; }
        public static RoutedCommand EnterSerialNumber { get; private set; }

        #endregion  // ApplicationCommands
    }
}
