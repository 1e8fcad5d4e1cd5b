/*
 * A modal dialog that uses itself as its own binding source, reports OK or Cancel through
 * DialogResult, and exposes its check box through ShowReminder, whose getter inverts the check
 * state.
 */
using System.Windows;
using System.Windows.Controls;
using PAShell.PASystem;

namespace PAShell.CommonWindow
{
    /// <summary>
    /// Interaction logic for ReminderWindow.xaml
    /// </summary>
    public partial class ReminderWindow : Window
    {
        public string Message { get; set; }
        public bool ShowReminder
        {
            get
            {
                // Reads true when the box is unchecked; IsChecked.Value throws
                // InvalidOperationException if the box is in the null (indeterminate) state.
                return (!_chk.IsChecked.Value);
            }
            set
            {
                _chk.IsChecked = value;
            }
        }

        public ReminderWindow()
        {
            InitializeComponent();
            // Makes this window the binding source for its own XAML.
            DataContext = this;
            buttonOk.Focus();
            this.Title = ConfigReader.AssemblyTitle;

        }
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and makes that call
            // return this value.
            DialogResult = true;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
