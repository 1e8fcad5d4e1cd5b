using System.Windows;
using System.Windows.Controls;

namespace PAShell.Upgrade
{
    /// <summary>
    /// Interaction logic for UpgradeSuccessWindow.xaml
    /// </summary>
    public partial class UpgradeSuccessWindow : System.Windows.Window
    {
        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public UpgradeSuccessWindow()
        {
            InitializeComponent();
            lblSN.Text = SNResolverV3.Instance.GetValidSn();
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// OK is clicked. Close dialog
        /// </summary>
        private void OnOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        #endregion
    }
}
