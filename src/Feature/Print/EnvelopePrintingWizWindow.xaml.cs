/*
 * Runs a six-page envelope printing wizard whose pages share four settings held on this window:
 * paper feed, address insert, envelope insert and paper line-up. Each setting is loaded lazily
 * from EnvelopePrintingController for the current printer the first time it is read while still
 * None, and public setters let other code replace it. Back and Next move one page at a time, and
 * SetActivePage keeps exactly one page visible together with the matching buttons. Finish writes
 * the four settings back for the printer, lets the last page finish, and closes with a true
 * result.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MonetEngine.Controller;
using MonetData.Enum.PrintingConfig;
using PAShell.Feature.Print.EnvelopeWizPages;
using MonetData.Struct;
using System.Windows.Input;

namespace PAShell.Feature.Print
{
    public partial class EnvelopePrintingWizWindow : Window
    {
        /// <summary>
        /// Null means the name is not loaded yet. The getter then fills it once from the printer
        /// setting returned by PrinterController.GetPrinterSetting, called with a null first
        /// argument. Assigning a name later does not reload the other settings already cached for
        /// the previous printer.
        /// </summary>
        string _printerName;
        public string PrinterName
        {
            get
            {
                if (_printerName == null)
                {
                    PrinterSetting printerSetting = new PrinterSetting();
                    PrinterController.GetPrinterSetting(null, ref printerSetting);
                    _printerName = printerSetting.PrinterName;
                }
                return _printerName;
            }
            set
            {
                _printerName = value;
            }
        }

        PaperFedFrom _paperFedFrom;
        public PaperFedFrom PaperFedFrom
        {
            get
            {
                // None marks the value as not loaded. The first read asks the controller for the
                // value stored for PrinterName, and later reads return the cached value. If the
                // controller itself returns None, every read asks again.
                if (_paperFedFrom == PaperFedFrom.None)
                {
                    _paperFedFrom = EnvelopePrintingController.GetEnvelopePrintPaperFedFrom(this.PrinterName);
                }
                return _paperFedFrom;
            }
            set
            {
                _paperFedFrom = value;
            }
        }

        AddressInsert _addressInsert;
        public AddressInsert AddressInsert
        {
            get
            {
                if (_addressInsert == AddressInsert.None)
                {
                    _addressInsert = EnvelopePrintingController.GetEnvelopePrintAddressInsert(this.PrinterName);
                }
                return _addressInsert;
            }
            set
            {
                _addressInsert = value;
            }
        }

        EnvelopeInsert _envelopeInsert;
        public EnvelopeInsert EnvelopeInsert
        {
            get
            {
                if (_envelopeInsert == EnvelopeInsert.None)
                {
                    _envelopeInsert = EnvelopePrintingController.GetEnvelopePrintEnvelopeInsert(this.PrinterName);
                }
                return _envelopeInsert;
            }
            set
            {
                _envelopeInsert = value;
            }
        }

        LineUpPaper _lineUpPaper;
        public LineUpPaper LineUpPaper
        {
            get
            {
                if (_lineUpPaper == LineUpPaper.None)
                {
                    _lineUpPaper = EnvelopePrintingController.GetEnvelopePrintLineUpPaper(this.PrinterName);
                }
                return _lineUpPaper;
            }
            set
            {
                _lineUpPaper = value;
            }
        }

        public EnvelopePrintingWizWindow()
        {
            InitializeComponent();
            InitializeData();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Gives each page a reference to this window, then fills the page array in display order.
        /// SetActivePage iterates that array, so it must run only after the array is filled.
        /// _activePage still holds 0 from its initializer at this point, so the first page is
        /// shown.
        /// </summary>
        void InitializeData()
        {
            this._envelopeWizPage_0.PrintingWizWindow = this;
            this._envelopeWizPage_1.PrintingWizWindow = this;
            this._envelopeWizPage_2.PrintingWizWindow = this;
            this._envelopeWizPage_3.PrintingWizWindow = this;
            this._envelopeWizPage_4.PrintingWizWindow = this;
            this._envelopeWizPage_5.PrintingWizWindow = this;
            // Initialize wizzard pages
            _envelopeWizPages = new UserControl[6];
            _envelopeWizPages[0] = _envelopeWizPage_0;
            _envelopeWizPages[1] = _envelopeWizPage_1;
            _envelopeWizPages[2] = _envelopeWizPage_2;
            _envelopeWizPages[3] = _envelopeWizPage_3;
            _envelopeWizPages[4] = _envelopeWizPage_4;
            _envelopeWizPages[5] = _envelopeWizPage_5;
            SetActivePage(_activePage);
        }

        int _activePage = 0;
        UserControl[] _envelopeWizPages;
        /// <summary>
        /// Shows only the page at activePage and hides the others. With six pages, index 0 disables
        /// Back. Index 5 disables and hides Next and shows Finish in its place, so Finish can be
        /// reached only on the last page.
        /// </summary>
        void SetActivePage(int activePage)
        {
            int count = _envelopeWizPages.Count();
            for (int pageIndex = 0; pageIndex < count; pageIndex++)
            {
                UserControl page = _envelopeWizPages[pageIndex];
                if (pageIndex == activePage)
                {
                    SetPageVisibility(page, Visibility.Visible);
                }
                else
                {
                    SetPageVisibility(page, Visibility.Hidden);
                }
            }

            _backBtn.IsEnabled = activePage != 0;
            _nextBtn.IsEnabled = activePage != count - 1;
            _nextBtn.Visibility = _nextBtn.IsEnabled ? Visibility.Visible : Visibility.Hidden;
            _finishBtn.Visibility = _nextBtn.IsEnabled ? Visibility.Hidden : Visibility.Visible;
        }

        /// <summary>
        /// Pages are held as UserControl, which has no SetVisibility, so the call is dispatched by
        /// concrete type. A page of any other type is left unchanged.
        /// </summary>
        void SetPageVisibility(UserControl wizPage, Visibility visibility)
        {
            if (wizPage is EnvelopeWizPage_0)
            {
                EnvelopeWizPage_0 pg = wizPage as EnvelopeWizPage_0;
                pg.SetVisibility(visibility);
            }
            else if (wizPage is EnvelopeWizPage_1)
            {
                EnvelopeWizPage_1 pg = wizPage as EnvelopeWizPage_1;
                pg.SetVisibility(visibility);
            }
            else if (wizPage is EnvelopeWizPage_2)
            {
                EnvelopeWizPage_2 pg = wizPage as EnvelopeWizPage_2;
                pg.SetVisibility(visibility);
            }
            else if (wizPage is EnvelopeWizPage_3)
            {
                EnvelopeWizPage_3 pg = wizPage as EnvelopeWizPage_3;
                pg.SetVisibility(visibility);
            }
            else if (wizPage is EnvelopeWizPage_4)
            {
                EnvelopeWizPage_4 pg = wizPage as EnvelopeWizPage_4;
                pg.SetVisibility(visibility);
            }
            else if (wizPage is EnvelopeWizPage_5)
            {
                EnvelopeWizPage_5 pg = wizPage as EnvelopeWizPage_5;
                pg.SetVisibility(visibility);
            }
        }

        void OnBack(object sender, RoutedEventArgs e)
        {
            // These bounds checks keep _activePage within the array even if Back or Next is
            // triggered at either end.
            if (_activePage > 0)
            {
                _activePage--;
                SetActivePage(_activePage);
            }
        }

        void OnNext(object sender, RoutedEventArgs e)
        {
            int count = _envelopeWizPages.Count();
            if (_activePage < count - 1)
            {
                _activePage++;
                SetActivePage(_activePage);
            }
        }

        void OnFinish(object sender, RoutedEventArgs e)
        {
            // Writes the backing fields, not the properties, so a setting that was never read or
            // assigned during the wizard is passed on as None rather than loaded first.
            EnvelopePrintingController.SetEnvelopePrintPaperFedFrom(this.PrinterName, this._paperFedFrom);
            EnvelopePrintingController.SetEnvelopePrintAddressInsert(this.PrinterName, this._addressInsert);
            EnvelopePrintingController.SetEnvelopePrintEnvelopeInsert(this.PrinterName, this._envelopeInsert);
            EnvelopePrintingController.SetEnvelopePrintLineUpPaper(this.PrinterName, this._lineUpPaper);

            // Only an EnvelopeWizPage_5 page gets its own OnFinish call, and that call comes after
            // the four settings have been saved.
            UserControl activePage = _envelopeWizPages[_activePage];
            if (activePage is EnvelopeWizPage_5)
            {
                EnvelopeWizPage_5 pg = activePage as EnvelopeWizPage_5;
                pg.OnFinish();
            }

            // Setting DialogResult closes a window shown with ShowDialog and returns this value to
            // the caller.
            DialogResult = true;
        }

        void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        void OnHelp(object sender, RoutedEventArgs e)
        {
            // OnHelp and HelpCommand_Executed both use topic 220, so the two numbers must change
            // together.
            int topicNumber = 220;
            Win32Helpers.ShowContextHelp(this, topicNumber);
        }

        private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Win32Helpers.ShowContextHelp(this, 220);
            e.Handled = true;
        }
    }
}
