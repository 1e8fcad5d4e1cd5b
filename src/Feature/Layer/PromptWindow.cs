/*
 * Prompts for a layer name in a dialog that can be dragged only within its owner, and refuses OK
 * while the typed text equals the name of any layer in CurListLayerDesc. The caller fills
 * CurListLayerDesc and Input before showing it, then reads Input after a true dialog result.
 */
using System.Collections.Generic;
using System.Windows;
using MonetData.Struct;
using PAShell.CommonWindow;
using PAShell.Helper;

namespace PAShell.Feature.Layer
{
    /// <summary>
    /// Interaction logic for PromptWindow.xaml
    /// </summary>
    public partial class PromptWindow : ConfinedWindow
    {
        public PromptWindow()
        {
            InitializeComponent();
        }

        public List<LayerDesc> CurListLayerDesc { get; set; }
        public string Input {
            get { return edt.Text; }
            set { edt.Text = value; }
        }

        private void OK_Click(object sender, RoutedEventArgs e) {
            if (CurListLayerDesc != null) {
                foreach (LayerDesc desc in CurListLayerDesc) {
                    // Exact, case-sensitive match; a duplicate shows the resource message and
                    // returns without setting DialogResult, so the window stays open for another
                    // try.
                    if (desc.LayerName == Input) {
                        if(Application.Current != null) {
                            string LayernameErrorMsg = 
                                Application.Current.FindResource("strLayerNameError") as string;
                            StyleMessageBox.Show(LayernameErrorMsg);
                        }
                        return;
                    }
                }
            }

            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) {
            DialogResult = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            edt.Focus();
            edt.SelectAll();
        }

    }
}
