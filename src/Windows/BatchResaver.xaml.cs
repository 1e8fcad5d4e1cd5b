/*
 * Opens and re-saves layout template files in bulk while showing progress. Proceed lets the user
 * pick a folder, collects its .lyt files recursively, drops blank and calendar paths, and shows
 * this window modally. On load a BackgroundWorker opens and saves each file and logs failures to a
 * locked list, which the UI copies into the bound log when the run ends. Cancel or closing during
 * the run only requests cancellation, which the worker honours between files.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using MonetEngine;
using MonetData.Enum;

using MessageBox = PAShell.CommonWindow.StyleMessageBox;
using Forms = System.Windows.Forms;

namespace PAShell.Windows
{
    public partial class BatchResaver : Window
    {
        #region Properties

        private BackgroundWorker _worker = new BackgroundWorker();
        private FileInfo[] _files = null;
        /// <summary>
        /// Both flags are written by the worker and read by the UI handlers to decide whether the
        /// window may close.
        /// </summary>
        private bool _isCanceled = false;
        private bool _isCompleted = false;
        /// <summary>
        /// Written by the worker just before each ReportProgress call and displayed by
        /// _worker_ProgressChanged.
        /// </summary>
        private string _statusText;

        /// <summary>
        /// Failure lines are added on the worker thread under a lock; _results is the UI-bound copy
        /// filled at completion.
        /// </summary>
        private List<string> _resultsInWorker = new List<string>();
        private ObservableCollection<string> _results = new ObservableCollection<string>();

        #endregion

        #region Constructor

        public BatchResaver(FileInfo[] files)
        {
            InitializeComponent();

            this._files = files;
            this.Loaded += new RoutedEventHandler(BatchResaver_Loaded);
            this.Closing += new CancelEventHandler(BatchResaver_Closing);
        }

        void BatchResaver_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // After the run ends the window closes normally. While it runs, the close is always
            // vetoed and a Yes only requests cancellation, so the user must close again once the
            // worker stops.
            if (this._isCanceled || this._isCompleted) return;

            e.Cancel = true;
            if (MessageBoxResult.No == MessageBox.Show(
                "Do you want to cancel the processing?",
                "Confirm",
                MessageBoxButton.YesNo))
                return;

            this._worker.CancelAsync();
        }

        #endregion

        #region Called only once upon the activate

        void BatchResaver_Loaded(object sender, RoutedEventArgs e)
        {
            this.RealProceed();
        }


        #endregion

        #region Writing the log in worker thread

        private void WriteNewLineInWorker(string newline)
        {
            lock (this._resultsInWorker)
            {
                this._resultsInWorker.Add(newline);
            }
        }
        #endregion

        #region The real Method

        /// <summary>
        /// To Proceed batch processing 
        /// </summary>
        private void RealProceed()
        {
            this._worker.DoWork += new DoWorkEventHandler(_worker_DoWork);
            this._worker.ProgressChanged += new ProgressChangedEventHandler(_worker_ProgressChanged);
            this._worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_worker_RunWorkerCompleted);
            this._worker.WorkerReportsProgress = true;
            this._worker.WorkerSupportsCancellation = true;
            this._worker.RunWorkerAsync();
        }

        private void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            for (int i = 0; i < this._files.Length; i++)
            {
                FileInfo file = this._files[i];
                // Cancellation is checked only before each file, so a file already being saved
                // finishes first.
                if (this._worker.CancellationPending)
                {
                    e.Cancel = true;
                    this._isCanceled = true;
                    return;
                }

                MonetDocument doc = null;
                try
                {
                    this._statusText = "Processing... [" + file.FullName + "]";
                    // The percentage stays 0 and the 1-based file index travels as UserState; for
                    // example, the third of ten files shows "3 / 10".
                    this._worker.ReportProgress(0, i + 1);

                    // Calendar paths are skipped here as well as in Proceed; a skipped file counts
                    // as processed and is not logged.
                    if (!file.FullName.ToLower().Contains(@"calendars\"))
                    {
                        doc = MonetDocument.OpenDocument(file.FullName, true);

                        // A false from Save is turned into an exception so that it takes the same
                        // failure path as an open or save error.
                        if (!doc.Save()) throw new Exception("");

                        doc.Close();
                    }
                }
                catch
                {
                    if (doc != null) doc.Close();
                    this.WriteNewLineInWorker("*** Failed *** [" + file.FullName + "]");
                }
                finally
                {
                    // Runs after each file, whether it succeeded or failed, before the next one is
                    // opened.
                    GC.Collect();
                }
            }

            this._isCompleted = true;
        }

        void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The count is the number of failure lines; for example, two failed files without
            // cancellation give "Completed with 2 templates not successfully resaved."
            this._txtStatus.Text = ((this._isCanceled) ? "Canceled" : "Completed")
                + " with " + this._resultsInWorker.Count + " templates not successfully resaved.";

            // ItemsSource is detached while the collection is filled and reattached afterwards.
            // Only entries past _results.Count are copied, so existing lines are not duplicated.
            this._log.ItemsSource = null;
            lock (this._resultsInWorker)
            {
                for (int i = this._results.Count; i < this._resultsInWorker.Count; i++)
                    this._results.Add(this._resultsInWorker[i]);
            }

            this._log.ItemsSource = this._results;

            if (this._results.Count > 0) this._paneErrorList.Visibility = Visibility.Visible;

            this._btnCancel.Content = "OK";
        }

        void _worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this._txtStatus.Text = this._statusText;
            this._txtStatusCounter.Text = "Status: \r\n" + ((int)e.UserState).ToString() + " / " + this._files.Length;
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Nothing is processed unless the user picks an existing folder holding at least one .lyt
        /// file and confirms. The list passed on leaves out paths containing "00blanks" or
        /// "calendars\" in any letter case.
        /// </summary>
        public static void Proceed()
        {
            Forms.FolderBrowserDialog dlg = new Forms.FolderBrowserDialog();
            dlg.Description = "Select Layouts Location:\r\nIt will open and save the selected folder recursively of .lyt files.";

            if (dlg.ShowDialog() != Forms.DialogResult.OK) return;

            string layouts = dlg.SelectedPath;
            if (!Directory.Exists(layouts))
            {
                MessageBox.Show(layouts + "\r\n\r\nDoes not exist.");
                return;
            }

            DirectoryInfo di = new DirectoryInfo(layouts);
            FileInfo[] files = di.GetFiles("*.lyt", SearchOption.AllDirectories);

            if (files.Length == 0)
            {
                MessageBox.Show("The selected folder does not contain template files.");
                return;
            }

            if (MessageBoxResult.No == MessageBox.Show(
                "Proceed with this directory?\r\n\r\n" + layouts,
                "Confirm",
                MessageBoxButton.YesNo))
                return;

            List<FileInfo> flitFiles = new List<FileInfo>();
            foreach (FileInfo f in files)
            {
                if (!f.FullName.ToLower().Contains("00blanks") && !f.FullName.ToLower().Contains(@"calendars\"))
                    flitFiles.Add(f);
            }

            BatchResaver proceed = new BatchResaver(flitFiles.ToArray());
            proceed.ShowDialog();
        }

        #endregion

        #region Button Events

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            // Once the run has ended, the button (by then labelled OK) closes the window; before
            // that it only asks the worker to stop.
            if (this._isCanceled || this._isCompleted)
            {
                this.DialogResult = true;
                return;
            }

            this._btnCancel.Content = "cancelling...";
            this._worker.CancelAsync();
        }

        private void OnCopyResult(object sender, RoutedEventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            // Each result goes on its own line; for example, two failures become two lines of text
            // on the clipboard.
            foreach (string s in this._results)
                sb.AppendLine(s);

            System.Windows.Clipboard.Clear();
            System.Windows.Clipboard.SetText(sb.ToString(), System.Windows.TextDataFormat.Text);
        }

        #endregion

    }
}
