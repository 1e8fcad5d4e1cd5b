/*
 * A wizard page user control that can be shown or hidden, and whose OnNext step asks the duplex
 * printing controller to print on the owning window's printer.
 */
using System.Windows;
using System.Windows.Controls;

namespace PAShell.Feature.Print.DuplexWizPages
{
    /// <summary>
    /// Interaction logic for DuplexWizPage_3.xaml
    /// </summary>
    public partial class DuplexWizPage_3 : UserControl
    {
        public DuplexPrintingWizWindow PrintingWizWindow { get; set; }
        public DuplexWizPage_3()
        {
            InitializeComponent();
        }

        public void SetVisibility(Visibility visibility)
        {
            Visibility = visibility;
        }

        public void OnNext()
        {
            // PrintingWizWindow must be assigned before OnNext runs, or reading PrinterName throws
            // a NullReferenceException.
            MonetEngine.Controller.DuplexPrintingController.PrintXPageAndArrowPage(PrintingWizWindow.PrinterName);
        }
    }
}
