/*
 * Wraps a color picker so that it reads and sets the custom face color, or the face-outline color,
 * of the shapes selected in the active view. On load it registers as a view event consumer and
 * points the picker's changing, changed and cancelled commands at bindings on this control. When a
 * selection arrives, it reads the current custom color from the active view's controller. That
 * color becomes white when the selection is not one, two or three shapes. It is stored as the
 * original and pushed into the picker while a flag makes the command handlers skip work. A
 * committed change restores the original without undo, then applies the new color with undo; a
 * cancel applies the given color without undo.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MonetData.Enum;
using MonetData.ObjectProperty.Base;
using MonetEngine;
using MonetFramework;
using PAShell.Commands;

namespace PAShell.Control.ColorUI
{
    /// <summary>
    /// Interaction logic for ColorPanelControl.xaml
    /// </summary>
    public partial class ColorPanelControl : System.Windows.Controls.UserControl, IViewEventConsumer
    {
        /// <summary>
        /// Color captured when the current selection was made; ColorChangedCommand_Executed
        /// reapplies it just before the final color so the undo step starts from it. Reset to white
        /// when the selection is cleared.
        /// </summary>
        private Color _originalColor = Colors.White;

        /// <summary>
        /// Set only while view_OnObjectSelected writes into the picker; each command handler checks
        /// it and skips applying colors while it is true.
        /// </summary>
        private bool _updatingColorPicker = false;

        /// <summary>
        /// Any value other than faceColor makes reads and writes go to the outline color instead of
        /// the face color.
        /// </summary>
        private ColorPanelControlType _colorPanelType = ColorPanelControlType.faceColor;
        public ColorPanelControlType ColorPanelType
        {
            get { return _colorPanelType; }
            set { _colorPanelType = value; }
        }

        public ColorPanelControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Undone in UserControl_Unloaded.
            MonetApplication.Me.AddViewEventConsumer(this);

            // The picker raises these shared routed commands; the bindings below are what make
            // this control respond to them.
            this.picker.Picker.ColorChangingCommand = EditCommands.ColorChangingCommand;
            this.picker.Picker.ColorChangedCommand = EditCommands.ColorChangedCommand;
            this.picker.Picker.ColorChangeCancelledCommand = EditCommands.ColorChangeCancelledCommand;

            AddCommandBinding(EditCommands.ColorChangingCommand, ColorChangingCommand_CanExecute, ColorChangingCommand_Executed);
            AddCommandBinding(EditCommands.ColorChangedCommand, ColorChangedCommand_CanExecute, ColorChangedCommand_Executed);
            AddCommandBinding(EditCommands.ColorChangeCancelledCommand, ColorChangeCancelledCommand_CanExecute, ColorChangeCancelledCommand_Executed);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            MonetApplication.Me.RemoveViewEventConsumer(this);
        }

        public Color Color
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

        /// <summary>
        /// CommandBinding takes the executed handler before the can-execute handler, so the
        /// arguments are reordered here.
        /// </summary>
        private void AddCommandBinding(ICommand command, CanExecuteRoutedEventHandler canExecute, ExecutedRoutedEventHandler executed)
        {
            CommandBindings.Add(new CommandBinding(command, executed, canExecute));
        }

        /// <summary>
        /// The color starts as white and is passed by ref for the controller to fill; ActiveView is
        /// not null-checked here, so both callers check it first.
        /// </summary>
        private Color GetOriginalCustomColor()
        {
            Color color = Colors.White;           

            if (_colorPanelType == ColorPanelControlType.faceColor)
            {
                MonetApplication.Me.ActiveView.CustomizeColorController.GetCustomColorFace(ref color);

            }
            else
                MonetApplication.Me.ActiveView.CustomizeColorController.GetCustomColorFaceOutline(ref color);

            return color;
        }

        /// <summary>
        /// needUndo is passed straight to the controller, which decides whether the change gets an
        /// undo record.
        /// </summary>
        private void ApplyNewCustomColor(Color color, bool needUndo)
        {
            if (_colorPanelType == ColorPanelControlType.faceColor)
            {
                MonetApplication.Me.ActiveView.CustomizeColorController.ApplyCustomColorFace(color, needUndo);

            }
            else
                MonetApplication.Me.ActiveView.CustomizeColorController.ApplyCustomColorFaceOutline(color, needUndo);
        }

        #region IViewEventConsumer Members
        public void ConnectEvent(MonetView view)
        {
            view.ObjectSelected += new MonetView.ObjectSelectEventHandler(view_OnObjectSelected);
            view.ObjectSelectionCleared += new MonetView.ObjectSelectionClearedEventHandler(view_OnObjectSelectionCleared);
        }

        public void DisconnectEvent(MonetView view)
        {
            // Removal with a fresh delegate works because delegates compare equal when target and
            // method match.
            view.ObjectSelected -= new MonetView.ObjectSelectEventHandler(view_OnObjectSelected);
            view.ObjectSelectionCleared -= new MonetView.ObjectSelectionClearedEventHandler(view_OnObjectSelectionCleared);
        }
        #endregion

        /// <summary>
        /// The original is reset only when a view is active; otherwise the previous value stays.
        /// </summary>
        void view_OnObjectSelectionCleared()
        {
            if (MonetApplication.Me.ActiveView != null)
            {
                _originalColor = Colors.White;
            }
        }

        /// <summary>
        /// Example: one shape with a red face selected gives red for both _originalColor and the
        /// picker; any other selection type gives white.
        /// </summary>
        void view_OnObjectSelected(ObjectPropertyBase selectedElement)
        {
            Color color = Colors.White;

            if (MonetApplication.Me.ActiveView != null)
            {
                SelectionType selectType = MonetApplication.Me.ActiveView.SelectionType;

                if (selectType == SelectionType.OneShape ||
                    selectType == SelectionType.TwoShape ||
                    selectType == SelectionType.ThreeShape)
                {
                    color = GetOriginalCustomColor();
                }

                _originalColor = color;

                // The flag brackets the programmatic update so any command the picker raises
                // meanwhile is ignored.
                _updatingColorPicker = true;
                this.Color = color;
                _updatingColorPicker = false;
            }
        }

        /// <summary>
        /// Same refresh as view_OnObjectSelected, but it leaves _originalColor unchanged and does
        /// not set _updatingColorPicker around the picker update.
        /// </summary>
        private void OnDocumentDirty(MonetDocument doc)
        {
            Color color = Colors.White;

            if (MonetApplication.Me.ActiveView != null)
            {
                SelectionType selectType = MonetApplication.Me.ActiveView.SelectionType;

                if (selectType == SelectionType.OneShape ||
                    selectType == SelectionType.TwoShape ||
                    selectType == SelectionType.ThreeShape)
                {
                    color = GetOriginalCustomColor();
                }

                this.Color = color;
            }
        }

        /// <summary>
        /// Always executable; Handled stops the routed query from travelling further up the tree.
        /// </summary>
        private void ColorChangingCommand_CanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void ColorChangingCommand_Executed(Object sender, ExecutedRoutedEventArgs e)
        {
            if (!_updatingColorPicker)
            {
                MonetView currentView = MonetApplication.Me.ActiveView;
            }
            
            e.Handled = true;
        }

        private void ColorChangedCommand_CanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void ColorChangedCommand_Executed(Object sender, ExecutedRoutedEventArgs e)
        {
            if (!_updatingColorPicker)
            {
                MonetView currentView = MonetApplication.Me.ActiveView;
                if (currentView != null)
                {
                    // Example: original white, picked blue. White is applied first without an undo
                    // record, then blue with one, so undoing returns the shape to white rather
                    // than to any intermediate color.
                    ApplyNewCustomColor(_originalColor, false);
                    ApplyNewCustomColor((Color)e.Parameter, true);
                }
            }

            e.Handled = true;
        }

        private void ColorChangeCancelledCommand_CanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void ColorChangeCancelledCommand_Executed(Object sender, ExecutedRoutedEventArgs e)
        {
            if (!_updatingColorPicker)
            {
                MonetView currentView = MonetApplication.Me.ActiveView;
                if (currentView != null)
                {
                    // Applies the color sent with the cancel and adds no undo record.
                    ApplyNewCustomColor((Color)e.Parameter, false);
                }
            }

            e.Handled = true;
        }


    }
}
