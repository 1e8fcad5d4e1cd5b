/*
 * The last envelope wizard page, whose OnFinish records the wizard window's PrinterName as
 * configured for envelope printing.
 */
using System.Windows;
using System.Windows.Controls;

namespace PAShell.Feature.Print.EnvelopeWizPages
{
    public partial class EnvelopeWizPage_5 : UserControl
    {
        public EnvelopeWizPage_5()
        {
            InitializeComponent();

        }

        public EnvelopePrintingWizWindow PrintingWizWindow { get; set; }

        public void SetVisibility(Visibility visibility)
        {
            Visibility = visibility;
            if (Visibility == Visibility.Visible)
            {
                OnActive();
            }
            else if (Visibility == Visibility.Hidden)
            {
                KillActive();
            }
        }

        private void OnActive()
        {
            
        }

        private void KillActive()
        {

        }


        public void OnFinish()
        {
            // PrintingWizWindow must be assigned before OnFinish is called, because its
            // PrinterName is read here. The flag is always passed as true, so this path only ever
            // marks a printer as configured.
            MonetEngine.Controller.EnvelopePrintingController.SetEnvelopeConfigured(PrintingWizWindow.PrinterName, true);
           
        }
    }
}
