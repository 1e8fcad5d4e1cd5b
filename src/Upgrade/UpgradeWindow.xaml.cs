/*
 * A dialog for entering a serial number to upgrade the product, with links that open the upgrade
 * pages named in ConfigReader through Process.Start.
 */
using System.Windows;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Navigation;
using PAShell.PASystem;
using PAShell.CommonWindow;

namespace PAShell.Upgrade
{
    /// <summary>
    /// Interaction logic for UpgradeWindow.xaml
    /// </summary>
    public partial class UpgradeWindow : Window
    {
        public UpgradeWindow()
        {
            InitializeComponent();
        }

        private void OnUpdateSerialNumber(object sender, RoutedEventArgs e)
        {
            // A serial number accepted by SNResolverV3 closes the dialog with true. A rejected one
            // shows a message and keeps the window open for another try.
            if (SNResolverV3.Instance.SetSn(edtSN.Text))
            {
                this.DialogResult = true;
                return;
            }

            StyleMessageBox.Show("Invalid Serial Number");
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the configured UpgradeInfoUrl rather than the hyperlink's own NavigateUri, and
            // marks the event handled so no further navigation happens.
            Process.Start(ConfigReader.UpgradeInfoUrl);
            e.Handled = true;
        }

                private void UpgradeNowCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void UpgradeNowCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Process.Start(ConfigReader.UpgradeUrl);
            e.Handled = true;
        }
    }
}
