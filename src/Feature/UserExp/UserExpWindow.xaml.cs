/*
 * A dialog for joining or declining a user experience program, with the privacy statement shown
 * beside the choice. The constructor hides the logo in the "PE" configuration and loads the
 * statement. The JoinUserExp setter and the two Checked handlers keep the radio buttons and _join
 * in step, and the caller reads JoinUserExp after OK.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.IO;
using System.Reflection;

namespace PAShell.Feature.UserExp
{
    /// <summary>
    /// Interaction logic for UserExpWindow.xaml
    /// </summary>
    public partial class UserExpWindow : Window
    {
        #region Constructors

        public UserExpWindow()
        {
            InitializeComponent();
            if (Shell.Configuration == "PE")
            {
                imgLogo.Visibility = Visibility.Collapsed;
            }
            LoadRTFDoc();
        }
        #endregion
        private void LoadRTFDoc()
        {
            // Get the path to the folder where the assembly is located
            string folder = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // Location is the assembly's full file path, so its directory is the folder where the
            // statement is looked for.
            folder = Path.GetDirectoryName(folder);

            //  Get the privacy statement rtf file
            string rtfFile = folder + "\\Privacy Statement.rtf";

            if (File.Exists(rtfFile))
            {
                TextRange textRange = new TextRange(rtfboxPrivacyDoc.Document.ContentStart, rtfboxPrivacyDoc.Document.ContentEnd);
                FileStream stream = new FileStream(rtfFile, FileMode.Open, FileAccess.Read);
                // Replaces the whole content of the rich text box, from ContentStart to
                // ContentEnd, with the RTF file.
                textRange.Load(stream, DataFormats.Rtf);
                stream.Close();
            }
            else
            {
                // A missing file only shows a message, and the dialog still opens with an empty
                // document.
                CommonWindow.StyleMessageBox.Show(App.StrDict["strNotFoundPrivacyStatement"]);
            }
        }

        #region Properties

        private bool _join;
        public bool JoinUserExp
        {
            get { return _join;
            }
            set { _join = value;
                  // Both buttons are set so that they always show opposite states.
                  rdoJoin.IsChecked = _join;
                  rdoDecline.IsChecked = !_join;
                }
        }

        #endregion

        #region Event handlers

        private void OnOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        /// <summary>
        /// Each Checked handler unchecks the other button, so only one choice is marked and _join
        /// matches it.
        /// </summary>
        private void OnJoinChecked(object sender, RoutedEventArgs e)
        {
            _join = true;
            rdoDecline.IsChecked = false;
        }
        private void OnDeclineChecked(object sender, RoutedEventArgs e)
        {
            _join = false;
            rdoJoin.IsChecked = false;
        }

        // Esc key to close this Window
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false, the same as
            // Cancel.
            if (e.Key == Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }
        }
        #endregion
    }
}
