/*
 * Collects the PDF export options (fit to page, view after export and a resolution) and hands them
 * to Shell.OnExportAsPdf after closing itself. Escape and Cancel close the dialog without
 * exporting. The Help button and the Help command both open context help topic 90.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MonetEngine;

namespace PAShell.Feature.Export
{
    /// <summary>
    /// Interaction logic for ExportOptionDialog.xaml
    /// </summary>
    public partial class ExportOptionDialog : Window
    {
        public ExportOptionDialog()
        {
            InitializeComponent();
            this.KeyDown += new KeyEventHandler(ExportOptionDialog_KeyDown);
        }

        private void ExportOptionDialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Occurs when user selects Export As PDF in the UI.
        /// </summary>
        private void ExportAsPdf_Click(object sender, RoutedEventArgs e)
        {
            bool isFitPage,isViewPdf;
            int resolution;

            isFitPage = chkFitPage.IsChecked.Value;
            isViewPdf = chkViewPdf.IsChecked.Value;
            // The resolution is parsed from the selected item's text, so the items must be plain
            // integers; the default selection, index 1, gives 150.
            resolution = Convert.ToInt32(((ComboBoxItem)cmbResolution.SelectedItem).Content.ToString());

            // The dialog closes before the export call, so the export runs after the dialog is
            // gone.
            this.Close();
            Shell.OnExportAsPdf(isFitPage,isViewPdf, resolution);
        }

        /// <summary>
        /// Help button click
        /// </summary>
        private void OnHelp(object sender, RoutedEventArgs e)
        {
            // This is the same topic id as in HelpCommand_Executed, so the button and the command
            // open the same page.
            int helpTopicInt = 90;
            Win32Helpers.ShowContextHelp(this, helpTopicInt);
        }

        /// <summary>
        /// Help command can executed or not?
        /// </summary>
        private void HelpCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Always enabled, so F1 reaches HelpCommand_Executed from anywhere in the dialog;
            // marking the event handled stops further routing.
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// Help command executed
        /// </summary>
        private void HelpCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Win32Helpers.ShowContextHelp(this, 90);
            e.Handled = true;
        }

        /// <summary>
        /// Occurs when user selects Cancel in the UI.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            e.Handled = true;
        }
    }
}
