/*
 * Shows a print preview of a document in a WPF dialog and lets the user edit that document's print
 * settings before printing. The constructor runs Init, which builds a preview control from the
 * active view and places it in bdrPreview, and Window_Loaded calls UpdateData to copy every
 * setting from PrinterController into the controls. Each command's Executed handler writes one
 * setting for _document through PrinterController, then calls UpdateData and InvalidatePreview so
 * both the controls and the preview show the engine's new state. CanExecute handlers enable
 * options by whether the document is a label document, whether fit-to-page is on, and how many
 * pages the preview holds. The print button resolves mail merge, opens PrintSetupWindow with the
 * public printer name and quality index, and calls DoPrint.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PAShell.Commands;

namespace PAShell.Feature.Print
{
    /// <summary>
    /// Interaction logic for PreviewWindow.xaml
    /// </summary>
    public partial class PreviewWindow : Window
    {
        /// <summary>
        /// Preview control built in Init from _viewHost and hosted inside bdrPreview. It becomes
        /// null in Window_Closed, which is why most CanExecute handlers test it before use.
        /// </summary>
        private MonetEngine.MonetPrintPreview _previewHost;
        /// <summary>
        /// Active view captured once in Init. Many CanExecute handlers treat null as "disable
        /// everything", and Window_Closed sets it to null.
        /// </summary>
        private MonetEngine.MonetView _viewHost;

        /// <summary>
        /// Printer name passed to GetPrinterSetting when Print is clicked. Nothing in this class
        /// assigns it, so it must be set before the user can print.
        /// </summary>
        public string _strPrinterName;
        /// <summary>
        /// Quality index passed on unchanged to PrintSetupWindow.
        /// </summary>
        public int _nQualityIndex;
        /// <summary>
        /// Document that every PrinterController getter and setter here reads or writes. It comes
        /// from the constructor, while the preview and DoPrint use the application's active view.
        /// </summary>
        private MonetEngine.MonetDocument _document;

        /// <summary>
        /// InitializeComponent has to run before Init, because Init writes to the named controls
        /// that it creates.
        /// </summary>
        public PreviewWindow(MonetEngine.MonetDocument doc)
        {
            InitializeComponent();
            _document = doc;
            Init();
        }

        private void Init()
        {
            _viewHost = MonetFramework.MonetApplication.Me.ActiveView;
            _previewHost = new MonetEngine.MonetPrintPreview(_viewHost);
            _previewHost.SetWorkspaceRadialGradient(Shell.WorkspaceGradientStartColor, Shell.WorkspaceGradientEndColor);
            bdrPreview.Child = _previewHost;

            // In CM mode only the unit labels change here. The numbers stay in inches in the
            // engine and are converted in UpdateData and in the width and height handlers.
            if (MonetEngine.Controller.UserPreferenceController.DefaultPaperSize == MonetData.Enum.PaperSizeType.CM)
            {
                _labelWidthInches.Content = "cm";
                _labelInchesHeight.Content = "cm";
            }
        }

        /// <summary>
        /// Refreshes every control from the engine. Each value is read through a ref getter into a
        /// local seeded with a default, so a getter that leaves the value untouched makes that
        /// default appear. All control writes happen inside the using scope of an AutoPauseCommand,
        /// which is disposed even if a getter throws.
        /// </summary>
        private void UpdateData()
        {
            using (new AutoPauseCommand())
            {
                // width
                double width = 0;
                MonetEngine.Controller.PrinterController.GetPrintSettingWidth(_document, ref width);
                if (MonetEngine.Controller.UserPreferenceController.DefaultPaperSize == MonetData.Enum.PaperSizeType.CM)
                {
                    // 254.0 / 100.0 is 2.54 cm per inch. A width of 8.5 inches shows as "21.5900",
                    // because F4 always gives four decimals.
                    edtWidth.Text = string.Format("{0:F4}", width * 254.0 / 100.0);
                }
                else
                {
                    edtWidth.Text = string.Format("{0:F4}", width);
                }

                // height
                double height = 0;
                MonetEngine.Controller.PrinterController.GetPrintSettingHeight(_document, ref height);
                if (MonetEngine.Controller.UserPreferenceController.DefaultPaperSize == MonetData.Enum.PaperSizeType.CM)
                {
                    edtHeight.Text = string.Format("{0:F4}", height * 254.0 / 100.0);
                }
                else
                {
                    edtHeight.Text = string.Format("{0:F4}", height);
                }

                // page count
                if (_previewHost != null)
                {
                    int iPageCount = _previewHost.GetPageCount();
                    lblPageCount.Content = iPageCount.ToString();
                }

                // zoom
                double dZoom = 100;
                MonetEngine.Controller.PrinterController.GetPrintSettingZoom(_document, ref dZoom);
                spinZoom.Value = dZoom;

                // fit to page
                bool bFitToPage = false;
                MonetEngine.Controller.PrinterController.GetPrintSettingFitPage(_document, ref bFitToPage);
                chkFitPage.IsChecked = bFitToPage;

                // overlap the image to another page
                bool bOverlap = false;
                MonetEngine.Controller.PrinterController.GetPrintSettingOverlap(_document, ref bOverlap);
                chkOverlap.IsChecked = bOverlap;

                // portrait or landscape
                bool bPortrait = true;
                MonetEngine.Controller.PrinterController.GetPrintSettingOrientation(_document, ref bPortrait);
                // Both radio buttons are set explicitly, so the pair stays consistent even when
                // the stored orientation changes from code.
                rdoPortrait.IsChecked = bPortrait;
                rdoLandscape.IsChecked = !bPortrait;

                // rotate 90 degree
                bool bRotate = false;
                MonetEngine.Controller.PrinterController.GetPrintSettingRotate(_document, ref bRotate);
                chkRotate.IsChecked = bRotate;

                // start row
                int iStartRow = 0;
                MonetEngine.Controller.PrinterController.GetPrintSettingStartRow(_document, ref iStartRow);
                spinStartRow.Value = iStartRow;

                // start col
                int iStartCol = 0;
                MonetEngine.Controller.PrinterController.GetPrintSettingStartCol(_document, ref iStartCol);
                spinStartCol.Value = iStartCol;

                // item count
                int iItemCount = 0;
                MonetEngine.Controller.PrinterController.GetPrintSettingItemCount(_document, ref iItemCount);
                lblItemCount.Content = iItemCount.ToString();

                // rows and cols
                int iRowMax = 0;
                MonetEngine.Controller.PrinterController.GetRowMax(_document, ref iRowMax);
                // Start row and column range from 1 up to the row and column maximum the engine
                // reports for the document's layout.
                spinStartRow.Minimum = 1;
                spinStartRow.Maximum = iRowMax;
                int iColMax = 0;
                MonetEngine.Controller.PrinterController.GetColMax(_document, ref iColMax);
                spinStartCol.Minimum = 1;
                spinStartCol.Maximum = iColMax;

                // coloring book
                bool bColoringBook = false;
                MonetEngine.Controller.PrinterController.GetPrintSettingColoringBook(_document, ref bColoringBook);
                chkColorBook.IsChecked = bColoringBook;

                // mirror
                bool bMirror = false;
                MonetEngine.Controller.PrinterController.GetPrintSettingMirror(_document, ref bMirror);
                chkMirror.IsChecked = bMirror;

                // tile
                bool bTile = false;
                MonetEngine.Controller.PrinterController.GetPrintSettingTile(_document, ref bTile);
                chkTile.IsChecked = bTile;

                // crop mark
                bool bCropMark = false;
                MonetEngine.Controller.PrinterController.GetPrintSettingCropMarks(_document, ref bCropMark);
                chkCropMark.IsChecked = bCropMark;
            }
        }

        /// <summary>
        /// Detaches the preview, invalidates it, then reattaches it to the border. Re-adding the
        /// child makes WPF measure and arrange it again, so the new settings show at once.
        /// </summary>
        private void InvalidatePreview()
        {
            bdrPreview.Child = null;

            _previewHost.Invalidate();

            bdrPreview.Child = _previewHost;
        }

        #region Events Handling

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a modally shown window. That is the only closing path
            // here besides the window frame.
            DialogResult = true;
        }

        /// <summary>
        /// Only re-reads settings and the page count. The page move itself is done by the
        /// GoNextPage and GoPrevPage command handlers.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            UpdateData();
        }

        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            UpdateData();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            bdrPreview.Child = _previewHost;
            // DialogResult is set before the mail merge and setup dialogs open. Those dialogs take
            // this window's Owner as their owner, not this window.
            DialogResult = true;

            // only label document can use mail merge
            if (App.Shell.WarningUserToDoLabelMailMerge() == false)
            {
                PAShell.Feature.MailMerge.MailMergeTabWindow.ClearMailMergeDocument();
            }
            else
            {
                // A record window opens only when mail merge is possible and either no print
                // document is available or a record still needs choosing.
                if (MonetFramework.MonetApplication.Me.ActiveView.MailMergeController.CanDoMailMerge() == true)
                {
                    if (!MonetFramework.MonetApplication.Me.ActiveView.Document.IsPrintDocumentAvailable 
                        || PAShell.Feature.MailMerge.MailMergeTabWindow.NeedToSelectRecord)
                    {
                        PAShell.Feature.MailMerge.MailMergeTabWindow myWindow = new PAShell.Feature.MailMerge.MailMergeTabWindow();
                        myWindow.TypeInsertWindow = false;
                        myWindow.Owner = this.Owner;
                        // Only an explicit false aborts printing. A null result from ShowDialog
                        // falls through and printing continues.
                        if (myWindow.ShowDialog() == false)
                        {
                            return;
                        }
                    }
                }

                // CanDoMailMerge is asked again after the optional record window, so the
                // prepare-or-clear choice follows whatever that window left behind.
                if (MonetFramework.MonetApplication.Me.ActiveView.MailMergeController.CanDoMailMerge() == true)
                {
                    PAShell.Feature.MailMerge.MailMergeTabWindow.PrepareMailMergeDocument();
                }
                else
                {
                    PAShell.Feature.MailMerge.MailMergeTabWindow.ClearMailMergeDocument();
                }
            }

            // Loads the stored setting for _strPrinterName into a fresh struct, which is passed to
            // the setup window as its starting state.
            MonetData.Struct.PrinterSetting setting = new MonetData.Struct.PrinterSetting();
            MonetEngine.Controller.PrinterController.GetPrinterSetting(_strPrinterName, ref setting);

            PrintSetupWindow wndPrintSetup = new PrintSetupWindow();
            wndPrintSetup.Owner = this.Owner;
            wndPrintSetup._nQualityIndex = _nQualityIndex;
            wndPrintSetup._printerSetting = setting;
            // Auto-sizing is switched off for setup windows opened from the preview.
            wndPrintSetup._doAutoSize = false;

            if (wndPrintSetup.ShowDialog() == true)
            {
                // Printing happens only when the setup dialog returns true. It uses the active
                // view and the setup window's PrinterSetting and PrintDialogSetting, not this
                // window's fields.
                MonetEngine.Controller.PrinterController.DoPrint(MonetFramework.MonetApplication.Me.ActiveView, wndPrintSetup.PrinterSetting, wndPrintSetup.PrintDialogSetting);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // _viewHost is cleared first, so any CanExecute query that runs during teardown sees
            // null and disables its command.
            _viewHost = null;

            // The engine preview is closed before the reference is dropped and before it is
            // removed from the border.
            _previewHost.ClosePreviewView();
            _previewHost = null;

            bdrPreview.Child = null;
        }

        #region Command Handlers

        /// <summary>
        /// Width editing needs a non-label document with fit-to-page off. The width label and its
        /// unit label are enabled or disabled to match on every requery.
        /// </summary>
        private void SetWidthCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_viewHost != null)
            {
                bool isLabelDoc = false;
                MonetEngine.Controller.PrinterController.GetIsLabelDoc(_document, ref isLabelDoc);

                bool bFitToPage = false;
                MonetEngine.Controller.PrinterController.GetPrintSettingFitPage(_document, ref bFitToPage);

                e.CanExecute = (isLabelDoc == false) && (bFitToPage == false);
            }
            else
            {
                e.CanExecute = false;
            }

            _labelWidth.IsEnabled = e.CanExecute;
            _labelWidthInches.IsEnabled = e.CanExecute;

            e.Handled = true;
        }

        /// <summary>
        /// The parameter is expected to be the typed text. Text that does not parse leaves the
        /// setting unchanged, but the command is still marked handled.
        /// </summary>
        private void SetWidthCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            double width = 0;
            if (double.TryParse(e.Parameter as string, out width))
            {
                // CM input is turned back into inches before storing. For example, 21.59 cm
                // becomes 8.5 inches.
                width = (MonetEngine.Controller.UserPreferenceController.DefaultPaperSize == MonetData.Enum.PaperSizeType.CM) ? (width / 2.54) : width;
                MonetEngine.Controller.PrinterController.SetPrintSettingWidth(_document, width);

                UpdateData();

                InvalidatePreview();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Uses the same rule as width: no label document and fit-to-page off. The height label and
        /// its unit label follow the result.
        /// </summary>
        private void SetHeightCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_viewHost != null)
            {
                bool isLabelDoc = false;
                MonetEngine.Controller.PrinterController.GetIsLabelDoc(_document, ref isLabelDoc);

                bool bFitToPage = false;
                MonetEngine.Controller.PrinterController.GetPrintSettingFitPage(_document, ref bFitToPage);

                e.CanExecute = (isLabelDoc == false) && (bFitToPage == false);
            }
            else
            {
                e.CanExecute = false;
            }

            _labelHeight.IsEnabled = e.CanExecute;
            _labelInchesHeight.IsEnabled = e.CanExecute;

            e.Handled = true;
        }

        private void SetHeightCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            double height = 0;
            if (double.TryParse(e.Parameter as string, out height))
            {
                // Same conversion as width. For example, 29.7 cm is stored as about 11.6929
                // inches.
                height = (MonetEngine.Controller.UserPreferenceController.DefaultPaperSize == MonetData.Enum.PaperSizeType.CM) ? height / 2.54 : height;
                MonetEngine.Controller.PrinterController.SetPrintSettingHeight(_document, height);

                UpdateData();

                InvalidatePreview();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Zoom is editable under the same rule as width and height. The zoom box and its percent
        /// label follow the result.
        /// </summary>
        private void SetZoomCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_viewHost != null)
            {
                bool isLabelDoc = false;
                MonetEngine.Controller.PrinterController.GetIsLabelDoc(_document, ref isLabelDoc);

                bool bFitToPage = false;
                MonetEngine.Controller.PrinterController.GetPrintSettingFitPage(_document, ref bFitToPage);

                e.CanExecute = (isLabelDoc == false) && (bFitToPage == false);
            }
            else
            {
                e.CanExecute = false;
            }

            _tbxZoom.IsEnabled = e.CanExecute;
            _labelPercentSize.IsEnabled = e.CanExecute;

            e.Handled = true;
        }

        private void SetZoomCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter is unboxed straight to double. A parameter of any other type throws
            // InvalidCastException.
            double zoom = (double)e.Parameter;

            MonetEngine.Controller.PrinterController.SetPrintSettingZoom(_document, zoom);

            UpdateData();

            InvalidatePreview();

            e.Handled = true;
        }

        /// <summary>
        /// Fit-to-page is blocked only for label documents. Switching it on makes the width,
        /// height, zoom and overlap handlers return false on their next query.
        /// </summary>
        private void SetFitPageCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_viewHost != null)
            {
                bool isLabelDoc = false;
                MonetEngine.Controller.PrinterController.GetIsLabelDoc(_document, ref isLabelDoc);

                e.CanExecute = (isLabelDoc == false);

            }
            else
            {
                e.CanExecute = false;
            }

            e.Handled = true;
        }

        private void SetFitPageCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter must be a boxed bool. The same holds for the overlap, rotate, coloring
            // book, mirror, tile and crop mark handlers.
            bool fitpage = (bool)e.Parameter;

            MonetEngine.Controller.PrinterController.SetPrintSettingFitPage(_document, fitpage);

            UpdateData();

            InvalidatePreview();

            e.Handled = true;
        }

        private void SetOverlapCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_viewHost != null)
            {
                bool isLabelDoc = false;
                MonetEngine.Controller.PrinterController.GetIsLabelDoc(_document, ref isLabelDoc);

                bool bFitToPage = false;
                MonetEngine.Controller.PrinterController.GetPrintSettingFitPage(_document, ref bFitToPage);

                e.CanExecute = (isLabelDoc == false) && (bFitToPage == false);

                // if current page count is 1, disable overlap printing option
                if (_previewHost != null)
                {
                    // Overlap also needs more preview pages than the document has canvases. With 2
                    // canvases, 2 pages disables it and 3 pages enables it.
                    e.CanExecute = (e.CanExecute && (_previewHost.GetPageCount() > _document.CanvasCount));
                }
            }
            else
            {
                e.CanExecute = false;
            }

            e.Handled = true;
        }

        private void SetOverlapCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool overlap = (bool)e.Parameter;

            MonetEngine.Controller.PrinterController.SetPrintSettingOverlap(_document, overlap);

            UpdateData();

            InvalidatePreview();

            e.Handled = true;
        }

        /// <summary>
        /// Orientation can always be changed, whatever the document type.
        /// </summary>
        private void SetPortraitCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void SetPortraitCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Reads rdoPortrait, not the command parameter, so choosing landscape stores false.
            // IsChecked.Value throws if the radio button is in the indeterminate state.
            bool portrait = rdoPortrait.IsChecked.Value;

            MonetEngine.Controller.PrinterController.SetPrintSettingOrientation(_document, portrait);

            UpdateData();

            InvalidatePreview();

            e.Handled = true;
        }

        private void SetRotateCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void SetRotateCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool rotate = (bool)e.Parameter;

            MonetEngine.Controller.PrinterController.SetPrintSettingRotate(_document, rotate);

            UpdateData();

            InvalidatePreview();

            e.Handled = true;
        }

        /// <summary>
        /// Start column is editable only for label documents. Each requery also enables or disables
        /// the rows and columns group box and refreshes the item count label.
        /// </summary>
        private void SetStartColumnCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_viewHost != null)
            {
                bool isLabelDoc = false;
                MonetEngine.Controller.PrinterController.GetIsLabelDoc(_document, ref isLabelDoc);

                e.CanExecute = (isLabelDoc == true);

                _gbxColummnsRows.IsEnabled = e.CanExecute;

                int totalItemNo = 0;
                MonetEngine.Controller.PrinterController.GetPrintSettingItemCount(_document, ref totalItemNo);

                lblItemCount.Content = totalItemNo.ToString();
            }
            else
            {
                e.CanExecute = false;
            }

            e.Handled = true;
        }

        private void SetStartColumnCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The slider value is cast to int, which truncates. For example, 2.7 becomes column 2.
            int col = (int)spinStartCol.Value;

            MonetEngine.Controller.PrinterController.SetPrintSettingStartCol(_document, col);

            // Here the preview is invalidated before UpdateData runs, the reverse of most other
            // handlers.
            InvalidatePreview();

            UpdateData();

            e.Handled = true;
        }

        /// <summary>
        /// Uses the same label-only rule as start column, but without that handler's control side
        /// effects.
        /// </summary>
        private void SetStartRowCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_viewHost != null)
            {
                bool isLabelDoc = false;
                MonetEngine.Controller.PrinterController.GetIsLabelDoc(_document, ref isLabelDoc);

                e.CanExecute = (isLabelDoc == true);
            }
            else
            {
                e.CanExecute = false;
            }

            e.Handled = true;
        }

        private void SetStartRowCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            int row = (int)spinStartRow.Value;

            MonetEngine.Controller.PrinterController.SetPrintSettingStartRow(_document, row);

            InvalidatePreview();

            UpdateData();

            e.Handled = true;
        }

        private void SetColorBookCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void SetColorBookCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool bEnable = (bool)e.Parameter;

            MonetEngine.Controller.PrinterController.SetPrintSettingColoringBook(_document, bEnable);

            UpdateData();

            InvalidatePreview();

            e.Handled = true;
        }

        private void SetMirrorCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void SetMirrorCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool bEnable = (bool)e.Parameter;

            MonetEngine.Controller.PrinterController.SetPrintSettingMirror(_document, bEnable);

            UpdateData();

            InvalidatePreview();

            e.Handled = true;
        }

        /// <summary>
        /// Unlike most handlers here, this one checks the application's active view, and it treats
        /// IsPrintDocumentAvailable as the label-document test.
        /// </summary>
        private void SetTileCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (MonetFramework.MonetApplication.Me.ActiveView != null)
            {
                bool isLabelDoc = MonetFramework.MonetApplication.Me.ActiveView.Document.IsPrintDocumentAvailable;
                e.CanExecute = !isLabelDoc;

                if (e.CanExecute == true)
                {
                    MonetData.Enum.PADocumentType iDocType = MonetFramework.MonetApplication.Me.ActiveView.Document.DocType;

                    if (MonetData.Enum.PADocumentType.GreetingCard == iDocType && _previewHost != null && _previewHost.GetPageCount() > _document.CanvasCount)
                    {
                        // "Tile Print" is not applicable for Greeting Cards.
                        e.CanExecute = false;
                    }
                }

                // When tile printing becomes unavailable, a stored tile setting is forced off and
                // the view refreshed inside CanExecute. Later queries then read false and skip
                // this step. Because bTilePrint starts as true, the clear also runs if the getter
                // leaves the value untouched.
                if (e.CanExecute == false)
                {
                    bool bTilePrint = true;
                    MonetEngine.Controller.PrinterController.GetPrintSettingTile(_document, ref bTilePrint);
                    if (bTilePrint == true)
                    {
                        MonetEngine.Controller.PrinterController.SetPrintSettingTile(_document, false);
                        UpdateData();
                        InvalidatePreview();
                    }
                }
            }
            else
            {
                e.CanExecute = false;
            }

            e.Handled = true;
        }

        private void SetTileCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool bEnable = (bool)e.Parameter;

            MonetEngine.Controller.PrinterController.SetPrintSettingTile(_document, bEnable);

            UpdateData();

            InvalidatePreview();

            e.Handled = true;
        }

        private void SetPrintCropMarkCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Crop marks are available whenever an active view exists, whatever the document type.
            e.CanExecute = (MonetFramework.MonetApplication.Me.ActiveView == null) ? false : true;

            e.Handled = true;
        }

        private void SetPrintCropMarkCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool bEnable = (bool)e.Parameter;

            MonetEngine.Controller.PrinterController.SetPrintSettingCropMarks(_document, bEnable);

            UpdateData();

            InvalidatePreview();

            e.Handled = true;
        }

        /// <summary>
        /// Restore is enabled only while the engine reports unsaved print setting changes for the
        /// document.
        /// </summary>
        private void RestoreSettingCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_viewHost != null)
            {
                bool isDirty = false;
                MonetEngine.Controller.PrinterController.GetIsPrintSettingDirty(_document, ref isDirty);

                e.CanExecute = isDirty;
            }
            else
            {
                e.CanExecute = false;
            }

            e.Handled = true;
        }

        private void RestoreSettingCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Reloads the stored settings into the document, then refreshes the controls and the
            // preview so they show the restored values.
            MonetEngine.Controller.PrinterController.DoLoadPrintSettings(_document);

            UpdateData();

            InvalidatePreview();

            e.Handled = true;
        }

        private void SaveSettingCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_viewHost != null)
            {
                bool isDirty = false;
                MonetEngine.Controller.PrinterController.GetIsPrintSettingDirty(_document, ref isDirty);

                e.CanExecute = isDirty;
            }
            else
            {
                e.CanExecute = false;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Saves without refreshing the controls. The dirty flag queried by the Restore and Save
        /// CanExecute handlers decides whether these commands stay enabled.
        /// </summary>
        private void SaveSettingCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            MonetEngine.Controller.PrinterController.DoSavePrintSettings(_document);

            e.Handled = true;
        }

        private void GoNextPageCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_previewHost != null)
            {
                e.CanExecute = _previewHost.CanNextPage();
            }
            else
            {
                e.CanExecute = false;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Relies on CanExecute having returned false while the preview was null, because
        /// _previewHost is used without a check.
        /// </summary>
        private void GoNextPageCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;

            _previewHost.GoNextPage();
        }

        private void GoPrevPageCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_previewHost != null)
            {
                e.CanExecute = _previewHost.CanPrevPage();
            }
            else
            {
                e.CanExecute = false;
            }

            e.Handled = true;
        }

        private void GoPrevPageCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;

            _previewHost.GoPrevPage();
        }

        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateData();
        }

        private void Scale_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Return pushes the text into its binding source and reads it back, so any
            // conversion or limit the source applies shows at once. The sender must be a TextBox
            // with a Text binding.
            if (e.Key == Key.Return)
            {
                TextBox textBox = sender as TextBox;
                textBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                textBox.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
            }
        }

        /// <summary>
        /// Keeps the start row and start column sliders in step with their text boxes. Other text
        /// boxes are ignored.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tbx = sender as TextBox;
            if (tbx == null)
                return;

            if (tbx == tbxStartRow)
            {
                OnTextBoxTextChanged(tbx, spinStartRow);
            }
            else if (tbx == tbxStartCol)
            {
                OnTextBoxTextChanged(tbx, spinStartCol);
            }
        }

        private void OnTextBoxTextChanged(TextBox tbx, Slider slider)
        {
            int value = 0;
            // Text that does not parse is ignored. A parsed number is still held to the slider's
            // range, so with a maximum of 4, typing 9 sets the slider to 4.
            if (int.TryParse(tbx.Text, out value))
            {
                slider.Value = value;
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbx = sender as TextBox;
            if (tbx == null)
                return;

            if (tbx == tbxStartRow)
            {
                OnTextBoxLostFocus(tbx, spinStartRow);
            }
            else if (tbx == tbxStartCol)
            {
                OnTextBoxLostFocus(tbx, spinStartCol);
            }
        }

        private void OnTextBoxLostFocus(TextBox tbx, Slider slider)
        {
            // Writes the slider's range-limited value back into the text box on blur. In the
            // example above, the box then shows 4 instead of 9.
            tbx.Text = slider.Value.ToString();
        }

		private void OnHelp(object sender, RoutedEventArgs e)
		{
			// Opens context help for this window with a fixed topic id passed to Win32Helpers.
			int iWhichHelpTopic = 200;
			Win32Helpers.ShowContextHelp(this, iWhichHelpTopic);
		}

        #endregion
    }
}
