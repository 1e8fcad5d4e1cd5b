/*
 * The duplex wizard page before the second pass: the user puts the test page back. On Next the
 * answers given so far are recorded with DuplexPrintingController, so that the second pass prints
 * the arrows with them, and the test pages are printed again for the arrows page that follows.
 */
using System.Windows;
using System.Windows.Controls;
using MonetEngine.Controller;

namespace PAShell.Feature.Print.DuplexWizPages
{
    public partial class DuplexWizPage_5 : UserControl
    {
        public DuplexPrintingWizWindow PrintingWizWindow { get; set; }

        public DuplexWizPage_5()
        {
            InitializeComponent();
        }

        public void SetVisibility(Visibility visibility)
        {
            this.Visibility = visibility;
        }

        public void OnNext()
        {
            string printerName = PrintingWizWindow.PrinterName;
            DuplexPrintingController.SetDuplexPrintPrinterType(printerName, PrintingWizWindow.PrinterType);
            DuplexPrintingController.SetDuplexPrintPaperFedFrom(printerName, PrintingWizWindow.PaperFedFrom);
            DuplexPrintingController.SetDuplexPrintLineUpPaper(printerName, PrintingWizWindow.LineUpPaper);
            DuplexPrintingController.SetDuplexPrintxPageWas(printerName, PrintingWizWindow.XPageWas);
            DuplexPrintingController.PrintXPageAndArrowPage(printerName);
        }
    }
}
