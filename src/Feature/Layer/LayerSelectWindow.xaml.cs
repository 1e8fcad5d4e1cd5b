/*
 * Modal dialog that lets the user pick one layer from Layers, which the caller fills before
 * showing it and which is bound to the list on Loaded. OK stores the choice in SelectedLayer and
 * closes with a true result, Cancel closes with false, and Escape just closes. The help button or
 * Help command passes 290 to ShowContextHelp.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace PAShell.Feature.Layer
{
    /// <summary>
    /// Interaction logic for LayerSelectWindow.xaml
    /// </summary>
    public partial class LayerSelectWindow : Window
    {
        public List<MonetData.Struct.LayerDesc> Layers { get; set; }
        public MonetData.Struct.LayerDesc SelectedLayer { get; private set; }

        public LayerSelectWindow()
        {
            this.InitializeComponent();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.lstLayers.ItemsSource = Layers;
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            // Without a selection OK does nothing and the dialog stays open.
            if (this.lstLayers.SelectedItem != null)
            {
                SelectedLayer = this.lstLayers.SelectedItem as MonetData.Struct.LayerDesc;
                this.DialogResult = true;
                e.Handled = true;
            }
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            e.Handled = true;
        }

        private void OnHelp(object sender, RoutedEventArgs e)
        {
            int nHelpDoc = 290;
            Win32Helpers.ShowContextHelp(this, nHelpDoc);
        }

        private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Win32Helpers.ShowContextHelp(this, 290);
            e.Handled = true;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Closing without setting DialogResult makes ShowDialog return false and leaves
                // SelectedLayer unset.
                Close();
                e.Handled = true;
            }
        }
    }
}
