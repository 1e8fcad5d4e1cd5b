/*
 * A serial number dialog whose OK button sets DialogResult to true, closing it with a positive
 * result when it is shown with ShowDialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PAShell.Upgrade
{
    public partial class SerialNumber : Window
    {
        public SerialNumber()
        {
            this.InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
