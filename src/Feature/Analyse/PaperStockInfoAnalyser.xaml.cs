/*
 * Admin tool: reads the paper stock of every template (.lyt) below a folder and lists, for each,
 * the template's path, the part number of its paper stock and the size of its faces, so that the
 * paper-stock information can be taken over into the stock lists. Save writes the list as a
 * tab-separated text file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using MonetData.Struct;
using MonetEngine;
using Forms = System.Windows.Forms;

namespace PAShell.Feature.Analyse
{
    public partial class PaperStockInfoAnalyser : Window
    {
        /// <summary>
        /// One entry per template, in the order the files were found: either the path, the part
        /// number and the matching face sizes, or the path and the error text. OnSave writes
        /// exactly these lines.
        /// </summary>
        private readonly List<string> _results = new List<string>();

        public PaperStockInfoAnalyser()
        {
            InitializeComponent();
        }

        private void ChooseSource(object sender, RoutedEventArgs e)
        {
            Forms.FolderBrowserDialog fd = new Forms.FolderBrowserDialog();
            if (fd.ShowDialog() == Forms.DialogResult.OK)
            {
                _txtSource.Text = fd.SelectedPath;
            }
        }

        private void OnRead(object sender, RoutedEventArgs e)
        {
            if (!Directory.Exists(_txtSource.Text))
            {
                MessageBox.Show(this, "Select a folder of templates first.");
                return;
            }
            // Cleared so that reading again replaces the earlier results instead of adding to
            // them.
            _results.Clear();
            _log.Items.Clear();
            int failed = 0;
            foreach (string file in Directory.GetFiles(_txtSource.Text, "*.lyt", SearchOption.AllDirectories))
            {
                MonetDocument doc = null;
                try
                {
                    doc = MonetDocument.OpenDocument(file, true);
                    string partNo = "";
                    doc.GetPaperStockPartNo(ref partNo);
                    List<PaperStockInfo> stocks = new List<PaperStockInfo>();
                    doc.GetPaperStocks(ref stocks);
                    string line = file + "\t" + partNo;
                    foreach (PaperStockInfo stock in stocks)
                    {
                        // Only stocks whose Part equals the document's part number add a width and
                        // height; with no match the line ends after the part number, and with
                        // several matches each adds its own pair.
                        if (stock.Part == partNo)
                        {
                            line += "\t" + stock.lFace_Width + "\t" + stock.lFace_Height;
                        }
                    }
                    _results.Add(line);
                }
                catch (Exception ex)
                {
                    failed++;
                    _results.Add(file + "\tERROR: " + ex.Message);
                }
                finally
                {
                    // Closed in finally so a template that opens but then fails to read is still
                    // closed.
                    if (doc != null) doc.Close();
                }
                // The last entry is the one just added by either the try or the catch, so the log
                // shows the same lines as _results.
                _log.Items.Add(_results[_results.Count - 1]);
            }
            // Example: 12 files with 2 errors give "10 templates read, 2 failed."
            _txtStatus.Text = string.Format("{0} templates read, {1} failed.", _results.Count - failed, failed);
            // Failed templates also add a line, so Save is enabled whenever at least one file was
            // found.
            _btnSave.IsEnabled = _results.Count > 0;
        }

        private void OnSave(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog { Filter = "Text files (*.txt)|*.txt", DefaultExt = "txt" };
            if (dlg.ShowDialog(this) == true)
            {
                File.WriteAllLines(dlg.FileName, _results);
            }
        }
    }
}
