/*
 * Waits modally until the sync named by syncContents reports completion: once loaded, a
 * DispatcherTimer polls the matching Shell flag every 100 ms and closes the window with
 * DialogResult true once the flag is set. syncContents must be assigned before the window loads.
 */
using System;
using System.Windows;

namespace PAShell.Feature.CheckESDContent
{
    /// <summary>
    /// Interaction logic for ContentWaitSync.xaml
    /// </summary>
    public partial class ContentWaitSync : Window
    {
        // Constructor.
        public ContentWaitSync()
        {
            InitializeComponent();
        }

        //To indicate which content will be sync.
        public string syncContents = string.Empty;

        //Define a Timer
        System.Windows.Threading.DispatcherTimer _timer;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Animation timer
            this._timer = new System.Windows.Threading.DispatcherTimer(
                    TimeSpan.FromMilliseconds(100),
                    System.Windows.Threading.DispatcherPriority.Send,
                    new EventHandler(OnTimer),
                    this.Dispatcher);
            this._timer.Start();
            // Stops polling if the window closes another way, so a later tick cannot set
            // DialogResult on a closed window.
            this.Closed += (s, args) => this._timer.Stop();
        }
        /// <summary>
        /// Timer's implementing functions.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTimer(object sender, EventArgs e)
        {
            // Only "layouts", "graphics" and "bgraphics" are recognised; any other value keeps the
            // window waiting.
            if (("layouts" == syncContents && Shell.layoutSyncFinished) ||
                ("graphics" == syncContents && Shell.graphicSyncFinished) || 
                ("bgraphics" == syncContents && Shell.bonusGraphicsSyncFinished))
            {
                this._timer.Stop();
                this.DialogResult = true;
            }
        }
    }
}
