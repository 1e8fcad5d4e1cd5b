/*
 * Runs an eight-step modal wizard whose pages sit stacked in one grid, with only the page at
 * _activePage visible. Each page gets a reference back to this window, and the window holds the
 * five duplex settings as lazily loaded properties keyed by the current printer name. Back and
 * Next move the index. Pages 3 and 5 get an OnNext call before the wizard leaves them. Finish
 * writes the five backing fields to DuplexPrintingController, lets page 7 run its own finish step,
 * and closes the dialog with a true result.
 */
using MonetData.Enum.PrintingConfig;
using MonetData.Struct;
using MonetEngine.Controller;
using MonetFramework;
using PAShell.Feature.Print.DuplexWizPages;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PAShell.Feature.Print
{
    /// <summary>
    /// Interaction logic for DuplexPrintingWizWindow.xaml
    /// </summary>
    public partial class DuplexPrintingWizWindow : Window
    {
        /// <summary>
        /// Null means the name is not loaded yet. Assigning null through the setter makes the next
        /// read fetch it again.
        /// </summary>
        string _printerName = null;
        public string PrinterName
        {
            get
            {
                // The first read asks PrinterController for the current printer setting, passing
                // null. Later reads return the cached name.
                if (_printerName == null)
                {
                    PrinterSetting printerSetting = new PrinterSetting();
                    PrinterController.GetPrinterSetting(null, ref printerSetting);
                    _printerName = printerSetting.PrinterName;
                }

                return _printerName;
            }
            set { _printerName = value; }
        }

        /// <summary>
        /// The value None means "not loaded". While the field stays None, every read asks the
        /// controller again, so a controller answer of None is never cached.
        /// </summary>
        PrinterType _printerType;
        public PrinterType PrinterType
        {
            get
            {
                if (_printerType == PrinterType.None)
                {
                    DuplexPrintingController.GetDuplexPrintPrinterType(PrinterName, ref _printerType);
                }

                return _printerType;
            }
            set { _printerType = value; }
        }

        /// <summary>
        /// Uses the same lazy pattern as PrinterType, keyed by PrinterName. Reading this property
        /// can therefore also trigger the printer-name lookup.
        /// </summary>
        PaperFedFrom _paperFedFrom;
        public PaperFedFrom PaperFedFrom
        {
            get
            {
                if (_paperFedFrom == PaperFedFrom.None)
                {
                    DuplexPrintingController.GetDuplexPrintPaperFedFrom(PrinterName, ref _paperFedFrom);
                }

                return _paperFedFrom;
            }
            set { _paperFedFrom = value; }
        }

        /// <summary>
        /// Uses the same lazy pattern: None triggers a lookup for the current PrinterName on each
        /// read.
        /// </summary>
        LineUpPaper _lineUpPaper;
        public LineUpPaper LineUpPaper
        {
            get
            {
                if (_lineUpPaper == LineUpPaper.None)
                {
                    DuplexPrintingController.GetDuplexPrintLineUpPaper(PrinterName, ref _lineUpPaper);
                }

                return _lineUpPaper;
            }
            set { _lineUpPaper = value; }
        }

        /// <summary>
        /// Uses the same lazy pattern: None triggers a lookup for the current PrinterName on each
        /// read.
        /// </summary>
        XPageWas _xPageWas;
        public XPageWas XPageWas
        {
            get
            {
                if (_xPageWas == XPageWas.None)
                {
                    DuplexPrintingController.GetDuplexPrintxPageWas(PrinterName, ref _xPageWas);
                }

                return _xPageWas;
            }
            set { _xPageWas = value; }
        }

        /// <summary>
        /// Uses the same lazy pattern: None triggers a lookup for the current PrinterName on each
        /// read.
        /// </summary>
        ArrowsPrinted _arrowsPrinted;
        public ArrowsPrinted ArrowsPrinted
        {
            get
            {
                if (_arrowsPrinted == ArrowsPrinted.None)
                {
                    DuplexPrintingController.GetDuplexPrintArrowsPrinted(PrinterName, ref _arrowsPrinted);
                }

                return _arrowsPrinted;
            }
            set { _arrowsPrinted = value; }
        }

        /// <summary>
        /// Index into _duplexWizPages, kept within 0..7 by OnBack and OnNext.
        /// </summary>
        private int _activePage = 0;
        private UserControl[] _duplexWizPages;

        public DuplexPrintingWizWindow()
        {
            InitializeComponent();

            InitializeData();

            // Reads the printer setting separately from PrinterName and only appends to the title
            // when a name exists. For example, a printer called P gives the title "Duplex Printing
            // Wizard - [ P ]".
            PrinterSetting ps = new PrinterSetting();
            PrinterController.GetPrinterSetting(null, ref ps);
            if (ps != null && !string.IsNullOrEmpty(ps.PrinterName))
            {
                string strPrintInfo = " - [ " + ps.PrinterName + " ]";
                this.Title += strPrintInfo;
            }
        }

        /// <summary>
        /// Must run after InitializeComponent, because the named page fields are only assigned
        /// there.
        /// </summary>
        private void InitializeData()
        {
            this._duplexWizPage_0.PrintingWizWindow = this;
            this._duplexWizPage_1.PrintingWizWindow = this;
            this._duplexWizPage_2.PrintingWizWindow = this;
            this._duplexWizPage_3.PrintingWizWindow = this;
            this._duplexWizPage_4.PrintingWizWindow = this;
            this._duplexWizPage_5.PrintingWizWindow = this;
            this._duplexWizPage_6.PrintingWizWindow = this;
            this._duplexWizPage_7.PrintingWizWindow = this;

            // The array order defines the step order, so index i holds page i. Its length of 8
            // sets which step counts as last.
            this._duplexWizPages = new UserControl[8];
            this._duplexWizPages[0] = this._duplexWizPage_0;
            this._duplexWizPages[1] = this._duplexWizPage_1;
            this._duplexWizPages[2] = this._duplexWizPage_2;
            this._duplexWizPages[3] = this._duplexWizPage_3;
            this._duplexWizPages[4] = this._duplexWizPage_4;
            this._duplexWizPages[5] = this._duplexWizPage_5;
            this._duplexWizPages[6] = this._duplexWizPage_6;
            this._duplexWizPages[7] = this._duplexWizPage_7;

            SetActivePage(_activePage);
        }

        /// <summary>
        /// Shows only the active page and hides the rest with Hidden, which keeps their layout
        /// space. Back is disabled on step 0. On the last step (index 7 of 8), Next is disabled and
        /// hidden and Finish is shown instead.
        /// </summary>
        private void SetActivePage(int activePage)
        {
            int nWizPageCount = this._duplexWizPages.Count();

            for (int i = 0; i < nWizPageCount; i++)
            {
                UserControl userCtrl = this._duplexWizPages[i];
                if (i == activePage)
                {
                    SetPageVisibility(userCtrl, Visibility.Visible);
                }
                else
                {
                    SetPageVisibility(userCtrl, Visibility.Hidden);
                }
            }

            this._backBtn.IsEnabled = !(activePage == 0);
            this._nextBtn.IsEnabled = !(activePage == (nWizPageCount - 1));

            // Finish visibility is the inverse of Next, so exactly one of the two is visible on
            // any step.
            this._nextBtn.Visibility = _nextBtn.IsEnabled ? Visibility.Visible : Visibility.Hidden;
            this._finishBtn.Visibility = (_nextBtn.IsEnabled) ? Visibility.Hidden : Visibility.Visible;
        }

        /// <summary>
        /// Dispatches on the concrete page type because SetVisibility is called on each page class
        /// rather than on UserControl. A control of any other type is left unchanged.
        /// </summary>
        private void SetPageVisibility(UserControl wizPage, Visibility visibility)
        {
            if (wizPage is DuplexWizPage_0)
            {
                DuplexWizPage_0 duplexWizPage_0 = wizPage as DuplexWizPage_0;
                duplexWizPage_0.SetVisibility(visibility);
            }
            else if (wizPage is DuplexWizPage_1)
            {
                DuplexWizPage_1 duplexWizPage_1 = wizPage as DuplexWizPage_1;
                duplexWizPage_1.SetVisibility(visibility);
            }
            else if (wizPage is DuplexWizPage_2)
            {
                DuplexWizPage_2 duplexWizPage_2 = wizPage as DuplexWizPage_2;
                duplexWizPage_2.SetVisibility(visibility);
            }
            else if (wizPage is DuplexWizPage_3)
            {
                DuplexWizPage_3 duplexWizPage_3 = wizPage as DuplexWizPage_3;
                duplexWizPage_3.SetVisibility(visibility);
            }
            else if (wizPage is DuplexWizPage_4)
            {
                DuplexWizPage_4 duplexWizPage_4 = wizPage as DuplexWizPage_4;
                duplexWizPage_4.SetVisibility(visibility);
            }
            else if (wizPage is DuplexWizPage_5)
            {
                DuplexWizPage_5 duplexWizPage_5 = wizPage as DuplexWizPage_5;
                duplexWizPage_5.SetVisibility(visibility);
            }
            else if (wizPage is DuplexWizPage_6)
            {
                DuplexWizPage_6 duplexWizPage_6 = wizPage as DuplexWizPage_6;
                duplexWizPage_6.SetVisibility(visibility);
            }
            else if (wizPage is DuplexWizPage_7)
            {
                DuplexWizPage_7 duplexWizPage_7 = wizPage as DuplexWizPage_7;
                duplexWizPage_7.SetVisibility(visibility);
            }
        }

        /// <summary>
        /// The guard keeps the index from going below 0.
        /// </summary>
        private void OnBack(object sender, RoutedEventArgs e)
        {
            if (_activePage > 0)
            {
                _activePage--;
                SetActivePage(_activePage);
            }
        }

        /// <summary>
        /// Only pages 3 and 5 get a chance to act before the wizard leaves them. That call happens
        /// even if the index does not advance.
        /// </summary>
        private void OnNext(object sender, RoutedEventArgs e)
        {
            UserControl currentWizPage = this._duplexWizPages[_activePage];

            if (currentWizPage is DuplexWizPage_3)
            {
                var wizPage_3 = currentWizPage as DuplexWizPage_3;
                wizPage_3.OnNext();
            }
            else if (currentWizPage is DuplexWizPage_5)
            {
                var wizPage_5 = currentWizPage as DuplexWizPage_5;
                wizPage_5.OnNext();
            }

            int nWizPageCount = this._duplexWizPages.Count();

            // The index advances only while below the last step. For example, from index 6 it
            // moves to 7, and from 7 it stays.
            if (_activePage < (nWizPageCount - 1))
            {
                _activePage++;
                SetActivePage(_activePage);
            }
        }

        private void OnFinish(object sender, RoutedEventArgs e)
        {
            // Set the settings to the Generic Controller
            DuplexPrintingController.SetDuplexPrintArrowsPrinted(this.PrinterName, this._arrowsPrinted);
            // These calls write the backing fields rather than the properties, so no lookup
            // happens here. Each value is whatever a getter loaded earlier or was assigned through
            // a setter.
            DuplexPrintingController.SetDuplexPrintLineUpPaper(this.PrinterName, this._lineUpPaper);
            DuplexPrintingController.SetDuplexPrintPaperFedFrom(this.PrinterName, this._paperFedFrom);
            DuplexPrintingController.SetDuplexPrintPrinterType(this.PrinterName, this._printerType);
            DuplexPrintingController.SetDuplexPrintxPageWas(this.PrinterName, this._xPageWas);


            // Let the last page doing the finish operation
            UserControl currentWizPage = this._duplexWizPages[_activePage];
            // Page 7's finish step runs only when it is the active page. Finish is shown only on
            // that last step.
            if (currentWizPage is DuplexWizPage_7)
            {
                var oDuplexWizPage_7 = currentWizPage as DuplexWizPage_7;
                oDuplexWizPage_7.OnFinish();
            }

            // Setting DialogResult closes the window and makes ShowDialog return true.
            this.DialogResult = true;
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void OnHelp(object sender, RoutedEventArgs e)
        {
            // The Help button and the Help command open the same context help entry.
            int nHelpContextId = 230;
           Win32Helpers.ShowContextHelp(this, nHelpContextId);
        }

        /// <summary>
        /// Help stays available on every step regardless of focus.
        /// </summary>
        private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            int nHelpContextId = 230;
            Win32Helpers.ShowContextHelp(this, nHelpContextId);
            e.Handled = true;
        }
    }
}
