/*
 * Hosts a color picker in a window that is hidden instead of destroyed and keeps the picker in
 * step with the selection in the active view. ConnectEvent subscribes to a view's selection
 * events. On a selection, the face or face-outline custom color, chosen by ColorPanelType, is read
 * from the view's CustomizeColorController and pushed into the picker while _updatingColorPicker
 * is set. The picker's changing, changed and cancelled commands reach this window's command
 * bindings and apply colors to the active view: previews are applied without undo, and a committed
 * change becomes one undoable step.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MonetEngine;
using MonetFramework;
using MonetData.ObjectProperty.Base;
using MonetData.Enum;
using MonetData;
using PAShell.Commands;
using System.ComponentModel;
using System.Windows.Controls.Primitives;

namespace PAShell.Control.ColorUI
{
    /// <summary>
    /// Interaction logic for ModalessColorPanel.xaml
    /// </summary>
    public partial class ModalessColorPanel : Window, IViewEventConsumer
    {
        #region Construction
        
        public ModalessColorPanel()
        {
            InitializeComponent();
            // The picker raises the same EditCommands instances that are bound below, so its
            // notifications reach this window's handlers.
            picker.Picker.ColorChangingCommand = EditCommands.ColorChangingCommand;
            picker.Picker.ColorChangedCommand = EditCommands.ColorChangedCommand;
            picker.Picker.ColorChangeCancelledCommand = EditCommands.ColorChangeCancelledCommand;
            // Closing is intercepted so that the window is only hidden and can be shown again with
            // its state intact.
            Closing += new CancelEventHandler(Window_Closing);
              
            AddCommandBinding(EditCommands.ColorChangingCommand, new CanExecuteRoutedEventHandler(ColorChangingCommand_CanExecute), new ExecutedRoutedEventHandler(ColorChangingCommand_Executed));
            AddCommandBinding(EditCommands.ColorChangedCommand, new CanExecuteRoutedEventHandler(ColorChangedCommand_CanExecute), new ExecutedRoutedEventHandler(ColorChangedCommand_Executed));
            AddCommandBinding(EditCommands.ColorChangeCancelledCommand, new CanExecuteRoutedEventHandler(ColorChangeCancelledCommand_CanExecute), new ExecutedRoutedEventHandler(ColorChangeCancelledCommand_Executed));

            KeyDown += new KeyEventHandler(ModalessColorPanel_KeyDown);
        }

        /// <summary>
        /// handle keyboard, esc to close color panel.
        /// </summary>
        private void ModalessColorPanel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }
        }

        #endregion


        #region Color

        public System.Windows.Media.Color Color
        {
            get
            {
                return picker.Color;
            }
            set
            {
                picker.Color = value;
            }
        }

        #endregion


        #region Private Methods
        
        /// <summary>
        /// CommandBinding's constructor takes executed before canExecute, so the arguments are
        /// passed in the reverse order of this method's parameters.
        /// </summary>
        private void AddCommandBinding(ICommand command, CanExecuteRoutedEventHandler canExecute, ExecutedRoutedEventHandler executed)
        {
            this.CommandBindings.Add(new CommandBinding(command, executed, canExecute));
        }

        /// <summary>
        /// prevent color panel to be closed.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Hide();
            //Cancel shut down
            e.Cancel = true;
        }

        #endregion


        #region IViewEventConsumer Members


        public void ConnectEvent(MonetView view)
        {
            view.ObjectSelected += new MonetView.ObjectSelectEventHandler(view_OnObjectSelected);
            view.ObjectSelectionCleared += new MonetView.ObjectSelectionClearedEventHandler(view_OnObjectSelectionCleared);
        }

        public void DisconnectEvent(MonetView view)
        {
            // Removing a newly created delegate works because delegate equality compares target
            // and method, so each removal detaches one handler added by ConnectEvent.
            view.ObjectSelected -= new MonetView.ObjectSelectEventHandler(view_OnObjectSelected);
            view.ObjectSelectionCleared -= new MonetView.ObjectSelectionClearedEventHandler(view_OnObjectSelectionCleared);
        }

        #endregion

        #region Color Changing

        /// <summary>
        /// Holds the selection's color from before any preview; the changed command restores it
        /// before committing. It falls back to White when nothing is selected. _updatingColorPicker
        /// is true only while code sets the picker.
        /// </summary>
        private Color _originalColor = Colors.White;
        private bool _updatingColorPicker;


        private void view_OnObjectSelectionCleared()
        {
            // The reset happens only when a view is active; otherwise the previous original color
            // remains.
            if (MonetApplication.Me.ActiveView != null)
            {
                _originalColor = Colors.White;
            }
        }

        private void view_OnObjectSelected(ObjectPropertyBase selectedElement)
        {
            Color color = Colors.White;

            if (MonetApplication.Me.ActiveView != null)
            {
                // For any other selection type the color stays White and CanChangeAlphaChannel
                // keeps its previous value.
                if (MonetApplication.Me.ActiveView.SelectionType == SelectionType.MultiObjectsSelection ||
                    MonetApplication.Me.ActiveView.SelectionType == SelectionType.EditableObjectSelection ||
                    MonetApplication.Me.ActiveView.SelectionType == SelectionType.ObjectSelection)
                {
                    //
                    // decide the custom color will return face high light or face outline high light
                    //
                    color = GetOriginalCustomColor();

                    if (MonetApplication.Me.ActiveView.SelectionType == SelectionType.MultiObjectsSelection)
                    {
                        picker.Picker.CanChangeAlphaChannel = false;
                    }
                    else
                    {
                        picker.Picker.CanChangeAlphaChannel = true;
                    }

                }
                _originalColor = color;

                // While the flag is set, the Executed handlers skip applying, so commands raised
                // as the picker reflects the selection do not modify the document.
                _updatingColorPicker = true;
                this.Color = color;
                _updatingColorPicker = false;
            }

        }

        /// <summary>
        /// Refreshes the picker like view_OnObjectSelected but without setting the guard flag,
        /// without touching _originalColor and without changing alpha editing.
        /// </summary>
        private void OnDocumentDirty(MonetDocument doc)
        {
            Color color = Colors.White;

            if (MonetApplication.Me.ActiveView != null)
            {
                if (MonetApplication.Me.ActiveView.SelectionType == SelectionType.MultiObjectsSelection ||
                    MonetApplication.Me.ActiveView.SelectionType == SelectionType.EditableObjectSelection ||
                    MonetApplication.Me.ActiveView.SelectionType == SelectionType.ObjectSelection)
                {
                    color = GetOriginalCustomColor();
                }

                this.Color = color;
            }


        }


        //
        // get original color from document
        // 
        private Color GetOriginalCustomColor()
        {
            Color color = Colors.White;
            // Any ColorPanelType other than faceColor reads the face-outline color. The controller
            // fills color by reference, and White remains if it does not write it.
            if (_colorPanelType == ColorPanelType.faceColor)
            {
                MonetApplication.Me.ActiveView.CustomizeColorController.GetCustomColorFace(ref color);
            }
            else
            {
                MonetApplication.Me.ActiveView.CustomizeColorController.GetCustomColorFaceOutline(ref color);
            }
            return color;
        }

        //
        // apply new color and apply it to the document
        //
        private void ApplyNewCustomColor(Color color, bool needUndo)
        {
            if (_colorPanelType == ColorPanelType.faceColor)
            {
                MonetApplication.Me.ActiveView.CustomizeColorController.ApplyCustomColorFace(color, needUndo);
            }
            else
            {
                MonetApplication.Me.ActiveView.CustomizeColorController.ApplyCustomColorFaceOutline(color, needUndo);
            }
        }
        #endregion

        #region ColorPanelType

        private ColorPanelType _colorPanelType;
        public ColorPanelType ColorPanelType
        {
            get { return _colorPanelType; }
            set { _colorPanelType = value; }
        }

        #endregion


        #region Command Handling

        private void ColorChangingCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void ColorChangingCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (_updatingColorPicker == false && 
                MonetApplication.Me.ActiveView != null)
            {
                // Live preview: the color is applied without an undo entry.
                ApplyNewCustomColor((Color)e.Parameter, false);
            }
            e.Handled = true;
        }

        private void ColorChangedCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void ColorChangedCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (_updatingColorPicker == false && 
                MonetApplication.Me.ActiveView != null)
            {
                // Restores the pre-preview color without undo, then applies the final color with
                // undo, so the whole drag yields one undo step. Example: starting from red, with
                // previews of orange and then yellow and a commit of yellow, the document returns
                // to red and red to yellow is recorded once.
                ApplyNewCustomColor(_originalColor, false);
                ApplyNewCustomColor((Color)e.Parameter, true);
            }
            e.Handled = true;
        }

        private void ColorChangeCancelledCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void ColorChangeCancelledCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (_updatingColorPicker == false && 
                MonetApplication.Me.ActiveView != null)
            {
                // Applies the command's color without an undo entry, so a cancelled change leaves
                // nothing to undo.
                ApplyNewCustomColor((Color)e.Parameter, false);
            }
            e.Handled = true;
        }

        #endregion
    }
}
