/*
 * Builds one shared WPF RoutedCommand for each document action and exposes it through a static
 * property. The static constructor creates every command once, before any property is first read.
 * A RoutedCommand carries no action of its own. Invoking one raises routed events, and only a
 * CommandBinding for that same instance, on the source element or an ancestor, decides whether it
 * can run and what it does.
 */
using System.Windows;
using System.Windows.Input;

namespace PAShell.Commands
{
	//This class has been added to support the Commands run by various controls.
	//See in XAML for the code where the commands are attached to controls.

	public static class DocumentCommands
	{
		/// <summary>
		/// Runs once, before the first access to any member, so no property is null when read. Each
		/// name string equals its property name, and DocumentCommands is the owner type.
		/// </summary>
		static DocumentCommands()
		{
			NewFromTemplateCommand = new RoutedCommand("NewFromTemplateCommand", typeof(DocumentCommands));
			NewFromScratchCommand = new RoutedCommand("NewFromScratchCommand", typeof(DocumentCommands));
			SaveCommand = new RoutedCommand("SaveCommand", typeof(DocumentCommands));
			ShareCommand = new RoutedCommand("ShareCommand", typeof(DocumentCommands));
			ShareOnFacebookCommand = new RoutedCommand("ShareOnFacebookCommand", typeof(DocumentCommands));
			SaveAsCommand = new RoutedCommand("SaveAsCommand", typeof(DocumentCommands));
			OpenCommand = new RoutedCommand("OpenCommand", typeof(DocumentCommands));
			CloseCommand = new RoutedCommand("CloseCommand", typeof(DocumentCommands));
			UndoCommand = new RoutedCommand("UndoCommand", typeof(DocumentCommands));
			RedoCommand = new RoutedCommand("RedoCommand", typeof(DocumentCommands));
			RevertCommand = new RoutedCommand("RevertCommand", typeof(DocumentCommands));
			ExportAsPdfCommand = new RoutedCommand("ExportAsPdfCommand", typeof(DocumentCommands));
			ExportAsHtmlCommand = new RoutedCommand("ExportAsHtmlCommand", typeof(DocumentCommands));
			ExportAsJpgCommand = new RoutedCommand("ExportAsJpgCommand", typeof(DocumentCommands));
			PreviewCommand = new RoutedCommand("PreviewCommand", typeof(DocumentCommands));
			PrintCommand = new RoutedCommand("PrintCommand", typeof(DocumentCommands));
			EmailCommand = new RoutedCommand("EmailCommand", typeof(DocumentCommands));
			UploadToYouTubeCommand = new RoutedCommand("UploadToYouTubeCommand", typeof(DocumentCommands));
			// Unlike its neighbours, this name has no "Command" suffix. XAML or code that refers
			// to it must use CreateVideo exactly.
			CreateVideo = new RoutedCommand("CreateVideo", typeof(DocumentCommands));
			EditDimensionCommand = new RoutedCommand("EditDimensionCommand", typeof(DocumentCommands));
			PageNumberSettingCommand = new RoutedCommand("PageNumberSettingCommand", typeof(DocumentCommands));
		}

		/// <summary>
		/// The private setter leaves the static constructor as the only writer. Bindings match
		/// commands by instance, so replacing one after start-up would leave the existing
		/// CommandBindings attached to the old object.
		/// </summary>
		public static RoutedCommand NewFromTemplateCommand
		{
			get;
			private set;
		}

		public static RoutedCommand NewFromScratchCommand
		{
			get;
			private set;
		}

		public static RoutedCommand SaveCommand
		{
			get;
			private set;
		}

		public static RoutedCommand ShareOnFacebookCommand
		{
			get;
			private set;
		}

		public static RoutedCommand ShareCommand
		{
			get;
			private set;
		}

		public static RoutedCommand SaveAsCommand
		{
			get;
			private set;
		}

		public static RoutedCommand OpenCommand
		{
			get;
			private set;
		}

		public static RoutedCommand CloseCommand
		{
			get;
			private set;
		}

		public static RoutedCommand UndoCommand
		{
			get;
			private set;
		}

		public static RoutedCommand RedoCommand
		{
			get;
			private set;
		}

		public static RoutedCommand RevertCommand
		{
			get;
			private set;
		}

		public static RoutedCommand ExportAsPdfCommand
		{
			get;
			private set;
		}

		public static RoutedCommand ExportAsHtmlCommand
		{
			get;
			private set;
		}

		public static RoutedCommand ExportAsJpgCommand
		{
			get;
			private set;
		}

		public static RoutedCommand PreviewCommand
		{
			get;
			private set;
		}

		public static RoutedCommand PrintCommand
		{
			get;
			private set;
		}

		public static RoutedCommand EmailCommand
		{
			get;
			private set;
		}

		public static RoutedCommand UploadToYouTubeCommand
		{
			get;
			private set;
		}

        /// <summary>
        /// Property names must stay in step with the strings passed in the static constructor, so
        /// renaming one means renaming both.
        /// </summary>
        public static RoutedCommand CreateVideo
		{
			get;
			private set;
		}

		public static RoutedCommand EditDimensionCommand
		{
			get;
			private set;
		}
		/// <summary>
		/// As with the others, this is read-only outside the class, and the constructor assigns it
		/// last.
		/// </summary>
		public static RoutedCommand PageNumberSettingCommand
		{
			get;
			private set;
		}
	}
}
