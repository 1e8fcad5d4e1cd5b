/*
 * Runs a WPF print-setup dialog that lets the user pick a printer and edit that printer's
 * settings, the page range and copies, and the active document's print layout. Window_Loaded
 * selects the printer named in _printerSetting, and UpdatePrinterInfo and OnPrinterPropertyChanged
 * then rebuild the paper, source, media and quality lists from _printDocument and push
 * _printerSetting back through PrinterController. UpdateData() copies the document's layout
 * settings into the controls, and UpdateData(bool) moves the page range, copies and collate values
 * between the controls and _printDlgSetting or _printerSetting. Each routed command writes one
 * layout value to the document and then calls UpdateData() to redraw the controls. Lists of
 * printer objects are kept index-aligned with the name collections bound to the combo boxes, so a
 * combo's SelectedIndex picks the matching object. DispatchEvent is cleared while code changes
 * controls, so that the handlers which check it do nothing during that time.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.Windows.Interop;
using MonetEngine;
using MonetEngine.Controller;
using MonetData.Enum;
using MonetData.Struct;


namespace PAShell.Feature.Print
{
    public partial class PrintSetupWindow : Window
    {
        #region Fields

        /// <summary>
        /// Gives access to the chosen printer's paper sizes, paper sources and resolutions, and
        /// carries DEVMODE handles through SetHdevmode and GetHdevmode. Its PrinterName is set in
        /// OnPrinterPropertyChanged before any of these lists are read.
        /// </summary>
        private PrintDocument _printDocument = new PrintDocument();
        /// <summary>
        /// Recomputed on each printer change, but only when the assembly configuration is
        /// "Mivolix". It is set when the printer name contains "MIVOLIX" in any letter case. It
        /// decides whether the paper, size and orientation groups are shown and which quality list
        /// is built.
        /// </summary>
        private bool _isMivolixPrinter = false;               // this has mivolix printer or not

        /// <summary>
        /// Window_Loaded reads PrinterName from this to choose the first printer, so it must be
        /// filled in before the window loads. OnProperties replaces it with the instance returned
        /// by the properties dialog.
        /// </summary>
        public PrinterSetting _printerSetting = new PrinterSetting();  // this is storing user data for printing !
        /// <summary>
        /// Quality combo index applied by SetMivolixQualitySettings whenever it runs with auto size
        /// off. In that case it overrides any index derived from the printer's stored quality.
        /// </summary>
        public int _nQualityIndex = 0;


        //
        // properties for combo boxes, which can't be updated even if they are bound to the controls.
        //
        public ObservableCollection<string> ListPaperNames
        {
            get
            {
                return _listPaperNames;
            }
            set
            {
                _listPaperNames = value;
            }
        }
        /// <summary>
        /// Same order as _listPaperNames, which is refilled in the same loop, so an index into one
        /// is valid for the other.
        /// </summary>
        private List<PaperSize> _listPaperSizes = new List<PaperSize>();
        private ObservableCollection<string> _listPaperNames = new ObservableCollection<string>();
        private List<string> _listMediaNames = new List<string>();
        /// <summary>
        /// Empty until the first printer change. OnPrinterPropertyChanged compares it with the new
        /// printer name to decide whether to relabel the cancel button.
        /// </summary>
        private string _currentPrinter = "";
        /// <summary>
        /// Set to null when no paper could be matched. SetPaperSizeMessage then shows the no-paper
        /// text.
        /// </summary>
        private PaperSize _currentPaperSize = new PaperSize();
        /// <summary>
        /// When true, UpdatePrinterInfo reloads the printer's own settings and LoadPrinterPapers
        /// matches paper to the document size. A user change of printer always sets it to true.
        /// </summary>
        public bool _doAutoSize = true;
        /// <summary>
        /// Media type codes, paired by index with _listMediaNames.
        /// </summary>
        private List<int> _listPrinterMediaTypes = new List<int>();
        //
        //
        private List<PaperSource> _listPaperSources = new List<PaperSource>();
        /// <summary>
        /// Source names in the same order as _listPaperSources, bound to _cmbPaperSource.
        /// </summary>
        private ObservableCollection<string> _listPaperSrcNames = new ObservableCollection<string>();
        //
        //
        private List<PrinterResolution> _listPrinterResolutions = new List<PrinterResolution>();
        /// <summary>
        /// Holds resolution names that match _listPrinterResolutions for ordinary printers.
        /// SetMivolixQualitySettings reuses the same collection for "Speed/Quality/Max Quality",
        /// and in that case the two lists no longer line up.
        /// </summary>
        private ObservableCollection<string> _listPrinterRezNames = new ObservableCollection<string>();
        //

        // values user inputted.
        private PrintDialogSetting _printDlgSetting = new PrintDialogSetting();
        //
        public PrintDialogSetting PrintDialogSetting
        {
            get
            {
                return _printDlgSetting;
            }
        }
        //
        public PrinterSetting PrinterSetting
        {
            get
            {
                return _printerSetting;
            }
            set
            {
                _printerSetting = value;
            }
        }
        //
        private PrinterInfo _printerInfo = new PrinterInfo();
        //
        private MonetEngine.MonetDocument _document;       // this document is used for Page Setup only.
        private PrintDocumentOnDocDocument _printDoc = null;
        /// <summary>
        /// Page count for the active view under the current _printerSetting, refreshed on each
        /// printer change. It is the upper bound for the page range and feeds the overlap command's
        /// enable rule.
        /// </summary>
        private int _maxPrintPages = 0;

        /// <summary>
        /// Auto-property that starts as false. PrinterNameCbx_SelectionChanged,
        /// PrintWhat_SelectionChanged, PrintPages_SelectionChanged and
        /// ConfigIfNeedEnvelopOrTwoSidedPrintSet return at once while it is false.
        /// </summary>
        private bool DispatchEvent { get; set; }

        /// <summary>
        /// Codes are cast to short and exchanged with PrinterController's quality getter and
        /// setter. GetSelectedIndexFromMivolixQuality and SetMivolixPrinterQuality translate them
        /// to and from combo entries.
        /// </summary>
        public enum MivolixQualityType
        {
            Speed = 0,
            Quality = 1,
            MaxQuality = 2,
        }
        #endregion

        public PrintSetupWindow()
        {
            InitializeComponent();
        }

        #region Event Handlers

        /// <summary>
        /// Order matters here. The printer selection needs the document and the dialog setting
        /// already loaded, and UpdateData(false) must come after it because
        /// InitiaizePrintInfoControl resets the page range and copies that UpdateData(false)
        /// restores.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            RegisterEventHandlers();

            if (UserPreferenceController.DefaultPaperSize == PaperSizeType.Metric)
            {
                _labelWidthInches.Content = "cm";
                _labelInchesHeight.Content = "cm";
            }

            // get document
            _document = MonetFramework.MonetApplication.Me.ActiveView.Document;

            // get PrintDialogSetting
            PrinterController.GetPrintDialogSetting(
                MonetFramework.MonetApplication.Me.ActiveView.Document,
                ref _printDlgSetting);

            // get Printer Name
            List<string> printerList = new List<string>();
            PrinterController.GetInstalledPrinterList(ref printerList);
            _printerNameCbx.ItemsSource = printerList;

            // Selects only the first installed printer whose name equals the stored one. With no
            // match, nothing is selected, no printer info is loaded and DispatchEvent keeps its
            // starting value.
            List<string>.Enumerator itr = printerList.GetEnumerator();
            while (itr.MoveNext())
            {
                if (itr.Current == _printerSetting.PrinterName)
                {
                    // Blocks PrinterNameCbx_SelectionChanged while the selection is set in code,
                    // so that the handler does not rebuild the printer again or open an envelope
                    // or duplex wizard.
                    DispatchEvent = false;
                    _printerNameCbx.SelectedItem = itr.Current;
                    UpdatePrinterInfo(itr.Current);
                    DispatchEvent = true;
                    break;
                }
            }

            UpdateData(false);
            UpdateData();   // this is for size, percentage, fit etc.,
        }

        /// <summary>
        /// Disposes and clears _printDoc, so a second call does nothing.
        /// </summary>
        void DisposePrintDoc()
        {
            if (_printDoc != null)
            {
                _printDoc.Dispose();
                _printDoc = null;
            }
        }


        /// <summary>
        /// After this, every CanExecute handler that tests _document reports false.
        /// </summary>
        void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            DisposePrintDoc();
            _document = null;
        }

        /// <summary>
        /// Both handlers attached here return early while DispatchEvent is false.
        /// </summary>
        void RegisterEventHandlers()
        {
            _lbxPrintPages.SelectionChanged += new SelectionChangedEventHandler(PrintPages_SelectionChanged);
            _printerNameCbx.SelectionChanged += new SelectionChangedEventHandler(PrinterNameCbx_SelectionChanged);
        }

        /// <summary>
        /// Resets the print-info controls after a printer change. DispatchEvent is held false until
        /// the end so that the list-box and combo changes made here do not run their handlers.
        /// </summary>
        void InitiaizePrintInfoControl()
        {
            DispatchEvent = false;

            // print to file
            _chkPrintToFile.IsChecked = false;

            // print page
            _maxPrintPages = PrinterController.GetPrintPageCount(MonetFramework.MonetApplication.Me.ActiveView, _printerSetting);

            // A text that does not parse gives 0 and is treated as out of range. For example, with
            // 3 pages, a From of "5" becomes "1" and an empty To becomes "3".
            int fromPage = 0;
            int.TryParse(_tbxPageFrom.Text, out fromPage);

            int toPage = 0;
            int.TryParse(_tbxPageTo.Text, out toPage);

            if (fromPage < 1 || fromPage > _maxPrintPages)
            {
                _tbxPageFrom.Text = "1";
            }

            if (toPage < 1 || toPage > _maxPrintPages)
            {
                _tbxPageTo.Text = _maxPrintPages.ToString();
            }

            // copies
            _tbxCopies.Text = "1";
            // _printerInfo.Copies is used as the printer's maximum copy count, so the copies panel
            // is enabled only when more than one copy is possible.
            _panelCopies.IsEnabled = _printerInfo.Copies > 1;

            _chkCollate.IsEnabled = false;

            // Index 0 is the all-pages choice, so the From and To boxes are disabled to match.
            _lbxPrintPages.SelectedIndex = 0;
            EnablePrintPagesSetting(false);

            string msg = "";
            // The envelope check takes priority. When it is not needed and duplex is needed, the
            // button's visibility is left as it was. The button is hidden only when neither is
            // needed.
            bool bEnvelop = PrinterController.NeedToConfigEnvelopPrint(MonetFramework.MonetApplication.Me.ActiveView, ref msg);
            if (bEnvelop == true)
            {
                if (!String.IsNullOrEmpty(msg))
                {
                    _btnSpecialPrintConfigure.Content = msg;
                }
                _btnSpecialPrintConfigure.Visibility = Visibility.Visible;
            }
            else
            {
                if (!PrinterController.NeedToConfigDuplexPrint(MonetFramework.MonetApplication.Me.ActiveView, _printerSetting, ref msg))
                {
                    _btnSpecialPrintConfigure.Visibility = Visibility.Hidden;
                }
            }
            SetCollateImage();
            DispatchEvent = true;
        }

        void SetRotateCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }
        /// <summary>
        /// e.Parameter must be a boxed bool. The rotate flag affects size and the mismatch text, so
        /// the whole layout is re-read afterward.
        /// </summary>
        void SetRotateCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool isChecked = (bool)e.Parameter;
            PrinterController.SetPrintSettingRotate(_document, isChecked);
            UpdateData();
            e.Handled = true;
        }
        
        /// <summary>
        /// Reads the document's print layout into the controls inside an AutoPauseCommand scope.
        /// Sizes are stored in inches and shown in centimetres when the user prefers metric, with
        /// four decimals. For example, 8.5 in is shown as "21.5900". The page count label shows the
        /// cached _maxPrintPages without recounting.
        /// </summary>
        void UpdateData() // get data from document.
        {
            using (new PAShell.Commands.AutoPauseCommand())
            {
                double w = 0.0;
                PrinterController.GetPrintSettingWidth(_document, ref w);
                if (UserPreferenceController.DefaultPaperSize == PaperSizeType.Metric)
                {
                    edtWidth.Text = string.Format("{0:F4}", w * 2.54);
                }
                else
                {
                    edtWidth.Text = string.Format("{0:F4}", w);
                }

                double h = 0.0;
                PrinterController.GetPrintSettingHeight(_document, ref h);
                if (UserPreferenceController.DefaultPaperSize == PaperSizeType.Metric)
                {
                    edtHeight.Text = string.Format("{0:F4}", h * 2.54);
                }
                else
                {
                    edtHeight.Text = string.Format("{0:F4}", h);
                }

                int pages = _maxPrintPages;
                lblPageCount.Content = pages.ToString();

                //
                double zoom = 100.00;
                PrinterController.GetPrintSettingZoom(_document, ref zoom);
                spinZoom.Value = zoom;

                 //
                bool fitPage = false;
                PrinterController.GetPrintSettingFitPage(_document, ref fitPage);
                chkFitPage.IsChecked = fitPage;

                //
                bool overlap = false;
                PrinterController.GetPrintSettingOverlap(_document, ref overlap);
                chkOverlap.IsChecked = overlap;

                // The orientation getter's flag is true for portrait. Both radio buttons are set
                // explicitly so that they always disagree.
                bool no = true;
                PrinterController.GetPrintSettingOrientation(_document, ref no);
                rdoPortrait.IsChecked = no;
                rdoLandscape.IsChecked = !no;

                bool rotate = false;
                PrinterController.GetPrintSettingRotate(_document, ref rotate);
                chkRotate.IsChecked = rotate;
                SetPaperSizeMessage();
            }
        }
        /// <summary>
        /// With false, fills the controls from _printDlgSetting and PrinterSetting, skipping
        /// negative page and copy values. With true, writes the controls back. When a page or
        /// copies text fails to parse, the stored value is not assigned and so stays as it was.
        /// </summary>
        void UpdateData(bool bSave)                     // set data into doc.
        {
            if (bSave == false)
            {
                // print to file
                _chkPrintToFile.IsChecked = _printDlgSetting.PrintToFile;

                // print pages
                if (_printDlgSetting.FromPage >= 0)
                {
                    _tbxPageFrom.Text = _printDlgSetting.FromPage.ToString();
                }
                if (_printDlgSetting.ToPage >= 0)
                {
                    _tbxPageTo.Text = _printDlgSetting.ToPage.ToString();
                }

                // copies
                if (PrinterSetting.Copies >= 0)
                {
                    _tbxCopies.Text = PrinterSetting.Copies.ToString();
                }

                // collate
                _chkCollate.IsChecked = (PrinterSetting.Collate == PrinterSetting.DMCOLLATE_TRUE) ? true : false;
                SetCollateImage();
            }
            else
            {
                // print to file
                _printDlgSetting.PrintToFile = (_chkPrintToFile.IsChecked == true);

                // print pages
                if (_lbxPrintPages.SelectedIndex == 0)  // all
                {
                   _printDlgSetting.FromPage = 1;
                   _printDlgSetting.ToPage = _maxPrintPages;
                }
                else
                {
                    int from = 1;
                    if (Int32.TryParse(_tbxPageFrom.Text, out from))
                        _printDlgSetting.FromPage = from;

                    int to = _maxPrintPages;
                    if (Int32.TryParse(_tbxPageTo.Text, out to))
                        _printDlgSetting.ToPage = to;
                }

                // copies 
                short numCopies = 1;
                // Parsed as short, so text outside the short range, such as "40000", leaves Copies
                // unchanged.
                if (short.TryParse(_tbxCopies.Text, out numCopies))
                {
                    PrinterSetting.Copies = numCopies;
                }

                // collate
                PrinterSetting.Collate = (_chkCollate.IsChecked == true) ? PrinterSetting.DMCOLLATE_TRUE : PrinterSetting.DMCOLLATE_FALSE;
            }
        }

        /// <summary>
        /// On Enter, pushes the text to its binding source and then reads it back, so that the box
        /// shows the value as the source stored it without waiting for focus to leave. The sender
        /// must be a TextBox with a binding on Text.
        /// </summary>
        void Scale_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox entry = sender as TextBox;
                entry.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                entry.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
            }
        }

        /// <summary>
        /// Saves the controls first, so that copies and collate reach the properties dialog inside
        /// _printerSetting. After OK, the returned DEVMODE is loaded into _printDocument so that
        /// its paper, source and resolution lists reflect the dialog. The controls are then rebuilt
        /// with auto size off, so the paper picked in the dialog is kept rather than re-matched to
        /// the document.
        /// </summary>
        void OnProperties(object sender, RoutedEventArgs e)
        {
            UpdateData(true);

            string strPrinterName = _printerNameCbx.SelectedValue as string;
            PrinterSetting printerSetting = _printerSetting;

            WindowInteropHelper wih = new WindowInteropHelper(this);
            bool bOK = PrinterController.PopupPrinterPropertiesUI(wih.Handle, ref printerSetting);
            if (bOK == true)
            {
                _printerSetting = printerSetting;          // this is what we get from dialog by clicking OK.
                // set mivolix media type and paper source !
                short qualityType = 0;
                PrinterController.GetMivolixPrinterQuality(ref printerSetting, ref qualityType);
                _printDocument.PrinterSettings.SetHdevmode(new IntPtr(printerSetting.DevModePtr));

                OnPrinterPropertyChanged(_printerSetting, false);
                _currentPrinter = _printerSetting.PrinterName;

                // OnPrinterPropertyChanged reset the page range and copies through
                // InitiaizePrintInfoControl. This puts back the values saved at the start of the
                // handler.
                UpdateData(false);
            }
        }

        /// <summary>
        /// Converts inches to hundredths of an inch, the PaperSize unit, truncating the result. It
        /// then returns the first paper within ±1 in both width and height, or -1. For example, A4
        /// as 8.2677 x 11.693 gives 826 x 1169, which matches a 827 x 1169 entry. Width is compared
        /// only with width.
        /// </summary>
        int MatchUserPaper(double width, double height)
        {
            int nIndex = -1;
            int nWidth = (int)(width * 100);
            int nHeight = (int)(height * 100);

            nIndex = _listPaperSizes.FindIndex(
                delegate(PaperSize pk)
                {
                    if (pk.Width >= (nWidth - 1) && pk.Width <= (nWidth + 1) &&
                        pk.Height >= (nHeight - 1) && pk.Height <= (nHeight + 1))
                        return true;
                    else
                        return false;
                });

            return nIndex;
        }
        /// <summary>
        /// Returns the first paper in list order that is at least as large in both directions, not
        /// the smallest such paper. If no paper fits, it tries again with width and height crossed.
        /// It returns -1 when neither fits.
        /// </summary>
        int FindNearestPaperMatch(double width, double height)
        {
            int nIndex = -1;
            int nWidth = (int)(width * 100);
            int nHeight = (int)(height * 100);

            nIndex = _listPaperSizes.FindIndex(
                delegate(PaperSize pk)
                {
                    if (pk.Width >= nWidth && pk.Height >= nHeight)
                        return true;
                    else
                        return false;
                });

            if (nIndex < 0)
            {
                nIndex = _listPaperSizes.FindIndex(
                    delegate(PaperSize pk)
                    {
                        if (pk.Width >= nHeight && pk.Height >= nWidth)
                            return true;
                        else
                            return false;
                    });
            }

            return nIndex;
        }

        /// <summary>
        /// Falls back to Letter, or to A4 when the configuration says A4. The first try is always
        /// the portrait shape. For example, in landscape A4, w=11.693 and h=8.2677, so
        /// MatchUserPaper(h, w) looks for 8.2677 x 11.693. If only the other shape exists, the
        /// document's orientation is flipped to suit it.
        /// </summary>
        int SetDefaultPaper(bool bPortrait)
        {
            int nIndex = -1;
            double w = 8.5, h = 11;
            if (PAShell.PASystem.ConfigReader.PaperSizeIsA4() == true)
            {
                w = bPortrait ? 8.2677 : 11.693;
                h = bPortrait ? 11.693 : 8.2677;
            }
            else
            {
                w = bPortrait ? 8.5 : 11;
                h = bPortrait ? 11 : 8.5;
            }

            nIndex = bPortrait ? MatchUserPaper(w, h) : MatchUserPaper(h, w);
            if (nIndex < 0)
            {
                nIndex = bPortrait ? MatchUserPaper(h, w) : MatchUserPaper(w, h);
                if (nIndex >= 0)
                {
                    // need to set current doc's orientation !
                    bool bWhat = (bPortrait == true) ? false : true;
                    PrinterController.SetPrintSettingOrientation(_document, bWhat);
                }
            }

            return nIndex;
        }

        /// <summary>
        /// Picks the paper index for the document's size. It tries an exact match, then the same
        /// size turned over (which also flips the document's orientation), then, for a Mivolix
        /// printer, the first paper large enough, and finally the default Letter or A4 paper.
        /// </summary>
        int MatchCurrentDocSizeToPaper()
        {
            int nIndex = -1;
            MonetEngine.MonetDocument doc = MonetFramework.MonetApplication.Me.ActiveView.Document;
            double width = 0.0;
            PrinterController.GetPrintSettingWidth(doc, ref width);

            double height = 0.0;
            PrinterController.GetPrintSettingHeight(doc, ref height);

            bool bIsPortrait = true; // for default.
            PrinterController.GetPrintSettingOrientation(doc, ref bIsPortrait);

            bool bRotate = false;
            PrinterController.GetPrintSettingRotate(doc, ref bRotate);

            // if portrait is false, the size is reverse.

            if (bIsPortrait == false)
            {
                double temp = width;
                width = height;
                height = temp;
            }

            nIndex = MatchUserPaper(width, height);
            if (nIndex < 0)
            {
                nIndex = MatchUserPaper(height, width);
                if (nIndex >= 0)
                {
                    // need to set current doc's orientation !
                    bool bWhat = (bIsPortrait == true) ? false : true;
                    PrinterController.SetPrintSettingOrientation(_document, bWhat);
                }
            }

            if (nIndex < 0)
            {
                if (_isMivolixPrinter == true)
                    nIndex = FindNearestPaperMatch(width, height);

                if (nIndex < 0)
                {
                    nIndex = SetDefaultPaper(bIsPortrait);
                }
            }

            return nIndex;
        }


        /// <summary>
        /// Fills the quality combo with the printer's resolutions in enumeration order. Each name
        /// comes from the Kind enum, and custom entries get their X DPI appended, as in "Custom
        /// (600 DPI)". The entry selected is the one whose X and Y equal the default page settings'
        /// resolution, or index 0 when none does.
        /// </summary>
        void SetQualitySettings()
        {
            // Get Printer Resolutions.
            _listPrinterResolutions.Clear();
            _listPrinterRezNames.Clear();

            string strResoKind;

            foreach (PrinterResolution resolution in _printDocument.PrinterSettings.PrinterResolutions)
            {
                _listPrinterResolutions.Add(resolution);

                strResoKind = resolution.Kind.ToString();
                if (strResoKind == "Custom")
                {
                    strResoKind += " (" + resolution.X.ToString() + " DPI)";
                }

                _listPrinterRezNames.Add(strResoKind);
            }

            _cmbQuality.ItemsSource = _listPrinterRezNames;

            int nResoIndex = _listPrinterResolutions.FindIndex(
                             delegate(PrinterResolution pk)
                             {
                                 if (pk.X == _printDocument.PrinterSettings.DefaultPageSettings.PrinterResolution.X &&
                                     pk.Y == _printDocument.PrinterSettings.DefaultPageSettings.PrinterResolution.Y)
                                     return true;
                                 else
                                     return false;
                             });
            if (nResoIndex >= 0)
            {
                _cmbQuality.SelectedIndex = nResoIndex;
            }
            else
            {
                _cmbQuality.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Decides by substring, checked in order, so "Premium Matte" counts as premium. Every
        /// other name, Matte, Plain and Tracing included, gives false, as does having no media
        /// selected.
        /// </summary>
        bool CheckMivolixPremiumPaper()
        {
            if (_cmbMediaTypes.SelectedIndex >= 0)
            {
                string mediaName = _cmbMediaTypes.SelectedItem.ToString();
                if ((mediaName.Contains("Premium") == true) ||
                    (mediaName.Contains("Photo") == true))
                {
                    return true;
                }
                else if ((mediaName.Contains("Matte") == true) ||
                    (mediaName.Contains("Plain") == true) ||
                    (mediaName.Contains("Tracing") == true))
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// nDefault is Items.Count - 2, which is always the position of "Quality". With three items
        /// (Speed, Quality, Max Quality), Speed→0, Quality→1 and Max→2. With two items, Quality→0,
        /// Max→1 and Speed→-1, so the caller falls back to its own default. Unknown codes give 0.
        /// </summary>
        int GetSelectedIndexFromMivolixQuality(short nQuality)
        {
            int nIndex = 0;
            int nDefault = _cmbQuality.Items.Count - 2;
            switch (nQuality)
            {
                case (short)MivolixQualityType.Speed:
                    {
                        nIndex = -1 + nDefault;
                    }
                    break;
                case (short)MivolixQualityType.Quality:
                    {
                        nIndex = 0 + nDefault;
                    }
                    break;
                case (short) MivolixQualityType.MaxQuality:
                    {
                        nIndex = 1 + nDefault;
                    }
                    break;
                default:
                    {
                        nIndex = 0;
                    }
                    break;
            }

            return nIndex;
        }
        /// <summary>
        /// Builds the Mivolix quality list from the selected media, so media must be selected
        /// first. "Speed" is offered only for non-premium media. The fallback index 1 means
        /// "Quality" when Speed is listed and "Max Quality" when it is not. With auto size on and
        /// Speed listed, the fallback becomes Speed.
        /// </summary>
        void SetMivolixQualitySettings(bool bAutoSize)
        {
            _listPrinterRezNames.Clear();

            short qualityType = 0;
            PrinterController.GetMivolixPrinterQuality(ref _printerSetting, ref qualityType);

            int nDefault = 1;
            if (CheckMivolixPremiumPaper() == false)
            {
                _listPrinterRezNames.Add("Speed");
                if (bAutoSize == true)
                    nDefault = 0;
            }
            _listPrinterRezNames.Add("Quality");
            _listPrinterRezNames.Add("Max Quality");

            _cmbQuality.ItemsSource = _listPrinterRezNames;

            int nIndex = GetSelectedIndexFromMivolixQuality(qualityType);
            if (nIndex >= 0)
            {
                _cmbQuality.SelectedIndex = nIndex;
            }
            else
            {
                _cmbQuality.SelectedIndex = nDefault;
            }

            // When auto size is off, the caller's _nQualityIndex replaces whatever was chosen
            // above.
            if (bAutoSize == false)
            {
                _cmbQuality.SelectedIndex = _nQualityIndex;
            }
        }
        /// <summary>
        /// Media names and codes come from two separate controller calls and are paired by index.
        /// The current media code from the DEVMODE selects the entry, falling back to the first.
        /// </summary>
        void SetMediaTypes()
        {
            _listMediaNames.Clear();
            PrinterController.GetPrinterMediaTypeNameList(_printerSetting.PrinterName, _printerInfo.PortName, ref _listMediaNames);

            _cmbMediaTypes.ItemsSource = _listMediaNames;
           

            _listPrinterMediaTypes.Clear();
            PrinterController.GetPrinterMediaTypeList(_printerSetting.PrinterName, 
                _printerInfo.PortName, ref _listPrinterMediaTypes);

            int nMediaType = 0;
            PrinterController.GetPrinterSettingMediaType(ref _printerSetting, ref nMediaType);

            // _listMediaNames is a plain List that is reused and reassigned as ItemsSource.
            // Reassigning the same instance does not refresh a WPF ItemsControl, so the refresh is
            // forced here.
            _cmbMediaTypes.Items.Refresh();
            int nIndex = _listPrinterMediaTypes.FindIndex(
                            delegate(int nTypes)
                            {
                                if (nTypes == nMediaType)
                                    return true;
                                else
                                    return false;
                            });

            if (nIndex >= 0)
            {
                _cmbMediaTypes.SelectedIndex = nIndex;
            }
            else
            {
                _cmbMediaTypes.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Lists the printer's paper sources and selects the one whose RawKind equals
        /// _printerSetting.DefaultSource, or the first when none does.
        /// </summary>
        void SetPaperSources()
        {
            _listPaperSources.Clear();
            _listPaperSrcNames.Clear();

            foreach (PaperSource source in _printDocument.PrinterSettings.PaperSources)
            {
                _listPaperSources.Add(source);

                _listPaperSrcNames.Add(source.SourceName);
            }

            _cmbPaperSource.ItemsSource = _listPaperSrcNames;

            int nIndex = _listPaperSources.FindIndex(
                            delegate(PaperSource pk)
                            {
                                if (pk.RawKind == _printerSetting.DefaultSource)
                                    return true;
                                else
                                    return false;
                            });

            if (nIndex >= 0)
            {
                _cmbPaperSource.SelectedIndex = nIndex;
            }
            else
            {
                _cmbPaperSource.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Builds the paper message. For non-Mivolix printers it starts with the selected paper's
        /// name. On a size mismatch the text turns red and advice is added. Otherwise it notes fit
        /// and rotate. For example, with both on and no other text, it ends with "\nPrint is set to
        /// 'Fit to Page' and 'Rotate'."
        /// </summary>
        void SetPaperSizeMessage()
        {
            string sSize = "";
            if (_isMivolixPrinter == false)
            {
                if (_currentPaperSize == null)
                {
                    sSize = "No printer paper selected.";
                }
                else
                {
                    sSize = "'" + _currentPaperSize.PaperName + "' is the selected paper.\n";
                }
            }

            string sTemp = "";
            bool bMismatch = PrinterController.GetPaperSizeMismatchMessage(
                    MonetFramework.MonetApplication.Me.ActiveView.Document,
                    _printerSetting, ref sTemp);

            if (bMismatch == true)
            {
                _blockSizeMessage.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);

                // The Mivolix advice leaves out the Properties button because ShowMivolixControls
                // shows the paper controls in this window.
                if (_isMivolixPrinter == true)
                {
                    sTemp += " Unless printing across multiple papers,\nplease choose the correct paper size or select 'Fit to Page'.";
                }
                else
                {
                    sTemp += " Unless printing across multiple papers,\nplease choose the correct paper size in the 'Properties' button or " + "select 'Fit to Page' in Advanced Settings.";
                }
            }
            else
            {
                _blockSizeMessage.Foreground = FindResource("FontNormalBrush") as System.Windows.Media.SolidColorBrush;
                bool bFit = false;
                PrinterController.GetPrintSettingFitPage(_document, ref bFit);
                if (bFit == true)
                {
                    sTemp += "\nPrint is set to 'Fit to Page'";
                }
                bool bRotate = false;
                PrinterController.GetPrintSettingRotate(_document, ref bRotate);
                if (bRotate == true)
                {
                    sTemp += (bFit == true) ? " and 'Rotate'" : "\nPrint is set to 'Rotate'";
                }

                if (sTemp.Length > 0)
                    sTemp += ".";
            }

            sSize += sTemp;
            _blockSizeMessage.Text = sSize;
        }

        void ShowMivolixControls(bool bShow)
        {
            // Collapsed rather than Hidden, so the three groups take no layout space when hidden.
            grpboxPaper.Visibility = (bShow == true ? Visibility.Visible : System.Windows.Visibility.Collapsed);
            grpboxSize.Visibility = (bShow == true ? Visibility.Visible : System.Windows.Visibility.Collapsed);
            grpboxOrientation.Visibility = (bShow == true ? Visibility.Visible : System.Windows.Visibility.Collapsed);
        }

        /// <summary>
        /// Reloads the papers of the printer set on _printDocument. The starting choice is the
        /// paper whose RawKind equals the stored PaperSize. With auto size on, the document-size
        /// match replaces it. A found paper's RawKind is written back into
        /// _printerSetting.PaperSize. The combo is bound and selected only for Mivolix printers.
        /// </summary>
        void LoadPrinterPapers(bool bAutoSize)
        {
            _listPaperSizes.Clear();
            _listPaperNames.Clear();

            foreach (PaperSize size in _printDocument.PrinterSettings.PaperSizes)
            {
                _listPaperSizes.Add(size);

                _listPaperNames.Add(size.PaperName);
            }

            if (_isMivolixPrinter == true)
            {
                _cmbPapers.ItemsSource = ListPaperNames;
            }

            int nIndex = _listPaperSizes.FindIndex(
                            delegate(PaperSize pk)
                            {
                                if (pk.RawKind == _printerSetting.PaperSize)
                                    return true;
                                else
                                    return false;
                            });

            // Here match with doc's size.
            if (bAutoSize == true)
            {
                nIndex = MatchCurrentDocSizeToPaper();
            }

            if (nIndex >= 0)
            {
                if (_isMivolixPrinter == true)
                {
                    _cmbPapers.SelectedIndex = nIndex;
                }
                PaperSize ps = _listPaperSizes[nIndex];
                _printerSetting.PaperSize = (short)ps.RawKind;
                _currentPaperSize = ps;
            }
            else
            {
                if (_isMivolixPrinter == true)
                {
                    _cmbPapers.SelectedIndex = 0;
                }
                _currentPaperSize = null;
            }
        }
        /// <summary>
        /// Sources and media are loaded before quality because SetMivolixQualitySettings reads the
        /// selected media to decide whether "Speed" is offered.
        /// </summary>
        void SetMivolixPrinterProperties(PrinterSetting printerSetting, bool bAutoSize)
        {
            // Get Paper Sources.
            SetPaperSources();

            // Get Media Types.
            SetMediaTypes();

            // Get Quality.
            if (_isMivolixPrinter == true)
            {
                SetMivolixQualitySettings(bAutoSize);
            }
            else
            {
                SetQualitySettings();
            }
        }


        /// <summary>
        /// Rebuilds everything that depends on the chosen printer, in order. It names the printer
        /// on _printDocument before reading its papers, then loads papers and, for Mivolix,
        /// sources, media and quality. It then pushes _printerSetting to PrinterController before
        /// recounting pages and rewriting the message, since both of those read it.
        /// </summary>
        void OnPrinterPropertyChanged(PrinterSetting printerSetting, bool bAutoSize)
        {
            // Get Quality type first.
            short qualityType = 0;
            PrinterController.GetMivolixPrinterQuality(ref printerSetting, ref qualityType);


            // Fire "Close to Cancel" event.
            if (_currentPrinter.Length > 0)
            {
                // Relabels cancel as close only when the printer changes after one was already
                // set. The first selection leaves _currentPrinter empty and skips this.
                if (_currentPrinter != _printerSetting.PrinterName)
                {
                    btnCancelClose.Content = App.StrDict["strClose"];
                }
            }
            _currentPrinter = _printerSetting.PrinterName;

            _printDocument.PrinterSettings.PrinterName = _printerSetting.PrinterName;

            // Check if it is MIVOLIX Printer.
            if (PAShell.PASystem.ConfigReader.AssemblyConfiguration == "Mivolix")
            {
                string sName = _printerSetting.PrinterName;
                sName = sName.ToUpper();
                _isMivolixPrinter = sName.Contains("MIVOLIX");
            }

            // Get Printer Papers.
            LoadPrinterPapers(bAutoSize);

            if (_isMivolixPrinter == true)
            {
                SetMivolixPrinterProperties(printerSetting, bAutoSize);
            }
            ShowMivolixControls(_isMivolixPrinter);

            // Then Set the Printer setting and update control.
            PrinterController.SetPrinterSetting(_printerSetting);

            // Also Create the message for paper size mismatch.
            SetPaperSizeMessage();

            // max print pages
            _maxPrintPages = PrinterController.GetPrintPageCount(MonetFramework.MonetApplication.Me.ActiveView, _printerSetting);
            _tbxPageFrom.Text = "1";
            _tbxPageTo.Text = _maxPrintPages.ToString();

            InitiaizePrintInfoControl();
        }
        /// <summary>
        /// Shows the printer's status fields. When auto size is on, it replaces _printerSetting
        /// with the printer's stored settings, discarding earlier edits. When it is off, the
        /// current _printerSetting is kept.
        /// </summary>
        void UpdatePrinterInfo(string PrinterName)
        {
            PrinterController.GetPrinterInfo(PrinterName, ref _printerInfo);
            _statusBlock.Text = _printerInfo.Status;
            _typeBlock.Text = _printerInfo.Type;
            _whereBlock.Text = _printerInfo.Where;
            _commentBlock.Text = _printerInfo.Comment;

            // Get Printer Setting.
            if (_doAutoSize == true)
            {
                PrinterController.GetPrinterSetting(PrinterName, ref _printerSetting);    
            }
            OnPrinterPropertyChanged(_printerSetting, _doAutoSize);
        }

        /// <summary>
        /// A user printer change always re-matches the paper to the document size. It may then open
        /// the envelope or duplex wizard for the new printer.
        /// </summary>
        void PrinterNameCbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DispatchEvent == false)
                return;

            string strPrinterName = _printerNameCbx.SelectedValue as string;
            _doAutoSize = true;
            UpdatePrinterInfo(strPrinterName);

            ConfigIfNeedEnvelopOrTwoSidedPrintSet();
        }

        void PrintWhat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DispatchEvent == false)
                return;

            ConfigIfNeedEnvelopOrTwoSidedPrintSet();
        }


        void EnablePrintPagesSetting(bool bEnable)
        {
            _labelFrom.IsEnabled    = bEnable;
            _tbxPageFrom.IsEnabled  = bEnable;
            _labelTo.IsEnabled      = bEnable;
            _tbxPageTo.IsEnabled    = bEnable;
        }

        /// <summary>
        /// Index 1 is the page-range choice, the only one that enables the From and To boxes.
        /// </summary>
        void PrintPages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DispatchEvent == false)
                return;

            bool bEnable = (_lbxPrintPages.SelectedIndex == 1);
            EnablePrintPagesSetting(bEnable);
        }

        /// <summary>
        /// Saves the controls and pushes the printer setting before the preview reads it. Setting
        /// DialogResult to false closes this dialog as cancelled. The preview gets the quality
        /// index and printer name, and its ShowDialog blocks until it closes.
        /// </summary>
        void OnPreview(object sender, RoutedEventArgs e)
        {
            UpdateData(true);
            PrinterController.SetPrinterSetting(_printerSetting);

            this.DialogResult = false;

            // Create PrintMonet and Preview window.
            PreviewWindow winPreview = new PreviewWindow(
                MonetFramework.MonetApplication.Me.ActiveView.Document);
            winPreview._nQualityIndex = _cmbQuality.SelectedIndex;
            winPreview._strPrinterName = _printerSetting.PrinterName;
            winPreview.Owner = MonetFramework.MonetApplication.Me.MainWindow;
            winPreview.ShowDialog();

        }
        /// <summary>
        /// Opens at most one wizard, with envelope taking priority. A wizard opens only when that
        /// mode is not yet configured for this printer and the active view needs it. For example,
        /// with envelope already configured and duplex needed but not configured, the duplex wizard
        /// opens.
        /// </summary>
        private void ConfigIfNeedEnvelopOrTwoSidedPrintSet()
        {
            if (DispatchEvent == false)
                return;

            string strMessage = "";
            // Check if envolop set is required.
            bool bEnvelop = !EnvelopePrintingController.GetEnvelopeConfigured(this.PrinterSetting.PrinterName);
            bEnvelop = bEnvelop && PrinterController.NeedToConfigEnvelopPrint(MonetFramework.MonetApplication.Me.ActiveView, ref strMessage);
            //
            // Check if two sided set is required.
            string strMessage1 = "";
            bool bTwoSided = !DuplexPrintingController.GetDuplexPrinterConfigured(this.PrinterSetting.PrinterName);
            bTwoSided = bTwoSided && PrinterController.NeedToConfigDuplexPrint(MonetFramework.MonetApplication.Me.ActiveView, PrinterSetting, ref strMessage1);

            if (bEnvelop)
            {
                OnEnvelopePrintingSet();
            }
            else if (bTwoSided)
            {
                OnTwoSidedPrintingSet();
            }

        }
        /// <summary>
        /// WPF calls this whenever it requeries commands. Width editing is disabled for label
        /// documents and when fit-to-page is on, and the width labels' enabled state follows the
        /// result each time.
        /// </summary>
        void SetWidthCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_document == null)
            {
                e.CanExecute = false;
            }
            else
            {
                bool bLabel = false;
                PrinterController.GetIsLabelDoc(_document, ref bLabel);

                bool bFit = false;
                PrinterController.GetPrintSettingFitPage(_document, ref bFit);

                e.CanExecute = !bLabel && !bFit;
            }
            _labelWidth.IsEnabled = e.CanExecute;
            _labelWidthInches.IsEnabled = e.CanExecute;

            e.Handled = true;
        }
        /// <summary>
        /// The parameter is text. Metric input is in centimetres and is stored in inches, so
        /// "21.59" becomes 8.5. Text that does not parse changes nothing. The refresh reformats the
        /// box to four decimals.
        /// </summary>
        void SetWidthCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            double width = 0.0;
            if (double.TryParse(e.Parameter as string, out width))
            {
                width = (UserPreferenceController.DefaultPaperSize == PaperSizeType.Metric) ? width / 2.54 : width;

                PrinterController.SetPrintSettingWidth(_document, width);

                UpdateData();
            }
            e.Handled = true;
        }
        /// <summary>
        /// Same rule as the width command, but it leaves the height labels' enabled state alone.
        /// </summary>
        void SetHeightCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_document == null)
            {
                e.CanExecute = false;
            }
            else
            {
                bool bLabel = false;
                PrinterController.GetIsLabelDoc(_document, ref bLabel);

                bool bFit = false;
                PrinterController.GetPrintSettingFitPage(_document, ref bFit);

                e.CanExecute = !bLabel && !bFit;
            }

            e.Handled = true;
        }
        void SetHeightCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            double height = 0.0;
            if (double.TryParse(e.Parameter as string, out height))
            {
                height = (UserPreferenceController.DefaultPaperSize == PaperSizeType.Metric) ? height / 2.54 : height;

                PrinterController.SetPrintSettingHeight(_document, height);

                UpdateData();
            }
            e.Handled = true;
        }
        /// <summary>
        /// Same rule as the width command. The zoom box and its label are updated only while a
        /// document exists.
        /// </summary>
        void SetZoomCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_document == null)
            {
                e.CanExecute = false;
            }
            else
            {
                bool bLabel = false;
                PrinterController.GetIsLabelDoc(_document, ref bLabel);

                bool bFit = false;
                PrinterController.GetPrintSettingFitPage(_document, ref bFit);

                e.CanExecute = !bLabel && !bFit;

                _tbxZoom.IsEnabled = e.CanExecute;
                _labelPercentSize.IsEnabled = e.CanExecute;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Unlike width and height, e.Parameter must already be a boxed double, not text.
        /// </summary>
        void SetZoomCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            double percentage = (double)e.Parameter;

            PrinterController.SetPrintSettingZoom(_document, percentage);

            UpdateData();

            e.Handled = true;
        }

        /// <summary>
        /// Only label documents disable fit-to-page. Turning it on disables width, height, zoom and
        /// overlap at the next command requery.
        /// </summary>
        void SetFitPageCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_document == null)
            {
                e.CanExecute = false;
            }
            else
            {
                bool bLabel = false;
                PrinterController.GetIsLabelDoc(_document, ref bLabel);

                e.CanExecute = !bLabel;
            }
            e.Handled = true;
        }

        void SetFitPageCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool bFit = (bool)e.Parameter;
            PrinterController.SetPrintSettingFitPage(_document, bFit);

            UpdateData();

            e.Handled = true;
        }
        /// <summary>
        /// Overlap is offered only for non-label documents without fit-to-page that print on more
        /// pages than the document has canvases. For example, 6 pages for 2 canvases enables it,
        /// and 2 pages for 2 canvases does not.
        /// </summary>
        void SetOverlapCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_document == null)
            {
                e.CanExecute = false;
            }
            else
            {
                bool bLabel = false;
                PrinterController.GetIsLabelDoc(_document, ref bLabel);

                e.CanExecute = !bLabel;

                bool bFit = false;
                PrinterController.GetPrintSettingFitPage(_document, ref bFit);

                e.CanExecute = (e.CanExecute && !bFit) && (_maxPrintPages > _document.CanvasCount);
            }

            e.Handled = true;
        }

        void SetOverlapCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool bIsChecked = (bool)e.Parameter;
            PrinterController.SetPrintSettingOverlap(_document, bIsChecked);

            UpdateData();

            e.Handled = true;
        }
        void SetPortraitCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// Orientation comes from rdoPortrait's state rather than from e.Parameter. IsChecked is
        /// cast straight to bool.
        /// </summary>
        void SetPortraitCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool bPortraitChecked = (bool)rdoPortrait.IsChecked;
            PrinterController.SetPrintSettingOrientation(_document, bPortraitChecked);

            UpdateData();

            e.Handled = true;
        }

        /// <summary>
        /// Enabled only while the document's print settings are dirty. The same test gates saving.
        /// </summary>
        void RestoreSettingCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_document == null)
            {
                e.CanExecute = false;
            }
            else
            {
               bool bDirty = false;
               PrinterController.GetIsPrintSettingDirty(_document, ref bDirty);

               e.CanExecute = bDirty;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Reloads the saved print settings into the document, then redraws the controls from it.
        /// </summary>
        void RestoreSettingCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            PrinterController.DoLoadPrintSettings(_document);

            UpdateData();

            e.Handled = true;
        }

        void SaveSettingCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_document == null)
            {
                e.CanExecute = false;
            }
            else
            {           
                bool bDirty = false;
                PrinterController.GetIsPrintSettingDirty(_document, ref bDirty);

                e.CanExecute = bDirty;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Saving does not change the document's values, so the controls are not re-read.
        /// </summary>
        void SaveSettingCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            PrinterController.DoSavePrintSettings(_document);

            e.Handled = true;
        }

        /// <summary>
        /// The wizard's title gets the selected printer's name appended, and the call blocks until
        /// the wizard closes.
        /// </summary>
        void OnEnvelopePrintingSet()
        {
            EnvelopePrintingWizWindow winEnvelopePrint = new EnvelopePrintingWizWindow();
            winEnvelopePrint.PrinterName = this.PrinterSetting.PrinterName;
            if (this._printerNameCbx.SelectedItem != null)
            {
                winEnvelopePrint.Title = winEnvelopePrint.Title + " - [ " + this._printerNameCbx.SelectedItem + " ]";
            }
            winEnvelopePrint.ShowDialog();
        }

        void OnTwoSidedPrintingSet()
        {
            DuplexPrintingWizWindow winTwoSidedPrinting = new DuplexPrintingWizWindow();
            winTwoSidedPrinting.Owner = MonetFramework.MonetApplication.Me.MainWindow;
            winTwoSidedPrinting.PrinterName = this.PrinterSetting.PrinterName;
            winTwoSidedPrinting.ShowDialog();
        }

        /// <summary>
        /// Unlike ConfigIfNeedEnvelopOrTwoSidedPrintSet, this ignores whether the mode is already
        /// configured, so the button always reopens the needed wizard, envelope first.
        /// </summary>
        void OnSpecialPrintConfigure(object sender, RoutedEventArgs e)
        {
            // Check if envolop set is required.
            string strMessage = "";
            bool bEnvelop = PrinterController.NeedToConfigEnvelopPrint(MonetFramework.MonetApplication.Me.ActiveView, ref strMessage);
            //
            // Check if two sided set is required.
            string strMessage1 = "";
            bool bTwoSided = PrinterController.NeedToConfigDuplexPrint(MonetFramework.MonetApplication.Me.ActiveView, PrinterSetting, ref strMessage1);

            if (bEnvelop)
            {
                OnEnvelopePrintingSet();
            }
            else if (bTwoSided)
            {
                OnTwoSidedPrintingSet();
            }
        }

        /// <summary>
        /// Steps the count up to _printerInfo.Copies at most. For example, with a maximum of 5, "5"
        /// stays "5". Text that does not parse is left alone.
        /// </summary>
        void OnAddCopie(object sender, RoutedEventArgs e)
        {
            string strCopies = _tbxCopies.Text;
            int copies = 1;
            if (Int32.TryParse(strCopies, out copies))
            {
                int max = _printerInfo.Copies;
                if (copies < max)
                {
                    copies++;
                    _tbxCopies.Text = copies.ToString();
                    EnableCollateControl(copies);
                }
            }
        }
        /// <summary>
        /// Never steps below 1. Text that does not parse is left alone.
        /// </summary>
        void OnSubCopie(object sender, RoutedEventArgs e)
        {
            string strCopies = _tbxCopies.Text;
            int copies = 1;
            if (Int32.TryParse(strCopies, out copies))
            {
                if (copies > 1)
                {
                    copies--;
                    _tbxCopies.Text = copies.ToString();
                    EnableCollateControl(copies);
                }
            }
        }

        /// <summary>
        /// Collate is usable only for more than one copy and when the DEVMODE's Fields include the
        /// DM_COLLATE bit. For example, 2 copies without that bit leave the box disabled.
        /// </summary>
        void EnableCollateControl(int copies)
        {
            bool bIsCollated = ((this.PrinterSetting.Fields & PrinterSetting.DM_COLLATE) != 0);
            _chkCollate.IsEnabled = (copies > 1) ? true : false;
            _chkCollate.IsEnabled = _chkCollate.IsEnabled && bIsCollated;
        }

        /// <summary>
        /// Recounts pages and clamps only from above. For example, with 4 pages, "9" becomes "4".
        /// Values below 1 are not corrected here.
        /// </summary>
        void PageFrom_LostFocus(object sender, RoutedEventArgs e)
        {
            int nMax = PrinterController.GetPrintPageCount(MonetFramework.MonetApplication.Me.ActiveView, _printerSetting);

            int page = 1;
            if (Int32.TryParse(_tbxPageFrom.Text, out page))
            {
                if (page >= nMax)
                {
                    page = nMax;
                    _tbxPageFrom.Text = page.ToString();

                }
            }
        }
        /// <summary>
        /// Clamps only from above, like the From box.
        /// </summary>
        void PageTo_LostFocus(object sender, RoutedEventArgs e)
        {
            int nMax = PrinterController.GetPrintPageCount(MonetFramework.MonetApplication.Me.ActiveView, _printerSetting);

            int page = nMax;
            if (Int32.TryParse(_tbxPageTo.Text, out page))
            {
                if (page >= nMax)
                {
                    page = nMax;
                    _tbxPageTo.Text = page.ToString();
                }
            }
        }
        /// <summary>
        /// Clamps the copies text into 1 through the printer's maximum. For example, with a maximum
        /// of 99, "150" becomes "99" and "0" becomes "1".
        /// </summary>
        void Copies_LostFocus(object sender, RoutedEventArgs e)
        {
            string strCopies = _tbxCopies.Text;
            int copies = 1;
            if (Int32.TryParse(strCopies, out copies))
            {
                int max = _printerInfo.Copies;
                if (copies > max)
                {
                    copies = max;
                    _tbxCopies.Text = copies.ToString();
                }
                else if (copies < 1)
                {
                    _tbxCopies.Text = "1";
                }
            }
        }

        /// <summary>
        /// Keeps the collate box's enabled state in step as the count is typed.
        /// </summary>
        void Copies_TextChanged(object sender, TextChangedEventArgs e)
        {
            string strCopies = _tbxCopies.Text;
            int copies = 1;
            if (Int32.TryParse(strCopies, out copies))
            {
                EnableCollateControl(copies);
            }
        }
        
        /// <summary>
        /// Saves the controls before any wizard reads PrinterSetting. The wizard's ShowDialog
        /// blocks, so the dialog closes with true only after it returns.
        /// </summary>
        void OnOK(object sender, RoutedEventArgs e)
        {
            UpdateData(true);

            ConfigIfNeedEnvelopOrTwoSidedPrintSet();

            this.DialogResult = true;
        }

        void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        void OnHelp(Object sender, RoutedEventArgs e)
        {
            // Same help topic as HelpCommand_Executed.
            int context = 210;  // TopicId_PrintersPropertiesDialogBox;
            Win32Helpers.ShowContextHelp(this, context);
        }

        void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Win32Helpers.ShowContextHelp(this, 210); // TopicId_PrintersPropertiesDialogBox
            e.Handled = true;
        }

        /// <summary>
        /// Exactly one of the two collate images is visible. A null IsChecked counts as unchecked.
        /// </summary>
        void SetCollateImage()
        {
            if (_chkCollate.IsChecked == true)
            {
                this._imgCollate.Visibility = System.Windows.Visibility.Visible;
                this._imgCollateNot.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this._imgCollate.Visibility = System.Windows.Visibility.Collapsed;
                this._imgCollateNot.Visibility = System.Windows.Visibility.Visible;
            }
        }
        private void chkCollate_Click(object sender, RoutedEventArgs e)
        {
            SetCollateImage();
        }
        #endregion

        /// <summary>
        /// Relies on _cmbPapers being in the same order as _listPaperSizes. The paper goes into
        /// both default page settings and, as its RawKind, into _printerSetting, after which the
        /// mismatch message is rebuilt.
        /// </summary>
        void ChangePaper()
        {
            PaperSize ps = _listPaperSizes[_cmbPapers.SelectedIndex];

            _printDocument.DefaultPageSettings.PaperSize = ps;
            _printDocument.PrinterSettings.DefaultPageSettings.PaperSize = ps;
            _printerSetting.PaperSize = (short)ps.RawKind;

            SetPaperSizeMessage();
        }
        private void _cmbPapers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 while the bound collection is cleared or empty, so there is
            // nothing to apply then.
            if (_cmbPapers.SelectedIndex >= 0 && _listPaperSizes.Count > 0)
            {
                ChangePaper();
            }
        }
        /// <summary>
        /// Same pattern as ChangePaper. The source's RawKind becomes _printerSetting.DefaultSource.
        /// </summary>
        void ChangePaperSource()
        {
            PaperSource ps = _listPaperSources[_cmbPaperSource.SelectedIndex];

            _printDocument.DefaultPageSettings.PaperSource = ps;
            _printDocument.PrinterSettings.DefaultPageSettings.PaperSource = ps;

            _printerSetting.DefaultSource = (short)ps.RawKind;
        }

        private void _cmbPaperSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_cmbPaperSource.SelectedIndex >= 0 && _listPaperSources.Count > 0)
            {
                ChangePaperSource();
            }
        }

        /// <summary>
        /// Maps the selected text, not nIndex, to a quality code, because an index means a
        /// different quality depending on whether "Speed" is listed. Unknown text defaults to Max
        /// Quality. The code is written into the DEVMODE, loaded into _printDocument, and the
        /// handle that _printDocument then returns becomes the new DevModePtr.
        /// </summary>
        void SetMivolixPrinterQuality(int nIndex)
        {
            // we know that MIVOLIX has different kind of qualit:
            //
            //          MIVOLIX_STANDARD_PREMIUM  MIVOLIX_PHOTO_PRINT
            // Speed            x                   x
            // Quality          o                   o
            // MaxQuality       o                   o

            short qualityType = (short)MivolixQualityType.MaxQuality;
            string strSelected = _cmbQuality.SelectedItem.ToString();

            if (strSelected == "Max Quality")
            {
                qualityType = (short) MivolixQualityType.MaxQuality;
            }
            else if (strSelected == "Quality")
            {
                qualityType = (short) MivolixQualityType.Quality;
            }
            else if (strSelected == "Speed")
            {
                qualityType = (short) MivolixQualityType.Speed;
            }

            short nOldQuality = 0;
            PrinterController.GetMivolixPrinterQuality(ref _printerSetting, ref nOldQuality);

            PrinterController.SetMivolixPrinterQuality(ref _printerSetting, qualityType);

            _printDocument.PrinterSettings.SetHdevmode(new IntPtr(_printerSetting.DevModePtr));

            _printerSetting.DevModePtr = (int)_printDocument.PrinterSettings.GetHdevmode();
        }
        private void _cmbQuality_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Requires at least two entries. For Mivolix printers the index does not match
            // _listPrinterResolutions, so that branch goes by name instead.
            if ((_cmbQuality.SelectedIndex >= 0) && (_cmbQuality.Items.Count >= 2))
            {
                if (_isMivolixPrinter == true)
                {
                    SetMivolixPrinterQuality(_cmbQuality.SelectedIndex);
                }
                else
                {
                    PrinterResolution pr = _listPrinterResolutions[_cmbQuality.SelectedIndex];

                    _printDocument.DefaultPageSettings.PrinterResolution = pr;
                    _printDocument.PrinterSettings.DefaultPageSettings.PrinterResolution = pr;
                    // PrintQuality takes the resolution's horizontal DPI, so a 600 x 600 entry
                    // stores 600. DevModePtr is then refreshed from _printDocument.
                    _printerSetting.PrintQuality = (short)pr.X;
                    _printerSetting.DevModePtr = (int)_printDocument.PrinterSettings.GetHdevmode();
                }
            }
        }

        /// <summary>
        /// Takes the current DEVMODE from _printDocument, lets the controller write the media type
        /// into it, and loads it back. For Mivolix printers the quality list is rebuilt because
        /// Speed depends on the media. Index 1 is then Max Quality for premium media (Quality, Max
        /// Quality), and index 0 is Speed otherwise.
        /// </summary>
        void SetMediaTypesSetting()
        {
            int nMediaType = _listPrinterMediaTypes[_cmbMediaTypes.SelectedIndex];
            PrinterSetting.MediaType = nMediaType;
            _printerSetting.DevModePtr = (int)_printDocument.PrinterSettings.GetHdevmode();
            //
            PrinterController.SetPrinterSettingMediaType(ref _printerSetting, nMediaType);
            _printDocument.PrinterSettings.SetHdevmode(new IntPtr(_printerSetting.DevModePtr));

            if (_isMivolixPrinter == true)
            {
                SetMivolixQualitySettings(true);

                if (CheckMivolixPremiumPaper() == true)
                {
                    _cmbQuality.SelectedIndex = 1;
                }
                else
                {
                    _cmbQuality.SelectedIndex = 0;
                }
            }
        }
        private void _cmbMediaTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the cleared state and an empty code list, which would make the indexing in
            // SetMediaTypesSetting fail.
            if ((_cmbMediaTypes.SelectedIndex >= 0) && (_listPrinterMediaTypes.Count > 0))
            {
                SetMediaTypesSetting();
            }
        }
    }

}
