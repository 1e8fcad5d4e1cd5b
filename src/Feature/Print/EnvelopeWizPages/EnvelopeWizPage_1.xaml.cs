/*
 * Wizard page for choosing the paper feed source in the envelope printing wizard. When
 * SetVisibility makes the page visible, it copies the wizard window's PaperFedFrom into a local
 * field and selects the matching list item. List changes update the field, and hiding the page
 * writes the field back to the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using MonetData.Enum.PrintingConfig;

namespace PAShell.Feature.Print.EnvelopeWizPages {
    /// <summary>
    /// EnvelopeWizPage_1.xaml 的交互逻辑
    /// </summary>
    public partial class EnvelopeWizPage_1 : UserControl {
        /// <summary>
        /// Working copy of the choice; it reaches the wizard window only when the page is hidden.
        /// </summary>
        private PaperFedFrom _paperFedFrom;

        /// <summary>
        /// Must be set before the page is first made visible, because InitializeData reads from it.
        /// </summary>
        public EnvelopePrintingWizWindow PrintingWizWindow {
            get;
            set;
        }

        public EnvelopeWizPage_1() {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitializeData() {
            // Designer mode
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) {
                return;
            }

            _paperFedFrom = PrintingWizWindow.PaperFedFrom;

            // Setting SelectedIndex here raises lbxFedFrom_SelectionChanged, which sets the field
            // again; unknown values fall back to the tray.
            if(_paperFedFrom == PaperFedFrom.kTray) {
                _lbxFedFrom.SelectedIndex = 0;
            }
            else if(_paperFedFrom == PaperFedFrom.kMultiFeeder) {
                _lbxFedFrom.SelectedIndex = 1;
            }
            else if(_paperFedFrom == PaperFedFrom.kStandbyMultiFeeder) {
                _lbxFedFrom.SelectedIndex = 2;
            }
            else {
                _lbxFedFrom.SelectedIndex = 0;
            }
        }

        public void SetVisibility(System.Windows.Visibility visibility) {
            this.Visibility = visibility;

            // Only Hidden writes the choice back; Collapsed changes visibility alone.
            if(this.Visibility == Visibility.Visible) {
                OnActive();
            }
            else if(this.Visibility == Visibility.Hidden) {
                KillActive();
            }
        }

        /// <summary>
        /// 当本页被激活时，将PrintingWizWindow中的数据初始化
        /// </summary>
        private void OnActive() {
            InitializeData();
        }

        /// <summary>
        /// 将本页中的数据传回PrintingWizWindow;
        /// </summary>
        private void KillActive() {
            PrintingWizWindow.PaperFedFrom = _paperFedFrom;
        }

        private void lbxFedFrom_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            int nIdx = _lbxFedFrom.SelectedIndex;

            // Any index other than 0 or 1, including -1 for no selection, maps to the standby
            // multi-feeder.
            if(nIdx == 0) {
                _paperFedFrom = PaperFedFrom.kTray;
            }
            else if(nIdx == 1) {
                _paperFedFrom = PaperFedFrom.kMultiFeeder;
            }
            else {
                _paperFedFrom = PaperFedFrom.kStandbyMultiFeeder;
            }
        }
    }
}
