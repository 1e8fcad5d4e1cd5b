/*
 * A wizard page for choosing how the address is inserted. It loads the choice from the owning
 * EnvelopePrintingWizWindow when shown and writes it back when hidden. SetVisibility drives both
 * steps: Visible maps the window's AddressInsert to a list-box index, and Hidden copies the
 * locally held value back. Selection changes only update the local field, so PrintingWizWindow
 * must be set before the page is shown or hidden.
 */
using MonetData.Enum;
using MonetData.Enum.PrintingConfig;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace PAShell.Feature.Print.EnvelopeWizPages
{
    /// <summary>
    /// Interaction logic for EnvelopeWizPage_2.xaml
    /// </summary>
    public partial class EnvelopeWizPage_2 : UserControl
    {
        private AddressInsert _addressInsert;

        public EnvelopePrintingWizWindow PrintingWizWindow { get; set; }

        public EnvelopeWizPage_2()
        {
            InitializeComponent();
        }

        private void InitializeData()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            _addressInsert = PrintingWizWindow.AddressInsert;

            // External and any unrecognised value both select index 0; Internal selects index 2.
            if (_addressInsert == AddressInsert.External)
            {
                _lbxAddressInsert.SelectedIndex = 0;
            }
            else if (_addressInsert == AddressInsert.Internal)
            {
                _lbxAddressInsert.SelectedIndex = 2;
            }
            else
            {
                _lbxAddressInsert.SelectedIndex = 0;
            }
        }

        public void SetVisibility(Visibility visibility)
        {
            this.Visibility = visibility;
            // Collapsed calls neither handler, so the choice is not written back in that case.
            if (visibility == Visibility.Visible)
            {
                OnActive();
            }
            else if (visibility == Visibility.Hidden)
            {
                KillActive();
            }
        }

        private void OnActive()
        {
            this.InitializeData();
        }

        private void KillActive()
        {
            PrintingWizWindow.AddressInsert = _addressInsert;
        }

        private void lbxAddressInsert_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var idx = _lbxAddressInsert.SelectedIndex;

            // Indexes 0 and 1 both mean External. Any other index, such as -1 when nothing is
            // selected, leaves the previous value unchanged.
            if (idx == 0 || idx == 1)
            {
                _addressInsert = AddressInsert.External;
            }
            else if (idx == 2)//internal address
            {
                _addressInsert = AddressInsert.Internal;
            }
        }
    }
}
