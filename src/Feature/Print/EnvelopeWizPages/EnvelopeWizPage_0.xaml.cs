/*
 * A wizard page whose SetVisibility both shows or hides the page and calls its activation hooks.
 */
using System.Windows;
using System.Windows.Controls;

namespace PAShell.Feature.Print.EnvelopeWizPages
{
    public partial class EnvelopeWizPage_0 : UserControl
    {
        public EnvelopeWizPage_0()
        {
            InitializeComponent();
        }

        public EnvelopePrintingWizWindow PrintingWizWindow { get; set; }

        public void SetVisibility(Visibility visibility)
        {
            Visibility = visibility;
            // Only Visible and Hidden trigger a hook. Collapsed changes the visibility without
            // calling either OnActive or KillActive.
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
    }
}
