/*
 * A window that batch-replaces a string in the text of every .lyt template under a folder and
 * writes a plain-text report of what changed. StartStopReplace checks the inputs, resets the
 * shared Status, starts a 100 ms UI timer and runs ReplaceMain asynchronously on a delegate
 * thread. ReplaceMain loads each template as XML, rewrites matching "text" elements, saves changed
 * files in place and logs each result and a final summary. The worker writes Status and reads
 * _canceling, while the UI thread reads Status on each timer tick and sets _canceling on Stop.
 * ReplaceMain_Completed collects any worker exception, stops the timer, refreshes the display once
 * more and restores the Start state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting.Messaging;
using Microsoft.Win32;
using System.Xml;

namespace PAShell.Feature.Batch
{
    /// <summary>
    /// Interaction logic for TextReplacer.xaml
    /// </summary>
    public partial class TextReplacer : Window
    {
        /// <summary>
        /// Set only through SwitchUI, which the worker calls via the Dispatcher; while true, the
        /// Start/Stop button acts as Stop.
        /// </summary>
        bool _replacing;
        /// <summary>
        /// Set by the UI thread on Stop and polled by the worker between files, so the file in
        /// progress is still finished.
        /// </summary>
        bool _canceling;
        /// <summary>
        /// Created lazily on the first run and reused; each tick copies Status into the labels and
        /// progress bar.
        /// </summary>
        DispatcherTimer _timerUpdate;

        public TextReplacer()
        {
            InitializeComponent();

            // init members
            Status = new TextReplaceStatus();
        }

        #region button click handler
        // choose the template folder to replace.
        private void ChooseSource(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            // A nonexistent path in the box is simply not preselected.
            if (Directory.Exists(edtSourcePath.Text))
                dlg.SelectedPath = edtSourcePath.Text;
            dlg.Description = "Choose the source folder";
            if (System.Windows.Forms.DialogResult.OK == dlg.ShowDialog())
            {
                edtSourcePath.Text = dlg.SelectedPath;
            }
            e.Handled = true;
        }

        // choose the file to view.
        private void ChooseReport(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.AddExtension = true;
            sfd.DefaultExt = "txt";
            sfd.Filter = "Text Files(*.txt)|*.txt";
            sfd.FilterIndex = 0;
            sfd.OverwritePrompt = true;
            sfd.RestoreDirectory = true;
            sfd.Title = "Save Report to";
            sfd.FileName = "Replace Report";
            // ShowDialog returns a nullable bool; a cancelled or closed dialog leaves the report
            // path unchanged.
            if (true == sfd.ShowDialog().GetValueOrDefault())
            {
                this.edtReportPath.Text = sfd.FileName;
            }
            e.Handled = true;
        }

        // view the report file
        private void ViewReport(object sender, RoutedEventArgs e)
        {
            if (File.Exists(this.edtReportPath.Text))
            {
                // Opens the report with the shell's default handler for its extension.
                Process.Start(this.edtReportPath.Text);
            }
        }

        #endregion button click handler

        /// <summary>
        /// Written from the worker thread and read on the UI thread by the timer and the completion
        /// callback.
        /// </summary>
        public TextReplaceStatus Status { get; private set; }

        #region start stop replacing
        private void StartStopReplace(object sender, RoutedEventArgs e)
        {
            // Stop only stops the timer and raises the flag; the worker notices it before the next
            // file, and the completion callback does the final cleanup.
            if (this._replacing)
            {
                // stop working
                _timerUpdate.Stop();
                _canceling = true;

                return;
            }

            TextReplaceParam param = new TextReplaceParam();
            param.SourcePath = this.edtSourcePath.Text;
            param.ReportPath = this.edtReportPath.Text;
            param.From = this.edtFrom.Text;
            param.To = this.edtTo.Text;

            string err;
            // Nothing starts unless CheckParam passes; its message is shown instead.
            if (CheckParam(param, out err))
            {
                // start to work
                this.Status.Reset();

                if (null == _timerUpdate)
                {
                    // The timer runs on this window's Dispatcher at Background priority, so its
                    // ticks run on the UI thread.
                    _timerUpdate = new DispatcherTimer(TimeSpan.FromMilliseconds(100),
                        DispatcherPriority.Background,
                        new EventHandler(OnTimer),
                        this.Dispatcher);
                }
                _timerUpdate.Start();

                // Cleared before the worker starts so that a Stop left over from a previous run
                // cannot end this one at once.
                _canceling = false;

                Func<TextReplaceParam, bool> dlgReplace = new Func<TextReplaceParam, bool>(this.ReplaceMain);
                // The worker runs on a thread-pool thread, and ReplaceMain_Completed is called on
                // that same thread when it ends or throws.
                dlgReplace.BeginInvoke(param, new AsyncCallback(ReplaceMain_Completed), null);
            }
            else
            {
                PAShell.CommonWindow.StyleMessageBox.Show(err);
            }
        }

        // the worker main method
        private bool ReplaceMain(TextReplaceParam param)
        {
            // Control access must go through the Dispatcher because this method runs off the UI
            // thread.
            this.Dispatcher.Invoke(new Func<bool, bool>(SwitchUI), true);

            List<string> templateList = new List<string>();
            TextReplaceSummary summary = new TextReplaceSummary();

            Status.UpdateStatus("Generating Template List...");

            // load all of the template files
            int total = 0;
            // The search is recursive, and the full list is built before any processing so that
            // the progress total is known up front.
            foreach (string file in Directory.GetFiles(param.SourcePath, "*.lyt", SearchOption.AllDirectories))
            {
                templateList.Add(file);
                total++;
            }

            Status.SetTotal(total);
            Status.UpdateStatus("Creating Report file...");
            // The report file is created or overwritten. If it cannot be opened, the exception
            // ends the worker and is shown as the status by the completion callback.
            using (StreamWriter wtr = new StreamWriter(param.ReportPath))
            {
                wtr.WriteLine("Text Replacer Report");
                wtr.WriteLine();

                // write parameters
                wtr.WriteLine("====Parameters========================================================");
                wtr.WriteLine(string.Format("Source: {0}", param.SourcePath));
                wtr.WriteLine(string.Format("Replace [{0}] with [{1}]", param.From, param.To));
                wtr.WriteLine();

                wtr.WriteLine("====Details========================================================");
                DateTime dtStart = DateTime.Now;
                wtr.WriteLine(string.Format("Started at {0}", dtStart));

                TextReplaceResult result;
                string tmp = System.IO.Path.GetTempFileName();

                Status.UpdateStatus("Processing...");
                foreach (string file in templateList)
                {
                    // Cancel is checked only between templates, so the report and summary cover
                    // just the files finished so far.
                    if (_canceling) break;

                    result = null;
                    // ProcessTemplate catches its own exceptions, so one bad template is only
                    // marked Failed and does not stop the batch.
                    ProcessTemplate(file, param, out result);
                    WriteResult(wtr, param, file, result);
                    UpdateSummary(ref summary, param, result, file);
                    Status.IncreaseDone();
                }

                //do garbage handling
                File.Delete(tmp);

                //update the status!
                if (!_canceling)
                {
                    Status.UpdateStatus("Finished");
                }
                else
                {
                    Status.UpdateStatus("Cancelled");
                }

                DateTime dtEnd = DateTime.Now;
                wtr.WriteLine();
                // The same flag picks the closing line, so a cancelled run is reported as
                // "Cancelled at" with its elapsed time.
                wtr.WriteLine(string.Format(_canceling? "Cancelled at {0}": "Finished at {0}", dtEnd));
                wtr.WriteLine(string.Format("Time Cost: {0}", dtEnd - dtStart));
                wtr.WriteLine();

                // summary
                WriteSummary(wtr, summary, param);
            }

            return true;
        }

        // write process of single file to the report file
        private void WriteResult(StreamWriter wtr, TextReplaceParam param, string path, TextReplaceResult result)
        {
            // remove the common prefix
            if (path.StartsWith(param.SourcePath))
                path = path.Substring(param.SourcePath.Length).Trim(new char[]{Path.DirectorySeparatorChar});

            wtr.WriteLine();
            wtr.WriteLine(string.Format("Template: [{0}]", path));

            // An exception after a match, for example while saving, leaves both Updated and Failed
            // true; here Failed takes precedence.
            if (result.Failed)
            {
                wtr.WriteLine("=>Failed to process the template");
            }
            else if (result.Updated)
            {
                wtr.WriteLine("=>Replaced textes:");
                // These are the texts as they were before replacement.
                foreach (var item in result.ReplacedStrings)
                {
                    wtr.WriteLine(string.Format("    [{0}]", item));
                }
            }
            else
            {
                wtr.WriteLine("=>No match found");
            }
        }

        // update summary according to the file result.
        private void UpdateSummary(ref TextReplaceSummary summary, TextReplaceParam param, TextReplaceResult result, string path)
        {
            // remove the common prefix
            if (path.StartsWith(param.SourcePath))
                path = path.Substring(param.SourcePath.Length).Trim(new char[]{Path.DirectorySeparatorChar});

            summary.TemplatesProceeded.Add(path);
            // Texts are appended without deduplication, so identical texts from several templates
            // are all listed.
            summary.ReplacedStrings.AddRange(result.ReplacedStrings);

            if (result.Failed)
            {
                summary.TemplatesFailed.Add(path);
            }
            // Failed and Updated are checked independently, so one template can be counted in both
            // lists.
            if (result.Updated)
            {
                summary.TemplatesUpdated.Add(path);
            }
        }

        // write the summary to the report.
        private void WriteSummary(StreamWriter wtr, TextReplaceSummary summary, TextReplaceParam param)
        {
            wtr.WriteLine("====Summary========================================================");

            // The processed count equals the number of templates finished, which is less than the
            // total when cancelled.
            wtr.WriteLine(string.Format("Templates Count: {0}, Updated: {1}, Failed: {2}", summary.TemplatesProceeded.Count,
                summary.TemplatesUpdated.Count, summary.TemplatesFailed.Count));
            wtr.WriteLine();

            if (summary.TemplatesUpdated.Count > 0)
            {
                wtr.WriteLine("Templates Updated:");
                foreach (string file in summary.TemplatesUpdated)
                {
                    wtr.WriteLine(string.Format("    [{0}]", file));
                }
            }

            if (summary.TemplatesFailed.Count > 0)
            {
                wtr.WriteLine("Templates Failed:");
                foreach (string file in summary.TemplatesFailed)
                {
                    wtr.WriteLine(string.Format("    [{0}]", file));
                }
            }

            if(summary.ReplacedStrings.Count > 0)
            {
                wtr.WriteLine("Updated textes:");
                foreach (string item in summary.ReplacedStrings)
                {
                    wtr.WriteLine(string.Format("    [{0}]", item));
                }
            }
        }

        // process the main work
        public void ProcessTemplate(string file, TextReplaceParam param, out TextReplaceResult result)
        {
            // A new result starts with Failed and Updated false and an empty list.
            result = new TextReplaceResult();
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched.
                doc.XmlResolver = null;
                doc.Load(file);

                // Only "text" elements whose Type attribute is exactly "String" are edited; other
                // elements holding the same string are left alone.
                XmlNodeList nodes = doc.GetElementsByTagName("text");
                foreach (XmlNode node in nodes)
                {
                    if (node.GetType() == typeof(XmlElement))
                    {
                        XmlElement elem = node as XmlElement;
                        XmlAttribute attrType = elem.Attributes["Type"];
                        if (null != attrType &&
                            string.Compare(attrType.Value, "String") == 0)
                        {
                            string txt = elem.InnerText;
                            // Matching and replacement are case-sensitive and replace every
                            // occurrence in the element. An empty To deletes the target text.
                            if (txt.Contains(param.From))
                            {
                                result.ReplacedStrings.Add(txt);
                                elem.InnerText = txt.Replace(param.From, param.To);
                                result.Updated = true;
                            }
                        }
                    }
                }
                if (result.Updated)
                {
                    // The template is overwritten in place, and only when at least one element
                    // changed.
                    doc.Save(file);
                }
                result.Failed = false;
            }
            catch (Exception e)
            {
                // The exception is discarded; the report only says the template failed.
                result.Failed = true;
            }
        }

        // quit the worker thread
        private void ReplaceMain_Completed(IAsyncResult iar)
        {
            AsyncResult ar = iar as AsyncResult;
            if (null != ar)
            {
                Func<TextReplaceParam, bool> dlg = ar.AsyncDelegate as Func<TextReplaceParam, bool>;
                try
                {
                    // EndInvoke rethrows any exception that escaped ReplaceMain, such as a missing
                    // folder or a report file that cannot be opened, and its message becomes the
                    // status.
                    dlg.EndInvoke(iar);
                }
                catch (Exception e)
                {
                    Status.UpdateStatus(e.Message);
                }
            }

            _canceling = false;

            // Cleared here as well as by SwitchUI so that the window returns to Start state even
            // when the worker ended early.
            _replacing = false;
            _timerUpdate.Stop();
            // One last refresh after the timer stops, so that the final status and count are
            // shown.
            Dispatcher.Invoke(new Action(this.UpdateStatus));

            Dispatcher.Invoke(new Func<bool, bool>(this.SwitchUI), false);
        }

        // show the process and status
        private void OnTimer(object sender, EventArgs e)
        {
            this.UpdateStatus();
        }

        private void UpdateStatus()
        {
            lblStatus.Text = Status.Status;

            prgProgress.Maximum = Status.Total;
            prgProgress.Value = Status.Done;
            // Done 3 of Total 8 shows "3/8 (37.5%)". With Total 0 the division would give a NaN or
            // infinite percentage, so "---" is shown instead.
            if (Status.Total != 0)
            {
                lblProgress.Text = string.Format("{1}/{2} ({0:F1}%)", Status.Done * 100.0 / Status.Total, Status.Done,
                    Status.Total);
            }
            else
            {
                lblProgress.Text = "---";
            }
        }

        // check params
        private bool CheckParam(TextReplaceParam param, out string err)
        {
            // This also rejects an empty source box, since Directory.Exists returns false for it.
            if (!Directory.Exists(param.SourcePath))
            {
                err = string.Format("Source path: [{0}] doesn't exist", param.SourcePath);
                return false;
            }

            // Only emptiness is checked; an unwritable report path surfaces later as a worker
            // error.
            if (String.IsNullOrEmpty(param.ReportPath))
            {
                err = "Report path is empty";
                return false;
            }

            // An empty From is rejected because string.Replace throws on an empty old value. An
            // empty To is allowed.
            if (String.IsNullOrEmpty(param.From))
            {
                err = "Replace target is empty";
                return false;
            }

            err = "";
            return true;
        }

        // change button text 
        private bool SwitchUI(bool replacing)
        {
            // It returns bool only so that it fits the Func<bool, bool> passed to
            // Dispatcher.Invoke.
            this.grpParam.IsEnabled = !replacing;
            this.btnStarStop.Content = replacing? "Stop": "Start";
            this._replacing = replacing;
            return true;
        }

        #endregion start stop replacing
    }

    /// <summary>
    /// The inputs of one replace run, copied from the text boxes when Start is pressed.
    /// </summary>
    public class TextReplaceParam
    {
        public string SourcePath { get; set; }
        public string ReportPath { get; set; }
        public string From { get; set; }
        public string To { get; set; }
    }

    /// <summary>
    /// Progress shared between the worker, which writes it, and the UI timer, which reads it; the
    /// counters only change through the methods below.
    /// </summary>
    public class TextReplaceStatus
    {
        public int Total { get; private set; }
        public int Done  { get; private set; }
        public string Status { get; private set; }

        // reset the members
        public void Reset()
        {
            this.Total = 0;
            this.Done = 0;
            // "Ready" is shown until the worker posts its first phase.
            this.Status = "Ready";
        }

        // phase handling
        public void UpdateStatus(string status)
        {
            this.Status = status;
        }

        // total items count
        public void SetTotal(int total)
        {
            this.Total = total;
        }

        // +1 done
        public void IncreaseDone()
        {
            // Called once per finished template, whether it succeeded or failed.
            this.Done++;
        }
    }

    // summary of a replace run: processed, updated and failed templates and replaced texts.
    public class TextReplaceSummary
    {
        /// <summary>
        /// Every list starts empty, so a cancelled or empty run still writes a zero summary.
        /// </summary>
        public TextReplaceSummary()
        {
            this.TemplatesProceeded = new List<string>();
            this.TemplatesFailed = new List<string>();
            this.TemplatesUpdated = new List<string>();
            this.ReplacedStrings = new List<string>();
        }

        public List<string> TemplatesProceeded { get; private set; }
        public List<string> TemplatesFailed { get; private set; }
        public List<string> TemplatesUpdated { get; private set; }
        public List<string> ReplacedStrings { get; private set; }
    }

    // txt replace status
    public class TextReplaceResult
    {
        /// <summary>
        /// The list starts empty, so UpdateSummary can add it without a null check.
        /// </summary>
        public TextReplaceResult()
        {
            this.ReplacedStrings = new List<string>();
        }

        /// <summary>
        /// Set true only when ProcessTemplate caught an exception.
        /// </summary>
        public bool Failed { get; set; }
        /// <summary>
        /// True once any element's text was changed, even if saving later failed.
        /// </summary>
        public bool Updated { get; set; }
        public List<string> ReplacedStrings { get; private set; }
    }
}
