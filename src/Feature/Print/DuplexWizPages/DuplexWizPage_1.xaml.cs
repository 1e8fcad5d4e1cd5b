/*
 * A duplex wizard page for choosing the paper tray. When shown, it loads the window's PaperFedFrom
 * into the list. Selection changes update a local field, and hiding the page writes it back.
 * PrintingWizWindow must be set before SetVisibility.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using MonetData.Enum.PrintingConfig;
using PAShell.PASystem;

namespace PAShell.Feature.Print.DuplexWizPages
{
    /// <summary>
    /// Interaction logic for DuplexWizPage_1.xaml
    /// </summary>
    public partial class DuplexWizPage_1 : UserControl
    {
        public DuplexPrintingWizWindow PrintingWizWindow { get; set; }
        public DuplexWizPage_1()
        {
            InitializeComponent();
        }

        PaperFedFrom _paperFedFrom;

        private void InitializeData()
        {
            // Returns early in the designer, so PrintingWizWindow is not read there.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            _paperFedFrom = PrintingWizWindow.PaperFedFrom;
            // Any value other than MainTray or Tray2 selects index 0. A SelectedIndex change
            // raises lst_SelectionChanged, which reassigns the field.
            if (_paperFedFrom == PaperFedFrom.MainTray)
            {
                _listBoxPaperFedFrom.SelectedIndex = 0;
            }
            else if (_paperFedFrom == PaperFedFrom.Tray2)
            {
                _listBoxPaperFedFrom.SelectedIndex = 1;
            }
            else
            {
                _listBoxPaperFedFrom.SelectedIndex = 0;
            }
        }

        private void lst_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only index 0 means MainTray; every other index, including -1 with no selection,
            // gives Tray2.
            int index = _listBoxPaperFedFrom.SelectedIndex;
            if (index == 0)
            {
                _paperFedFrom = PaperFedFrom.MainTray;
            }
            else
            {
                _paperFedFrom = PaperFedFrom.Tray2;
            }
        }

        #region Public function

        /// <summary>
        /// Visible loads from the window and Hidden saves to it; Collapsed does neither.
        /// </summary>
        public void SetVisibility(Visibility visibility)
        {
            this.Visibility = visibility;
            if (this.Visibility == Visibility.Visible)
            {
                OnActive();
            }
            else if (this.Visibility == Visibility.Hidden)
            {
                KillActive();
            }
        }
        #endregion
        #region button handler

        private void OnActive()
        {
            InitializeData();
        }

        private void KillActive()
        {
            PrintingWizWindow.PaperFedFrom = this._paperFedFrom;
        }
        #endregion
    }
}
