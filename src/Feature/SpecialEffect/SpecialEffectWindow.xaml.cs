/*
 * Hosts the effect and colour editors in one modal dialog with a shared preview area. The caller
 * passes in the editor controls, either of which may be null, and picks the tab shown first. It
 * then hands a preview view to SetSpecialEffectPreview or SetCustomizeColorPreview, which places
 * the view in the preview grid and connects it to the editors present. OK commits the effect
 * editor and closes with a true result, Revert resets both editors, and Escape or Cancel close
 * without committing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using PAShell.Helper;
using PAShell.PASystem;

namespace PAShell.Feature.SpecialEffect
{
    /// <summary>
    /// Interaction logic for SpecialEffectWindow.xaml
    /// </summary>
    public partial class SpecialEffectWindow : Window
    {
        /// <summary>
        /// Selects which tab is active when the dialog opens; Effect, as the first tab, is shown
        /// unless Color is asked for.
        /// </summary>
        public enum DefaultTab
        {
            Effect,
            Color
        }

        public SpecialEffectWindow(DefaultTab tab, SpecialEffectControl specialeffect,CustomizeColorControl customColor)
        {
            InitializeComponent();

            if (DefaultTab.Color == tab)
            {
                tbi_color.IsSelected = true;
            }

            // A missing editor disables its tab, yet the tab still receives null as content, so
            // the matching property below returns null and every handler skips it.
            if (specialeffect == null)
            {
                Tab_Effect.IsEnabled = false;
            }

            if (customColor == null)
            {
                tbi_color.IsEnabled = false;
            }

            Tab_Effect.Content = specialeffect;
            tbi_color.Content = customColor;
        }

        public SpecialEffectControl SpecialEffectControl
        {
            get
            {
                // Read back from the tab rather than stored in a field, so the result always
                // reflects what the tab holds.
                return Tab_Effect.Content as SpecialEffectControl;
            }
        }

        public CustomizeColorControl CustomizeColorControl
        {
            get
            {
                return tbi_color.Content as CustomizeColorControl;
            }
        }

        public void SetSpecialEffectPreview(MonetEngine.MonetPreviewView preview)
        {
            Grid_previewContainer.Children.Add(preview);
            if (SpecialEffectControl != null)
            {
                SpecialEffectControl.SetPreviewControl(preview);
            }
        }

        public void SetCustomizeColorPreview(MonetEngine.MonetPreviewView preview)
        {
            Grid_previewContainer.Children.Add(preview);
            // The same view is given to both editors here, so effect and colour changes show in
            // one preview.
            if (SpecialEffectControl != null)
            {
                SpecialEffectControl.SetPreviewControl(preview);
            }

            if (CustomizeColorControl != null)
            {
                CustomizeColorControl.SetPreviewControl(preview);
            }
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            if (SpecialEffectControl != null)
            {
                SpecialEffectControl.CommitChange();
            }
            // Setting DialogResult on a window opened with ShowDialog closes it and returns true
            // to the caller.
            DialogResult = true;
        }

        private void OnRevert(object sender, RoutedEventArgs e)
        {
            //revert the special effect
            if (SpecialEffectControl != null)
            {
                // Revert resets the editors but leaves the dialog open.
                SpecialEffectControl.DoRevert();
            }

            if (CustomizeColorControl != null)
            {
                CustomizeColorControl.DoRevert();
            }
        }

        private void OnHelp(object sender, RoutedEventArgs e)
        {
            // The button and the help command open the same topic.
            int topic = 60;
            Win32Helpers.ShowContextHelp(this, topic);
        }
        
        private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            int topic = 60;
            Win32Helpers.ShowContextHelp(this, topic);
            e.Handled = true;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }
        }
    }
}
