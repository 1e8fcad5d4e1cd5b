/*
 * Defines the routed commands for inserting content into a document: text, lines and shapes,
 * graphics from several sources, calendars, borders, backgrounds, photo frames, special
 * characters, pages and mail-merge fields, plus one page-navigation command. Each is a single
 * shared RoutedCommand created once in the static constructor and exposed through a read-only
 * static property. Menus, toolbars and key bindings can therefore refer to the same instance,
 * while whichever element holds a matching CommandBinding decides what runs. The commands carry no
 * logic or input gestures of their own.
 */
using System.Windows.Input;

namespace PAShell.Commands {
    public static class InsertCommands {
        /// <summary>
        /// Runs once, before any property is first read, so every property below is non-null by the
        /// time XAML or code refers to it; each command gets a Name string and InsertCommands as
        /// its owner type.
        /// </summary>
        static InsertCommands() {
            InsertTitleTextCommand = new RoutedCommand("InsertTitleTextCommand", typeof(InsertCommands));
            InsertBodyTextCommand  = new RoutedCommand("InsertBodyTextCommand", typeof(InsertCommands));
            InsertLineCommand      = new RoutedCommand("InsertLineCommand", typeof(InsertCommands));
            InsertRectangleCommand = new RoutedCommand("InsertRectangleCommand", typeof(InsertCommands));
            InsertCircleCommand    = new RoutedCommand("InsertCircleCommand", typeof(InsertCommands));
            InsertShapeCommand     = new RoutedCommand("InsertShapeCommand", typeof(InsertCommands));
            InsertImageTrayCommand = new RoutedCommand("InsertImageTrayCommand", typeof(InsertCommands));
            InsertGraphicFromFileCommand = new RoutedCommand("InsertGraphicFromFileCommand", typeof(InsertCommands));
            InsertGraphicFromLibraryCommand = new RoutedCommand("InsertGraphicFromLibraryCommand", typeof(InsertCommands));
            InsertGraphicFromLargeLibraryCommand = new RoutedCommand("InsertGraphicFromLargeLibraryCommand", typeof(InsertCommands));
            InsertDailyCalendarCommand  = new RoutedCommand("InsertDailyCalendarCommand", typeof(InsertCommands));
            InsertWeeklyCalendarCommand = new RoutedCommand("InsertWeeklyCalendarCommand", typeof(InsertCommands));
            InsertMonthlyCalendarCommand = new RoutedCommand("InsertMonthlyCalendarCommand", typeof(InsertCommands));
            InsertBorderCommand         = new RoutedCommand("InsertBorderCommand", typeof(InsertCommands));
            InsertBackgroundCommand     = new RoutedCommand("InsertBackgroundCommand", typeof(InsertCommands));
            InsertPhotoFrameCommand     = new RoutedCommand("InsertPhotoFrameCommand", typeof(InsertCommands));
            InsertSpecialCharCommand    = new RoutedCommand("InsertSpecialCharCommand", typeof(InsertCommands));
            // NavPagesCommand is registered here alongside the insert commands, so every reference
            // to it goes through InsertCommands.NavPagesCommand even though it is about pages
            // rather than inserting.
            NavPagesCommand             = new RoutedCommand("NavPagesCommand", typeof(InsertCommands));
            InsertGraphicFromScannerCommand = new RoutedCommand("InsertGraphicFromScannerCommand", typeof(InsertCommands));
            // This command's Name is "InsertGraphicFromPE", without the Command suffix the other
            // names carry, so any code that matches commands by Name must use that exact string.
            InsertGraphicFromPECommand = new RoutedCommand("InsertGraphicFromPE", typeof(InsertCommands));
            InsertBlankPageCommand      = new RoutedCommand("InsertBlankPageCommand", typeof(InsertCommands));
            InsertDuplicatePageCommand  = new RoutedCommand("InsertDuplicatePageCommand", typeof(InsertCommands));
            InsertMultiplePagesCommand  = new RoutedCommand("InsertMultiplePagesCommand", typeof(InsertCommands));
            InsertMailMergeFieldCommand = new RoutedCommand("InsertMailMergeFieldCommand", typeof(InsertCommands));
        }

        /// <summary>
        /// The private setters mean only the static constructor assigns these; outside code can
        /// read a command but not replace it, which keeps one instance per action for bindings and
        /// handlers to compare against.
        /// </summary>
        public static RoutedCommand InsertTitleTextCommand { get; private set; }
        public static RoutedCommand InsertBodyTextCommand { get; private set; }
        public static RoutedCommand InsertLineCommand { get; private set; }
        public static RoutedCommand InsertRectangleCommand { get; private set; }
        public static RoutedCommand InsertCircleCommand { get; private set; }
        public static RoutedCommand InsertShapeCommand { get; private set; }
        public static RoutedCommand InsertImageTrayCommand { get; private set; }
        public static RoutedCommand InsertGraphicFromFileCommand { get; private set; }
        public static RoutedCommand InsertGraphicFromLibraryCommand { get; private set; }
        public static RoutedCommand InsertGraphicFromLargeLibraryCommand { get; private set; }
        public static RoutedCommand InsertDailyCalendarCommand { get; private set; }
        public static RoutedCommand InsertWeeklyCalendarCommand { get; private set; }
        public static RoutedCommand InsertMonthlyCalendarCommand { get; private set; }
        public static RoutedCommand InsertBorderCommand { get; private set; }
        public static RoutedCommand InsertBackgroundCommand { get; private set; }
        public static RoutedCommand InsertPhotoFrameCommand { get; private set; }
        public static RoutedCommand InsertSpecialCharCommand { get; private set; }
        public static RoutedCommand NavPagesCommand { get; private set; }
        public static RoutedCommand InsertGraphicFromScannerCommand { get; private set; }
        public static RoutedCommand InsertGraphicFromPECommand { get; private set; }
        public static RoutedCommand InsertBlankPageCommand { get; private set; }
        public static RoutedCommand InsertDuplicatePageCommand { get; private set; }
        public static RoutedCommand InsertMultiplePagesCommand { get; private set; }
        public static RoutedCommand InsertMailMergeFieldCommand { get; private set; }
    }    
}
