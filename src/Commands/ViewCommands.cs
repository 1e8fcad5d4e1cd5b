/*
 * Defines one shared set of WPF routed commands for view actions: selecting all, fitting and
 * zooming, hiding and showing objects by kind, and showing the layer tab. Each command is created
 * once in the static constructor, with its own name and this class as owner. Only that constructor
 * assigns the properties. The commands carry no logic of their own, so invoking one does nothing
 * until a window or control adds a CommandBinding for it.
 */
using System.Windows.Input;

namespace PAShell.Commands
{
	public static class ViewCommands
	{
		/// <summary>
		/// The static constructor runs before any property is first used, so no property is ever
		/// seen as null from outside. The name strings only label the commands, and bindings match
		/// the command object itself, so two commands with equal names would still be distinct.
		/// </summary>
		static ViewCommands()
		{
			SelectAllCommand = new RoutedCommand("SelectAllCommand", typeof(ViewCommands));
			FitToWindowCommand = new RoutedCommand("FitToWindowCommand", typeof(ViewCommands));
			SetActualSizeCommand = new RoutedCommand("SetActualSizeCommand", typeof(ViewCommands));
			ZoomOnSelectionCommand = new RoutedCommand("ZoomOnSelectionCommand", typeof(ViewCommands));

			DoZoomCommand = new RoutedCommand("DoZoomCommand", typeof(ViewCommands));
			ZoomInCommand = new RoutedCommand("ZoomInCommand", typeof(ViewCommands));
			ZoomOutCommand = new RoutedCommand("ZoomOutCommand", typeof(ViewCommands));

			HideSelectionCommand = new RoutedCommand("HideSelectionCommand", typeof(ViewCommands));
			ShowAllObjectsCommand = new RoutedCommand("ShowAllObjectsCommand", typeof(ViewCommands));
			ShowAllTitleTextCommand = new RoutedCommand("ShowAllTitleTextCommand", typeof(ViewCommands));
			ShowAllBodyTextCommand = new RoutedCommand("ShowAllBodyTextCommand", typeof(ViewCommands));
			ShowAllGraphicCommand = new RoutedCommand("ShowAllGraphicCommand", typeof(ViewCommands));
			ShowAllShapeCommand = new RoutedCommand("ShowAllShapeCommand", typeof(ViewCommands));
			ShowAllLineCommand = new RoutedCommand("ShowAllLineCommand", typeof(ViewCommands));
			ShowSelectionCommand = new RoutedCommand("ShowSelectionCommand", typeof(ViewCommands));
		    
            ShowLayerTabCommand = new RoutedCommand("ShowLayerTabCommand", typeof(ViewCommands));
		}

		/// <summary>
		/// No input gestures are given at construction, so none of these commands has a keyboard
		/// shortcut unless one is added elsewhere.
		/// </summary>
		public static RoutedCommand SelectAllCommand { get; private set; }
		public static RoutedCommand FitToWindowCommand { get; private set; }
		public static RoutedCommand SetActualSizeCommand { get; private set; }
		public static RoutedCommand ZoomOnSelectionCommand { get; private set; }
		public static RoutedCommand DoZoomCommand { get; private set; }
		public static RoutedCommand ZoomInCommand { get; private set; }
		public static RoutedCommand ZoomOutCommand { get; private set; }

		public static RoutedCommand HideSelectionCommand { get; private set; }
		public static RoutedCommand ShowAllObjectsCommand { get; private set; }
		public static RoutedCommand ShowAllTitleTextCommand { get; private set; }
		public static RoutedCommand ShowAllBodyTextCommand { get; private set; }
		public static RoutedCommand ShowAllGraphicCommand { get; private set; }
		public static RoutedCommand ShowAllShapeCommand { get; private set; }
		public static RoutedCommand ShowAllLineCommand { get; private set; }
		public static RoutedCommand ShowSelectionCommand { get; private set; }
        public static RoutedCommand ShowLayerTabCommand { get; private set; }
	}
}
