/*
 * Asks for the user name and password of the video-sharing account before an upload. OK is
 * enabled once both are filled in and closes the dialog with true.
 */
using System.Windows;

namespace PAShell.Feature.Email
{
    public partial class YouTubeCredentialsWindow : Window
    {
        public string Username { get { return _textUsername.Text; } }

        public string Password { get { return _textPassword.Password; } }

        public YouTubeCredentialsWindow()
        {
            InitializeComponent();
            _textUsername.Focus();
        }

        private void OnInputChanged(object sender, RoutedEventArgs e)
        {
            _buttonOk.IsEnabled = Username.Length > 0 && Password.Length > 0;
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
