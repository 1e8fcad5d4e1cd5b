/*
 * An upgrade prompt. Buy opens ConfigReader.UpgradeUrl with the system's default handler and
 * closes the window with true. The hyperlink opens UpgradeInfoUrl and leaves the window open, and
 * Cancel closes it with false.
 */
using System.Windows;
using System.Windows.Input;
using PAShell.PASystem;

namespace PAShell.Windows
{
    /// <summary>
    /// Interaction logic for UpgradePromptWindow.xaml
    /// </summary>
    public partial class UpgradePromptWindow : Window
    {
        public UpgradePromptWindow()
        {
            InitializeComponent();
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user drag the window by pressing the left mouse button anywhere on it.
            this.DragMove();
        }
        private void Buy_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(ConfigReader.UpgradeUrl);

            this.DialogResult = true;
        }
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(ConfigReader.UpgradeInfoUrl);
            e.Handled = true;
        }
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
