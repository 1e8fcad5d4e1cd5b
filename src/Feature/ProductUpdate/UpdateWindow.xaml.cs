/*
 * Asks whether to install the update described by an UpdateInfo, showing its name and description
 * as "Name: Description" once the window loads. Proceed returns true from ShowDialog, and Cancel
 * returns false.
 */
using System.Windows;
using System.Windows.Controls;
using NovaUpdateService;
using PAShell.PASystem;

namespace PAShell.Feature.ProductUpdate
{
    /// <summary>
    /// Interaction logic for UpdateWindow.xaml
    /// </summary>
    public partial class UpdateWindow : Window
    {
        private UpdateInfo _info;

        public UpdateWindow(UpdateInfo info)
        {
            _info = info;

            InitializeComponent();

            Loaded += new RoutedEventHandler(UpdateWindow_Loaded);
        }

        private void UpdateWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _textBlockUpdateDesc.Text = _info.Name + ": " + _info.Description;
            // Gives keyboard focus to the Proceed button when the window opens.
            _buttonProceed.Focus();
        }

        private void OnProceed(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
