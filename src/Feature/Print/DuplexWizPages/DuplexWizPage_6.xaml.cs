/*
 * A duplex wizard page for choosing how the test-page arrows printed. When shown, it loads the
 * window's ArrowsPrinted value into the list selection. Selection changes update a local field,
 * and hiding the page writes that field back to the window. PrintingWizWindow must be set before
 * SetVisibility is called.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using MonetData.Enum.PrintingConfig;

namespace PAShell.Feature.Print.DuplexWizPages
{
    public partial class DuplexWizPage_6 : UserControl
    {
        public DuplexPrintingWizWindow PrintingWizWindow { get; set; }

        ArrowsPrinted _arrowsPrinted;

        public DuplexWizPage_6()
        {
            InitializeComponent();
        }

        private void InitializeData()
        {
            // Returns early in the designer, so PrintingWizWindow is not read there.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            _arrowsPrinted = PrintingWizWindow.ArrowsPrinted;
            // The cases follow the ListBox item order; an unrecognised value selects index 0.
            switch (_arrowsPrinted)
            {
                case ArrowsPrinted.TopToTop:
                    // Setting a different SelectedIndex raises lst_SelectionChanged, which assigns
                    // _arrowsPrinted again from the index.
                    _listBoxArrowsPrinted.SelectedIndex = 0;
                    break;
                case ArrowsPrinted.BottomToTop:
                    _listBoxArrowsPrinted.SelectedIndex = 1;
                    break;
                case ArrowsPrinted.TopToBottom:
                    _listBoxArrowsPrinted.SelectedIndex = 2;
                    break;
                case ArrowsPrinted.BottomToBottom:
                    _listBoxArrowsPrinted.SelectedIndex = 3;
                    break;
                default:
                    _listBoxArrowsPrinted.SelectedIndex = 0;
                    break;
            }
        }

        private void lst_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Indices 0 to 2 map one to one. Any other index, including -1 when the selection is
            // cleared, becomes BottomToBottom.
            int index = _listBoxArrowsPrinted.SelectedIndex;
            if (index == 0)
            {
                _arrowsPrinted = ArrowsPrinted.TopToTop;
            }
            else if (index == 1)
            {
                _arrowsPrinted = ArrowsPrinted.BottomToTop;
            }
            else if (index == 2)
            {
                _arrowsPrinted = ArrowsPrinted.TopToBottom;
            }
            else
            {
                _arrowsPrinted = ArrowsPrinted.BottomToBottom;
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
            PrintingWizWindow.ArrowsPrinted = this._arrowsPrinted;
        }
        #endregion


    }
}
