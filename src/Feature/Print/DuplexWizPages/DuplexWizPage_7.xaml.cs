/*
 * Final duplex-wizard page that shows three text blocks and, on finish, records the wizard's
 * chosen printer as configured for duplex printing.
 */
using System.Windows;
using System.Windows.Controls;
using MonetEngine.Controller;

namespace PAShell.Feature.Print.DuplexWizPages
{
    public partial class DuplexWizPage_7 : System.Windows.Controls.UserControl
    {
        public DuplexPrintingWizWindow PrintingWizWindow
        {
            get;
            set;
        }

        public DuplexWizPage_7()
        {
            InitializeComponent();
        }

        public void SetVisibility(Visibility visibility)
        {
            this.Visibility = visibility;
        }

        /// <summary>
        /// PrintingWizWindow must be assigned by the wizard before this runs; its PrinterName
        /// identifies which printer is flagged.
        /// </summary>
        public void OnFinish()
        {
            DuplexPrintingController.SetDuplexPrinterConfigured(PrintingWizWindow.PrinterName, true);
        }
    }
}
