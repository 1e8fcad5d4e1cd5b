/*
 * Declares five WPF routed commands for preference settings and for marking a default start
 * project, each created once in the static constructor with a name and this class as its owner
 * type. No handlers are attached here, so any element that binds one of these commands must supply
 * its own CanExecute and Executed logic.
 */
using System.Windows.Input;

namespace PAShell.Commands
{
    public static class PreferenceCommands
    {
        static PreferenceCommands()
        {
            SetSnapToGuidesCommand = new RoutedCommand("SetSnapToGuidesCommand", typeof(PreferenceCommands));
            SetResizeAroundCenterCommand = new RoutedCommand("SetResizeAroundCenter", typeof(PreferenceCommands));
            SetRulersVisibleCommand = new RoutedCommand("SetRulersVisibleCommand", typeof(PreferenceCommands));
            SetDefaultFontCommand = new RoutedCommand("SetDefaultFontCommand", typeof(PreferenceCommands));
            SetAsDefaultStartProject = new RoutedCommand("SetAsDefaultStartProject", typeof(PreferenceCommands));
        }

        /// <summary>
        /// The setters are private, so only the static constructor assigns these instances, and
        /// every binding elsewhere refers to the same object.
        /// </summary>
        public static RoutedCommand SetSnapToGuidesCommand { get; private set; }
        public static RoutedCommand SetResizeAroundCenterCommand { get; private set; }
        public static RoutedCommand SetRulersVisibleCommand { get; private set; }
        public static RoutedCommand SetDefaultFontCommand { get; private set; }

        public static RoutedCommand SetAsDefaultStartProject { get; private set; }
    }
}
