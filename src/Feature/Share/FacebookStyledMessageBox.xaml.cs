/*
 * Modal message box with the same Show overloads as the standard MessageBox. Every overload
 * funnels into the five-argument form, which picks an owner, defaults the title to the product
 * name and shows the dialog. Only the OK layout shows a button panel. That panel's checkbox starts
 * ticked and turns the OK click into Yes when ticked or No when unticked, so callers read Yes or
 * No rather than OK.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System;
using PAShell.PASystem;

namespace PAShell.Feature.Share
{
    /// <summary>
    /// FacebookStyledMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class FacebookStyledMessageBox : Window
    {
        public FacebookStyledMessageBox()
        {
            InitializeComponent();
            // Matches the checkbox, which starts ticked.
            m_bOpenMyDocs = true;
            Result = MessageBoxResult.None;
        }

        public MessageBoxResult Result { get; private set; }
        
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(null, messageBoxText, null, MessageBoxButton.OK, MessageBoxImage.None);
        }
        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            return Show(null, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None);
        }
        public static MessageBoxResult Show(Window owner, string messageBoxText)
        {
            return Show(owner, messageBoxText, (string) null, MessageBoxButton.OK, MessageBoxImage.None);
        }
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return Show(null, messageBoxText, caption, button, MessageBoxImage.None);
        }
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption)
        {
            return Show(owner, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None);
        }
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return Show(null, messageBoxText, caption, button, icon);
        }
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button)
        {
            return Show(owner, messageBoxText, caption, button, MessageBoxImage.None);
        }
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            FacebookStyledMessageBox mb = new FacebookStyledMessageBox();
            // A missing owner falls back to the app's main window, then to the current
            // Application's main window.
            if (owner == null)
            {
                if (App.Shell == null)
                {
                    owner = System.Windows.Application.Current.MainWindow;
                }
                else
                {
                    owner = App.Shell;
                }
            }
            mb.Owner = owner;
            mb.Title = (string.IsNullOrEmpty(caption)) ? ConfigReader.ProductName : caption;
            mb.PH_Text.Text = messageBoxText;

            switch (button)
            {
                case MessageBoxButton.OK:
                    mb.PH_OK.Visibility = Visibility.Visible;
                    // This is the result when the dialog closes without the OK button, for example
                    // from the title bar.
                    mb.Result = MessageBoxResult.OK;
                    break;
            }


            mb.ShowDialog();

            return mb.Result;
        }

        #region Event Handler
        /// <summary>
        /// Example: the user unticks the checkbox and clicks OK, so Show returns No.
        /// </summary>
        private void OnOK(Object sender, RoutedEventArgs e)
        {
            if (m_bOpenMyDocs)
            {
                Result = MessageBoxResult.Yes;
            }
            else
            {
                Result = MessageBoxResult.No;
            }
            this.DialogResult = true;
        }

        /// <summary>
        /// Each handler stores its result, and setting DialogResult closes the dialog so Show can
        /// return it.
        /// </summary>
        private void OnCancel(Object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Cancel;
            this.DialogResult = true;
        }

        private void OnYes(Object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Yes;
            this.DialogResult = true;
        }

        private void OnNo(Object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.No;
            this.DialogResult = true;
        }
        #endregion

        #region Private members
        bool m_bOpenMyDocs;

        #endregion

        private void chkOpenMyDocs_Checked(object sender, RoutedEventArgs e)
        {
            m_bOpenMyDocs = true;
        }

        private void chkOpenMyDocs_Unchecked(object sender, RoutedEventArgs e)
        {
            m_bOpenMyDocs = false;
        }
    }
}
