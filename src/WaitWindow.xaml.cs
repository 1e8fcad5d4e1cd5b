/*
 * Shows a modal wait dialog while an external process edits a file. The file is set through
 * FilePath and the process through SetProcessInfo, and both must be set before the window loads.
 * On load, the process starts and a file watcher is armed. The watcher's handler only sets a flag,
 * and a dispatcher timer polls that flag on the UI thread. When the flag is set, the dialog closes
 * with a true result. Cancel runs the same process again with an extra argument and closes with
 * false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.IO;
using System.Diagnostics;
using PAShell.CommonWindow;


namespace PAShell
{
    public partial class WaitWindow : Window
    {
        private Process _process;
        private string _filepath;
        private bool _bNewProcess;
        private DispatcherTimer _timer;
        private bool _EditComplete;
        public string FilePath
        {
            set 
            {
                _filepath = value;
            }

            get
            {
                return _filepath;
            }

        }

        FileSystemWatcher watcher = new FileSystemWatcher();
        int _tickTime = 10;
        
        public WaitWindow()
        {
            this.InitializeComponent();

            this.Title = "Wait Window";
            this.txtMessage.Text = "Waiting...";
            this._process = new Process();
        }

        public WaitWindow(string strTitle, string strMessage)
        {
            this.InitializeComponent();

            this.Title = strTitle;
            this.txtMessage.Text = strMessage;
            this._process = new Process();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _EditComplete = false;
            _process.Start();
            SetFileWatcher();

            // The interval is 10 × 40 = 400 milliseconds; setting DialogResult requires the window
            // to be shown with ShowDialog.
            _timer = new DispatcherTimer(TimeSpan.FromMilliseconds(_tickTime * 40), DispatcherPriority.Normal, OnTimer, this.Dispatcher);
            _timer.Start();
        }

        private void OnTimer(object sender, EventArgs e)
        {
            if (_EditComplete)
            {
                _timer.Stop();
                this.DialogResult = true;
            }

        }

        public void SetProcessInfo(ProcessStartInfo psi)
        {
            _process.StartInfo = psi;
        }

        private void SetFileWatcher()
        {
            // With no path nothing is watched, so the timer never sees completion and only Cancel
            // closes the window.
            if (FilePath == null || FilePath == "")
            {
                StyleMessageBox.Show("Invalid File path.");
                return;
            }

            string directory = System.IO.Path.GetDirectoryName(FilePath);
            string file = System.IO.Path.GetFileName(FilePath);


            /* Watch for changes in LastAccess and LastWrite times. */
            watcher.Path = directory;
            // Only the named file in its directory is watched, and a change, creation or deletion
            // all count as the edit finishing.
            watcher.NotifyFilter = NotifyFilters.LastAccess | NotifyFilters.LastWrite;
            /* Only watch the edited file. */
            watcher.Filter = file;

            /* Add event handlers. */
            watcher.Changed += new FileSystemEventHandler(OnFileChanged);
            watcher.Created += new FileSystemEventHandler(OnFileChanged);
            watcher.Deleted += new FileSystemEventHandler(OnFileChanged);


            /* Begin watching. */
            watcher.EnableRaisingEvents = true;
        }


        private void OnFileChanged(object source, FileSystemEventArgs e)
        {
            // Watcher events arrive on a pool thread, so this only sets a flag that OnTimer reads
            // on the UI thread.
            _EditComplete = true;
        }

        private void OnBtnCancel(object sender, RoutedEventArgs e)
        {
            try
            {
                _timer.Stop();
                // The same start info is reused with the cancel switch appended; any failure,
                // including a timer not yet created, is ignored so the window still closes.
                _process.StartInfo.Arguments += " -cancel";
                _process.Start();
            }
            catch (Exception)
            {
            }

            this.DialogResult = false;
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            if (_timer != null)
            {
                _timer.Stop();
            }
            watcher.EnableRaisingEvents = false;
            watcher.Changed -= OnFileChanged;
            watcher.Created -= OnFileChanged;
            watcher.Deleted -= OnFileChanged;
            watcher.Dispose();
            // Disposing the Process releases its handle without ending the external program.
            _process.Dispose();
            base.OnClosed(e);
        }
    }
}
