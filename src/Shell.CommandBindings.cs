/*
 * Registers the shell window's commands by passing each command, a handler for whether it may run
 * and a handler that carries it out to AddCommandBinding, one call per pairing. The commands come
 * from seven command groups (application, document, edit, view, dialog, preference and insert),
 * and the calls run roughly group by group, though EditCommands and PreferenceCommands members
 * each appear in two separate runs. Most pairs name handlers used nowhere else in the method, but
 * a few availability checks are shared by several commands. Changing a shared check therefore
 * changes when every command that names it can run.
 */
using System.Windows;
using MonetFramework;
using PAShell.Commands;

namespace PAShell
{
    /// <summary>
    /// This class is in charge of the PrintArtist Shell.
    /// </summary>
    public partial class Shell : Window, IViewEventConsumer
    {
        #region Bind Commands
        /// <summary>
        /// Bind our command handlers so we tell WPF how to invoke our ICommand when buttons(or other events) are used.
        /// </summary>
        private void BindCommands()
        {
            // Every call passes three arguments in the same order: the command, then a handler
            // whose name ends in _CanExecute, then one ending in _Executed. The two handlers are
            // told apart only by position, so that order has to be kept. ApplicationCommands here
            // is the project's own command group, not WPF's class of that name, because
            // System.Windows.Input is not imported and WPF's class has no such members.
            AddCommandBinding(ApplicationCommands.GoToWelcomeScreen2Command, GoToWelcomeScreen2Command_CanExecute, GoToWelcomeScreen2Command_Executed);
            AddCommandBinding(ApplicationCommands.RegisterOnlineCommand, RegisterOnlineCommand_CanExecute, RegisterOnlineCommand_Executed);
            AddCommandBinding(ApplicationCommands.HelpCommand, HelpCommand_CanExecute, HelpCommand_Executed);
            AddCommandBinding(ApplicationCommands.ExitCommand, ExitCommand_CanExecute, ExitCommand_Executed);
            AddCommandBinding(ApplicationCommands.OpenDebugLogCommand, OpenDebugLogCommand_CanExecute, OpenDebugLogCommand_Executed);
            AddCommandBinding(ApplicationCommands.ActivateDocumentCommand, ActivateDocumentCommand_CanExecute, ActivateDocumentCommand_Executed);
            AddCommandBinding(ApplicationCommands.UpgradeNowCommand, UpgradeNowCommand_CanExecute, UpgradeNowCommand_Executed);
            // The command member is EnterSerialNumber, without the Command suffix its neighbours
            // use, while its handlers carry the suffix. A search for EnterSerialNumberCommand
            // finds the handlers but not the command, so a rename must cover both spellings.
            AddCommandBinding(ApplicationCommands.EnterSerialNumber, EnterSerialNumberCommand_CanExecute, EnterSerialNumberCommand_Executed);

            // Document commands follow. No two of the nineteen calls in this run name the same
            // handler, so editing one check method here affects only the binding that names it.
            AddCommandBinding(DocumentCommands.NewFromTemplateCommand, NewFromTemplateCommand_CanExecute, NewFromTemplateCommand_Executed);
            AddCommandBinding(DocumentCommands.NewFromScratchCommand, NewFromScratchCommand_CanExecute, NewFromScratchCommand_Executed);
            AddCommandBinding(DocumentCommands.OpenCommand, OpenCommand_CanExecute, OpenCommand_Executed);
            AddCommandBinding(DocumentCommands.CloseCommand, CloseCommand_CanExecute, CloseCommand_Executed);
            AddCommandBinding(DocumentCommands.SaveCommand, SaveCommand_CanExecute, SaveCommand_Executed);
            AddCommandBinding(DocumentCommands.ShareCommand, ShareCommand_CanExecute, ShareCommand_Executed);
            AddCommandBinding(DocumentCommands.ShareOnFacebookCommand, ShareOnFacebookCommand_CanExecute, ShareOnFacebookCommand_Executed);
            AddCommandBinding(DocumentCommands.SaveAsCommand, SaveAsCommand_CanExecute, SaveAsCommand_Executed);
            AddCommandBinding(DocumentCommands.RevertCommand, RevertCommand_CanExecute, RevertCommand_Executed);
            AddCommandBinding(DocumentCommands.ExportAsPdfCommand, ExportAsPdfCommand_CanExecute, ExportAsPdfCommand_Executed);
            AddCommandBinding(DocumentCommands.ExportAsHtmlCommand, ExportAsHtmlCommand_CanExecute, ExportAsHtmlCommand_Executed);
            AddCommandBinding(DocumentCommands.ExportAsJpgCommand, ExportAsJpgCommand_CanExecute, ExportAsJpgCommand_Executed);
            AddCommandBinding(DocumentCommands.PreviewCommand, PreviewCommand_CanExecute, PreviewCommand_Executed);
            AddCommandBinding(DocumentCommands.PrintCommand, PrintCommand_CanExecute, PrintCommand_Executed);
            AddCommandBinding(DocumentCommands.EmailCommand, EmailCommand_CanExecute, EmailCommand_Executed);
            AddCommandBinding(DocumentCommands.UploadToYouTubeCommand, UploadToYouTubeCommand_CanExecute, UploadToYouTubeCommand_Executed);
            // Like EnterSerialNumber, CreateVideo and both of its handlers drop the Command
            // suffix, so a search by the usual naming pattern misses this binding.
            AddCommandBinding(DocumentCommands.CreateVideo, CreateVideo_CanExecute, CreateVideo_Executed);
            AddCommandBinding(DocumentCommands.EditDimensionCommand, EditDimensionCommand_CanExecute, EditDimensionCommand_Executed);
            AddCommandBinding(DocumentCommands.PageNumberSettingCommand, PageNumberSettingCommand_CanExecute, PageNumberSettingCommand_Executed);

            // Edit commands start here and run to the call that binds MoveAllToLayerCommand. They
            // resume after the insert commands with the margin and text-layout settings. Both runs
            // draw on the same EditCommands group.
            AddCommandBinding(EditCommands.UndoCommand, UndoCommand_CanExecute, UndoCommand_Executed);
            AddCommandBinding(EditCommands.RedoCommand, RedoCommand_CanExecute, RedoCommand_Executed);
            AddCommandBinding(EditCommands.CopyCommand, CopyCommand_CanExecute, CopyCommand_Executed);
            AddCommandBinding(EditCommands.CutCommand, CutCommand_CanExecute, CutCommand_Executed);
            AddCommandBinding(EditCommands.PasteCommand, PasteCommand_CanExecute, PasteCommand_Executed);
            AddCommandBinding(EditCommands.PasteIntoCommand, PasteIntoCommand_CanExecute, PasteIntoCommand_Executed);
            AddCommandBinding(EditCommands.DeleteSelectionCommand, DeleteSelectionCommand_CanExecute, DeleteSelectionCommand_Executed);
            AddCommandBinding(EditCommands.EditPhotoCommand, EditPhotoCommand_CanExecute, EditPhotoCommand_Executed);
            // CropPhotoCommand reuses EditPhotoCommand_CanExecute instead of having a check of its
            // own, so a change to that method changes the availability of both cropping and photo
            // editing. To give crop a different rule, write a separate check method and name it
            // here.
            AddCommandBinding(EditCommands.CropPhotoCommand, EditPhotoCommand_CanExecute, CropPhotoCommand_Executed);
            AddCommandBinding(EditCommands.SetFlipVerticalCommand, SetFlipVerticalCommand_CanExecute, SetFlipVerticalCommand_Executed);
            AddCommandBinding(EditCommands.SetFlipHorizontalCommand, SetFlipHorizontalCommand_CanExecute, SetFlipHorizontalCommand_Executed);
            AddCommandBinding(EditCommands.EditTextOrReplaceGraphicCommand, EditTextOrReplaceGraphicCommand_CanExecute, EditTextOrReplaceGraphicCommand_Executed);
            AddCommandBinding(EditCommands.ReplaceGraphicFromFileCommand, ReplaceGraphicFromFileCommand_CanExecute, ReplaceGraphicFromFileCommand_Executed);

            // The three layer flags (visible, printable, locked) are bound side by side, each with
            // its own check, so one flag's availability can be changed without touching the other
            // two.
            AddCommandBinding(EditCommands.SetLayerVisibleCommand, SetLayerVisibleCommand_CanExecute, SetLayerVisibleCommand_Executed);
            AddCommandBinding(EditCommands.SetLayerPrintableCommand, SetLayerPrintableCommand_CanExecute, SetLayerPrintableCommand_Executed);
            AddCommandBinding(EditCommands.SetLayerLockedCommand, SetLayerLockedCommand_CanExecute, SetLayerLockedCommand_Executed);

            // From here to SetUnderlinedCommand, each text and shape setter has a dedicated check.
            // The font name, size and style setters are adjacent, so they can be reviewed or
            // extended as one block.
            AddCommandBinding(EditCommands.StartOrEndPanToolCommand, StartOrEndPanToolCommand_CanExecute, StartOrEndPanToolCommand_Executed);
            AddCommandBinding(EditCommands.DuplicateSelectionCommand, DuplicateSelectionCommand_CanExecute, DuplicateSelectionCommand_Executed);
            AddCommandBinding(EditCommands.ExportObjectsCommand, ExportObjectsCommand_CanExecute, ExportObjectsCommand_Executed);
            AddCommandBinding(EditCommands.SetTextHorizontalAlignmentCommand, SetTextHorizontalAlignmentCommand_CanExecute, SetTextHorizontalAlignmentCommand_Executed);
            AddCommandBinding(EditCommands.SetTextVerticalAlignmentCommand, SetTextVerticalAlignmentCommand_CanExecute, SetTextVerticalAlignmentCommand_Executed);
            AddCommandBinding(EditCommands.SetWordWrapCommand, SetWordWrapCommand_CanExecute, SetWordWrapCommand_Executed);
            AddCommandBinding(EditCommands.PhotoFrameActivateCommand, PhotoFrameActivateCommand_CanExecute, PhotoFrameActivateCommand_Executed);
            AddCommandBinding(EditCommands.UnlinkAllBodyTextsCommand, UnlinkAllBodyTextsCommand_CanExecute, UnlinkAllBodyTextsCommand_Executed);
            AddCommandBinding(EditCommands.EditBodyTextCommand, EditBodyTextCommand_CanExecute, EditBodyTextCommand_Executed);
            AddCommandBinding(EditCommands.PhotoFrameReplaceFrameCommand, PhotoFrameReplaceFrameCommand_CanExecute, PhotoFrameReplaceFrameCommand_Executed);
            AddCommandBinding(EditCommands.SetShapeEffects2DCommand, SetShapeEffects2DCommand_CanExecute, SetShapeEffects2DCommand_Executed);
            AddCommandBinding(EditCommands.SetShapeEffects3DCommand, SetShapeEffects3DCommand_CanExecute, SetShapeEffects3DCommand_Executed);
            AddCommandBinding(EditCommands.SetFrameShapeCommand, SetFrameShapeCommand_CanExecute, SetFrameShapeCommand_Executed);
            AddCommandBinding(EditCommands.SetOutlineThicknessCommand, SetOutlineThicknessCommand_CanExecute, SetOutlineThicknessCommand_Executed);
            AddCommandBinding(EditCommands.SetFontNameCommand, SetFontNameCommand_CanExecute, SetFontNameCommand_Executed);
            AddCommandBinding(EditCommands.SetFontSizeCommand, SetFontSizeCommand_CanExecute, SetFontSizeCommand_Executed);
            AddCommandBinding(EditCommands.SetFixToPointCommand, SetFixToPointCommand_CanExecute, SetFixToPointCommand_Executed);
            AddCommandBinding(EditCommands.SetBoldCommand, SetBoldCommand_CanExecute, SetBoldCommand_Executed);
            AddCommandBinding(EditCommands.SetItalicCommand, SetItalicCommand_CanExecute, SetItalicCommand_Executed);
            AddCommandBinding(EditCommands.SetUnderlinedCommand, SetUnderlinedCommand_CanExecute, SetUnderlinedCommand_Executed);

            // Photo frame commands are grouped from here, each with its own check. The clipboard
            // and TWAIN additions further down are different: they share
            // PhotoFrameCommand_CanExecute.
            AddCommandBinding(EditCommands.PhotoFrameAddPhotoCommand, PhotoFrameAddPhotoCommand_CanExecute, PhotoFrameAddPhotoCommand_Executed);
            AddCommandBinding(EditCommands.PhotoFrameRotateCWCommand, PhotoFrameRotateCWCommand_CanExecute, PhotoFrameRotateCWCommand_Executed);
            AddCommandBinding(EditCommands.PhotoFrameRotateCCWCommand, PhotoFrameRotateCCWCommand_CanExecute, PhotoFrameRotateCCWCommand_Executed);
            AddCommandBinding(EditCommands.PhotoFrameIncreaseSizeCommand, PhotoFrameIncreaseSizeCommand_CanExecute, PhotoFrameIncreaseSizeCommand_Executed);
            AddCommandBinding(EditCommands.PhotoFrameDecreaseSizeCommand, PhotoFrameDecreaseSizeCommand_CanExecute, PhotoFrameDecreaseSizeCommand_Executed);
            AddCommandBinding(EditCommands.PhotoFrameEditImageCommand, PhotoFrameEditImageCommand_CanExecute, PhotoFrameEditImageCommand_Executed);
            AddCommandBinding(EditCommands.PhotoFramePanToolCommand, PhotoFramePanToolCommand_CanExecute, PhotoFramePanToolCommand_Executed);
            AddCommandBinding(EditCommands.PhotoFrameReplaceFrameCommand, PhotoFrameReplaceFrameCommand_CanExecute, PhotoFrameReplaceFrameCommand_Executed);
            AddCommandBinding(EditCommands.PhotoFrameEditCompositionCommand, PhotoFrameEditCompositionCommand_CanExecute, PhotoFrameEditCompositionCommand_Executed);
            // The layer-order and centering commands that follow keep separate checks, so any one
            // of them can be enabled or disabled without changing the rule for the others.
            AddCommandBinding(EditCommands.MoveSelectionUp1LayerCommand, MoveSelectionUp1LayerCommand_CanExecute, MoveSelectionUp1LayerCommand_Executed);
            AddCommandBinding(EditCommands.MoveSelectionDown1LayerCommand, MoveSelectionDown1LayerCommand_CanExecute, MoveSelectionDown1LayerCommand_Executed);
            AddCommandBinding(EditCommands.SetObjectBothCenterCommand, SetObjectBothCenterCommand_CanExecute, SetObjectBothCenterCommand_Executed);
            AddCommandBinding(EditCommands.SetObjectHorizontalCenterCommand, SetObjectHorizontalCenterCommand_CanExecute, SetObjectHorizontalCenterCommand_Executed);
            AddCommandBinding(EditCommands.SetObjectVerticalCenterCommand, SetObjectVerticalCenterCommand_CanExecute, SetObjectVerticalCenterCommand_Executed);
            AddCommandBinding(EditCommands.BringObjectToFrontCommand, BringObjectToFrontCommand_CanExecute, BringObjectToFrontCommand_Executed);
            AddCommandBinding(EditCommands.BringObjectForwardCommand, BringObjectForwardCommand_CanExecute, BringObjectForwardCommand_Executed);
            AddCommandBinding(EditCommands.SendObjectBackwardCommand, SendObjectBackwardCommand_CanExecute, SendObjectBackwardCommand_Executed);
            AddCommandBinding(EditCommands.SendObjectToBackCommand, SendObjectToBackCommand_CanExecute, SendObjectToBackCommand_Executed);
            AddCommandBinding(EditCommands.SetObjectsAlignHorizontallyCommand, SetObjectsAlignHorizontallyCommand_CanExecute, SetObjectsAlignHorizontallyCommand_Executed);
            AddCommandBinding(EditCommands.SetObjectsAlignVerticallyCommand, SetObjectsAlignVerticallyCommand_CanExecute, SetObjectsAlignVerticallyCommand_Executed);
            // MaximizeCommand belongs to EditCommands rather than ViewCommands, so it is bound in
            // this run. Looking for it among the view bindings further down will not find it.
            AddCommandBinding(EditCommands.MaximizeCommand, MaximizeCommand_CanExecute, MaximizeCommand_Executed);
            AddCommandBinding(EditCommands.GroupObjectsCommand, GroupObjectsCommand_CanExecute, GroupObjectsCommand_Executed);
            AddCommandBinding(EditCommands.UngroupObjectsCommand, UngroupObjectsCommand_CanExecute, UngroupObjectsCommand_Executed);
            // Both photo frame import sources, the clipboard here and TWAIN on the next call,
            // share PhotoFrameCommand_CanExecute, so a change to that method affects the two
            // together. None of the other photo frame commands above names that check.
            AddCommandBinding(EditCommands.PhotoFrameAddFromClipboardCommand, PhotoFrameCommand_CanExecute, PhotoFrameAddFromClipboardCommand_Executed);
            AddCommandBinding(EditCommands.PhotoFrameAddFromTwainCommand, PhotoFrameCommand_CanExecute, PhotoFrameAddFromTwainCommand_Executed);
            // Layer-wide editing commands close the first edit run. AddLayerCommand and
            // MoveAllToLayerCommand use checks separate from those of the per-layer flags bound
            // earlier.
            AddCommandBinding(EditCommands.SetEditAllLayersCommand, SetEditAllLayersCommand_CanExecute, SetEditAllLayersCommand_Executed);
            AddCommandBinding(EditCommands.AddLayerCommand, AddLayerCommand_CanExecute, AddLayerCommand_Executed);
            AddCommandBinding(EditCommands.MoveAllToLayerCommand, MoveAllToLayerCommand_CanExecute, MoveAllToLayerCommand_Executed);

            // View commands come next. Selecting, fitting, actual size and each zoom command have
            // their own pair of handlers.
            AddCommandBinding(ViewCommands.SelectAllCommand, SelectAllCommand_CanExecute, SelectAllCommand_Executed);
            AddCommandBinding(ViewCommands.FitToWindowCommand, FitToWindowCommand_CanExecute, FitToWindowCommand_Executed);
            AddCommandBinding(ViewCommands.SetActualSizeCommand, SetActualSizeCommand_CanExecute, SetActualSizeCommand_Executed);
            AddCommandBinding(ViewCommands.ZoomOnSelectionCommand, ZoomOnSelectionCommand_CanExecute, ZoomOnSelectionCommand_Executed);
            // DoZoomCommand sits beside ZoomIn and ZoomOut but has separate handlers, so changing
            // the step commands' handlers leaves it untouched.
            AddCommandBinding(ViewCommands.DoZoomCommand, DoZoomCommand_CanExecute, DoZoomCommand_Executed);
            AddCommandBinding(ViewCommands.ZoomInCommand, ZoomInCommand_CanExecute, ZoomInCommand_Executed);
            AddCommandBinding(ViewCommands.ZoomOutCommand, ZoomOutCommand_CanExecute, ZoomOutCommand_Executed);
            AddCommandBinding(ViewCommands.HideSelectionCommand, HideSelectionCommand_CanExecute, HideSelectionCommand_Executed);
            // The six ShowAll commands on this call and the next five share
            // ShowObjectsCommand_CanExecute, so editing that one method changes the availability
            // of all six at once. ShowSelectionCommand and ShowLayerTabCommand below keep their
            // own checks.
            AddCommandBinding(ViewCommands.ShowAllObjectsCommand, ShowObjectsCommand_CanExecute, ShowAllObjectsCommand_Executed);
            AddCommandBinding(ViewCommands.ShowAllBodyTextCommand, ShowObjectsCommand_CanExecute, ShowAllBodyTextCommand_Executed);
            AddCommandBinding(ViewCommands.ShowAllGraphicCommand, ShowObjectsCommand_CanExecute, ShowAllGraphicCommand_Executed);
            AddCommandBinding(ViewCommands.ShowAllShapeCommand, ShowObjectsCommand_CanExecute, ShowAllShapeCommand_Executed);
            AddCommandBinding(ViewCommands.ShowAllTitleTextCommand, ShowObjectsCommand_CanExecute, ShowAllTitleTextCommand_Executed);
            AddCommandBinding(ViewCommands.ShowAllLineCommand, ShowObjectsCommand_CanExecute, ShowAllLineCommand_Executed);
            AddCommandBinding(ViewCommands.ShowSelectionCommand, ShowSelectionCommand_CanExecute, ShowSelectionCommand_Executed);
            AddCommandBinding(ViewCommands.ShowLayerTabCommand, ShowLayerTabCommand_CanExecute, ShowLayerTabCommand_Executed);

            // Seventeen dialog-group calls follow, each pairing a Start or Show command with its
            // own check. No two entries in this group are tied through a shared handler.
            AddCommandBinding(DialogCommands.StartChangeStockDialogCommand, StartChangeStockDialogCommand_CanExecute, StartChangeStockDialogCommand_Executed);
            AddCommandBinding(DialogCommands.StartTwoSidePrintWizardDialogCommand, StartTwoSidePrintWizardDialogCommand_CanExecute, StartTwoSidePrintWizardDialogCommand_Executed);
            AddCommandBinding(DialogCommands.StartCalendarStyleDialogCommand, StartCalendarStyleDialogCommand_CanExecute, StartCalendarStyleDialogCommand_Executed);
            AddCommandBinding(DialogCommands.StartCalendarCellPropertiesDialogCommand, StartCalendarCellPropertiesDialogCommand_CanExecute, StartCalendarCellPropertiesDialogCommand_Executed);
            AddCommandBinding(DialogCommands.StartCalendarDateDialogCommand, StartCalendarDateDialogCommand_CanExecute, StartCalendarDateDialogCommand_Executed);
            AddCommandBinding(DialogCommands.StartSpellCheckDialogCommand, StartSpellCheckDialogCommand_CanExecute, StartSpellCheckDialogCommand_Executed);
            AddCommandBinding(DialogCommands.StartCustomSpecialEffectDialogCommand, StartCustomSpecialEffectDialogCommand_CanExecute, StartCustomSpecialEffectDialogCommand_Executed);
            AddCommandBinding(DialogCommands.StartCustomColorDialogCommand, StartCustomColorDialogCommand_CanExecute, StartCustomColorDialogCommand_Executed);
            AddCommandBinding(DialogCommands.StartMailMergeDialogCommand, StartMailMergeDialogCommand_CanExecute, StartMailMergeDialogCommand_Executed);
            AddCommandBinding(DialogCommands.StartAddressBookWindowCommand, StartAddressBookWindowCommand_CanExecute, StartAddressBookWindowCommand_Executed);
            AddCommandBinding(DialogCommands.StartUserPreferenceWindowCommand, StartUserPreferenceWindowCommand_CanExecute, StartUserPreferenceWindowCommand_Executed);
            AddCommandBinding(DialogCommands.StartTabStopsWindowCommand, StartTabStopsWindowCommand_CanExecute, StartTabStopsWindowCommand_Executed);
            AddCommandBinding(DialogCommands.StartBodyTextLinkWindowCommand, StartBodyTextLinkWindowCommand_CanExecute, StartBodyTextLinkWindowCommand_Executed);
            AddCommandBinding(DialogCommands.StartColorEffectDialogCommand, StartColorEffectDialogCommand_CanExecute, StartColorEffectDialogCommand_Executed);
            AddCommandBinding(DialogCommands.StartLayerPropertyDialogCommand, StartLayerPropertyDialogCommand_CanExecute, StartLayerPropertyDialogCommand_Executed);
            // The two colour dropdown commands end the dialog run because they are members of
            // DialogCommands, even though they are named as dropdowns rather than dialogs.
            AddCommandBinding(DialogCommands.ShowFillColorDropdownCommand, ShowFillColorDropdownCommand_CanExecute, ShowFillColorDropdownCommand_Executed);
            AddCommandBinding(DialogCommands.ShowLineColorDropdownCommand, ShowLineColorDropdownCommand_CanExecute, ShowLineColorDropdownCommand_Executed);

            // These preference toggles cover guides, rulers and resizing around the centre. The
            // other preference command, SetAsDefaultStartProject, is bound by itself at the end of
            // the method.
            AddCommandBinding(PreferenceCommands.SetSnapToGuidesCommand, SetSnapToGuidesCommand_CanExecute, SetSnapToGuidesCommand_Executed);
            AddCommandBinding(PreferenceCommands.SetRulersVisibleCommand, SetRulersVisibleCommand_CanExecute, SetRulersVisibleCommand_Executed);
            AddCommandBinding(PreferenceCommands.SetResizeAroundCenterCommand, SetResizeAroundCenterCommand_CanExecute, SetResizeAroundCenterCommand_Executed);

            // Sixteen of the twenty insert commands share InsertCommand_CanExecute, so a change to
            // that method changes the availability of all sixteen. The scanner, PE, mail merge
            // field and special character inserts are the exceptions, and each names its own
            // check.
            AddCommandBinding(InsertCommands.InsertTitleTextCommand, InsertCommand_CanExecute, InsertTitleTextCommand_Executed);
            AddCommandBinding(InsertCommands.InsertBodyTextCommand, InsertCommand_CanExecute, InsertBodyTextCommand_Executed);
            AddCommandBinding(InsertCommands.InsertRectangleCommand, InsertCommand_CanExecute, InsertRectangleCommand_Executed);
            AddCommandBinding(InsertCommands.InsertGraphicFromLibraryCommand, InsertCommand_CanExecute, InsertGraphicFromLibraryCommand_Executed);
            AddCommandBinding(InsertCommands.InsertGraphicFromLargeLibraryCommand, InsertCommand_CanExecute, InsertGraphicFromLargeLibraryCommand_Executed);
            // Inserting from a scanner uses its own check rather than InsertCommand_CanExecute, so
            // its availability can differ from the library and file sources around it.
            AddCommandBinding(InsertCommands.InsertGraphicFromScannerCommand, InsertGraphicFromScannerCommand_CanExecute, InsertGraphicFromScannerCommand_Executed);
            // InsertGraphicFromPECommand also has a dedicated check. The library and file sources
            // on either side of it use the shared insert check.
            AddCommandBinding(InsertCommands.InsertGraphicFromPECommand, InsertGraphicFromPECommand_CanExecute, InsertGraphicFromPECommand_Executed);
            AddCommandBinding(InsertCommands.InsertGraphicFromFileCommand, InsertCommand_CanExecute, InsertGraphicFromFileCommand_Executed);
            AddCommandBinding(InsertCommands.InsertLineCommand, InsertCommand_CanExecute, InsertLineCommand_Executed);
            AddCommandBinding(InsertCommands.InsertCircleCommand, InsertCommand_CanExecute, InsertCircleCommand_Executed);
            AddCommandBinding(InsertCommands.InsertPhotoFrameCommand, InsertCommand_CanExecute, InsertPhotoFrameCommand_Executed);
            AddCommandBinding(InsertCommands.InsertShapeCommand, InsertCommand_CanExecute, InsertShapeCommand_Executed);
            AddCommandBinding(InsertCommands.InsertImageTrayCommand, InsertCommand_CanExecute, InsertImageTrayCommand_Executed);
            AddCommandBinding(InsertCommands.InsertBackgroundCommand, InsertCommand_CanExecute, InsertBackgroundCommand_Executed);
            AddCommandBinding(InsertCommands.InsertBorderCommand, InsertCommand_CanExecute, InsertBorderCommand_Executed);
            AddCommandBinding(InsertCommands.InsertDailyCalendarCommand, InsertCommand_CanExecute, InsertDailyCalendarCommand_Executed);
            AddCommandBinding(InsertCommands.InsertWeeklyCalendarCommand, InsertCommand_CanExecute, InsertWeeklyCalendarCommand_Executed);
            AddCommandBinding(InsertCommands.InsertMonthlyCalendarCommand, InsertCommand_CanExecute, InsertMonthlyCalendarCommand_Executed);
            // The last two inserts, mail merge field and special character, each name their own
            // check instead of the shared insert check, so their availability can follow rules the
            // general insert check does not apply.
            AddCommandBinding(InsertCommands.InsertMailMergeFieldCommand, InsertMailMergeFieldCommand_CanExecute, InsertMailMergeFieldCommand_Executed);
            AddCommandBinding(InsertCommands.InsertSpecialCharCommand, InsertSpecialCharCommand_CanExecute, InsertSpecialCharCommand_Executed);

            // This is the second run of EditCommands: margins, stretching, font width, spacing and
            // the text layout flags, each with its own check. These calls come after the insert
            // commands but use the same group as the edit calls above.
            AddCommandBinding(EditCommands.SetLeftMarginCommand, SetLeftMarginCommand_CanExecute, SetLeftMarginCommand_Executed);
            AddCommandBinding(EditCommands.SetRightMarginCommand, SetRightMarginCommand_CanExecute, SetRightMarginCommand_Executed);
            AddCommandBinding(EditCommands.SetTopMarginCommand, SetTopMarginCommand_CanExecute, SetTopMarginCommand_Executed);
            AddCommandBinding(EditCommands.SetBottomMarginCommand, SetBottomMarginCommand_CanExecute, SetBottomMarginCommand_Executed);
            AddCommandBinding(EditCommands.SetStretchToFrameCommand, SetStretchToFrameCommand_CanExecute, SetStretchToFrameCommand_Executed);
            AddCommandBinding(EditCommands.SetFontWidthPercentCommand, SetFontWidthPercentCommand_CanExecute, SetFontWidthPercentCommand_Executed);
            AddCommandBinding(EditCommands.SetLineSpacingCommand, SetLineSpacingCommand_CanExecute, SetLineSpacingCommand_Executed);
            AddCommandBinding(EditCommands.SetCharacterSpacingCommand, SetCharacterSpacingCommand_CanExecute, SetCharacterSpacingCommand_Executed);
            // Tiled, wacky, staggered and vertical are bound as four separate commands, so each
            // flag has its own availability check and its own action handler.
            AddCommandBinding(EditCommands.SetTiledCommand, SetTiledCommand_CanExecute, SetTiledCommand_Executed);
            AddCommandBinding(EditCommands.SetWackyCommand, SetWackyCommand_CanExecute, SetWackyCommand_Executed);
            AddCommandBinding(EditCommands.SetStaggeredCommand, SetStaggeredCommand_CanExecute, SetStaggeredCommand_Executed);
            AddCommandBinding(EditCommands.SetVerticalCommand, SetVerticalCommand_CanExecute, SetVerticalCommand_Executed);
            // Rotation, skew, cut-out and keep-in-frame complete the edit bindings, again with one
            // dedicated check per command.
            AddCommandBinding(EditCommands.SetRotationCommand, SetRotationCommand_CanExecute, SetRotationCommand_Executed);
            AddCommandBinding(EditCommands.SetSkewCommand, SetSkewCommand_CanExecute, SetSkewCommand_Executed);
            AddCommandBinding(EditCommands.SetCutOutCommand, SetCutOutCommand_CanExecute, SetCutOutCommand_Executed);
            AddCommandBinding(EditCommands.SetKeepInFrameCommand, SetKeepInFrameCommand_CanExecute, SetKeepInFrameCommand_Executed);

            // The final binding, SetAsDefaultStartProject, belongs to PreferenceCommands but sits
            // apart from the other preference calls. Like EnterSerialNumber and CreateVideo, its
            // command and handlers have no Command suffix.
            AddCommandBinding(PreferenceCommands.SetAsDefaultStartProject, SetAsDefaultStartProject_CanExecute, SetAsDefaultStartProject_Executed);
        }
        #endregion
    }
}
