/*
 * Declares the routed commands used by print preview, for width, height, zoom, overlap, tiling,
 * crop marks and the other preview options, plus saving settings and page navigation. The static
 * constructor creates each command once before any property is first read. Each command is named
 * after its property and owned by PreviewCommands, and the private setters keep it fixed
 * afterwards. The commands hold no logic: windows attach handlers through command bindings, and
 * invoking one has an effect only where a binding for it lies on the routing path from the target
 * element.
 */
using System.Windows.Input;



namespace PAShell.Commands
{
    public static class PreviewCommands
    {        
        static PreviewCommands()
        {
            // The name string only labels the command; WPF matches bindings to commands by
            // instance, so every binding must use these properties rather than new commands with
            // the same name.
            SetWidthCommand = new RoutedCommand("SetWidthCommand", typeof(PreviewCommands));
            SetHeightCommand = new RoutedCommand("SetHeightCommand", typeof(PreviewCommands));
            SetZoomCommand = new RoutedCommand("SetZoomCommand", typeof(PreviewCommands));
            SetFitPageCommand = new RoutedCommand("SetFitPageCommand", typeof(PreviewCommands));
            SetOverlapCommand = new RoutedCommand("SetOverlapCommand", typeof(PreviewCommands));
            SetPortraitCommand = new RoutedCommand("SetPortraitCommand", typeof(PreviewCommands));
            SetRotateCommand = new RoutedCommand("SetRotateCommand", typeof(PreviewCommands));
            SetStartRowCommand = new RoutedCommand("SetStartRowCommand", typeof(PreviewCommands));
            SetStartColumnCommand = new RoutedCommand("SetStartColumnCommand", typeof(PreviewCommands));
            SetColorBookCommand = new RoutedCommand("SetColorBookCommand", typeof(PreviewCommands));
            SetMirrorCommand = new RoutedCommand("SetMirrorCommand", typeof(PreviewCommands));
            SetTileCommand = new RoutedCommand("SetTileCommand", typeof(PreviewCommands));
            SetPrintCropMarkCommand = new RoutedCommand("SetPrintCropMarkCommand", typeof(PreviewCommands));

            // Restore and save act on the settings as a whole, unlike the Set commands above, each
            // of which is tied to one preview option.
            RestoreSettingCommand = new RoutedCommand("RestoreSettingCommand", typeof(PreviewCommands));
            SaveSettingCommand = new RoutedCommand("SaveSettingCommand", typeof(PreviewCommands));

            // A binding's CanExecute handler decides when each navigation command is enabled, and
            // controls bound to it follow that state.
            GoNextPageCommand = new RoutedCommand("GoNextPageCommand", typeof(PreviewCommands));
            GoPrevPageCommand = new RoutedCommand("GoPrevPageCommand", typeof(PreviewCommands));                                              
        }


        /// <summary>
        /// Every property is read-only from outside, and reading any of them runs the static
        /// constructor first, so none is ever null.
        /// </summary>
        public static RoutedCommand SetWidthCommand
        {
            get;
            private set;
        }

        public static RoutedCommand SetHeightCommand
        {
            get;
            private set;
        }

        public static RoutedCommand SetZoomCommand
        {
            get;
            private set;
        }

        public static RoutedCommand SetFitPageCommand
        {
            get;
            private set;
        }

        public static RoutedCommand SetOverlapCommand
        {
            get;
            private set;
        }

        public static RoutedCommand SetPortraitCommand
        {
            get;
            private set;
        }

        public static RoutedCommand SetRotateCommand
        {
            get;
            private set;
        }
             
        public static RoutedCommand SetStartRowCommand
        {
            get;
            private set;
        }

        public static RoutedCommand SetStartColumnCommand
        {
            get;
            private set;
        }

        public static RoutedCommand SetColorBookCommand
        {
            get;
            private set;
        }

        public static RoutedCommand SetMirrorCommand
        {
            get;
            private set;
        }
         
        public static RoutedCommand SetTileCommand
        {
            get;
            private set;
        }

        public static RoutedCommand SetPrintCropMarkCommand
        {
            get;
            private set;
        }



        public static RoutedCommand RestoreSettingCommand
        {
            get;
            private set;
        }

        public static RoutedCommand SaveSettingCommand
        {
            get;
            private set;
        }

        public static RoutedCommand GoNextPageCommand
        {
            get;
            private set;
        }

        public static RoutedCommand GoPrevPageCommand
        {
            get;
            private set;
        }

    }
}
