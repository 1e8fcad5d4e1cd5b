/*
 * Wizard page where the user picks how paper lines up for duplex printing. Showing the page copies
 * the wizard window's LineUpPaper into the list selection, list clicks update a local copy, and
 * hiding the page writes that copy back to the wizard. PrintingWizWindow must be set before the
 * page is first made visible or hidden.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MonetData.Enum.PrintingConfig;
using MonetEngine.Controller;
using MonetData.Struct;

namespace PAShell.Feature.Print.DuplexWizPages
{
    public partial class DuplexWizPage_2 : System.Windows.Controls.UserControl
    {
        public DuplexPrintingWizWindow PrintingWizWindow
        {
            get;
            set;
        }
        
        public DuplexWizPage_2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Maps LineUpPaper to list positions: Y is 0, X is 1, Origin is 2, and any other value
        /// selects 0.
        /// </summary>
        private void InitializeData()
        {
            // PrintingWizWindow is not set in the XAML designer, so nothing is read there.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
                // The field is set directly, because setting SelectedIndex to the index it already
                // holds raises no SelectionChanged and so would leave the field unchanged.
                _lineUpPaper = PrintingWizWindow.LineUpPaper;
                if (_lineUpPaper == LineUpPaper.Y)
                {
                    _listBoxLineUpPaper.SelectedIndex = 0;
                }
                else if (_lineUpPaper == LineUpPaper.X)
                {
                    _listBoxLineUpPaper.SelectedIndex = 1;
                }
                else if (_lineUpPaper == LineUpPaper.Origin)
                {
                    _listBoxLineUpPaper.SelectedIndex = 2;
                }
                else
                {
                    _listBoxLineUpPaper.SelectedIndex = 0;
                }

        }

        /// <summary>
        /// Index 0 gives Y and 1 gives X; any other index, including -1 when the selection is
        /// cleared, gives Origin.
        /// </summary>
        void lst_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = _listBoxLineUpPaper.SelectedIndex;
            if (index == 0)
            {
                _lineUpPaper = LineUpPaper.Y;
            }
            else if(index ==1)
            {
                _lineUpPaper = LineUpPaper.X;
            }
            else
            {
                _lineUpPaper = LineUpPaper.Origin;
            }
        }

        private LineUpPaper _lineUpPaper;

        /// <summary>
        /// Only Visible and Hidden trigger loading or saving; Collapsed changes the visibility
        /// without either.
        /// </summary>
        public void SetVisibility(Visibility visibility)
        {
            this.Visibility = visibility;
            if (Visibility == Visibility.Visible)
                OnActive();
            else if (Visibility == Visibility.Hidden)
                KillActive();
        }

        private void OnActive()
        {
            InitializeData();
        }

        private void KillActive()
        {
            PrintingWizWindow.LineUpPaper = _lineUpPaper;
        }
    }
}
