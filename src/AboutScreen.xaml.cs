using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using PAShell.PASystem;

namespace PAShell
{
    /// <summary>
    /// Interaction logic for AboutScreen.xaml
    /// </summary>
    public partial class AboutScreen : Window
    {
        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public AboutScreen()
        {
            InitializeComponent();

            Title = "About " + ConfigReader.AssemblyTitle;
            // Takes the last space-separated word of the product name and keeps its leading space.
            // For "Sample Home" the last space is at index 6, so Substring(6) yields " Home".
            // TrimEnd runs first so that a trailing space does not make the last word empty.
            string trimmedEditionName = ConfigReader.ProductName;
            trimmedEditionName = trimmedEditionName.TrimEnd();
            int pos = trimmedEditionName.LastIndexOf(" ");
            trimmedEditionName = trimmedEditionName.Substring(pos);
            if (ConfigReader.AssemblyTitle.Contains("Essentials"))
            {
                trimmedEditionName = "ESSENTIALS";

                // TryFindResource returns null when the key is missing, so the background from the
                // markup stays in place instead of an exception being thrown.
                ImageSource aimg = TryFindResource("OPE_AboutImg") as ImageSource;
                if (aimg != null)
                {
                    imgAboutBackground.Source = aimg;
                }

                textEdition.Visibility = Visibility.Hidden;
                txtCopyRight.Foreground = new SolidColorBrush(Colors.White);
                lblVersion.Foreground = new SolidColorBrush(Colors.White);
            }

            if (ConfigReader.AssemblyTitle.Contains("T-Shirt"))
            {
                trimmedEditionName = "EXPRESS";

                ImageSource timg = TryFindResource("TS_AboutImg") as ImageSource;
                if (timg != null)
                {
                    imgAboutBackground.Source = timg;
                }

                textEdition.Visibility = Visibility.Hidden;
                txtSubLogo.Visibility = Visibility.Hidden;
                txtCopyRight.Visibility = Visibility.Hidden;
                txtCopyRight.Foreground = new SolidColorBrush(Colors.Black);
                lblVersion.Foreground = new SolidColorBrush(Colors.Black);
            }

            if (ConfigReader.AssemblyTitle.Contains("Photo Projects"))
            {
                trimmedEditionName = "ESSENTIALS";

                ImageSource pimg = TryFindResource("PP2_AboutImg") as ImageSource;
                if (pimg != null)
                {
                    imgAboutBackground.Source = pimg;
                }

                textEdition.Visibility = Visibility.Hidden;
                txtSubLogo.Visibility = Visibility.Hidden;

            }

            // This block and the next three do not assign trimmedEditionName, so the edition word
            // stays as derived from the product name; they still hide the caption.
            if (ConfigReader.AssemblyTitle.Contains("Creativity"))
            {
                ImageSource pimg = TryFindResource("PCS_AboutImg") as ImageSource;
                if (pimg != null)
                {
                    imgAboutBackground.Source = pimg;
                }

                textEdition.Visibility = Visibility.Hidden;
                txtSubLogo.Visibility = Visibility.Hidden;
                txtCopyRight.Visibility = Visibility.Hidden;
                txtCopyRight.Foreground = new SolidColorBrush(Colors.White);
                lblVersion.Foreground = new SolidColorBrush(Colors.White);
            }

            if (ConfigReader.AssemblyTitle.Contains("Photo Studio"))
            {
                ImageSource pimg = TryFindResource("PAPS_AboutImg") as ImageSource;
                if (pimg != null)
                {
                    imgAboutBackground.Source = pimg;
                }

                textEdition.Visibility = Visibility.Hidden;
                txtSubLogo.Visibility = Visibility.Hidden;
                txtCopyRight.Visibility = Visibility.Hidden;
                txtCopyRight.Foreground = new SolidColorBrush(Colors.White);
                lblVersion.Foreground = new SolidColorBrush(Colors.White);
            }
            if (ConfigReader.AssemblyTitle.Contains("Collages"))
            {
                ImageSource pimg = TryFindResource("PACCM_AboutImg") as ImageSource;
                if (pimg != null)
                {
                    imgAboutBackground.Source = pimg;
                }

                textEdition.Visibility = Visibility.Hidden;
                txtSubLogo.Visibility = Visibility.Hidden;
                txtCopyRight.Visibility = Visibility.Hidden;
                txtCopyRight.Foreground = new SolidColorBrush(Colors.White);
                lblVersion.Foreground = new SolidColorBrush(Colors.White);
            }
            if (ConfigReader.AssemblyTitle.Contains("Newsletters"))
            {
                ImageSource pimg = TryFindResource("SNFM_About") as ImageSource;
                if (pimg != null)
                {
                    imgAboutBackground.Source = pimg;
                }

                textEdition.Visibility = Visibility.Hidden;
                txtSubLogo.Visibility = Visibility.Hidden;
                txtCopyRight.Visibility = Visibility.Hidden;

            }
            // Spreads the edition word into letter-spaced capitals: " Home" becomes " HOME", each
            // character followed by a space gives "  H O M E ", and the suffix makes "  H O M E
            // E D I T I O N". The leading space kept by Substring stays in the result.
            trimmedEditionName = trimmedEditionName.ToUpper();
            string textPrintStudio = "";
            foreach (char chr in trimmedEditionName)
            {
                textPrintStudio += chr.ToString();
                textPrintStudio += " ";
            }

            textPrintStudio += "  E D I T I O N";

            // This test comes after the caption is built so that it can blank the whole caption,
            // not just override the edition word.
            if (ConfigReader.AssemblyTitle.Contains("Scrapbooks"))
            {
                textPrintStudio = "";
                ImageSource simg = TryFindResource("Scraps_AboutImg") as ImageSource;
                if (simg != null)
                {
                    imgAboutBackground.Source = simg;
                }

                textEdition.Visibility = Visibility.Hidden;
                txtSubLogo.Visibility = Visibility.Hidden;
                txtCopyRight.Visibility = Visibility.Hidden;

            }

            // The text is assigned even when an earlier block hid textEdition, so the hidden
            // element still holds the computed string.
            textEdition.Text = textPrintStudio;

            lblVersion.Content = ConfigReader.GetProductVersionStringFromAssemblyInfo();
                     
            // This block runs last, so for this configuration it hides the caption, sub-logo and
            // version panel whatever the title tests set. Unlike TryFindResource, FindResource
            // throws when the key is absent, so ProjStudioLogo must be resolvable.
            if (ConfigReader.AssemblyConfiguration == "PE")
            {
                ImageSource logopimg = FindResource("ProjStudioLogo") as ImageSource;
                imgLogo.Source = logopimg;

                textEdition.Visibility = Visibility.Hidden;
                txtSubLogo.Visibility = Visibility.Hidden;
                versionPanel.Visibility = Visibility.Hidden;
            }
            
            // Escape closes the window and marks the key handled so it does not route further.
            KeyDown += new KeyEventHandler(AboutScreen_KeyDown);
        }

        private void AboutScreen_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Closes without setting DialogResult.
        /// </summary>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        
        #endregion
    }
}
