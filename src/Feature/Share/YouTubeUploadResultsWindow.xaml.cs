/*
 * Shows the watch address of an uploaded YouTube video and lets the user copy it, open it with the
 * default handler or share it on Facebook; each action reads the address back from the text box.
 */
namespace PAShell.Feature.Share
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for YouTubeUploadResultsWindow.xaml
    /// </summary>
    public partial class YouTubeUploadResultsWindow : Window
    {
        public YouTubeUploadResultsWindow(string url)
        {
            this.InitializeComponent();
            // The argument is appended to the watch address as the video id.
            this.txtYouTubeURL.Text = "https://www.youtube.com/watch?v=" + url;
        }

        #region Events

        private void btnCopyURL_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Clipboard.SetText(this.txtYouTubeURL.Text);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnLaunchBrowser_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(this.txtYouTubeURL.Text);
        }

        private void btnShareOnFacebook_Click(object sender, RoutedEventArgs e)
        {
            // The sharer gets the address as u, and as t a title formatted from a string resource
            // with the product name.
            var facebookUrl = "http://www.facebook.com/sharer.php?u=" + this.txtYouTubeURL.Text +
                              "&t=" + String.Format(App.StrDict["strFacebookURLFmtPart"], PAShell.PASystem.ConfigReader.ProductName);
            System.Diagnostics.Process.Start(facebookUrl);
        }
        #endregion
    }
}
