/*
 * Third envelope wizard page, where the user picks where the envelope is inserted. When
 * SetVisibility shows the page, it reads the address side and feed direction from
 * PrintingWizWindow, shows one of two list boxes and one of four images, then preselects the list
 * item for the window's current insert position. Selection changes update a private working value,
 * which is written back to the window only when the page is hidden, so PrintingWizWindow must be
 * set before the page is first shown.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MonetData.Enum.PrintingConfig;

namespace PAShell.Feature.Print.EnvelopeWizPages
{
    /// <summary>
    /// Interaction logic for EnvelopeWizPage_3.xaml
    /// </summary>
    public partial class EnvelopeWizPage_3
    {
        /// <summary>
        /// Working copy of the insert position, held from activation until the page is hidden.
        /// </summary>
        private EnvelopeInsert _envelopeInsert;

        public EnvelopeWizPage_3()
        {
            InitializeComponent();
        }

        public EnvelopePrintingWizWindow PrintingWizWindow { get; set; }

        private void InitializeData()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Ends up pointing at whichever list box is made visible, so the preselection below
            // lands on the shown one.
            ListBox lbxEnvelopeInsert = null;

            PaperFedFrom paperFeedFrom = PrintingWizWindow.PaperFedFrom;

            AddressInsert addressInsert = PrintingWizWindow.AddressInsert;

            // Any value other than Flap_Closed takes the flap-up branch.
            if (addressInsert == AddressInsert.Flap_Closed)
            {
                lbxEnvelopeInsert = _lbxEnvelopeInsertFlapDown;
                _lbxEnvelopeInsertFlapDown.Visibility = Visibility.Visible;
                _lbxEnvelopeInsertFlapUp.Visibility = Visibility.Hidden;
                // Any feed other than Front shows the back-feed image.
                if (paperFeedFrom == PaperFedFrom.Front)
                {
                    _imgFlapDownFrontFeed.Visibility = Visibility.Visible;
                    _imgFlapDownBackFeed.Visibility = Visibility.Hidden;
                }
                else
                {
                    _imgFlapDownFrontFeed.Visibility = Visibility.Hidden;
                    _imgFlapDownBackFeed.Visibility = Visibility.Visible;
                }
            }
            else
            {
                lbxEnvelopeInsert = _lbxEnvelopeInsertFlapUp;
                _lbxEnvelopeInsertFlapDown.Visibility = Visibility.Hidden;
                _lbxEnvelopeInsertFlapUp.Visibility = Visibility.Visible;
                if (paperFeedFrom == PaperFedFrom.Front)
                {
                    _imgFlapUpFrontFeed.Visibility = Visibility.Visible;
                    _imgFlapUpBackFeed.Visibility = Visibility.Hidden;
                }
                else
                {
                    _imgFlapUpFrontFeed.Visibility = Visibility.Hidden;
                    _imgFlapUpBackFeed.Visibility = Visibility.Visible;
                }
            }

            _envelopeInsert = PrintingWizWindow.EnvelopeInsert;

            // Index order (0 Top_Left, 1 Top_Right, 2 otherwise) must match the mapping in
            // lbxEnvelopeInsert_SelectionChanged.
            if (_envelopeInsert == EnvelopeInsert.Top_Left)
            {
                lbxEnvelopeInsert.SelectedIndex = 0;
            }
            else if (_envelopeInsert == EnvelopeInsert.Top_Right)
            {
                lbxEnvelopeInsert.SelectedIndex = 1;
            }
            else
            {
                lbxEnvelopeInsert.SelectedIndex = 2;
            }
        }

        public void SetVisibility(Visibility visibility)
        {
            this.Visibility = visibility;
            // Collapsed runs neither OnActive nor KillActive, so no value is committed.
            if (this.Visibility == Visibility.Visible)
            {
                this.OnActive();
            }
            else if (this.Visibility == Visibility.Hidden)
            {
                this.KillActive();
            }
        }

        private void OnActive()
        {
            InitializeData();
        }

        private void KillActive()
        {
            // Commits the user's choice back to the window.
            PrintingWizWindow.EnvelopeInsert = _envelopeInsert;
        }

        private void lbxEnvelopeInsert_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox lbx = sender as ListBox;
            int selectedIndex = lbx.SelectedIndex;
            // Index -1 (no selection) or any other index leaves the working value unchanged.
            if (selectedIndex == 0)
            {
                _envelopeInsert = EnvelopeInsert.Top_Left;
            }
            else if (selectedIndex == 1)
            {
                _envelopeInsert = EnvelopeInsert.Top_Right;
            }
            else if (selectedIndex == 2)
            {
                _envelopeInsert = EnvelopeInsert.Center;
            }
        }
    }
}
