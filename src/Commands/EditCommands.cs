/*
 * Declares the shared set of WPF routed commands for text formatting, object placement, clipboard,
 * pages, shapes, colours, layers and photo frames. The static constructor creates every command
 * once, before any property is first read. The private setters keep those instances fixed, so
 * every menu item, button or CommandBinding that names EditCommands.X works with the same object.
 * The commands carry no behaviour and no key gestures of their own. WPF routes each one through
 * the element tree to the CommandBinding that handles it, and binding and execution are matched by
 * command instance, not by name.
 */
using System.Windows.Input;

namespace PAShell.Commands
{
    /// <summary>
    /// Static, so it cannot be instantiated; the commands are reached only through the properties
    /// below.
    /// </summary>
    public static class EditCommands
    {
        /// <summary>
        /// The CLR runs this exactly once, before the first access to any member, so no property is
        /// read while still null. Each command gets a name string, reported by its Name property,
        /// and EditCommands as its OwnerType. No InputGestureCollection is passed, so none of these
        /// commands has a keyboard shortcut of its own.
        /// </summary>
        static EditCommands()
        {
            // A RoutedCommand stores no value, so a setting such as a font name, a size or a bold
            // state can only reach a handler as the parameter passed to Execute.
            SetFontNameCommand = new RoutedCommand("SetFontNameCommand", typeof(EditCommands));
            SetFontSizeCommand = new RoutedCommand("SetFontSizeCommand", typeof(EditCommands));
            SetBoldCommand = new RoutedCommand("SetBoldCommand", typeof(EditCommands));
            SetItalicCommand = new RoutedCommand("SetItalicCommand", typeof(EditCommands));
            SetUnderlinedCommand = new RoutedCommand("SetUnderlinedCommand", typeof(EditCommands));
            SetWordWrapCommand = new RoutedCommand("SetWordWrapCommand", typeof(EditCommands));
            SetTiledCommand = new RoutedCommand("SetTiledCommand", typeof(EditCommands));
            SetWackyCommand = new RoutedCommand("SetWackyCommand", typeof(EditCommands));
            SetStaggeredCommand = new RoutedCommand("SetStaggeredCommand", typeof(EditCommands));
            SetVerticalCommand = new RoutedCommand("SetVerticalCommand", typeof(EditCommands));
            SetStretchToFrameCommand = new RoutedCommand("SetStretchToFrameCommand", typeof(EditCommands));
            SetFixToPointCommand = new RoutedCommand("SetFixToPointCommand", typeof(EditCommands));
            // Percent, spacing and alignment commands likewise rely on the Execute parameter for
            // the amount or alignment chosen.
            SetFontWidthPercentCommand = new RoutedCommand("SetFontWidthPercentCommand", typeof(EditCommands));
            SetCharacterSpacingCommand = new RoutedCommand("SetCharacterSpacingCommand", typeof(EditCommands));
            SetLineSpacingCommand = new RoutedCommand("SetLineSpacingCommand", typeof(EditCommands));
            SetTextHorizontalAlignmentCommand = new RoutedCommand("SetTextHorizontalAlignmentCommand", typeof(EditCommands));
            SetTextVerticalAlignmentCommand = new RoutedCommand("SetTextVerticalAlignmentCommand", typeof(EditCommands));

            // Centring and alignment of objects, kept apart from the text alignment commands
            // above; each is a separate instance, so a handler for one never receives another.
            SetObjectHorizontalCenterCommand = new RoutedCommand("SetObjectHorizontalCenterCommand", typeof(EditCommands));
            SetObjectVerticalCenterCommand = new RoutedCommand("SetObjectVerticalCenterCommand", typeof(EditCommands));
            SetObjectBothCenterCommand = new RoutedCommand("SetObjectBothCenterCommand", typeof(EditCommands));
            SetObjectsAlignHorizontallyCommand = new RoutedCommand("SetObjectsAlignHorizontallyCommand", typeof(EditCommands));
            SetObjectsAlignVerticallyCommand = new RoutedCommand("SetObjectsAlignVerticallyCommand", typeof(EditCommands));

            // The name string here ends with a space, so Name reports "BringObjectToFrontCommand "
            // rather than the property name; routing is unaffected because it goes by instance.
            BringObjectToFrontCommand = new RoutedCommand("BringObjectToFrontCommand ", typeof(EditCommands));
            BringObjectForwardCommand = new RoutedCommand("BringObjectForwardCommand", typeof(EditCommands));
            SendObjectBackwardCommand = new RoutedCommand("SendObjectBackwardCommand", typeof(EditCommands));
            SendObjectToBackCommand = new RoutedCommand("SendObjectToBackCommand", typeof(EditCommands));

            // One command per margin side, each a separate instance, so a handler bound to one
            // side is not invoked for the others.
            SetLeftMarginCommand = new RoutedCommand("SetLeftMarginCommand", typeof(EditCommands));
            SetTopMarginCommand = new RoutedCommand("SetTopMarginCommand", typeof(EditCommands));
            SetRightMarginCommand = new RoutedCommand("SetRightMarginCommand", typeof(EditCommands));
            SetBottomMarginCommand = new RoutedCommand("SetBottomMarginCommand", typeof(EditCommands));

            // Maximize and grouping commands; like the rest, they do nothing until some element
            // has a CommandBinding for them.
            MaximizeCommand = new RoutedCommand("MaximizeCommand", typeof(EditCommands));
            GroupObjectsCommand = new RoutedCommand("GroupObjectsCommand", typeof(EditCommands));
            UngroupObjectsCommand = new RoutedCommand("UngroupObjectsCommand", typeof(EditCommands));

            // These are separate objects from the built-in ApplicationCommands such as Undo, Cut,
            // Copy and Paste; a binding for one does not catch the other.
            RedoCommand = new RoutedCommand("RedoCommand", typeof(EditCommands));
            UndoCommand = new RoutedCommand("UndoCommand", typeof(EditCommands));
            CutCommand = new RoutedCommand("CutCommand", typeof(EditCommands));
            CopyCommand = new RoutedCommand("CopyCommand", typeof(EditCommands));
            PasteCommand = new RoutedCommand("PasteCommand", typeof(EditCommands));
            PasteIntoCommand = new RoutedCommand("PasteIntoCommand", typeof(EditCommands));
            DuplicateSelectionCommand = new RoutedCommand("DuplicateSelectionCommand", typeof(EditCommands));
            DeleteSelectionCommand = new RoutedCommand("DeleteSelectionCommand", typeof(EditCommands));

            // Photo and graphic editing commands; EditTextOrReplaceGraphic is one command
            // instance, so its single handler receives every invocation.
            EditPhotoCommand = new RoutedCommand("EditPhotoCommand", typeof(EditCommands));
            CropPhotoCommand = new RoutedCommand("CropPhotoCommand", typeof(EditCommands));
            EditTextOrReplaceGraphicCommand = new RoutedCommand("EditTextOrReplaceGraphicCommand", typeof(EditCommands));
            ReplaceGraphicFromFileCommand = new RoutedCommand("ReplaceGraphicFromFileCommand", typeof(EditCommands));

            // Page-level commands.
            DuplicatePageCommand = new RoutedCommand("DuplicatePageCommand", typeof(EditCommands));
            DeletePageCommand = new RoutedCommand("DeletePageCommand", typeof(EditCommands));

            // A single command for the stock setting; its name string matches the property name.
            ChangeStockCommand = new RoutedCommand("ChangeStockCommand", typeof(EditCommands));

            // These two names lack the plural "Effects" and the "Command" suffix of their
            // properties, so Name reports "SetShapeEffect2D" and "SetShapeEffect3D".
            SetShapeEffects2DCommand = new RoutedCommand("SetShapeEffect2D", typeof(EditCommands));
            SetShapeEffects3DCommand = new RoutedCommand("SetShapeEffect3D", typeof(EditCommands));

            // Frame and outline commands; a thickness or shape choice can only arrive as the
            // Execute parameter.
            SetFrameShapeCommand = new RoutedCommand("SetFrameShapeCommand", typeof(EditCommands));
            SetCutOutCommand = new RoutedCommand("SetCutOutCommand", typeof(EditCommands));
            SetKeepInFrameCommand = new RoutedCommand("SetKeepInFrameCommand", typeof(EditCommands));
            SetOutlineThicknessCommand = new RoutedCommand("SetOutlineThicknessCommand", typeof(EditCommands));

            // Flip, rotation and skew commands; an angle or skew amount can only arrive as the
            // Execute parameter.
            SetFlipVerticalCommand = new RoutedCommand("SetFlipVerticalCommand", typeof(EditCommands));
            SetFlipHorizontalCommand = new RoutedCommand("SetFlipHorizontalCommand", typeof(EditCommands));
            SetRotationCommand = new RoutedCommand("SetRotationCommand", typeof(EditCommands));
            SetSkewCommand = new RoutedCommand("SetSkewCommand", typeof(EditCommands));

            // Colour adjustment commands; each is its own instance even when the settings are
            // related.
            SetColorEffectCommand = new RoutedCommand("SetColorEffectCommand", typeof(EditCommands));
            SetFillBackgroundCommand = new RoutedCommand("SetFillBackgroundCommand", typeof(EditCommands));
            SetReverseColorsCommand = new RoutedCommand("SetReverseColorsCommand", typeof(EditCommands));
            SetColorLightnessCommand = new RoutedCommand("SetColorLightnessCommand", typeof(EditCommands));
            SetColorProfileCommand = new RoutedCommand("SetColorProfileCommand", typeof(EditCommands));
            // The name passed here is "ColorChangedCommand", the same string as the next line's,
            // so both commands report one Name while staying distinct objects that bind and route
            // separately.
            ColorChangingCommand = new RoutedCommand("ColorChangedCommand", typeof(EditCommands));
            ColorChangedCommand = new RoutedCommand("ColorChangedCommand", typeof(EditCommands));
            // With ColorChanging and ColorChanged, this forms a set of three separate commands for
            // one colour change.
            ColorChangeCancelledCommand = new RoutedCommand("ColorChangeCancelledCommand", typeof(EditCommands));

            // Layer commands; which layer they act on is not part of the command, so it must come
            // from the Execute parameter or from handler state.
            SetLayerVisibleCommand = new RoutedCommand("SetLayerVisibleCommand", typeof(EditCommands));
            SetLayerPrintableCommand = new RoutedCommand("SetLayerPrintableCommand", typeof(EditCommands));
            SetLayerLockedCommand = new RoutedCommand("SetLayerLockedCommand", typeof(EditCommands));
            AddLayerCommand = new RoutedCommand("AddLayerCommand", typeof(EditCommands));
            RemoveLayerCommand = new RoutedCommand("RemoveLayerCommand", typeof(EditCommands));
            RenameLayerCommand = new RoutedCommand("RenameLayerCommand", typeof(EditCommands));
            MoveLayerUpCommand = new RoutedCommand("MoveLayerUpCommand", typeof(EditCommands));
            MoveLayerDownCommand = new RoutedCommand("MoveLayerDownCommand", typeof(EditCommands));
            MoveAllToLayerCommand = new RoutedCommand("MoveAllToLayerCommand", typeof(EditCommands));
            SetEditAllLayersCommand = new RoutedCommand("SetEditAllLayersCommand", typeof(EditCommands));
            SetCurrentLayerCommand = new RoutedCommand("SetCurrentLayerCommand", typeof(EditCommands));

            // One command is used both to start and to end the pan tool, so its handler decides
            // which applies.
            StartOrEndPanToolCommand = new RoutedCommand("StartOrEndPanToolCommand", typeof(EditCommands));

            // These move the selection by one layer, separate from MoveLayerUp and MoveLayerDown,
            // which are distinct instances.
            MoveSelectionUp1LayerCommand = new RoutedCommand("MoveSelectionUp1LayerCommand", typeof(EditCommands));
            MoveSelectionDown1LayerCommand = new RoutedCommand("MoveSelectionDown1LayerCommand", typeof(EditCommands));

            // Export command for objects.
            ExportObjectsCommand = new RoutedCommand("ExportObjectsCommand", typeof(EditCommands));

            // Unlinks body texts.
            UnlinkAllBodyTextsCommand = new RoutedCommand("UnlinkAllBodyTextsCommand", typeof(EditCommands));

            // Photo frame commands, twelve in all, each with a name string equal to its property
            // name.
            PhotoFrameAddPhotoCommand = new RoutedCommand("PhotoFrameAddPhotoCommand", typeof(EditCommands));
            PhotoFrameRotateCWCommand = new RoutedCommand("PhotoFrameRotateCWCommand", typeof(EditCommands));
            PhotoFrameRotateCCWCommand = new RoutedCommand("PhotoFrameRotateCCWCommand", typeof(EditCommands));
            PhotoFrameIncreaseSizeCommand = new RoutedCommand("PhotoFrameIncreaseSizeCommand", typeof(EditCommands));
            PhotoFrameDecreaseSizeCommand = new RoutedCommand("PhotoFrameDecreaseSizeCommand", typeof(EditCommands));
            PhotoFrameEditImageCommand = new RoutedCommand("PhotoFrameEditImageCommand", typeof(EditCommands));
            PhotoFramePanToolCommand = new RoutedCommand("PhotoFramePanToolCommand", typeof(EditCommands));
            PhotoFrameReplaceFrameCommand = new RoutedCommand("PhotoFrameReplaceFrameCommand", typeof(EditCommands));
            PhotoFrameAddFromClipboardCommand = new RoutedCommand("PhotoFrameAddFromClipboardCommand", typeof(EditCommands));
            PhotoFrameAddFromTwainCommand = new RoutedCommand("PhotoFrameAddFromTwainCommand", typeof(EditCommands));
            PhotoFrameActivateCommand = new RoutedCommand("PhotoFrameActivateCommand", typeof(EditCommands));
            PhotoFrameEditCompositionCommand = new RoutedCommand("PhotoFrameEditCompositionCommand", typeof(EditCommands));

            // Created last; its name string matches the property.
            EditBodyTextCommand = new RoutedCommand("EditBodyTextCommand", typeof(EditCommands));
        }

        /// <summary>
        /// Auto-properties with private setters; the static constructor assigns each of them, so
        /// after it runs none is null and code outside this class cannot replace them.
        /// </summary>
        public static RoutedCommand SetFontNameCommand { get; private set; }
        public static RoutedCommand SetFontSizeCommand { get; private set; }
        public static RoutedCommand SetBoldCommand { get; private set; }
        public static RoutedCommand SetItalicCommand { get; private set; }
        public static RoutedCommand SetUnderlinedCommand { get; private set; }
        public static RoutedCommand SetWordWrapCommand { get; private set; }
        public static RoutedCommand SetTiledCommand { get; private set; }
        public static RoutedCommand SetWackyCommand { get; private set; }
        public static RoutedCommand SetStaggeredCommand { get; private set; }
        public static RoutedCommand SetVerticalCommand { get; private set; }
        public static RoutedCommand SetStretchToFrameCommand { get; private set; }
        public static RoutedCommand SetFixToPointCommand { get; private set; }
        public static RoutedCommand SetFontWidthPercentCommand { get; private set; }
        public static RoutedCommand SetCharacterSpacingCommand { get; private set; }
        public static RoutedCommand SetLineSpacingCommand { get; private set; }
        public static RoutedCommand SetTextHorizontalAlignmentCommand { get; private set; }
        public static RoutedCommand SetTextVerticalAlignmentCommand { get; private set; }

        /// <summary>
        /// Centring and alignment properties, matching the instances created for them above.
        /// </summary>
        public static RoutedCommand SetObjectHorizontalCenterCommand { get; private set; }
        public static RoutedCommand SetObjectVerticalCenterCommand { get; private set; }
        public static RoutedCommand SetObjectBothCenterCommand { get; private set; }
        public static RoutedCommand SetObjectsAlignHorizontallyCommand { get; private set; }
        public static RoutedCommand SetObjectsAlignVerticallyCommand { get; private set; }

        /// <summary>
        /// Stacking-order properties; the first one's Name carries the trailing space from its
        /// constructor call.
        /// </summary>
        public static RoutedCommand BringObjectToFrontCommand { get; private set; }
        public static RoutedCommand BringObjectForwardCommand { get; private set; }
        public static RoutedCommand SendObjectBackwardCommand { get; private set; }
        public static RoutedCommand SendObjectToBackCommand { get; private set; }

        /// <summary>
        /// Margin properties, one per side.
        /// </summary>
        public static RoutedCommand SetLeftMarginCommand { get; private set; }
        public static RoutedCommand SetTopMarginCommand { get; private set; }
        public static RoutedCommand SetRightMarginCommand { get; private set; }
        public static RoutedCommand SetBottomMarginCommand { get; private set; }

        public static RoutedCommand MaximizeCommand { get; private set; }
        public static RoutedCommand GroupObjectsCommand { get; private set; }
        public static RoutedCommand UngroupObjectsCommand { get; private set; }

        /// <summary>
        /// Undo, redo, clipboard and selection properties; these are separate from the WPF
        /// ApplicationCommands instances.
        /// </summary>
        public static RoutedCommand RedoCommand { get; private set; }
        public static RoutedCommand UndoCommand { get; private set; }
        public static RoutedCommand CutCommand { get; private set; }
        public static RoutedCommand CopyCommand { get; private set; }
        public static RoutedCommand PasteCommand { get; private set; }
        public static RoutedCommand PasteIntoCommand { get; private set; }
        public static RoutedCommand DuplicateSelectionCommand { get; private set; }
        public static RoutedCommand DeleteSelectionCommand { get; private set; }

        public static RoutedCommand EditPhotoCommand { get; private set; }
        public static RoutedCommand CropPhotoCommand { get; private set; }
        public static RoutedCommand EditTextOrReplaceGraphicCommand { get; private set; }
        public static RoutedCommand ReplaceGraphicFromFileCommand { get; private set; }

        public static RoutedCommand DuplicatePageCommand { get; private set; }
        public static RoutedCommand DeletePageCommand { get; private set; }

        public static RoutedCommand ChangeStockCommand { get; private set; }

        /// <summary>
        /// Shape effect properties whose Name strings differ from the property names.
        /// </summary>
        public static RoutedCommand SetShapeEffects2DCommand { get; private set; }
        public static RoutedCommand SetShapeEffects3DCommand { get; private set; }

        public static RoutedCommand SetFrameShapeCommand { get; private set; }
        public static RoutedCommand SetCutOutCommand { get; private set; }
        public static RoutedCommand SetKeepInFrameCommand { get; private set; }
        public static RoutedCommand SetOutlineThicknessCommand { get; private set; }

        public static RoutedCommand SetFlipVerticalCommand { get; private set; }
        public static RoutedCommand SetFlipHorizontalCommand { get; private set; }
        public static RoutedCommand SetRotationCommand { get; private set; }
        public static RoutedCommand SetSkewCommand { get; private set; }

        /// <summary>
        /// Colour properties; ColorChangingCommand and ColorChangedCommand report the same Name but
        /// are separate objects.
        /// </summary>
        public static RoutedCommand SetColorEffectCommand { get; private set; }
        public static RoutedCommand SetFillBackgroundCommand { get; private set; }
        public static RoutedCommand SetReverseColorsCommand { get; private set; }
        public static RoutedCommand SetColorLightnessCommand { get; private set; }
        public static RoutedCommand SetColorProfileCommand { get; private set; }
        public static RoutedCommand ColorChangingCommand { get; private set; }
        public static RoutedCommand ColorChangedCommand { get; private set; }
        public static RoutedCommand ColorChangeCancelledCommand { get; private set; }

        /// <summary>
        /// Layer management properties.
        /// </summary>
        public static RoutedCommand SetLayerVisibleCommand { get; private set; }
        public static RoutedCommand SetLayerPrintableCommand { get; private set; }
        public static RoutedCommand SetLayerLockedCommand { get; private set; }
        public static RoutedCommand AddLayerCommand { get; private set; }
        public static RoutedCommand RemoveLayerCommand { get; private set; }
        public static RoutedCommand RenameLayerCommand { get; private set; }
        public static RoutedCommand MoveLayerUpCommand { get; private set; }
        public static RoutedCommand MoveLayerDownCommand { get; private set; }
        public static RoutedCommand MoveAllToLayerCommand { get; private set; }
        public static RoutedCommand SetEditAllLayersCommand { get; private set; }
        public static RoutedCommand SetCurrentLayerCommand { get; private set; }

        /// <summary>
        /// Pan tool property, used both to start and to end the tool.
        /// </summary>
        public static RoutedCommand StartOrEndPanToolCommand { get; private set; }

        public static RoutedCommand MoveSelectionUp1LayerCommand { get; private set; }
        public static RoutedCommand MoveSelectionDown1LayerCommand { get; private set; }

        public static RoutedCommand ExportObjectsCommand { get; private set; }

        public static RoutedCommand UnlinkAllBodyTextsCommand { get; private set; }

        /// <summary>
        /// Photo frame properties, paired one-to-one with the instances created above.
        /// </summary>
        public static RoutedCommand PhotoFrameAddPhotoCommand { get; private set; }
        public static RoutedCommand PhotoFrameRotateCWCommand { get; private set; }
        public static RoutedCommand PhotoFrameRotateCCWCommand { get; private set; }
        public static RoutedCommand PhotoFrameIncreaseSizeCommand { get; private set; }
        public static RoutedCommand PhotoFrameDecreaseSizeCommand { get; private set; }
        public static RoutedCommand PhotoFrameEditImageCommand { get; private set; }
        public static RoutedCommand PhotoFramePanToolCommand { get; private set; }
        public static RoutedCommand PhotoFrameReplaceFrameCommand { get; private set; }
        public static RoutedCommand PhotoFrameAddFromClipboardCommand { get; private set; }
        public static RoutedCommand PhotoFrameAddFromTwainCommand { get; private set; }
        public static RoutedCommand PhotoFrameActivateCommand { get; private set; }
        public static RoutedCommand PhotoFrameEditCompositionCommand { get; private set; }

        /// <summary>
        /// Last property; like the others it is assigned only by the static constructor.
        /// </summary>
        public static RoutedCommand EditBodyTextCommand { get; private set; }
    }
}
