/*
 * Routed-command handlers on the main Shell window for print preview, printing, paper stock, the
 * duplex wizard, calendar dialogs, spell check, flips, graphic replacement and custom special
 * effects. Most commands pair a CanExecute handler, which usually checks for an active view and a
 * selection type, with an Executed handler. The Executed handler opens a modal dialog owned by the
 * shell or the main window and, when the dialog returns true, passes the result to a controller on
 * the active view. Print and Preview run the same mail-merge preparation before their own dialog.
 * Several handlers end photo-frame editing before touching the document, and some log a usage
 * event to UserExp when it is enabled.
 */
namespace PAShell {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.IO;
    using System.IO.Packaging;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;

    using Telranix.PrintArtist.Windows;
    using Application = System.Windows.Application;
    using Cursors = System.Windows.Input.Cursors;
    using KeyEventArgs = System.Windows.Input.KeyEventArgs;
    using KeyEventHandler = System.Windows.Input.KeyEventHandler;
    using UserControl = System.Windows.Controls.UserControl;
    using MonetData;
    using MonetData.Enum;
    using MonetData.ObjectProperty.Base;
    using MonetData.ObjectProperty.ElementProperty;
    using MonetData.SpellCheck;
    using MonetData.Struct;
    using MonetEngine;
    using MonetEngine.Controller;
    using MonetFramework;
    using PAShell.Commands;
    using PAShell.Feature.Browser;
    using PAShell.Feature.Calendar;
    using PAShell.Feature.MailMerge;
    using PAShell.Feature.Print;
    using PAShell.Feature.SpellCheck;
    using PAShell.Feature.Text;
    using PAShell.Feature.UserExp;
    using PAShell.PASystem;
    using System.IO.MemoryMappedFiles;
    using KnobControl;

    public partial class Shell : Window, IViewEventConsumer {
        #region ResizeAroundCenter
        /// <summary>
        /// Set, or cancel, resizing around object center.
        /// </summary>
        private void SetResizeAroundCenterCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            // Photo-frame editing is closed first. The toggle then reads the stored preference
            // once and writes its negation to it.
            this.ActiveView.PhotoFrameController.EndPhotoFrameEditing();
            bool bResizeAroundCenter = this.ActiveView.UserPreferenceController.ResizeObjectAroundCenter;
            this.ActiveView.UserPreferenceController.ResizeObjectAroundCenter = !bResizeAroundCenter;
            // The same negated value goes to the object controller so the preference and the live
            // behaviour agree. Example: a stored false becomes true in both places.
            this.ActiveView.ObjectController.DoSetResizeAroundCenter(!bResizeAroundCenter);
            e.Handled = true;
        }
        #endregion

        #region Preview
        /// <summary>
        /// Can execute Preview command if there is a valid view.
        /// </summary>
        private void PreviewCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Disabled when no document view is open, because the Executed handler builds the
            // preview from ActiveView.Document.
            e.CanExecute = (null != this.ActiveView);
            e.Handled = true;
        }

        /// <summary>
        /// Execute print preview.
        /// </summary>
        private void PreviewCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            EndPhotoFrameEditing.DoIt();

            // When WarningUserToDoLabelMailMerge returns false, any merged document is discarded
            // and the plain document is previewed. Otherwise the mail-merge path below runs.
            if (!App.Shell.WarningUserToDoLabelMailMerge())
            {
                MailMergeTabWindow.ClearMailMergeDocument();
            }
            else 
            {
                if (MonetApplication.Me.ActiveView.MailMergeController.CanDoMailMerge()) 
                {
                    // When merging is possible but no print document exists yet, or a record still
                    // has to be chosen, the mail-merge dialog is shown before the preview.
                    if (!MonetApplication.Me.ActiveView.Document.IsPrintDocumentAvailable ||
                        MailMergeTabWindow.NeedToSelectRecord) 
                    {
                        // Let the user insert merge fields into all text boxes, or
                        // let user import data file
                        MailMergeTabWindow mergeTabWindow = new MailMergeTabWindow();
                        mergeTabWindow.TypeInsertWindow = false;
                        mergeTabWindow.Owner = this;
                        // ShowDialog returns bool?. Only an explicit false returns, so cancelling
                        // aborts the whole preview, while any other result continues.
                        if (mergeTabWindow.ShowDialog() == false)
                            return;
                    }
                }
                
                // CanDoMailMerge is checked again after the dialog. The merged document is built
                // when merging is possible and cleared otherwise, so the preview never shows a
                // stale merge.
                if (MonetApplication.Me.ActiveView.MailMergeController.CanDoMailMerge()) 
                {
                    MailMergeTabWindow.PrepareMailMergeDocument();
                }
                else 
                {
                    MailMergeTabWindow.ClearMailMergeDocument();
                }
            }

            // The preview is modal and is built from the active view's document after the merge
            // preparation above.
            PreviewWindow previewWindow = new PreviewWindow(this.ActiveView.Document);
            previewWindow.Owner = this;
            previewWindow.ShowDialog();

            // The usage event is logged after the preview window closes, whatever the user did in
            // it.
            if (UserExp.IsEnabled)
            {
                UserExp.Log(UEEventType.Command, UEEvent.PRINTPREVIEW, null);
            }
        }
        #endregion

        #region Print

        /// <summary>
        /// Can execute Print command if there is a valid view.
        /// </summary>
        private void PrintCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Disabled when no view is open, because the Executed handler uses
            // MonetApplication.Me.ActiveView.
            e.CanExecute = (null != this.ActiveView);
            e.Handled = true;
        }

        /// <summary>
        /// Execute Print command.
        /// </summary>
        private void PrintCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            EndPhotoFrameEditing.DoIt();

            // Same mail-merge preparation as Preview. A false from the merge dialog returns before
            // the print setup dialog opens and before e.Handled is set.
            if (!this.WarningUserToDoLabelMailMerge()) 
            {
                MailMergeTabWindow.ClearMailMergeDocument();
            }
            else 
            {
                if (MonetApplication.Me.ActiveView.MailMergeController.CanDoMailMerge()) 
                {
                    if (!MonetApplication.Me.ActiveView.Document.IsPrintDocumentAvailable ||
                        MailMergeTabWindow.NeedToSelectRecord) 
                    {
                        // Let the user insert merge fields into all text boxes, or
                        // let user import data file
                        MailMergeTabWindow mergeTabWindow = new MailMergeTabWindow();
                        mergeTabWindow.TypeInsertWindow = false;
                        mergeTabWindow.Owner = this;
                        if (mergeTabWindow.ShowDialog() == false)
                            return;
                    }
                }
                
                if (MonetApplication.Me.ActiveView.MailMergeController.CanDoMailMerge()) 
                {
                    MailMergeTabWindow.PrepareMailMergeDocument();
                }
                else 
                {
                    // Make sure to clear the merged document... to conserver memory
                    MailMergeTabWindow.ClearMailMergeDocument();
                }
            }

            PrintSetupWindow window = new PrintSetupWindow();
            window.Owner = MonetApplication.Me.MainWindow;
            // The dialog is seeded with the shell's last confirmed printer setting, so earlier
            // choices carry over between print commands.
            window._printerSetting = this._printerSetting;
            bool? result = window.ShowDialog();

            // Only an explicit true prints. False or null skips printing, but the usage event is
            // still logged below.
            if (result.HasValue && result.Value) {
                // Printing is handed to PrinterController together with the printer setting and
                // the print dialog setting read from the closed dialog.
                global::MonetEngine.Controller.PrinterController.DoPrint(MonetApplication.Me.ActiveView, window.PrinterSetting, window.PrintDialogSetting);
                // The setting is stored back only after a confirmed print, so a cancelled dialog
                // keeps the previous setting for next time.
                this._printerSetting = window._printerSetting;
            }

            if (UserExp.IsEnabled)
            {
                UserExp.Log(UEEventType.Command, UEEvent.PRINT, null);
            }

            e.Handled = true;
        }
        #endregion

        #region PhotoFrameAddFromClipboardCommand
        private void PhotoFrameAddFromClipboardCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.ActiveView.PhotoFrameController.DoAddPhotoFromClipboard();
            e.Handled = true;
        }
        #endregion

        #region PhotoFrameAddFromTwainCommand
        private void PhotoFrameAddFromTwainCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.ActiveView.PhotoFrameController.DoAddPhotoFromTwain();
            e.Handled = true;
        }
        #endregion

        #region PhotoFrameActivateCommand
        private void PhotoFrameCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when a view exists and the selection is a photo frame. The conditional
            // avoids reading ActiveView when there is none.
            e.CanExecute = this.IsViewAvailable ? (SelectionType.SelectionPhotoFrame == MonetFramework.MonetApplication.Me.ActiveView.SelectionType) : false;
            e.Handled = true;
        }

        private void PhotoFrameActivateCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.ActiveView.PhotoFrameController.DoActivatePhotoFrame();
            e.Handled = true;
        }

        private void PhotoFrameActivateCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts as false so the command stays disabled without a view. Otherwise the
            // photo-frame controller decides.
            e.CanExecute = false;
            if (this.IsViewAvailable)
                e.CanExecute = MonetFramework.MonetApplication.Me.ActiveView.PhotoFrameController.CanActivatePhotoFrame();
            e.Handled = true;
        }
        #endregion

        #region StartChangeStockDialogCommand
        private void StartChangeStockDialogCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // The document itself decides whether its paper stock may change. The command is
            // disabled when there is no view.
            e.CanExecute = (this.ActiveView != null) ? this.ActiveView.Document.CanChangePaperStock() : false;
            e.Handled = true;
        }
        private void StartChangeStockDialogCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            // MergeDocConverted is captured before SelectDocumentPaperStock and put back
            // afterwards only if it was true. A true flag therefore survives the stock change,
            // while a false flag keeps whatever value the call left.
            bool tempConvert = MergeDocConverted;

            SelectDocumentPaperStock(this.ActiveView.Document);
            if (tempConvert) MergeDocConverted = tempConvert;
            if (UserExp.IsEnabled)
            {
                UserExp.Log(UEEventType.Command, UEEvent.CHANGESTOCK, null);
            }

            e.Handled = true;
        }
        #endregion
        #region StartTwoSidePrintWizardDialogCommand

        private void StartTwoSidePrintWizardDialogCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Always enabled, even when no document view is open.
            e.CanExecute = true;
            e.Handled = true;
        }

        private void StartTwoSidePrintWizardDialogCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            EndPhotoFrameEditing.DoIt();

            // The duplex wizard is modal over the main window. Its result is not inspected, and
            // the usage event is logged either way.
            DuplexPrintingWizWindow dlg = new DuplexPrintingWizWindow();
            dlg.Owner = MonetApplication.Me.MainWindow;

            dlg.ShowDialog();

            if (UserExp.IsEnabled)
            {
                UserExp.Log(UEEventType.Command, UEEvent.PRINTWIZARD, null);
            }
            e.Handled = true;
        }
        #endregion

        #region StartCalendarStyleDialogCommand
        private void StartCalendarStyleDialogCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = this.IsViewAvailable ? (this.ActiveView.SelectionType == SelectionType.SelectionCalendar) : false;
        }
        private void StartCalendarStyleDialogCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            // Nothing happens and e.Handled stays false when no view is open.
            if (this.IsViewAvailable) {
                // Any calendar cell selection is cleared before the style dialog opens.
                this.ActiveView.CalendarController.ClearCellSelection();

                // A MonetCalendar passed as the command parameter is used as is. Otherwise the
                // properties of the selected calendar are read.
                MonetCalendar calendar = e.Parameter as MonetCalendar;
                if (null == calendar) {
                    calendar = this.ActiveView.CalendarController.GetCalendarProperties();
                }

                // The dialog is built for the calendar's type and bound to the calendar object
                // through DataContext. Its result is not read here.
                CalendarPropertyWindow dlg = new CalendarPropertyWindow(calendar.CalendarType);
                dlg.Owner = this;
                dlg.DataContext = calendar;
                dlg.ShowDialog();
                e.Handled = true;
            }
        }
        #endregion
        #region StartCalendarCellPropertiesDialogCommand

        private void StartCalendarCellPropertiesDialogCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = this.IsViewAvailable ? (this.ActiveView.SelectionType == SelectionType.SelectionCalendar) : false;
        }

        private void StartCalendarCellPropertiesDialogCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (this.IsViewAvailable) {
                // Cell editing needs CanEditCell to pass. Otherwise only a localized message from
                // strSelectCellFirst is shown.
                if (this.ActiveView.CalendarController.CanEditCell()) {
                    // A MonetCalendarCell passed as the command parameter takes precedence over
                    // the selected cell's properties.
                    MonetCalendarCell cell = e.Parameter as MonetCalendarCell;
                    CalendarController cc = this.ActiveView.CalendarController;
                    if (null == cell) {
                        cell = cc.GetCalendarCellProperties();
                    }

                    // The online graphics content is synced with false, meaning not the
                    // large-graphic set. A false result abandons the edit before the dialog opens
                    // and leaves e.Handled unset.
                    if (!SyncOnlineContentForGraphics(false))
                    {
                        return;
                    }

                    CalendarCellPropertyWindow dlg = new CalendarCellPropertyWindow(cell);
                    dlg.Owner = this;
                    if (dlg.ShowDialog().Value) {
                        // Both replace actions first remove the day's existing graphic, then
                        // insert either an imported file or an AEX-path graphic. DeleteGraphic
                        // only removes, and NoChange leaves the graphic as it is.
                        switch (dlg.ActionToGraphic) {
                        case CalendarCellPropertyWindow.GraphicAction.DeleteGraphic:
                            cc.DoRemoveDayCellGraphic(cell.CellDate);
                            break;
                        case CalendarCellPropertyWindow.GraphicAction.ReplaceFromFile:
                            cc.DoRemoveDayCellGraphic(cell.CellDate);
                            cc.DoInsertDayCellImportGraphic(dlg.GraphicPath, cell.CellDate);
                            break;
                        case CalendarCellPropertyWindow.GraphicAction.ReplaceWithAEXPath:
                            cc.DoRemoveDayCellGraphic(cell.CellDate);
                            cc.DoInsertDayCellRepGraphic(dlg.AEXPath, cell.CellDate);
                            break;
                        case CalendarCellPropertyWindow.GraphicAction.NoChange:
                            break;
                        }

                        // Graphic size and alignment from the edited cell are applied for every
                        // action, including NoChange and DeleteGraphic.
                        cc.DoApplyStyleCellItemGraphic(cell.GraphicStyle.Size, cell.GraphicStyle.HoriAlign, cell.GraphicStyle.VertAlign, cell.CellDate);

                        // The text change and the text style are grouped into one macro named Edit
                        // Calendar Cell and run together by ExecuteMacro. The graphic steps above
                        // run outside that macro.
                        cc.StartMacro("Edit Calendar Cell");
                        cc.DoChangeItemCellText(cell.CellDate, cell.CellText);
                        cc.DoApplyStyleCellItemText(cell.CellDate, cell.TextStyle);
                        cc.ExecuteMacro();
                    }
                }
                else {
                    PAShell.CommonWindow.StyleMessageBox.Show(App.StrDict["strSelectCellFirst"]);
                }
                e.Handled = true;
            }
        }


        #endregion

        #region StartCalendarDateDialogCommand
        private void StartCalendarDateDialogCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = this.IsViewAvailable ? (this.ActiveView.SelectionType == SelectionType.SelectionCalendar) : false;
        }
        private void StartCalendarDateDialogCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (this.IsViewAvailable) {
                // The current calendar supplies the dialog's type, date range and starting
                // weekday.
                MonetCalendar oldCalendar = this.ActiveView.CalendarController.GetCalendarProperties();

                CalendarWindow dlg = new CalendarWindow(oldCalendar.CalendarType, oldCalendar.StartDate, oldCalendar.EndDate, oldCalendar.SysStartingDayOfWeek);
                dlg.Owner = this;
                if (dlg.ShowDialog().Value) {
                    // The range is written only when the start date, end date or first weekday
                    // differs, so OK without edits changes nothing. Example: the same dates with a
                    // different starting weekday still calls DoSetCalendarDateRange.
                    if (oldCalendar.StartDate != dlg.StartDate || oldCalendar.EndDate != dlg.EndDate || oldCalendar.SysStartingDayOfWeek != dlg.DayOfWeek) {
                        this.ActiveView.CalendarController.DoSetCalendarDateRange(dlg.StartDate, dlg.EndDate, dlg.DayOfWeek);
                    }
                }
                e.Handled = true;
            }
        }
        #endregion

        #region StartSpellCheckDialogCommand
        private void StartSpellCheckDialogCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = this.IsViewAvailable;
        }

        private void StartSpellCheckDialogCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (this.IsViewAvailable) {
                // Two separate windows are created, and both go to DoSpellCheck as its two window
                // arguments.
                SpellCheckWindow window1;
                SpellCheckWindow window2;

                // Create the 2 spell check windows.
                (window1 = new SpellCheckWindow()).Owner = (window2 = new SpellCheckWindow()).Owner = this;
                // Both windows are owned by the shell and hidden from the taskbar.
                window1.ShowInTaskbar = window2.ShowInTaskbar = false;

                // The completion and continue prompts are set on the controller before
                // DoSpellCheck runs. They reach it through these properties, not as arguments.
                this.ActiveView.SpellCheckController.CompleteCheckPromptUI = new CompleteCheckPromptWindow();
                this.ActiveView.SpellCheckController.ContinueRunCheckPromptUI = new ContinueRunCheckPromptWindow();
                this.ActiveView.SpellCheckController.DoSpellCheck(window1, window2);
                e.Handled = true;
            }
        }
        #endregion
        #region SetFlipVerticalCommand
        private void SetFlipVerticalCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // The shape-effect controller decides whether a vertical flip applies. The command is
            // disabled without a view.
            e.CanExecute = this.IsViewAvailable ? this.ActiveView.ShapeEffectController.CanSetFlipVert() : false;
            e.Handled = true;
        }

        private void SetFlipVerticalCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            // Photo-frame editing is ended before the vertical flip is toggled.
            EndPhotoFrameEditing.DoIt();
            this.ActiveView.ShapeEffectController.DoToggleFlipVert();
            e.Handled = true;
        }
        #endregion

        #region SetFlipHorizontalCommand
        private void SetFlipHorizontalCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // The shape-effect controller decides whether a horizontal flip applies. The command
            // is disabled without a view.
            e.CanExecute = this.IsViewAvailable ? this.ActiveView.ShapeEffectController.CanSetFlipHorz() : false;
            e.Handled = true;
        }

        private void SetFlipHorizontalCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            // Photo-frame editing is ended before the horizontal flip is toggled.
            EndPhotoFrameEditing.DoIt();
            this.ActiveView.ShapeEffectController.DoToggleFlipHorz();
            e.Handled = true;
        }
        #endregion

        #region ReplaceGraphicFromFileCommand
        private void ReplaceGraphicFromFileCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Allowed for graphic, background, shape and border selections. The Executed handler
            // treats all four alike, replacing the selected object with a file the user picks.
            e.CanExecute = this.IsViewAvailable ? ((this.ActiveView.SelectionType == SelectionType.SelectionGraphic) ||
                                                   (this.ActiveView.SelectionType == SelectionType.SelectionBackground) ||
                                                   (this.ActiveView.SelectionType == SelectionType.SelectionShape) ||
                                                   (this.ActiveView.SelectionType == SelectionType.SelectionBorder)) : false;
            e.Handled = true;
        }

        private void ReplaceGraphicFromFileCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            // Open file dialog 
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            // The filter is built from localized description and pattern pairs joined by '|', the
            // format OpenFileDialog expects. The all-photo-files entry comes first, so it is the
            // default.
            dlg.Filter = App.StrDict["strAllPhotoFilesFilter"] + "|" + App.StrDict["strBitmapFileFilter"] + "|" + App.StrDict["strJpegFileFilter"] + "|" + App.StrDict["strTiffFileFilter"] + "|" + App.StrDict["strGifFileFilter"] + "|" + App.StrDict["strPcxFileFilter"]
                       + "|" + App.StrDict["strPngFileFilter"] + "|" + App.StrDict["strTargaFileFilter"] + "|" + App.StrDict["strAllFilesFilter"];
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            // The dialog opens in the last folder a graphic was opened from, or in My Pictures
            // when no folder is stored.
            dlg.InitialDirectory = String.IsNullOrEmpty(global::PAShell.Properties.Settings.Default.LastGraphicOpenPath) ? Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) : global::PAShell.Properties.Settings.Default.LastGraphicOpenPath;

            bool? b_result = dlg.ShowDialog();
            if (b_result.HasValue && b_result.Value) {
                // The chosen file's folder is remembered for the next open before the replacement
                // runs.
                global::PAShell.Properties.Settings.Default.LastGraphicOpenPath = Path.GetDirectoryName(dlg.FileName);
                MonetApplication.Me.ActiveView.PhotoGraphicController.ReplaceObjectWithGraphic(dlg.FileName, false);
            }
            e.Handled = true;
        }
        #endregion

        #region EditTextOrReplaceGraphicCommand
        private void EditTextOrReplaceGraphicCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Covers text, background, simple graph, graphic, layered group, shape and border
            // selections, and each has a branch in the Executed handler.
            e.CanExecute = this.IsViewAvailable ? ((this.ActiveView.SelectionType == SelectionType.SelectionText) ||
                                                   (this.ActiveView.SelectionType == SelectionType.SelectionBackground) || 
                                                   (this.ActiveView.SelectionType == SelectionType.SelectionSimpleGraph) ||
                                                   (this.ActiveView.SelectionType == SelectionType.SelectionGraphic) || 
                                                   (this.ActiveView.SelectionType == SelectionType.SelectionLayeredGroup) || 
                                                   (this.ActiveView.SelectionType == SelectionType.SelectionShape) || 
                                                   (this.ActiveView.SelectionType == SelectionType.SelectionBorder)) : false;
            e.Handled = true;
        }

        private void EditTextOrReplaceGraphicCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            // The selection type picks one branch: title-text editing, catalog replacement for
            // graphics, backgrounds and borders, basic-shape replacement, layered-group
            // replacement from a file, or shape replacement through the file command.
            SelectionType type = this.ActiveView.SelectionType;
            if (type == SelectionType.SelectionText) {
                // GetShapeFrames fills the list. The ID of its first entry serves below as the
                // plain, non-arc frame.
                List<ShapeFrameDesc> blockDescs = new List<ShapeFrameDesc>();
                ShapeEffectController.GetShapeFrames(ref blockDescs);

                ObjectPropertyBase props = ActiveView.ObjectController.GetSelectionProperty();

                TitleText titleText = props as TitleText;
                PAShell.Feature.Text.TitleTextWindow titleWindow = new PAShell.Feature.Text.TitleTextWindow(titleText.Text, titleText.FontName);
                // Text whose frame shape equals the first frame descriptor counts as plain. Any
                // other frame counts as double-arc text.
                titleWindow.AsDoubleArcText = titleText.ShapeVariantion.FrameShape == blockDescs[0].ID? false : true;
                // The double-arc option is shown only for text that is already double-arc, so a
                // plain title never offers it.
                titleWindow.DoubleArcOptionVisibility = titleWindow.AsDoubleArcText ? Visibility.Visible : Visibility.Collapsed;
                titleWindow.Owner = MonetFramework.MonetApplication.Me.MainWindow;
                titleWindow.HelpID = 80;

                if (true == titleWindow.ShowDialog()) {
                    ActiveView.TextController.DoSetText(titleWindow.TitleText);

                    // If the option was shown and the user cleared it, the text is reset to the
                    // first shape frame. Example: arc text with the box unchecked leads to
                    // DoApplyShapeFrame(blockDescs[0].ID).
                    if (!titleWindow.AsDoubleArcText && Visibility.Visible == titleWindow.DoubleArcOptionVisibility) {
                        ActiveView.ShapeEffectController.DoApplyShapeFrame(blockDescs[0].ID);
                    }

                    if (UserExp.IsEnabled)
                    {
                        UserExp.Log(UEEventType.Command, UEEvent.TEXT_EDIT, "TitleText");
                    }
                }
            }
            else if (type == SelectionType.SelectionGraphic || type == SelectionType.SelectionBackground || type == SelectionType.SelectionBorder) {
                // The graphics root comes from configuration. Without it the whole branch does
                // nothing.
                string graphicsPath = PASystem.ConfigReader.GetConfigValue(PASystem.ConfigReader.GraphicsKey) as string;
                if (!String.IsNullOrEmpty(graphicsPath)) {
                    string graphicFilePath = "";
                    // Graphics and backgrounds are read as RasterGraphic and give PhotoFilePath,
                    // while borders are read as VectorGraphic and give PathLink. A matching
                    // command parameter overrides the selection.
                    if (type != MonetData.Enum.SelectionType.SelectionBorder)
                    {
                        RasterGraphic graphicProps = e.Parameter != null ? e.Parameter as RasterGraphic : ActiveView.ObjectController.GetSelectionProperty() as RasterGraphic;
                        if (graphicProps != null)
                            graphicFilePath = graphicProps.PhotoFilePath;
                    }
                    else 
                    {
                        VectorGraphic vectorProps = e.Parameter != null ? e.Parameter as VectorGraphic : ActiveView.ObjectController.GetSelectionProperty() as VectorGraphic;
                        if (vectorProps != null)
                            graphicFilePath = vectorProps.PathLink;
                    }

                    string fileName = null;
                    string directory = null;

                    if (!String.IsNullOrEmpty(graphicFilePath)) {
                        // The stored path is split at its last backslash. The tail is the item
                        // name, and the head, with the graphics root in front and .aex after it,
                        // names the catalog. Example: root C:\G\ and path Animals\Cat1 give
                        // fileName Cat1 and directory C:\G\Animals.aex.
                        fileName = graphicFilePath.Substring(graphicFilePath.LastIndexOf('\\') + 1);
                        directory = graphicFilePath.Substring(0, graphicFilePath.LastIndexOf('\\'));
                        directory = graphicsPath + directory + ".aex";
                    }

                    if (!String.IsNullOrEmpty(directory)) {
                        // FileInfo only parses the path here. dirName is the folder that holds the
                        // catalog and aexName is the catalog file name, for example Backgrounds
                        // and Sky.aex for C:\G\Backgrounds\Sky.aex.
                        FileInfo fInfo = new FileInfo(directory);
                        string dirName = fInfo.DirectoryName.Substring(fInfo.DirectoryName.LastIndexOf('\\') + 1);
                        string aexName = directory.Substring(directory.LastIndexOf('\\') + 1);

                        Window browser = null;
                        bool isBackground = false;
                        bool isBorder = false;
                        // A case-insensitive match on a Backgrounds folder means background
                        // replacement. The browser then opens that folder rather than the single
                        // catalog file.
                        if (String.Compare(dirName, "Backgrounds", true) == 0) {
                            // We are replacing background
                            directory = Path.GetDirectoryName(directory);
                            browser = new SingleGraphicCategoryBrowser(this, directory, null, fileName, "Replace Background", false);
                            (browser as SingleGraphicCategoryBrowser).HelpID = (int)HelpIDs.InsertBackgroundList;
                            isBackground = true;
                        }
                        else if (String.Compare(aexName, "Borders.aex", true) == 0) {
                            // We are replacing border
                            browser = new SingleGraphicCategoryBrowser(this, directory, null, fileName, "Replace Border", false);
                            (browser as SingleGraphicCategoryBrowser).HelpID = (int)HelpIDs.InsertBorderList;
                            // A catalog file named Borders.aex, matched ignoring case, means
                            // border replacement. Its browser opens that catalog with the current
                            // item preselected.
                            isBorder = true;
                        }
                        else {
                            // Any other catalog is an ordinary graphic. A path containing bonus
                            // graphics in any case selects the large-graphic set, which decides
                            // both the online sync and the root given to the item browser.
                            bool isLargeGraphic = directory.ToLower().Contains("bonus graphics");
                            // A failed sync returns before any browser opens, and e.Handled stays
                            // unset.
                            if (!SyncOnlineContentForGraphics(isLargeGraphic))
                            {
                                return;
                            }
                            if (isLargeGraphic)
                            {
                                // Large graphics resolve against GlobalContext.LargeGraphicRoot
                                // and the others against GraphicRoot. All other arguments are the
                                // same.
                                browser = new InsertItemWindow(this, directory, fileName, App.StrDict["strWndTitleReplaceItem"], ESDVersion, isLargeGraphic, GlobalContext.LargeGraphicRoot);
                            }
                            else
                            {
                                browser = new InsertItemWindow(this, directory, fileName, App.StrDict["strWndTitleReplaceItem"], ESDVersion, isLargeGraphic, GlobalContext.GraphicRoot);
                            }

                            (browser as InsertItemWindow).HelpID = 240;
                        }

                        // Whichever browser was built is shown modally over the main window.
                        browser.Owner = MonetFramework.MonetApplication.Me.MainWindow;
                        if (true == browser.ShowDialog()) {
                            // The two browser types are handled through the Window reference, so
                            // SelectedItem is read by casting to the concrete class.
                            AEXLAXLocation location = null;
                            if (browser is InsertItemWindow) {
                                location = (browser as InsertItemWindow).SelectedItem;
                            }
                            else {
                                location = (browser as SingleGraphicCategoryBrowser).SelectedItem;
                            }
                           
                            // A null selection leaves the object unchanged. Otherwise the flags
                            // pick background, border or graphic replacement, in that order.
                            if (location != null) {
                                if (isBackground)
                                {
                                    this.ActiveView.PhotoGraphicController.ReplaceObjectWithBackground(location);
                                }
                                else if (isBorder)
                                {
                                    this.ActiveView.PhotoGraphicController.ReplaceObjectWithBorder(location);
                                }
                                else 
                                {
                                    this.ActiveView.PhotoGraphicController.ReplaceObjectWithGraphic(location);
                                }
                            }
                        }
                    }
                }
            }
            else if (type == SelectionType.SelectionSimpleGraph) {
                string graphicsPath = PASystem.ConfigReader.GetConfigValue(PASystem.ConfigReader.GraphicsKey) as string;
                if (!String.IsNullOrEmpty(graphicsPath)) {
                    // Basic shapes come from a fixed catalog file under the graphics root. The
                    // browser opens it with no item preselected.
                    graphicsPath = Path.Combine(graphicsPath, PASystem.ConfigReader.BasicShapesFile);

                    SingleGraphicCategoryBrowser browser = new SingleGraphicCategoryBrowser(this, graphicsPath, null, null, App.StrDict["strWndTitleReplaceShape"], false);
                    browser.Owner = MonetFramework.MonetApplication.Me.MainWindow;
                    browser.HelpID = 250;
                    if (true == browser.ShowDialog()) {
                        AEXLAXLocation location = browser.SelectedItem;

                        if (location != null) {
                            // The simple graph is replaced by the picked shape only when the
                            // browser returned an item.
                            ActiveView.PhotoGraphicController.ReplaceShape(location);
                        }
                    }
                }
            }
            else if (type == SelectionType.SelectionLayeredGroup)
            {
                // Layered groups are replaced from a picture file, using the same filter, start
                // folder and remembered folder as ReplaceGraphicFromFile.
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.CheckFileExists = true;
                dlg.CheckPathExists = true;
                dlg.Filter = App.StrDict["strAllPhotoFilesFilter"] + "|" + App.StrDict["strBitmapFileFilter"] + "|" + App.StrDict["strJpegFileFilter"] + "|" + App.StrDict["strTiffFileFilter"] + "|" + App.StrDict["strGifFileFilter"] + "|" + App.StrDict["strPcxFileFilter"]
                + "|" + App.StrDict["strPngFileFilter"] + "|" + App.StrDict["strTargaFileFilter"] + "|" + App.StrDict["strAllFilesFilter"];
                dlg.InitialDirectory = String.IsNullOrEmpty(global::PAShell.Properties.Settings.Default.LastGraphicOpenPath) ? Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) : global::PAShell.Properties.Settings.Default.LastGraphicOpenPath;
                Nullable<bool> result = dlg.ShowDialog();
                if (result.HasValue && result.Value) {
                    global::PAShell.Properties.Settings.Default.LastGraphicOpenPath = Path.GetDirectoryName(dlg.FileName);
                    ActiveView.PhotoGraphicController.ReplaceObjectWithGraphic(dlg.FileName, false);
                }
            }

            else if (type == SelectionType.SelectionShape) {
                // Shape selections reuse ReplaceGraphicFromFileCommand with no parameter and the
                // shell as the command target.
                Commands.EditCommands.ReplaceGraphicFromFileCommand.Execute(null, this);
            }

            e.Handled = true;
        }
        #endregion

        #region StartCustomSpecialEffectDialogCommand
        private void StartCustomSpecialEffectDialogCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            // A page-background preview of the active document, painted with the workspace
            // gradient, is given to the dialog for its color preview.
            MonetPreviewView document = MonetPreviewView.CreatePreview(MonetApplication.Me.ActiveView.Document, PreviewType.PreviewPageBackground);
            document.SetWorkspaceRadialGradient(Shell.WorkspaceGradientStartColor, Shell.WorkspaceGradientEndColor);
            Feature.SpecialEffect.SpecialEffectWindow effectDialog = null;
            // The command parameter, when given, takes precedence over the current selection's
            // properties.
            object effectProps = e.Parameter ?? MonetApplication.Me.ActiveView.ObjectController.GetSelectionProperty();
            // Only TitleText and ShapeEffect open the dialog. For any other type effectDialog
            // stays null and only e.Handled is set.
            if (effectProps is TitleText) {
                TitleText titleText = effectProps as TitleText;
                // The dialog opens on the Effect tab, seeded with the object's current custom
                // effect and color surfaces. The color control is bound to the object itself.
                effectDialog = new Feature.SpecialEffect.SpecialEffectWindow(Feature.SpecialEffect.SpecialEffectWindow.DefaultTab.Effect, new Feature.SpecialEffect.SpecialEffectControl(), new Feature.SpecialEffect.CustomizeColorControl());
                effectDialog.SpecialEffectControl.CustomSpecialEffect = titleText.CustomSpecialEffect;
                effectDialog.CustomizeColorControl.CustomColorSurfaceList = titleText.CustomColorSurfaceList;
                effectDialog.CustomizeColorControl.DataContext = titleText;
            }
            else if (effectProps is ShapeEffect) {
                ShapeEffect shapeEffect = effectProps as ShapeEffect;
                effectDialog = new Feature.SpecialEffect.SpecialEffectWindow(Feature.SpecialEffect.SpecialEffectWindow.DefaultTab.Effect, new Feature.SpecialEffect.SpecialEffectControl(), new Feature.SpecialEffect.CustomizeColorControl());
                effectDialog.SpecialEffectControl.CustomSpecialEffect = shapeEffect.CustomSpecialEffect;
                effectDialog.CustomizeColorControl.CustomColorSurfaceList = shapeEffect.CustomColorSurfaceList;
                effectDialog.CustomizeColorControl.DataContext = shapeEffect;
            }

            if (effectDialog != null) {
                effectDialog.Owner = this;
                effectDialog.SetCustomizeColorPreview(document);
                bool? b = effectDialog.ShowDialog();
                // On OK the custom effect is applied only when one is set. Color surfaces,
                // lightness, fill background and reverse colors are always written.
                if (b.HasValue && b.Value) {
                    if (effectDialog.SpecialEffectControl.CustomSpecialEffect != null) 
                    {
                        MonetApplication.Me.ActiveView.CustomizeSpecialEffectController.ApplyCustomSpecialEffectData(effectDialog.SpecialEffectControl.CustomSpecialEffect);
                    }

                    MonetApplication.Me.ActiveView.CustomizeColorController.ApplyCustomColorEffect(effectDialog.CustomizeColorControl.CustomColorSurfaceList);
                    MonetApplication.Me.ActiveView.ColorEffectController.DoSetColorLightness(effectDialog.CustomizeColorControl.Lightness);
                    MonetApplication.Me.ActiveView.ColorEffectController.DoSetFillBackground(effectDialog.CustomizeColorControl.FillBackground);
                    MonetApplication.Me.ActiveView.ColorEffectController.DoSetReverseColors(effectDialog.CustomizeColorControl.Reverse);
                    // The selection is reset last, after all effect and color changes are applied.
                    MonetApplication.Me.ActiveView.ObjectController.DoResetSelection();
                }
            }
            e.Handled = true;
        }

        private void StartCustomSpecialEffectDialogCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Enabled when the controller allows a custom special effect. The command is disabled
            // without a view.
            e.CanExecute = this.IsViewAvailable ? this.ActiveView.CustomizeSpecialEffectController.CanApplyCustomSpecialEffect() : false;
        }
        #endregion
    }
}
