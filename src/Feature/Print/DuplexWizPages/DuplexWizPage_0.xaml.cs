/*
 * The first duplex wizard page: which kind of printer it is. When shown, it loads the window's
 * PrinterType into the list; hiding the page writes the choice back.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MonetData.Enum.PrintingConfig;

namespace PAShell.Feature.Print.DuplexWizPages
{
    public partial class DuplexWizPage_0 : UserControl
    {
        public DuplexPrintingWizWindow PrintingWizWindow { get; set; }

        PrinterType _printerType;

        public DuplexWizPage_0()
        {
            InitializeComponent();
        }

        private void InitializeData()
        {
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            _printerType = PrintingWizWindow.PrinterType;
            _listBoxPrinterType.SelectedIndex = (_printerType == PrinterType.Laser) ? 1 : 0;
        }

        private void lst_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _printerType = (_listBoxPrinterType.SelectedIndex == 1) ? PrinterType.Laser : PrinterType.Inkjet;
        }

        public void SetVisibility(Visibility visibility)
        {
            this.Visibility = visibility;
            if (this.Visibility == Visibility.Visible)
            {
                InitializeData();
            }
            else if (this.Visibility == Visibility.Hidden)
            {
                PrintingWizWindow.PrinterType = this._printerType;
            }
        }
    }
}
