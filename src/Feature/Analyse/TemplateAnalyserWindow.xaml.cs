/*
 * Scans a source folder for template files, analyses each template on a background thread and
 * writes a plain-text report of missing or embedded graphics, missing fonts, used resources,
 * layout sizes and date-like strings. StartStopAnalyse packs the dialog settings into an
 * AnalyseParam and runs AnalyseIt through a delegate's BeginInvoke, and AnalyseIt_Completed
 * marshals the final UI reset back through the Dispatcher. The worker and the UI share the _status
 * object and the _canceling flag, and a 100 ms DispatcherTimer copies _status onto the progress
 * controls because only the UI thread may touch them. For each template, AnalyseIt calls
 * AnalyseTemplate, then WriteResult for the per-template section and UpdateSummary to accumulate
 * totals. WriteSummary closes the report from those totals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Runtime.Remoting.Messaging;
using PAShell.CommonWindow;
using AexReader;

namespace PAShell.Feature.Analyse
{
    /// <summary>
    /// Interaction logic for TemplateAnalyser.xaml
    /// </summary>
    public partial class TemplateAnalyserWindow : System.Windows.Window
    {
        /// <summary>
        /// True from the moment a run starts until the completion callback clears it, so the Start
        /// button acts as Stop while it is set.
        /// </summary>
        private bool _analysing;
        /// <summary>
        /// Set by the UI thread on Stop and polled by the worker before each template, so a run
        /// ends at the next template boundary rather than mid-template.
        /// </summary>
        private bool _canceling;
        /// <summary>
        /// Created on the first run and reused afterwards; it only polls _status and never touches
        /// the analysis itself.
        /// </summary>
        private DispatcherTimer _timerUpdate;

        /// <summary>
        /// English short and full month names; AnalyseTemplate adds each one, plus its upper-case
        /// form, as an alternative in the date-string regex.
        /// </summary>
        private static string[] monthNames = new string[]{
            "Jan","Feb","Mar","Apr","May","Jun","Jul","Aug","Sep","Oct","Nov","Dec",
            "January","February","March","April","May","June","July","August","September","October","November","December"};

        /// <summary>
        /// Holds the delegate whose BeginInvoke runs AnalyseIt on a thread-pool thread; the
        /// completion callback recovers the same delegate from the AsyncResult to call EndInvoke.
        /// </summary>
        private Func<AnalyseParam, bool> _asyncCall;
        /// <summary>
        /// Progress shared between threads: the worker writes Info, Count and Analysed, and
        /// UpdateAnalysingStatus reads them on the UI thread.
        /// </summary>
        private AnalyseStatus _status;

        public TemplateAnalyserWindow()
        {
            InitializeComponent();
            // Escape handling is wired up here instead of in XAML, so pressing Escape closes the
            // window from any focused control.
            this.KeyDown += new KeyEventHandler(TemplateAnalyserWindow_KeyDown);
        }

        private void TemplateAnalyserWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Escape is handled; marking it Handled stops the key from reaching other
            // handlers after the window begins closing.
            if (e.Key == Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Preselects the current text only when it names an existing folder, and changes the text
        /// box only when the user confirms with OK.
        /// </summary>
        private void ChooseSource(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fd = new System.Windows.Forms.FolderBrowserDialog();
            if (System.IO.Directory.Exists(edtSource.Text)) fd.SelectedPath = edtSource.Text;
            fd.Description = "Choose the source folder to analyse";
            if (System.Windows.Forms.DialogResult.OK == fd.ShowDialog()) edtSource.Text = fd.SelectedPath;
            e.Handled = true;
        }

        /// <summary>
        /// AddExtension and DefaultExt append ".txt" to a bare name, so the suggested "Analyse
        /// Report" becomes "Analyse Report.txt"; OverwritePrompt asks before an existing file is
        /// replaced.
        /// </summary>
        private void ChooseDestin(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.AddExtension = true;
            sfd.DefaultExt = "txt";
            sfd.Filter = "Text Files(*.txt)|*.txt";
            sfd.FilterIndex = 0;
            sfd.OverwritePrompt = true;
            sfd.RestoreDirectory = true;
            sfd.Title = "Save Report to";
            sfd.FileName = "Analyse Report";
            if (sfd.ShowDialog() == true) edtDestin.Text = sfd.FileName;

            e.Handled = true;
        }

        private void ChooseGraphics(object sender, RoutedEventArgs e)
        {
            // Same pattern as ChooseSource: start from the current path if it exists and keep the
            // old text when the dialog is cancelled.
            System.Windows.Forms.FolderBrowserDialog fd = new System.Windows.Forms.FolderBrowserDialog();
            if (System.IO.Directory.Exists(edtGraphics.Text)) fd.SelectedPath = edtGraphics.Text;
            fd.Description = "Choose the graphics folder";
            if (System.Windows.Forms.DialogResult.OK == fd.ShowDialog()) edtGraphics.Text = fd.SelectedPath;
            e.Handled = true;
        }

        private void ChooseFonts(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fd = new System.Windows.Forms.FolderBrowserDialog();
            if (System.IO.Directory.Exists(edtFonts.Text)) fd.SelectedPath = edtFonts.Text;
            fd.Description = "Choose the fonts folder";
            if (System.Windows.Forms.DialogResult.OK == fd.ShowDialog()) edtFonts.Text = fd.SelectedPath;
            e.Handled = true;
        }

        /// <summary>
        /// CheckFileExists limits the choice to an existing file; AnalyseIt reads it as one font
        /// name per line.
        /// </summary>
        private void ChooseFontList(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.CheckFileExists = true;
            ofd.Filter = "Text Files(*.txt)|*.txt";
            ofd.FilterIndex = 0;
            ofd.RestoreDirectory = true;
            ofd.Title = "Read Font List from";
            if (ofd.ShowDialog() == true) edtFontList.Text = ofd.FileName;
            e.Handled = true;
        }

        /// <summary>
        /// Opens the report with the application the shell associates with its extension; nothing
        /// happens when the file does not exist yet.
        /// </summary>
        private void ViewReport(object sender, RoutedEventArgs e)
        {
            if (System.IO.File.Exists(edtDestin.Text))
            {
                System.Diagnostics.Process.Start(edtDestin.Text);
            }
        }

        private void StartStopAnalyse(object sender, RoutedEventArgs e)
        {
            // A second click during a run only requests cancellation; the button text and enabled
            // state are reset later by AnalyseIt_Completed once the worker has actually stopped.
            if (_analysing == true)
            {
                _timerUpdate.Stop();
                _canceling = true;
                return;
            }

            // The UI is switched into the running state before validation so that the
            // invalid-input path below can revert it with ChangeUIStatus(false).
            this.ChangeUIStatus(true);

            AnalyseParam param = new AnalyseParam();
            param.SourcePath = edtSource.Text;
            param.DestinPath = edtDestin.Text;
            param.GraphicPath = edtGraphics.Text;
            // With system fonts FontPath is null; otherwise it holds either the fonts folder or
            // the font-list file, depending on which radio button is checked.
            if (rdoUseSysFontList.IsChecked == true)
            {
                param.UseSystemFonts = true;
                param.FontPath = null;
            }
            else
            {
                param.UseSystemFonts = false;
                param.FontPath = (rdoFonts.IsChecked == true) ? edtFonts.Text : edtFontList.Text;
            }
            param.CheckMissingFonts = chkMissingFonts.IsChecked == true;
            param.CheckMissingGraphics = chkMissingGraphics.IsChecked == true;
            param.CheckEmbededGraphics = chkEmbeddedGraphics.IsChecked == true;
            param.CollectUsedFonts = chkCollectUsedFonts.IsChecked == true;
            param.CollectUsedGraphics = chkCollectUsedGraphics.IsChecked == true;
            param.CollectLayoutSize = chkCollectLayoutSize.IsChecked == true;
            param.CollectDateString = chkCollectDateString.IsChecked == true;
            // The checked rdoAnalyserType selects XMLTemplateAnalyser; otherwise the native
            // analyser is used. Both are stored as ITemplateAnalyser, and AnalyseTemplate calls
            // only through that interface.
            param.Analyser = ((rdoAnalyserType.IsChecked==true)?new XMLTemplateAnalyser() as MonetEngine.ITemplateAnalyser:
                               new MonetEngine.NativeTemplateAnalyser() as MonetEngine.ITemplateAnalyser);
            string invalid;
            // CheckValid reports the problem text through its out parameter, which is shown to the
            // user before the run is abandoned.
            if (param.CheckValid(out invalid) == false)
            {
                StyleMessageBox.Show(invalid);
                this.ChangeUIStatus(false);
                return;
            }

            // Start the timer
            if (_timerUpdate == null)
            {
                // Background priority lets the timer ticks yield to input and rendering, and
                // binding the timer to this window's Dispatcher keeps OnTimer on the UI thread.
                _timerUpdate = new DispatcherTimer(TimeSpan.FromMilliseconds(100), DispatcherPriority.Background, new EventHandler(OnTimer), this.Dispatcher);
            }
            // Progress from any previous run is cleared before the timer starts, so the first tick
            // does not show stale counts.
            _status.Reset();
            _timerUpdate.Start();
            // Cleared before the worker starts so that an old Stop request cannot end the new run
            // immediately.
            _canceling = false;

            _asyncCall = this.AnalyseIt;
            // No state object is passed; AnalyseIt_Completed gets the delegate back from the
            // IAsyncResult instead.
            _asyncCall.BeginInvoke(param, new AsyncCallback(AnalyseIt_Completed), null);
        }

        private void OnTimer(object sender, EventArgs e)
        {
            UpdateAnalysingStatus();
        }

        /// <summary>
        /// The single place that toggles the Start/Stop text, locks or unlocks the parameter group
        /// and sets _analysing; the bool result is always true.
        /// </summary>
        private bool ChangeUIStatus(bool isAnalysing)
        {
            if (isAnalysing)
            {
                btnStartStop.Content = "Stop";
                this.grpParam.IsEnabled = false;
            }
            else
            {
                btnStartStop.Content = "Start";
                this.grpParam.IsEnabled = true;
            }
            _analysing = isAnalysing;
            return true;
        }
    
        /// <summary>
        /// Runs only on the UI thread, from the timer or from the Dispatcher.Invoke in
        /// AnalyseIt_Completed; it copies the worker's counters onto the label and progress bar.
        /// </summary>
        private void UpdateAnalysingStatus()
        {
            this.lblInfo.Text= _status.Info;
            this.progress.Maximum = _status.Count;
            this.progress.Value = _status.Analysed;
        }

        /// <summary>
        /// Runs on the worker thread in three phases: it builds the template list, then the
        /// reference lists of graphics and fonts, then streams the report while analysing templates
        /// one by one. Any exception escapes to EndInvoke in AnalyseIt_Completed.
        /// </summary>
        private bool AnalyseIt(AnalyseParam param)
        {
            // Key is a template file path. For a .lax container the value is the list of image
            // names inside it; for a .lyt file the value is null, which the analysis loop uses to
            // tell the two kinds apart.
            Dictionary<string, List<string>> templates = new Dictionary<string, List<string>>();
            // Key is the path of a graphics .aex file relative to GraphicPath with its extension
            // dropped; value is the image names that file contains. GraphicExists matches template
            // links against both parts.
            Dictionary<string, List<string>> allGraphics = new Dictionary<string, List<string>>();
            List<string> allFonts = new List<string>();


            // Collects totals across all templates, passed by ref to UpdateSummary and read by
            // WriteSummary at the end.
            AnalyseSummary summary = new AnalyseSummary();
            summary.Reset();

            // Generate templates
            _status.Info= "Generating Template List...";
            // Each image inside a .lax file counts as one template. For example, two .lax files
            // holding 3 and 5 images plus one .lyt file give a TemplateCount of 9.
            foreach(string filePath in System.IO.Directory.GetFiles(param.SourcePath, "*.lax", SearchOption.AllDirectories))
            {
                templates[filePath] = AexReader.AexProcessor.GetImageNameList(filePath);
                summary.TemplateCount += templates[filePath].Count;
            }
            foreach (string filePath in System.IO.Directory.GetFiles(param.SourcePath, "*.lyt", SearchOption.AllDirectories))
            {
                templates[filePath] = null;
                summary.TemplateCount += 1;
            }
            // The progress bar maximum matches the number of templates the loop below will visit,
            // since _status.Analysed is incremented once per template, including ones that fail to
            // extract.
            _status.Count = summary.TemplateCount;

            // Generate Graphics
            if (param.CheckMissingGraphics == true)
            {
                _status.Info= "Generating Graphic List...";
                // The whole graphics tree is scanned, subfolders included; this list is built only
                // when missing graphics are checked, so GraphicExists is never reached with it
                // empty by design.
                foreach (string filePath in System.IO.Directory.GetFiles(param.GraphicPath, "*.aex", SearchOption.AllDirectories))
                {
                    // Remove the top path
                    // Remove any SlashesSeperator from the head and tail
                    // Remove the .aex from the file name
                    string relativePath = filePath;
                    // Example: "C:\G\Logos\Brand.aex" with GraphicPath "C:\G" becomes
                    // "\Logos\Brand.aex", then "Logos\Brand.aex" after trimming, then
                    // "Logos\Brand" after combining the directory with the extension-less name. A
                    // file at the root becomes just "Brand".
                    if (filePath.StartsWith(param.GraphicPath) == true)
                    {
                        relativePath = filePath.Substring(param.GraphicPath.Length);
                        relativePath = relativePath.Trim(Path.DirectorySeparatorChar);
                        relativePath = Path.Combine(Path.GetDirectoryName(relativePath), Path.GetFileNameWithoutExtension(relativePath));
                    }
                    // Indexing by key instead of Add means a later file with the same relative key
                    // replaces the earlier entry instead of throwing.
                    allGraphics[relativePath] = AexReader.AexProcessor.GetImageNameList(filePath);
                }
            }

            // Generate Fonts
            if (param.CheckMissingFonts == true)
            {
                _status.Info= "Generating Font List...";
                // The system list is every font family installed on the machine, matched later by
                // family name.
                if (param.UseSystemFonts == true)
                {
                    foreach (System.Drawing.FontFamily ff in System.Drawing.FontFamily.Families)
                    {
                        allFonts.Add(ff.Name);
                    }
                }
                else
                {
                    // FontPath is tested as a file first and as a folder second, so either kind of
                    // path works whichever radio button produced it; if it is neither, allFonts
                    // stays empty and every font used by a template is reported missing.
                    if (System.IO.File.Exists(param.FontPath))
                    {
                        StreamReader rdr = new StreamReader(param.FontPath);
                        try
                        {
                            string ln;
                            while ((ln = rdr.ReadLine()) != null)
                            {
                                // Lines are trimmed and blank lines skipped, so "  Arial  " is
                                // stored as "Arial".
                                if (ln.Trim().Length > 0) allFonts.Add(ln.Trim());
                            }
                        }
                        finally
                        {
                            rdr.Close();
                        }
                    }
                    else if (System.IO.Directory.Exists(param.FontPath))
                    {
                        PrivateFontCollection pfc = new PrivateFontCollection();
                        // Only the top level of the folder is read, and every file is tried
                        // regardless of extension.
                        foreach (string filePath in System.IO.Directory.GetFiles(param.FontPath, "*.*"))
                        {
                            try
                            {
                                // Files that are not loadable fonts throw here and are skipped, so
                                // a folder with mixed content still yields the fonts it does
                                // contain.
                                pfc.AddFontFile(filePath);
                            }
                            catch (Exception)
                            {
                                // Invalid Font Files
                                continue;
                            }
                        }
                        // Names are copied out before Dispose, because the collection and its
                        // families are no longer usable after that call.
                        foreach (System.Drawing.FontFamily ff in pfc.Families)
                        {
                            allFonts.Add(ff.Name);
                        }
                        pfc.Dispose();
                    }
                }
            }
            _status.Info= "Creating Report file...";
            // StreamWriter replaces any existing file at DestinPath, which is why the save dialog
            // asks before overwriting.
            using (StreamWriter wtr = new StreamWriter(param.DestinPath))
            {
                try
                {
                    wtr.WriteLine("Template Analyser Report");
                    wtr.WriteLine();
                    wtr.WriteLine("====Parameters========================================================");
                    wtr.WriteLine(String.Format("Ananlyse Source: {0}", param.SourcePath));
                    wtr.WriteLine(String.Format("Graphics: {0}", param.GraphicPath));
                    wtr.WriteLine(String.Format("Fonts: {0}", param.FontPath));
                    wtr.WriteLine(String.Format("Check Missing Graphics: {0}", param.CheckMissingGraphics));
                    wtr.WriteLine(String.Format("Check Embeded Graphics: {0}", param.CheckEmbededGraphics));
                    wtr.WriteLine(String.Format("Check Missing Fonts: {0}", param.CheckMissingFonts));
                    wtr.WriteLine(String.Format("Collect Used Graphics: {0}", param.CollectUsedGraphics));
                    wtr.WriteLine(String.Format("Collect Used Fonts: {0}", param.CollectUsedFonts));
                    wtr.WriteLine(String.Format("Collect Layout Size: {0}", param.CollectLayoutSize));
                    wtr.WriteLine(String.Format("Collect Date Strings: {0}", param.CollectDateString));
                    // The analyser's runtime type name records which analyser implementation
                    // produced the report.
                    wtr.WriteLine(String.Format("Analyser: {0}", param.Analyser.GetType().Name));
                    wtr.WriteLine();
                    wtr.WriteLine("====Details========================================================");
                    DateTime start = DateTime.Now;
                    wtr.WriteLine(String.Format("Started at {0}", start));

                    // Analyse the templates one by one
                    _status.Info= "Analysing...";
                    // One temporary file is reused as the extraction target for every image taken
                    // out of a .lax container, and it is deleted once the loop ends.
                    string extractTo = Path.GetTempFileName();
                    foreach (string filePath in templates.Keys)
                    {
                        // A null value marks a standalone .lyt template, which is analysed in
                        // place rather than extracted.
                        if(templates[filePath]==null)
                        {
                            // Cancellation is checked before each template. A break inside the
                            // inner loop ends only the current container, but the next iteration
                            // checks the flag again, so the run still stops promptly.
                            if (_canceling == true) break;
                            AnalyseResult oneResult = null;
                            AnalyseTemplate(filePath, allGraphics, allFonts, param, out oneResult);
                            this.WriteResult(wtr, param, filePath, null, oneResult);
                            this.UpdateSummary(ref summary, param, oneResult, filePath, null);
                            _status.Analysed+=1;
                        }
                        else
                        {
                            int ixTpl = 0;
                            foreach (string tpl in templates[filePath])
                            {
                                if (_canceling == true) break;
                                // Image indexes passed to ExtractImage start at 1, so the counter
                                // is incremented before the call: the first name in the list is
                                // extracted as index 1.
                                ixTpl++;
                                bool extracted = false;
                                // Extract the templates
                                try
                                {
                                    // Extraction errors are written into the report and the run
                                    // continues. A failed or false extraction skips analysis and
                                    // summary for that image, but still advances _status.Analysed
                                    // so the progress bar reaches its maximum.
                                    extracted = AexReader.AexProcessor.ExtractImage(filePath, ixTpl, extractTo);
                                }
                                catch (Exception ex)
                                {
                                    // Shortened to a path relative to SourcePath for the report,
                                    // e.g. "C:\Src\Sub\a.lax" with source "C:\Src" is shown as
                                    // "Sub\a.lax".
                                    string filePath2 = filePath;
                                    if (filePath2.StartsWith(param.SourcePath) == true)
                                    {
                                        filePath2 = filePath2.Substring(param.SourcePath.Length).Trim(Path.DirectorySeparatorChar);
                                    }
                                    wtr.WriteLine();
                                    wtr.WriteLine(String.Format("Failed to extract template [{0}] from [{1}], reason: [{2}=>{3}]", tpl, filePath2, ex.Source, ex.Message));
                                }

                                // Analyse the template
                                if (extracted == true)
                                {
                                    // The extracted copy is analysed, but the report and summary
                                    // name the container path plus the image name, so the
                                    // temporary file name never appears in the output.
                                    AnalyseResult oneResult = null;
                                    AnalyseTemplate(extractTo, allGraphics, allFonts, param, out oneResult);
                                    this.WriteResult(wtr, param, filePath, tpl, oneResult);
                                    this.UpdateSummary(ref summary, param, oneResult, filePath, tpl);
                                }

                                _status.Analysed+=1;
                            }
                        }
                    }
                    // Reached only after the loop completes or is cancelled; an exception thrown
                    // inside the loop skips this line.
                    File.Delete(extractTo);

                    // The final status text is read by the UpdateAnalysingStatus call made from
                    // the completion callback after the timer has been stopped.
                    _status.Info = _canceling ? "Cancelled" : "Finished";
                    DateTime end = DateTime.Now;
                    wtr.WriteLine();
                    wtr.WriteLine(String.Format(_canceling ? "Cancelled at {0}" : "Finished at {0}", end));
                    wtr.WriteLine(String.Format("Time Cost: {0}", end - start));

                    wtr.WriteLine();
                    // The summary follows the details, so every template section is already
                    // written before any totals appear.
                    this.WriteSummary(wtr, summary, param);

                }
                finally
                {
                    wtr.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Called on a thread-pool thread when AnalyseIt ends, whether it returned normally or
        /// threw.
        /// </summary>
        private void AnalyseIt_Completed(IAsyncResult iar)
        {
            AsyncResult ar = (AsyncResult)iar;
            // The delegate is taken from the AsyncResult instead of the _asyncCall field; this is
            // the same instance that started the call.
            var invokedDelegate = (Func<AnalyseParam, bool>)ar.AsyncDelegate;
            try
            {
                // EndInvoke rethrows any exception raised inside AnalyseIt, such as an unreadable
                // source folder, and its message replaces the status text.
                invokedDelegate.EndInvoke(iar);
            }
            catch (Exception ex)
            {
                _status.Info = ex.Message;
            }
            // Both flags are reset before the UI update, so a Stop click that arrives late cannot
            // leave a stale cancel request for the next run.
            _canceling = false;
            _analysing = false;

            _timerUpdate.Stop();
            // Controls may be changed only on the UI thread, so the final status refresh and
            // button reset are sent to the Dispatcher; Invoke blocks this worker until they have
            // run.
            Action ac = delegate()
            {
                UpdateAnalysingStatus();
                this.ChangeUIStatus(false);
            };

            this.Dispatcher.Invoke(ac);
        }

        /// <summary>
        /// Fills a fresh AnalyseResult for one template file. Result lists are created only for the
        /// options that are enabled, and later code touches each list only under the same flag, so
        /// disabled options leave null lists, which UpdateSummary checks for. Any exception marks
        /// the template corrupted instead of propagating.
        /// </summary>
        public static void AnalyseTemplate(string file, Dictionary<string, List<string>> graphics, List<string> fonts, AnalyseParam param, out AnalyseResult result)
        {
            result = new PAShell.Feature.Analyse.AnalyseResult();
            // ShouldReport starts false and is set by any finding, including mere collection of
            // used items, and WriteResult and UpdateSummary use it to decide whether to output
            // anything.
            result.ShouldReport = false;
            if (param.CheckMissingGraphics == true)
            {
                result.MissingGraphics = new List<string>();
            }
            if (param.CheckMissingFonts == true)
            {
                result.MissingFonts = new List<string>();
            }
            if (param.CollectUsedGraphics == true)
            {
                result.UsedGraphics = new List<string>();
            }
            if (param.CollectUsedFonts == true)
            {
                result.UsedFonts = new List<string>();
            }
            if (param.CollectDateString == true)
            {
                result.DateStrings = new List<string>();
            }
            // Tracked separately so the catch block closes the analyser only when Open succeeded.
            bool opened = false;
            try
            {
                // Open returning false is treated the same as an exception: the template is
                // reported as corrupted.
                if ((opened = param.Analyser.Open(file)) == true)
                {
                    if (param.CheckMissingFonts == true || param.CollectUsedFonts == true)
                    {
                        List<string> allFonts = new List<string>();
                        // One GetFonts call serves both the used-font list and the missing-font
                        // check.
                        param.Analyser.GetFonts(ref allFonts);
                        if (param.CollectUsedFonts == true)
                        {
                            foreach (string f in allFonts)
                            {
                                result.UsedFonts.Add(f);
                                result.ShouldReport = true;
                            }
                        }
                        if (param.CheckMissingFonts == true)
                        {
                            foreach (string f in allFonts)
                            {
                                // Every font name from the template is checked against the
                                // reference list; duplicates within one template are reported once
                                // per occurrence.
                                if (FontExists(f, fonts) != true)
                                {
                                    result.MissingFonts.Add(f);
                                    result.ShouldReport = true;
                                }
                            }
                        }

                    }

                    // Graphic names are fetched once when any of the three graphic options needs
                    // them.
                    if (param.CheckMissingGraphics == true || param.CollectUsedGraphics == true || param.CheckEmbededGraphics == true)
                    {
                        List<string> allGraphics = new List<string>();
                        param.Analyser.GetGraphics(ref allGraphics);
                        if (param.CollectUsedGraphics == true)
                        {
                            foreach (string g in allGraphics)
                            {
                                // Empty entries are not links, so they are left out of the used
                                // and missing lists here and counted as embedded graphics below.
                                if (String.IsNullOrEmpty(g) == false)
                                {
                                    result.UsedGraphics.Add(g);
                                    result.ShouldReport = true;
                                }
                            }
                        }
                        if (param.CheckMissingGraphics == true)
                        {
                            foreach (string g in allGraphics)
                            {
                                // Example: a link "Logos\Brand\pic01.jpg" is not missing if the
                                // reference list has key "Logos\Brand" containing "pic01".
                                if (String.IsNullOrEmpty(g) == false && GraphicExists(g, graphics) == false)
                                {
                                    result.MissingGraphics.Add(g);
                                    result.ShouldReport = true;
                                }
                            }
                        }
                        if (param.CheckEmbededGraphics == true)
                        {
                            foreach (string g in allGraphics)
                            {
                                // Each empty graphic name counts as one embedded graphic; two
                                // empty entries give an EmbededGraphicCount of 2.
                                if (String.IsNullOrEmpty(g) == true)
                                {
                                    result.EmbededGraphicCount += 1;
                                    result.ShouldReport = true;
                                }
                            }

                        }
                    }

                    // Layout size and orientation are always reported when requested, so
                    // ShouldReport is set without any condition.
                    if (param.CollectLayoutSize == true)
                    {
                        System.Windows.Size size = new System.Windows.Size();
                        bool isPortraitLayout = false;
                        param.Analyser.GetLayoutSize(ref size);
                        param.Analyser.GetIsPortraitLayout(ref isPortraitLayout);
                        result.LayoutSize = size;
                        result.IsPortraitLayout = isPortraitLayout;
                        result.ShouldReport = true;
                    }
                    if (param.CollectDateString == true)
                    {
                        // Every text string in the template is tested, and the whole string is
                        // stored when any part of it matches.
                        List<string> allStrings = new List<string>();
                        param.Analyser.GetTexts(ref allStrings);
                        if (allStrings.Count > 0)
                        {
                            // Matches any four-digit number from 1900 to 2099 anywhere in the
                            // text, e.g. the "2015" in "Printed 2015".
                            string pattern = @"19\d{2}|20\d{2}";
                            foreach (string mn in monthNames)
                            {
                                pattern += string.Format("|{0}|{1}", mn, mn.ToUpper());
                            }
                            // Matching is case-sensitive and not anchored to word boundaries, so
                            // "JAN" and "Jan" match but "jan" does not, and "Marketing" matches on
                            // "Mar".
                            Regex rex = new Regex(pattern);
                            bool added = false;
                            foreach (string str in allStrings)
                            {
                                if (rex.IsMatch(str))
                                {
                                    result.DateStrings.Add(str);
                                    added = true;
                                }
                            }
                            if (added == true)
                            {
                                result.ShouldReport = true;
                            }
                        }

                    }

                    // Close is reached only after every requested query succeeds; if one throws,
                    // the catch block closes the analyser instead.
                    param.Analyser.Close();
                }
                else
                {
                    // A template the analyser cannot open is still reported and counted, as
                    // corrupted.
                    result.IsCorrupted = true;
                    result.ShouldReport = true;
                }
            }
            catch (Exception)
            {
                // Lists filled before the exception keep their entries, but WriteResult prints
                // only "Corrupted" for such a template.
                if (opened == true) param.Analyser.Close();
                result.IsCorrupted = true;
                result.ShouldReport = true;
            }
        }

        /// <summary>
        /// Case-insensitive linear search, so "arial" matches a reference entry "Arial"; an empty
        /// reference list never matches.
        /// </summary>
        private static bool FontExists(string font, List<string> fonts)
        {
            bool exists = false;
            foreach (string f in fonts)
            {
                if (String.Compare(f, font, true) == 0)
                {
                    exists = true;
                    break;
                }
            }
            return exists;
        }

        /// <summary>
        /// Splits a link into a graphics-file key prefix and an image name, then looks the name up
        /// case-insensitively among that file's images. The inner break stops only the name scan;
        /// other keys that also prefix the link are still tried.
        /// </summary>
        private static bool GraphicExists(string graph, Dictionary<string, List<string>> graphics)
        {
            bool exists = false;
            string name;
            int index;
            // Links may start with a backslash, but reference keys are relative paths without one,
            // so it is stripped before the prefix test.
            if (graph.StartsWith("\\") == true) graph = graph.TrimStart('\\');
            foreach (string p in graphics.Keys)
            {
                // This is a plain string prefix test, so both the key and the rest of the link
                // must use the same separators.
                if (graph.StartsWith(p) == true)
                {
                    // Example: "Logos\Brand\pic01.jpg" with key "Logos\Brand" leaves "pic01.jpg".
                    name = graph.Substring(p.Length).Trim(Path.DirectorySeparatorChar);
                    index = name.LastIndexOf('.');
                    // An extension is stripped only when the last dot comes exactly four
                    // characters from the end: "pic01.jpg" (dot at 5, length 9) becomes "pic01",
                    // while "pic01.jpeg" keeps its full name.
                    if (index == name.Length - 4)
                    {
                        name = Path.GetFileNameWithoutExtension(name);
                    }
                    foreach (string n in graphics[p])
                    {
                        if (String.Compare(name, n, true) == 0)
                        {
                            exists = true;
                            break;
                        }
                    }
                }
            }
            return exists;
        }

        /// <summary>
        /// Writes one template section of the details part. Templates with no findings are skipped
        /// unless a collect-used or layout option is enabled.
        /// </summary>
        private void WriteResult(StreamWriter wtr, AnalyseParam param, string path, string name, AnalyseResult result)
        {
            if (result.ShouldReport == false)
            {
                if (param.CollectUsedGraphics == false && param.CollectUsedFonts == false && param.CollectLayoutSize == false)
                {
                    return;
                }
            }

            // The path is shown relative to SourcePath, e.g. "C:\Src\Sub\a.lyt" becomes
            // "Sub\a.lyt".
            if (path.StartsWith(param.SourcePath) == true)
            {
                path = path.Substring(param.SourcePath.Length).Trim(Path.DirectorySeparatorChar);
            }

            wtr.WriteLine();
            // An empty name means a standalone .lyt file; otherwise the section names the .lax
            // container and the image inside it.
            if (String.IsNullOrEmpty(name) == true)
            {
                wtr.WriteLine(String.Format("Template: [{0}]", path));
            }
            else
            {
                wtr.WriteLine(String.Format("Template: Lax: [{0}], Name: [{1}]", path, name));
            }
            // For a corrupted template nothing else is printed, since its lists may be empty or
            // only partly filled.
            if (result.IsCorrupted == true)
            {
                wtr.WriteLine("=>Corrupted");
                return;
            }
            // Each block is gated on the same option that created the list in AnalyseTemplate,
            // which keeps these loops from reaching a null list.
            if (param.CheckMissingGraphics == true)
            {
                if (result.MissingGraphics.Count > 0)
                {
                    wtr.WriteLine("=>Missing Graphics:");
                }
                foreach (string mg in result.MissingGraphics)
                {
                    wtr.WriteLine(String.Format("  [{0}]", String.IsNullOrEmpty(mg) ? "(Empty Path Link)" : mg) );
                }
            }
            if (param.CheckEmbededGraphics == true && result.EmbededGraphicCount > 0)
            {
                wtr.WriteLine(String.Format("=>Embeded Graphic Count: {0}", result.EmbededGraphicCount));
            }
            if (param.CheckMissingFonts == true)
            {
                if (result.MissingFonts.Count > 0)
                {
                    wtr.WriteLine("=>Missing Fonts:");
                }
                foreach (string mf in result.MissingFonts)
                {
                    wtr.WriteLine(String.Format("  [{0}]", String.IsNullOrEmpty(mf) ? "(Empty Font Name)" : mf));
                }
            }
            if (param.CollectUsedGraphics == true)
            {
                if (result.UsedGraphics.Count > 0)
                {
                    wtr.WriteLine("=>Used Graphics:");
                }
                foreach (string mg in result.UsedGraphics)
                {
                    wtr.WriteLine(String.Format("  [{0}]", String.IsNullOrEmpty(mg) ? "(Empty Path Link)" : mg));
                }
            }
            if (param.CollectUsedFonts == true)
            {
                if (result.UsedFonts.Count > 0)
                {
                    wtr.WriteLine("=>Used Fonts:");
                }
                foreach (string mf in result.UsedFonts)
                {
                    wtr.WriteLine(String.Format("  [{0}]", String.IsNullOrEmpty(mf) ? "(Empty Font Name)" : mf));
                }
            }
            // The layout block has no emptiness check because size and orientation are always set
            // once the option is on.
            if (param.CollectLayoutSize == true)
            {
                wtr.WriteLine("=>Layout Size:");
                wtr.WriteLine(String.Format("  Width: {0}, Height: {1}, Orientation:{2}", result.LayoutSize.Width, result.LayoutSize.Height, result.IsPortraitLayout ? "Portrait" : "Landscape"));
            }
            if (param.CollectDateString == true)
            {
                if (result.DateStrings.Count > 0)
                {
                    wtr.WriteLine("=>Date Strings:");
                }
                foreach (string ds in result.DateStrings)
                {
                    wtr.WriteLine(String.Format("  [{0}]", ds));
                }
            }
        }

        /// <summary>
        /// Accumulates one analysed template into the summary. Only templates with ShouldReport
        /// contribute anything beyond the analysed count, and list entries are added per template
        /// before duplicates are removed in WriteSummary.
        /// </summary>
        private void UpdateSummary(ref AnalyseSummary summary, AnalyseParam param, AnalyseResult result, string path, string name)
        {
            // Counts only templates that reached analysis; images whose extraction failed are not
            // counted, so "Analysed" in the summary can be lower than "Templates Count".
            summary.TemplateAnalysed += 1;
            if (result.ShouldReport)
            {
                bool incorrect = false;
                if (path.StartsWith(param.SourcePath) == true)
                {
                    path = path.Substring(param.SourcePath.Length).Trim(Path.DirectorySeparatorChar);
                }
                // A .lax image is identified as container path plus image name, e.g. "Sub\a.lax"
                // and "Cover" give "Sub\a.lax\Cover".
                string tpl = String.IsNullOrEmpty(name) ? path : Path.Combine(path, name);
                // A template counts as incorrect if it is corrupted, has embedded graphics or
                // misses a font or graphic; used items and date strings alone do not make it
                // incorrect.
                if (result.IsCorrupted)
                {
                    summary.AllCorruptedTemplates.Add(tpl);
                    incorrect = true;
                }
                if (result.EmbededGraphicCount > 0)
                {
                    summary.AllGraphicEmbeddedTemplates.Add(tpl);
                    incorrect = true;
                }
                if (result.MissingFonts != null && result.MissingFonts.Count>0)
                {
                    summary.AllMissingFontTemplates.Add(tpl);
                    summary.AllMissingFonts.AddRange(result.MissingFonts);
                    incorrect = true;
                }
                if (result.MissingGraphics != null && result.MissingGraphics.Count > 0)
                {
                    summary.AllMissingGraphicTemplates.Add(tpl);
                    summary.AllMissingGraphics.AddRange(result.MissingGraphics);
                    incorrect = true;
                }
                // Used lists are null when their option is off, hence the checks instead of
                // reading the param flags.
                if (result.UsedFonts != null)
                {
                    summary.AllUsedFonts.AddRange(result.UsedFonts);
                }
                if (result.UsedGraphics != null)
                {
                    summary.AllUsedGraphics.AddRange(result.UsedGraphics);
                }
                // Keyed by the template identifier, so a repeated identifier overwrites its
                // earlier size instead of adding a row.
                if (param.CollectLayoutSize)
                {
                    summary.AllLayoutSizes[tpl] = result.LayoutSize;
                    summary.AllLayoutOrientations[tpl] = result.IsPortraitLayout;
                }
                if (result.DateStrings != null && result.DateStrings.Count > 0)
                {
                    summary.AllDateStringTemplates.Add(tpl);
                    summary.AllDateStrings.AddRange(result.DateStrings);
                }
                if (incorrect == true)
                {
                    summary.IncorrectTemplateCount += 1;
                }
            }
        }

        /// <summary>
        /// Writes the closing summary; each optional section appears only when its option was
        /// enabled for the run.
        /// </summary>
        private void WriteSummary(StreamWriter wtr, AnalyseSummary summary, AnalyseParam param)
        {
            // All counts and lists below are read after RemoveDuplicates has run on the summary.
            summary.RemoveDuplicates();
            wtr.WriteLine("====Summary========================================================");
            wtr.WriteLine(String.Format("Templates Count: {0}, Analysed: {1}", summary.TemplateCount, summary.TemplateAnalysed));
            wtr.WriteLine();
            wtr.WriteLine(String.Format("Incorrect Template Count: {0}", summary.IncorrectTemplateCount));
            wtr.WriteLine();
            wtr.WriteLine(String.Format("Corrupted Template Count: {0}", summary.AllCorruptedTemplates.Count));
            if (summary.AllCorruptedTemplates.Count > 0)
            {
                foreach (string tpl in summary.AllCorruptedTemplates)
                {
                    wtr.WriteLine(String.Format("  [{0}]", tpl));
                }
            }

            if (param.CheckEmbededGraphics == true)
            {
                wtr.WriteLine();
                wtr.WriteLine(String.Format("Graphic Embedded Template Count: {0}", summary.AllGraphicEmbeddedTemplates.Count));
                if (summary.AllGraphicEmbeddedTemplates.Count > 0)
                {
                    foreach (string tpl in summary.AllGraphicEmbeddedTemplates)
                    {
                        wtr.WriteLine(String.Format("  [{0}]", tpl));
                    }
                }
            }

            if (param.CheckMissingGraphics == true)
            {
                wtr.WriteLine();
                wtr.WriteLine(String.Format("Graphic Missing Template Count: {0}", summary.AllMissingGraphicTemplates.Count));
                if (summary.AllMissingGraphicTemplates.Count > 0)
                {
                    foreach (string tpl in summary.AllMissingGraphicTemplates)
                    {
                        wtr.WriteLine(String.Format("  [{0}]", tpl));
                    }
                }
                wtr.WriteLine();
                wtr.WriteLine(String.Format("Missing Graphic Count: {0}", summary.AllMissingGraphics.Count));
                if (summary.AllMissingGraphics.Count > 0)
                {
                    foreach (string tpl in summary.AllMissingGraphics)
                    {
                        wtr.WriteLine(String.Format("  [{0}]", String.IsNullOrEmpty(tpl) ? "(Empty Path Link)" : tpl));
                    }
                }
            }
            if (param.CollectUsedGraphics == true)
            {
                wtr.WriteLine();
                wtr.WriteLine(String.Format("Used Graphic Count: {0}", summary.AllUsedGraphics.Count));
                if (summary.AllUsedGraphics.Count > 0)
                {
                    foreach (string tpl in summary.AllUsedGraphics)
                    {
                        wtr.WriteLine(String.Format("  [{0}]", String.IsNullOrEmpty(tpl) ? "(Empty Path Link)" : tpl));
                    }
                }
            }
            if (param.CheckMissingFonts == true)
            {
                wtr.WriteLine();
                wtr.WriteLine(String.Format("Font Missing Template Count: {0}", summary.AllMissingFontTemplates.Count));
                if (summary.AllMissingFontTemplates.Count > 0)
                {
                    foreach (string tpl in summary.AllMissingFontTemplates)
                    {
                        wtr.WriteLine(String.Format("  [{0}]", tpl));
                    }
                }
                wtr.WriteLine();
                wtr.WriteLine(String.Format("Missing Font Count: {0}", summary.AllMissingFonts.Count));
                if (summary.AllMissingFonts.Count > 0)
                {
                    foreach (string tpl in summary.AllMissingFonts)
                    {
                        wtr.WriteLine(String.Format("  [{0}]", String.IsNullOrEmpty(tpl) ? "(Empty Font Name)" : tpl));
                    }
                }
            }
            if (param.CollectUsedFonts == true)
            {
                wtr.WriteLine();
                wtr.WriteLine(String.Format("Used Font Count: {0}", summary.AllUsedFonts.Count));
                if (summary.AllUsedFonts.Count > 0)
                {
                    foreach (string tpl in summary.AllUsedFonts)
                    {
                        wtr.WriteLine(String.Format("  [{0}]", String.IsNullOrEmpty(tpl) ? "(Empty Font Name)" : tpl));
                    }
                }
            }

            if (param.CollectLayoutSize == true)
            {
                wtr.WriteLine();
                wtr.WriteLine(String.Format("Layout Sizes and Orientations: {0}", summary.AllLayoutSizes.Count));
                if (summary.AllLayoutSizes.Count > 0)
                {
                    // Layout rows are written as quoted, comma-separated fields, e.g.
                    // "Sub\a.lyt","595","842","Portrait", so this part can be pasted into a
                    // spreadsheet.
                    string formatter = "\"{0}\",\"{1}\",\"{2}\",\"{3}\"";
                    wtr.WriteLine(String.Format(formatter, "Layout", "Width", "Height", "Orientation"));
                    foreach (string tpl in summary.AllLayoutSizes.Keys)
                    {
                        wtr.WriteLine(
                            String.Format(formatter, tpl, summary.AllLayoutSizes[tpl].Width, summary.AllLayoutSizes[tpl].Height,
                                summary.AllLayoutOrientations[tpl] ? "Portrait" : "Landscape")
                            );
                    }
                }
            }

            // Date strings are listed as found, with no empty-name placeholder, since only strings
            // that matched the regex were collected.
            if (param.CollectDateString == true)
            {
                wtr.WriteLine();
                wtr.WriteLine(String.Format("Date String Template Count: {0}", summary.AllDateStringTemplates.Count));
                if (summary.AllDateStringTemplates.Count > 0)
                {
                    foreach (string tpl in summary.AllDateStringTemplates)
                    {
                        wtr.WriteLine(String.Format("  [{0}]", tpl));
                    }
                }
                wtr.WriteLine();
                wtr.WriteLine(String.Format("Date String Count: {0}", summary.AllDateStrings.Count));
                if (summary.AllDateStrings.Count > 0)
                {
                    foreach (string tpl in summary.AllDateStrings)
                    {
                        wtr.WriteLine(String.Format("  [{0}]", tpl));
                    }
                }
            }
        }
    }
}
