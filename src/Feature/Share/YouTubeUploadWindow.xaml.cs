/*
 * Shows upload progress in a window and then reports how the upload ended. The constructor starts
 * a 100 ms background dispatcher timer that stops when the window closes, sets the status to
 * NotAttempted, and binds a delegate to the progress bar's SetValue so that Update can push values
 * through the dispatcher. DoUploadToYouTube checks the file and puts the progress bar into
 * indeterminate mode. AnalyzeUploadResults reads the status and URL under a lock, hides the
 * window, shows the matching results window or message, then returns focus to the owner and
 * closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using PAShell.CommonWindow;
using System.Windows.Forms;
using System.Net.NetworkInformation;

namespace PAShell.Feature.Share
{
    /// <summary>
    /// Interaction logic for YouTubeUploadWindow.xaml
    /// </summary>
    public partial class YouTubeUploadWindow : Window
    {
        private const string developerKey = "YOUR_YOUTUBE_DEVELOPER_KEY";
        private delegate void UpdateProgressBarDelegate(DependencyProperty dp, Object value);
        private UpdateProgressBarDelegate updatePbDelegate;
        private delegate void AnalyzeUploadResultsDelegate();
        private AnalyzeUploadResultsDelegate analyzeUploadResultsDelegate;
        private string videoID = "";
        private System.Windows.Threading.DispatcherTimer _timer;
        /// <summary>
        /// Outcome of an upload; the constructor and DoUploadToYouTube both start it at
        /// NotAttempted.
        /// </summary>
        private enum PAUploadStatus
        {
            Success,
            Failed,
            IncorrectCredentials,
            NotAttempted
        }
        private PAUploadStatus m_uploadStatus;
        /// <summary>
        /// Lock object taken in AnalyzeUploadResults so that m_uploadStatus and m_strVideoUrl are
        /// read as one pair.
        /// </summary>
        private object m_uploadStatusLock;
        private string m_strVideoUrl;

        public YouTubeUploadWindow()
        {
            InitializeComponent();

            _timer = new System.Windows.Threading.DispatcherTimer(TimeSpan.FromMilliseconds(100),
                System.Windows.Threading.DispatcherPriority.Background,
                new EventHandler(OnUploadStatusBarChanged),
                Dispatcher);
            _timer.Start();
            // Stopping the timer on close keeps its ticks from outliving the window.
            Closed += (s, e) => _timer.Stop();

            m_uploadStatus = PAUploadStatus.NotAttempted;
            // Binding SetValue once lets Update call it through Dispatcher.Invoke, passing the
            // dependency property and the value as arguments.
            updatePbDelegate = new
                UpdateProgressBarDelegate(_progressBar.SetValue);
            m_uploadStatusLock = new object();
        }

        void OnUploadStatusBarChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Sets the progress bar value through the dispatcher.
        /// </summary>
        /// <param name="value"></param>
        public void Update(int value)
        {
            // Invoke blocks until the dispatcher runs the call at Background priority; the int is
            // cast to double because ValueProperty is a double property and the value travels as
            // object, so Update(40) sets Value to 40.0.
            Dispatcher.Invoke(updatePbDelegate,
            System.Windows.Threading.DispatcherPriority.Background,
              new object[] { System.Windows.Controls.ProgressBar.ValueProperty, (double)value });
        }

        public bool DoUploadToYouTube(string username, string password, string videoTitle, string videoDescription, string file)
        {
            this.Visibility = Visibility.Visible;
            // The window is already visible when a missing file makes this return false, and the
            // progress bar is then left as it was.
            if (!File.Exists(file))
            {
                return false;
            }
            _progressBar.Visibility = Visibility.Visible;
            // Indeterminate mode shows activity without a known percentage.
            _progressBar.IsIndeterminate = true;
            _progressBar.IsEnabled = true;
            m_uploadStatus = PAUploadStatus.NotAttempted;
            return true;
        }


        /// <summary>
        /// Shows the outcome of the upload and closes the window.
        /// </summary>
        void AnalyzeUploadResults()
        {
            string strVideoUrl = null;
            PAUploadStatus uploadStatus;
            lock (m_uploadStatusLock)
            {
                uploadStatus = m_uploadStatus;
                strVideoUrl = m_strVideoUrl;
            }

            // A success with no URL is treated as a failure, because the results window is built
            // from the URL.
            if (string.IsNullOrEmpty(strVideoUrl) && uploadStatus == PAUploadStatus.Success)
                uploadStatus = PAUploadStatus.Failed;

            // Hiding first keeps this window from sitting over the results window or the message
            // box.
            this.Hide();
            switch (uploadStatus)
            {
                case PAUploadStatus.Success:
                    {
                        YouTubeUploadResultsWindow youTubeUploadResultsWindow = new YouTubeUploadResultsWindow(strVideoUrl);
                        youTubeUploadResultsWindow.Owner = this.Owner;
                        youTubeUploadResultsWindow.Focus();
                        youTubeUploadResultsWindow.Show();
                    }
                    break;
                case PAUploadStatus.IncorrectCredentials:
                    StyleMessageBox.Show(App.StrDict["strUsrPswWrong"], App.StrDict["strError"]);
                    break;
                case PAUploadStatus.Failed:
                    StyleMessageBox.Show(App.StrDict["strUploadErr"], App.StrDict["strError"]);
                    break;
                // NotAttempted shows nothing and goes straight on to closing.
                case PAUploadStatus.NotAttempted:
                    break;
            }
            // Focus goes back to the owner before this window closes.
            this.Owner.Focus();
            this.Close();
        }
    }
}
