/*
 * Defines the routed commands that open the program's dialogs, windows and colour drop-downs. Each
 * command is created once, in the static constructor, with DialogCommands as its owner type and a
 * name equal to its property's name. A RoutedCommand carries no action of its own: executing it
 * routes it through the element tree until a CommandBinding for that same instance handles it, and
 * with no binding on the route it cannot execute. Because every property is set once and has a
 * private setter, each reference yields the same instance, which is what bindings and command
 * sources compare against.
 */
using System.Windows.Input;

namespace PAShell.Commands
{
	public static class DialogCommands
	{
		/// <summary>
		/// The static constructor runs before the first access to any property, so no property is
		/// ever read as null from outside the class.
		/// </summary>
		static DialogCommands()
		{
			StartChangeStockDialogCommand = new RoutedCommand("StartChangeStockDialogCommand", typeof(DialogCommands));
			StartTwoSidePrintWizardDialogCommand = new RoutedCommand("StartTwoSidePrintWizardDialogCommand", typeof(DialogCommands));
			StartCalendarStyleDialogCommand = new RoutedCommand("StartCalendarStyleDialogCommand", typeof(DialogCommands));
			StartCalendarCellPropertiesDialogCommand = new RoutedCommand("StartCalendarCellPropertiesDialogCommand", typeof(DialogCommands));
			StartCalendarDateDialogCommand = new RoutedCommand("StartCalendarDateDialogCommand", typeof(DialogCommands));
			StartSpellCheckDialogCommand = new RoutedCommand("StartSpellCheckDialogCommand", typeof(DialogCommands));
			StartCustomSpecialEffectDialogCommand = new RoutedCommand("StartCustomSpecialEffectDialogCommand", typeof(DialogCommands));
			StartCustomColorDialogCommand = new RoutedCommand("StartCustomColorDialogCommand", typeof(DialogCommands));
			StartMailMergeDialogCommand = new RoutedCommand("StartMailMergeDialogCommand", typeof(DialogCommands));
			StartAddressBookWindowCommand = new RoutedCommand("StartAddressBookWindowCommand", typeof(DialogCommands));
			StartUserPreferenceWindowCommand = new RoutedCommand("StartUserPreferenceWindowCommand", typeof(DialogCommands));
			StartTabStopsWindowCommand = new RoutedCommand("StartTabStopsWindowCommand", typeof(DialogCommands));
			StartBodyTextLinkWindowCommand = new RoutedCommand("StartBodyTextLinkWindowCommand", typeof(DialogCommands));
			StartColorEffectDialogCommand = new RoutedCommand("StartColorEffectDialogCommand", typeof(DialogCommands));
			StartLayerPropertyDialogCommand = new RoutedCommand("StartLayerPropertyDialogCommand", typeof(DialogCommands));
			// These two show drop-downs rather than dialogs, but they are built and routed exactly
			// like the others.
			ShowFillColorDropdownCommand = new RoutedCommand("ShowFillColorDropdownCommand", typeof(DialogCommands));
			ShowLineColorDropdownCommand = new RoutedCommand("ShowLineColorDropdownCommand", typeof(DialogCommands));
			StartDeletePagesDialogCommand = new RoutedCommand("StartDeletePagesDialogCommand", typeof(DialogCommands));
			StartUserExpWindowCommand = new RoutedCommand("StartUserExpWindowCommand", typeof(DialogCommands));
		}

		/// <summary>
		/// The private setter means only the static constructor assigns these; replacing an
		/// instance later would detach every CommandBinding made for the old one.
		/// </summary>
		public static RoutedCommand StartChangeStockDialogCommand { get; private set; }
		public static RoutedCommand StartTwoSidePrintWizardDialogCommand { get; private set; }
		public static RoutedCommand StartCalendarStyleDialogCommand { get; private set; }
		public static RoutedCommand StartCalendarCellPropertiesDialogCommand { get; private set; }
		public static RoutedCommand StartCalendarDateDialogCommand { get; private set; }
		public static RoutedCommand StartSpellCheckDialogCommand { get; private set; }
		public static RoutedCommand StartCustomSpecialEffectDialogCommand { get; private set; }
		public static RoutedCommand StartCustomColorDialogCommand { get; private set; }
		public static RoutedCommand StartMailMergeDialogCommand { get; private set; }
		public static RoutedCommand StartAddressBookWindowCommand { get; private set; }
		public static RoutedCommand StartUserPreferenceWindowCommand { get; private set; }
		public static RoutedCommand StartTabStopsWindowCommand { get; private set; }
		public static RoutedCommand StartBodyTextLinkWindowCommand { get; private set; }
		public static RoutedCommand StartColorEffectDialogCommand { get; private set; }
		public static RoutedCommand StartLayerPropertyDialogCommand { get; private set; }
		public static RoutedCommand ShowFillColorDropdownCommand { get; private set; }
		public static RoutedCommand ShowLineColorDropdownCommand { get; private set; }
		public static RoutedCommand StartDeletePagesDialogCommand { get; private set; }
		public static RoutedCommand StartUserExpWindowCommand { get; private set; }
	}
}
