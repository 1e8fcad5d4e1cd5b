/*
 * Shows a modal styled message dialog in place of the stock message box. Each public Show overload
 * fills in defaults (no owner, no caption, OK button, no icon, no apply-to-all checkbox) and
 * forwards to InternalShow. InternalShow builds a fresh dialog, picks an owner and title, reveals
 * one button panel, sets a fallback Result, chooses an icon, then blocks in ShowDialog. Button
 * handlers overwrite Result and set DialogResult, which ends ShowDialog, while Escape closes
 * without touching Result, so the fallback is returned. After the dialog returns, the checkbox
 * state is read into applyToAll.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using MonetFramework;
using PAShell;
using PAShell.PASystem;

namespace PAShell.CommonWindow
{
    /// <summary>
    /// Interaction logic for StyleMessageBox.xaml
    /// </summary>
    public sealed partial class StyleMessageBox : System.Windows.Window
    {
        /// <summary>
        /// Private so instances come only from InternalShow; Result starts at None and InternalShow
        /// replaces it with a per-button fallback before the dialog is shown.
        /// </summary>
        private StyleMessageBox()
        {
            InitializeComponent();
            Result = MessageBoxResult.None;
        }

        /// <summary>
        /// Answer handed back by Show: first the fallback written by InternalShow, then overwritten
        /// by whichever button handler runs.
        /// </summary>
        public MessageBoxResult Result
        {
            get;
            private set;
        }

        public static MessageBoxResult Show(string messageBoxText)
        {
            // The out value is required by InternalShow's signature but discarded here; with
            // showApplyToAll false it is always false anyway.
            bool applyToAll;
            return InternalShow(null, messageBoxText, null, MessageBoxButton.OK, MessageBoxImage.None, false, out applyToAll);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            bool applyToAll;
            return InternalShow(null, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None, false, out applyToAll);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText)
        {
            bool applyToAll;
            return InternalShow(owner, messageBoxText, null, MessageBoxButton.OK, MessageBoxImage.None, false, out applyToAll);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            bool applyToAll;
            return InternalShow(null, messageBoxText, caption, button, MessageBoxImage.None, false, out applyToAll);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption)
        {
            bool applyToAll;
            return InternalShow(owner, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None, false, out applyToAll);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            bool applyToAll;
            return InternalShow(null, messageBoxText, caption, button, icon, false, out applyToAll);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button)
        {
            bool applyToAll;
            return InternalShow(owner, messageBoxText, caption, button, MessageBoxImage.None, false, out applyToAll);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            bool applyToAll;
            return InternalShow(owner, messageBoxText, caption, button, icon, false, out applyToAll);
        }

        /// <summary>
        /// The overloads from here on can show the apply-to-all checkbox; applyToAll comes back
        /// true only if showApplyToAll was true and the box was checked when the dialog closed.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, bool showApplyToAll, out bool applyToAll)
        {
            return InternalShow(null, messageBoxText, null, MessageBoxButton.OK, MessageBoxImage.None, showApplyToAll, out applyToAll);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, bool showApplyToAll, out bool applyToAll)
        {
            return InternalShow(null, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None, showApplyToAll, out applyToAll);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, bool showApplyToAll, out bool applyToAll)
        {
            return InternalShow(owner, messageBoxText, null, MessageBoxButton.OK, MessageBoxImage.None, showApplyToAll, out applyToAll);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, bool showApplyToAll, out bool applyToAll)
        {
            return InternalShow(null, messageBoxText, caption, button, MessageBoxImage.None, showApplyToAll, out applyToAll);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, bool showApplyToAll, out bool applyToAll)
        {
            return InternalShow(owner, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None, showApplyToAll, out applyToAll);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, bool showApplyToAll, out bool applyToAll)
        {
            return InternalShow(null, messageBoxText, caption, button, icon, showApplyToAll, out applyToAll);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, bool showApplyToAll, out bool applyToAll)
        {
            return InternalShow(owner, messageBoxText, caption, button, MessageBoxImage.None, showApplyToAll, out applyToAll);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, bool showApplyToAll, out bool applyToAll)
        {
            return InternalShow(owner, messageBoxText, caption, button, icon, showApplyToAll, out applyToAll);
        }

        /// <summary>
        /// Shared worker for every Show overload; it owns the dialog instance from creation until
        /// ShowDialog returns, and reads Result and the checkbox only after that.
        /// </summary>
        private static MessageBoxResult InternalShow(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, bool showApplyToAll, out bool applyToAll)
        {
            StyleMessageBox dialog = new StyleMessageBox();
            // With no owner given, the dialog is parented to the framework's main window, or to
            // the WPF application's main window when the framework has none.
            if (owner == null)
            {
                if (MonetApplication.Me.MainWindow == null)
                    owner = App.Current.MainWindow;
                else
                    owner = MonetApplication.Me.MainWindow;
            }

            dialog.Owner = owner;
            // Null and empty captions both fall back to the product name: caption "" gives
            // ConfigReader.ProductName, while "Save" stays "Save".
            if (caption != null)
                dialog.Title = (caption.Length > 0) ? caption : ConfigReader.ProductName;
            else
                dialog.Title = ConfigReader.ProductName;

            dialog.PH_Text.Text = messageBoxText;

            // Each case reveals one button panel, focuses its default button and sets the Result
            // returned if the dialog closes without a click: OK for OK, Cancel for OKCancel and
            // YesNoCancel, No for YesNo. Any other value shows no panel and leaves Result at None.
            switch (button)
            {
                case MessageBoxButton.OK:
                    dialog.PH_OK.Visibility = Visibility.Visible;
                    dialog.Btn_OK_Default.Focus();
                    dialog.Result = MessageBoxResult.OK;
                    break;
                case MessageBoxButton.OKCancel:
                    dialog.PH_OKCancel.Visibility = Visibility.Visible;
                    dialog.Btn_OKCancel_Default.Focus();
                    dialog.Result = MessageBoxResult.Cancel;
                    break;
                case MessageBoxButton.YesNo:
                    dialog.PH_YesNo.Visibility = Visibility.Visible;
                    dialog.Btn_YesNo_Default.Focus();
                    dialog.Result = MessageBoxResult.No;
                    break;
                case MessageBoxButton.YesNoCancel:
                    dialog.PH_YesNoCancel.Visibility = Visibility.Visible;
                    dialog.Btn_YesNoCancel_Default.Focus();
                    dialog.Result = MessageBoxResult.Cancel;
                    break;
            }
            // None collapses the icon; the other four cases load themed images from resources.
            // MessageBoxImage.Error and Stop share Hand's value, Information shares Asterisk's and
            // Warning shares Exclamation's, so they land in these cases too.
            switch (icon)
            {
                case MessageBoxImage.None:
                    dialog.PH_Icon.Visibility = Visibility.Collapsed;
                    break;
                case MessageBoxImage.Hand:
                    dialog.PH_Icon.Source = dialog.FindResource("StyleMessageBox_imgError") as ImageSource;
                    break;
                case MessageBoxImage.Question:
                    dialog.PH_Icon.Source = dialog.FindResource("StyleMessageBox_imgQuestion") as ImageSource;
                    break;
                case MessageBoxImage.Asterisk:
                    dialog.PH_Icon.Source = dialog.FindResource("StyleMessageBox_imgInfo") as ImageSource;
                    break;
                case MessageBoxImage.Exclamation:
                    dialog.PH_Icon.Source = dialog.FindResource("StyleMessageBox_imgWarning") as ImageSource;
                    break;
            }
            dialog.chkApplyToAll.Visibility = showApplyToAll ? Visibility.Visible : Visibility.Collapsed;


            // Blocks until a button handler sets DialogResult or the window is closed, for example
            // by Escape.
            dialog.ShowDialog();

            // IsChecked is a nullable bool, so an indeterminate checkbox counts as unchecked.
            applyToAll = showApplyToAll ? (dialog.chkApplyToAll.IsChecked ?? false) : false;
            return dialog.Result;
        }

        /// <summary>
        /// Setting DialogResult closes the modal window and returns from ShowDialog; Result is
        /// written first so InternalShow reads the clicked answer.
        /// </summary>
        private void OnOK(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.OK;
            DialogResult = true;
        }

        /// <summary>
        /// DialogResult is true here as well; callers learn the choice only through Result, never
        /// through the value of ShowDialog.
        /// </summary>
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Cancel;
            DialogResult = true;
        }

        private void OnYes(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Yes;
            DialogResult = true;
        }

        private void OnNo(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.No;
            DialogResult = true;
        }

        /// <summary>
        /// Escape closes without changing Result, so the fallback set in InternalShow is returned,
        /// e.g. No for a YesNo dialog. Marking the key handled stops it from routing further.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
                e.Handled = true;
            }
        }

    }

}
