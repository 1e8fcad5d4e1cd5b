/*
 * Dialog for recolouring a design's custom colour surfaces through a MonetPreviewView that the
 * caller supplies with SetPreviewControl before the window loads. The list shows one swatch per
 * surface loaded from the preview's controller. Choosing a surface moves its colour into the
 * picker, and picker commands write the picker colour back to that surface and to the controller.
 * Blend, Reverse, Rotate and Invert each snapshot the surfaces first, so Revert can restore the
 * state from before the latest effect.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using PAShell.Commands;
using MonetData.Struct;
using MonetEngine;

namespace PAShell.Control.ColorUI
{
    public partial class CustomColorWindow : Window
    {
        public CustomColorWindow()
        {
            InitializeComponent();

            // The picker raises these routed commands, and the bindings added next on this window
            // handle them.
            _colorPicker.Picker.ColorChangingCommand = EditCommands.ColorChangingCommand;
            _colorPicker.Picker.ColorChangedCommand = EditCommands.ColorChangedCommand;

            AddCommandBinding(EditCommands.ColorChangingCommand, new CanExecuteRoutedEventHandler(ColorChangingCommand_CanExecute), new ExecutedRoutedEventHandler(ColorChangingCommand_Executed));
            AddCommandBinding(EditCommands.ColorChangedCommand, new CanExecuteRoutedEventHandler(ColorChangedCommand_CanExecute), new ExecutedRoutedEventHandler(ColorChangedCommand_Executed));

            _colorList.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(_colorList_SelectionChanged);
        }

        private void AddCommandBinding(ICommand command, CanExecuteRoutedEventHandler canExecute, ExecutedRoutedEventHandler executed)
        {
            this.CommandBindings.Add(new CommandBinding(command, executed, canExecute));
        }

        /// <summary>
        /// Surfaces as they were before the latest effect; null means there is nothing to revert,
        /// which disables the Revert button.
        /// </summary>
        private List<CustomColorSurfaceDesc> _oldSurfaceList = null;
        private MonetPreviewView _thePreview = null;

        public void SetPreviewControl(MonetPreviewView view)
        {
            _thePreview = view;
            _previewHolder.Content = view;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshColorList();
        }

        /// <summary>
        /// Reloads the surface list from the controller each time, so the list shows what the
        /// controller holds after an effect or a revert.
        /// </summary>
        private void RefreshColorList()
        {
            List<CustomColorSurfaceDesc> list = new List<CustomColorSurfaceDesc>();
            _thePreview.CustomizeColorController.LoadCustomColorSurfaceList(ref list);
            CustomColorSurfaceList = list;
            // Clearing ItemsSource first makes the list rebuild its items, because assigning a
            // reference equal to the current one would change nothing.
            _colorList.ItemsSource = null;
            _colorList.ItemsSource = CustomColorSurfaceList;
            _revertBtn.IsEnabled = (_oldSurfaceList != null);
        }

        /// <summary>
        /// Overwrites any earlier snapshot, so Revert only undoes the most recent effect.
        /// </summary>
        private void SaveOldSurfaceList()
        {
            _oldSurfaceList = new List<CustomColorSurfaceDesc>();
            _thePreview.CustomizeColorController.LoadCustomColorSurfaceList(ref _oldSurfaceList);
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            // Effects and colour edits have already reached the controller by this point; neither
            // OK nor Cancel undoes them in this window.
            this.DialogResult = true;
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void OnBlend(object sender, RoutedEventArgs e)
        {
            // The snapshot is taken before the effect runs, so it holds the surfaces as they were
            // before the effect.
            SaveOldSurfaceList();
            _thePreview.CustomizeColorController.DoCustomColorBlend();
            RefreshColorList();
        }

        private void OnReverse(object sender, RoutedEventArgs e)
        {
            SaveOldSurfaceList();
            _thePreview.CustomizeColorController.DoCustomColorReverse();
            RefreshColorList();
        }

        private void OnRotate(object sender, RoutedEventArgs e)
        {
            SaveOldSurfaceList();
            _thePreview.CustomizeColorController.DoCustomColorRotate();
            RefreshColorList();
        }

        private void OnInvert(object sender, RoutedEventArgs e)
        {
            SaveOldSurfaceList();
            _thePreview.CustomizeColorController.DoCustomColorInvert();
            RefreshColorList();
        }

        /// <summary>
        /// Applies the saved surfaces, then drops the snapshot so the refresh below disables Revert
        /// until another effect runs.
        /// </summary>
        private void OnRevert(object sender, RoutedEventArgs e)
        {
            if (_oldSurfaceList != null)
            {
                _thePreview.CustomizeColorController.ApplyCustomColorEffect(_oldSurfaceList);
                _oldSurfaceList = null;
            }
            RefreshColorList();

        }

        public List<CustomColorSurfaceDesc> CustomColorSurfaceList { get; set; }


        /// <summary>
        /// Writes a colour into the selected surface, then redraws the list and pushes the change
        /// to the controller; it does nothing without a selection.
        /// </summary>
        private void ApplyColor(System.Windows.Media.Color color)
        {
            // If setting the picker colour from a list selection raises a colour command, this
            // keeps that colour from being written back.
            if (_updatingColorPicker)
                return;
            var surfaceDesc = _colorList.SelectedItem as CustomColorSurfaceDesc;
            if (surfaceDesc == null)
                return;
            surfaceDesc.SurfaceColor = color;
            // The item's colour changed in place, so the list is rebound to redraw its swatch;
            // rebinding loses the selection, which the next line restores.
            _colorList.ItemsSource = null;
            _colorList.ItemsSource = CustomColorSurfaceList;
            _colorList.SelectedItem = surfaceDesc;
            _thePreview.CustomizeColorController.ApplyCustomColorSurface(surfaceDesc);
        }

        private bool _updatingColorPicker = false;
        /// <summary>
        /// Shows the selected surface's colour in the picker, with the guard flag raised for
        /// exactly that assignment.
        /// </summary>
        private void _colorList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var surfaceDesc = _colorList.SelectedItem as CustomColorSurfaceDesc;
            if (surfaceDesc == null)
                return;
            _updatingColorPicker = true;
            _colorPicker.Color = surfaceDesc.SurfaceColor;
            _updatingColorPicker = false;
        }

        #region Event Handlers
        private void ColorChangingCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// The changing command carries the colour in its parameter, which must be a Color or the
        /// cast throws.
        /// </summary>
        private void ColorChangingCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ApplyColor((System.Windows.Media.Color)e.Parameter);
            e.Handled = true;
        }

        private void ColorChangedCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// The changed command takes the colour from the picker itself rather than from the
        /// parameter.
        /// </summary>
        private void ColorChangedCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ApplyColor(_colorPicker.Color);
            e.Handled = true;
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false, as Cancel does.
            if (e.Key == Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }
        }
        #endregion
    }
}
