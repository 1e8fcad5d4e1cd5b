/*
 * Runs a batch pass that opens every .lyt template under a chosen folder, including subfolders,
 * resets its calendar date range and saves it again, then lists the templates that failed. The
 * static Proceed entry point picks and checks the folder, collects the files and shows this window
 * modally. When the window loads, a BackgroundWorker walks the files on a pool thread. It hands
 * each view's creation and teardown to the UI dispatcher and records failures in a locked list. On
 * completion that list is copied into the bound log. Cancellation, from the button or from closing
 * the window, is checked only between files.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;
using MonetFramework;
using MonetEngine;
using MonetData.ObjectProperty.ElementProperty;
using System.ComponentModel;
using PAShell.CommonWindow;
using System.Collections.ObjectModel;

namespace PAShell.Feature.Batch {
    /// <summary>
    /// Interaction logic for BatchResaveCalendars.xaml
    /// </summary>
    public partial class BatchResaveCalendars : Window {
        /// <summary>
        /// Files to process, set once by the constructor; the worker reports each file's index plus
        /// one as the progress count.
        /// </summary>
        private FileInfo[] _files;

        /// <summary>
        /// Bound to the log only in the completion handler; it is filled from _resultsInWorker,
        /// which the worker thread writes under a lock.
        /// </summary>
        private ObservableCollection<string> _results = new ObservableCollection<string>();
        private List<string> _resultsInWorker = new List<string>();

        private BackgroundWorker _worker = new BackgroundWorker();
        /// <summary>
        /// Both flags are set by the worker thread; once either is true, Closing and OnCancel let
        /// the window close instead of asking to cancel.
        /// </summary>
        private bool _isCanceled;
        private bool _isCompleted;
        /// <summary>
        /// Written by the worker just before ReportProgress and read by the ProgressChanged handler
        /// on the UI thread.
        /// </summary>
        private string _statusText; // status information

        public BatchResaveCalendars(FileInfo[] files) {
            this.InitializeComponent();

            _files = files;

            // Processing starts from Loaded, so the worker begins only after the window is shown.
            this.Loaded += new RoutedEventHandler(BatchResaveCalendars_Loaded);
            this.Closing += new CancelEventHandler(BatchResaveCalendars_Closing);
        }

        /// <summary>
        /// While the worker is running, the close is always refused; a Yes answer only requests
        /// cancellation, and the user closes the window after the worker stops.
        /// </summary>
        void BatchResaveCalendars_Closing(object sender, CancelEventArgs e) {
            if(_isCanceled || _isCompleted)
                return;

            // Set before the prompt, so a No answer also keeps the window open.
            e.Cancel = true;
            if(MessageBoxResult.No == StyleMessageBox.Show("Do you want to cancel the processing?", "Confirm", MessageBoxButton.YesNo))
                return;

            _worker.CancelAsync();
        }

        void BatchResaveCalendars_Loaded(object sender, RoutedEventArgs e) {
            this.RealProceed();
        }

        private void RealProceed() {
            // initialize the Background Worker
            _worker.DoWork += new DoWorkEventHandler(_worker_DoWork);
            _worker.ProgressChanged += new ProgressChangedEventHandler(_worker_ProgressChanged);
            _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_worker_RunWorkerCompleted);
            // ReportProgress throws InvalidOperationException unless this is true, and CancelAsync
            // needs WorkerSupportsCancellation for the same reason.
            _worker.WorkerReportsProgress = true;
            _worker.WorkerSupportsCancellation = true;
            _worker.RunWorkerAsync();
        }

        public static void Proceed() {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            dlg.Description = "Select Calendars Location:\r\nIt will open and save the selected folder recursively of .lyt files.";

            if(dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) {
                return;
            }

            string strPath = dlg.SelectedPath;

            if(!Directory.Exists(strPath)) {
                StyleMessageBox.Show(strPath + "\r\n\r\nDoes not exist.");
                return;
            }

            DirectoryInfo dir = new DirectoryInfo(strPath);

            // AllDirectories includes every subfolder, so templates nested at any depth are
            // resaved.
            FileInfo[] files = dir.GetFiles("*.lyt", SearchOption.AllDirectories);
            if(files.Length == 0) {
                StyleMessageBox.Show("The selected folder does not contain template files.");
                return;
            }

            if(StyleMessageBox.Show("Proceed with this directory?\r\n\r\n" + strPath, "Confirm", MessageBoxButton.YesNo) == MessageBoxResult.No) {
                return;
            }

            BatchResaveCalendars dlgMain = new BatchResaveCalendars(files);
            // Blocks until the batch window is closed.
            dlgMain.ShowDialog();
        }

        private void WriteNewLineInWorker(string newline) {
            // Locked because the worker thread adds lines while the completion handler reads the
            // list.
            lock(_resultsInWorker) {
                _resultsInWorker.Add(newline);
            }
        }

        /// <summary>
        /// Runs on a pool thread, so every step that touches the view goes through
        /// Dispatcher.Invoke, which waits for the UI thread to finish it before the loop goes on.
        /// </summary>
        private void _worker_DoWork(object sender, DoWorkEventArgs e) {
            for(int i = 0; i < _files.Length; ++i) {
                FileInfo fi = _files[i];

                // check event
                if(_worker.CancellationPending) {
                    e.Cancel = true;
                    _isCanceled = true;
                    return;     // directly return
                }

                // perform main work
                try {
                    // Tears down the previous file's view first, so _viewHolder never holds more
                    // than one view.
                    App.Shell.Dispatcher.Invoke(new DestroyViewDelegate(this.DestroyView));

                    // report progress
                    _statusText = "Processing... [" + fi.FullName + "]";
                    // The percentage is always 0; the user state is the 1-based count, so the
                    // third file reports 3.
                    _worker.ReportProgress(0, i + 1);

                    // open the template and save it immediately
                    MonetEngine.MonetDocument doc = MonetEngine.MonetDocument.OpenDocument(fi.FullName, true);
                    App.Shell.Dispatcher.Invoke(new CreateViewDelegate(this.CreateView), doc);
                    // A failed save is turned into an exception so it reaches the same catch as
                    // open or view errors, and the file is logged as failed.
                    if(!doc.Save()) {
                        doc.Close();
                        throw new Exception();
                    }
                }
                catch {
                    WriteNewLineInWorker("*** Failed *** [" + fi.FullName + "]");
                }
            }

            // Reached only when the loop runs through every file without a cancel.
            _isCompleted = true;
            return;
        }

        private delegate void CreateViewDelegate(MonetEngine.MonetDocument doc);

        /// <summary>
        /// Hosts the view in _viewHolder and calls UpdateLayout before the calendar calls. It then
        /// resets the calendar's date range with Shell.InitCalendarDates, based on the current date
        /// and calendar type. Any error here is swallowed, so the document is still saved.
        /// </summary>
        private void CreateView(MonetEngine.MonetDocument doc) {
            MonetEngine.MonetView view = MonetEngine.MonetView.CreateView(doc, false);
            _viewHolder.Child = view;
            this.UpdateLayout();
            view.DisableWindow();

            try {
                view.CalendarController.SelectCalendarOnPage();
                MonetCalendar mc = view.CalendarController.GetCalendarProperties();
                if(mc != null) {
                    DateTime startday = DateTime.Now;
                    DateTime beginDate, endDate;
                    DayOfWeek beginWeek;
                    Shell.InitCalendarDates(mc.CalendarType, startday, out beginWeek, out beginDate, out endDate);
                    view.CalendarController.DoSetCalendarDateRange(beginDate, endDate, beginWeek);
                }
            }
            catch {
            }
        }

        private delegate void DestroyViewDelegate();

        private void DestroyView() {
            // The view is null for the first file, so nothing is destroyed then.
            MonetEngine.MonetView view = _viewHolder.Child as MonetEngine.MonetView;
            if(view != null) {
                view.Destory(true, false);
                _viewHolder.Child = null;
            }
        }

        private void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // The count comes from the failure list; for example, two failures after a full pass
            // read "Completed with 2 templates not successfully resaved."
            _txtStatus.Text = ((_isCanceled) ? "Canceled" : "Completed") + " with " + _resultsInWorker.Count + " templates not successfully resaved.";

            _log.ItemsSource = null;
            lock(_resultsInWorker) {
                // Starting at _results.Count appends only lines not already copied, and detaching
                // ItemsSource first avoids updating the bound list once per line.
                for(int i = _results.Count; i < _resultsInWorker.Count; ++i) {
                    _results.Add(_resultsInWorker[i]);
                }
            }
            _log.ItemsSource = _results;

            if(_results.Count > 0) {
                _paneErrorList.Visibility = Visibility.Visible;
            }

            // After this, OnCancel sees a finished flag and closes the dialog with a true
            // DialogResult.
            _btnCancel.Content = "OK";
        }

        private void _worker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            _txtStatus.Text = _statusText;
            // UserState is the boxed int passed to ReportProgress; for file 3 of 10 this shows
            // "Status:" then "3 / 10".
            _txtStatusCounter.Text = "Status: \r\n" + ((int)e.UserState).ToString() + " / " + _files.Length.ToString();
        }

        /// <summary>
        /// Before the worker finishes, this only requests cancellation; the worker stops at the
        /// next file boundary and the completion handler then changes the button to OK.
        /// </summary>
        private void OnCancel(object sender, RoutedEventArgs e) {
            if(_isCanceled || _isCompleted) {
                DialogResult = true;
                return;
            }
            _btnCancel.Content = "cancelling...";
            _worker.CancelAsync();
        }

        private void OnCopyResult(object sender, RoutedEventArgs e) {
            StringBuilder sb = new StringBuilder();
            // Copies only the failure lines, one per line, as plain text.
            foreach(string str in _results) {
                sb.AppendLine(str);
            }
            Clipboard.Clear();
            Clipboard.SetText(sb.ToString(), TextDataFormat.Text);
        }
    }
}
