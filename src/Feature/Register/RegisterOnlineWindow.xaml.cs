/*
 * Offers product registration in a dialog and performs it through the static RegisterOnline, which
 * can also be called without the window. RegisterOnline reads the registration URL from user
 * preferences and passes it, with the product ID and the shell window, to NovaRegister. On success
 * it disables the shell's Register Online menu item, and it reports errors in a message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PAShell.Feature.Register
{
    /// <summary>
    /// Interaction logic for RegisterOnlineWindow.xaml
    /// </summary>
    public partial class RegisterOnlineWindow : System.Windows.Window
    {
        public RegisterOnlineWindow()
        {
            InitializeComponent();
        }

        static public void RegisterOnline()
        {
            try
            {
                string registrationURL = MonetEngine.Controller.UserPreferenceController.ProductRegistrationURL;
                if (string.IsNullOrEmpty(registrationURL))
                    throw new Exception("The registration URL is missing.");

                string[] urlList = registrationURL.Split(' ');
                if (urlList == null || urlList.Length == 0)
                    throw new Exception("The registration URL is missing.");
                if (NovaRegister.RegisterProduct.Register(registrationURL, PAShell.PASystem.ConfigReader.ProductID, App.Shell, 1024, 768))
                {
                    App.Shell.miRegisterOnline.IsEnabled = false;
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // Win32 exceptions are shown only for this one error code; any other code is
                // swallowed with no message.
                if (ex.ErrorCode == unchecked((int)0x80004005))
                    CommonWindow.StyleMessageBox.Show(ex.Message);
            }
            catch (Exception ex)
            {
                CommonWindow.StyleMessageBox.Show(ex.Message);
            }
        }

        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is set first, so the window is already marked to close while the
            // registration runs.
            this.DialogResult = true;
            RegisterOnline();
        }

        private void btnLater_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _btnRegister.Focus();
        }
    }
}
