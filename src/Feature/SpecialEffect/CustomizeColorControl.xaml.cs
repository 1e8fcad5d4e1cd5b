/*
 * Edits the colors of the selected object's color surfaces and its color-effect options through a
 * MonetPreviewView, which must be supplied with SetPreviewControl before the control loads. On
 * Loaded it fills the surface list from the preview's CustomizeColorController and snapshots the
 * current surfaces and ColorEffect so DoRevert can restore them. Selecting a surface loads its
 * color into the combined picker, and color commands from the picker write back into that surface
 * and apply it to the preview. The fill-background, reverse and lightness commands go to the
 * ColorEffectController, and the local property changes only when the controller reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using MonetEngine;
using PAShell.Commands;
using MonetData;
using MonetData.ObjectProperty.ElementProperty;
using MonetData.ObjectProperty.PropertyStruct;
using MonetData.Struct;

namespace PAShell.Feature.SpecialEffect
{
    /// <summary>
    /// CustomizeColorControl.xaml 的交互逻辑
    /// </summary>
    public partial class CustomizeColorControl : UserControl
    {
        /// <summary>
        /// Snapshot of the surfaces taken at load time, replayed by DoRevert.
        /// </summary>
        List<CustomColorSurfaceDesc> _oldSurfaceList;
        /// <summary>
        /// ColorEffect of the selection at load time. DoRevert reads its IsFillBackground.
        /// </summary>
        ColorEffect _oldColorEffect;

        MonetPreviewView _thePreview;
        /// <summary>
        /// True while the picker is being set from the list selection. During that update
        /// ApplyColor ignores color commands instead of writing the same color back into the
        /// surface.
        /// </summary>
        bool _updatingColorPicker = false;

        public CustomizeColorControl()
        {
            InitializeComponent();

            // The picker is given these routed commands, and the bindings below handle them in
            // this control and mark them handled.
            _colorPicker.Picker.ColorChangingCommand = EditCommands.ColorChangingCommand;
            _colorPicker.Picker.ColorChangedCommand = EditCommands.ColorChangedCommand;

            AddCommandBinding(EditCommands.ColorChangingCommand, 
                new CanExecuteRoutedEventHandler(ColorChangingCommand_CanExecute),
                new ExecutedRoutedEventHandler(ColorChangingCommand_Executed));
            AddCommandBinding(EditCommands.ColorChangedCommand,
                new CanExecuteRoutedEventHandler(ColorChangedCommand_CanExecute),
                new ExecutedRoutedEventHandler(ColorChangedCommand_Executed));
            AddCommandBinding(EditCommands.SetFillBackgroundCommand,
                new CanExecuteRoutedEventHandler(SetFillBackgroundCommand_CanExecute),
                new ExecutedRoutedEventHandler(SetFillBackgroundCommand_Executed));
            AddCommandBinding(EditCommands.SetReverseColorsCommand,
                new CanExecuteRoutedEventHandler(SetReverseColorsCommand_CanExecute),
                new ExecutedRoutedEventHandler(SetReverseColorsCommand_Executed));
            AddCommandBinding(EditCommands.SetColorLightnessCommand,
                new CanExecuteRoutedEventHandler(SetColorLightnessCommand_CanExecute),
                new ExecutedRoutedEventHandler(SetColorLightnessCommand_Executed));

            _colorList.SelectionChanged += new SelectionChangedEventHandler(_colorList_SelectionChanged);
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(CustomizeColorControl_DataContextChanged);

        }

        /// <summary>
        /// A new data context resets the three option values. FillBackground is then taken from a
        /// property named ColorEffect on the new data object, which is found by reflection on its
        /// runtime type.
        /// </summary>
        void CustomizeColorControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            FillBackground = false;
            Lightness = 0;
            Reverse = false;

            object data = e.NewValue;
            if (data != null)
            {
                Type type = data.GetType();
                System.Reflection.PropertyInfo prop = type.GetProperty("ColorEffect");
                ColorEffect colorEffect = prop.GetValue(data, null) as ColorEffect;
                if (colorEffect != null)
                    FillBackground = colorEffect.IsFillBackground;
            }
        }

        private void AddCommandBinding(System.Windows.Input.ICommand command,
            CanExecuteRoutedEventHandler canExecute, ExecutedRoutedEventHandler executed)
        {
            // Bindings on this control catch commands that bubble up from child controls such as
            // the picker.
            this.CommandBindings.Add(new CommandBinding(command, executed, canExecute));
        }

        public void SetPreviewControl(MonetPreviewView view)
        {
            _thePreview = view;
        }

        /// <summary>
        /// Needs _thePreview to be set already. For body text, the picker does not allow alpha to
        /// be edited.
        /// </summary>
        void Control_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshColorList();
            SaveOldParameter();
            if(IsBodyText)
                _colorPicker.Picker.CanChangeAlphaChannel = false;
            else
                _colorPicker.Picker.CanChangeAlphaChannel = true;
        }

        public bool IsBodyText
        {
            get;
            set;
        }

        #region Common methods
        void RefreshColorList()
        {
            //LoadCustomColorSurfaceList会将原来的_customColorSurfaceList清空
            List<CustomColorSurfaceDesc> list = new List<CustomColorSurfaceDesc>();
            // Because the load clears the list it receives, a new list is built each time, so the
            // list still bound to _colorList is not emptied before its replacement is ready.
            _thePreview.CustomizeColorController.LoadCustomColorSurfaceList(ref list);
            CustomColorSurfaceList = list;
            //身体文字的最后一个是背景，需要去掉
            if (IsBodyText)
                CustomColorSurfaceList.Remove(CustomColorSurfaceList.Last());
            // Clearing ItemsSource first makes the list drop its old items and rebuild from the
            // new list.
            _colorList.ItemsSource = null;
            _colorList.ItemsSource = CustomColorSurfaceList;
        }

        void SaveOldParameter()
        {
            //保存用于取消的参数
            _oldSurfaceList = new List<CustomColorSurfaceDesc>();
            _thePreview.CustomizeColorController.LoadCustomColorSurfaceList(ref _oldSurfaceList);
            // ColorEffect is read from whichever of the four selection types matches. For any
            // other type, _oldColorEffect keeps its previous value.
            MonetData.ObjectProperty.Base.ObjectPropertyBase objProp = MonetFramework.MonetApplication.Me.ActiveView.ObjectController.GetSelectionProperty();
            if (objProp is TitleText)
                _oldColorEffect = (objProp as TitleText).ColorEffect;
            else if (objProp is BodyText)
                _oldColorEffect = (objProp as BodyText).ColorEffect;
            else if (objProp is ShapeEffect)
                _oldColorEffect = (objProp as ShapeEffect).ColorEffect;
            else if (objProp is VectorGraphic)
                _oldColorEffect = (objProp as VectorGraphic).ColorEffect;
        }

        private void OnBlend(object sender, RoutedEventArgs e)
        {
            // Each of these four handlers changes the surfaces inside the controller and then
            // reloads the list so the displayed colors match.
            _thePreview.CustomizeColorController.DoCustomColorBlend();
            RefreshColorList();
        }

        private void OnReverse(object sender, RoutedEventArgs e)
        {
            _thePreview.CustomizeColorController.DoCustomColorReverse();
            RefreshColorList();
        }

        private void OnRotate(object sender, RoutedEventArgs e)
        {
            _thePreview.CustomizeColorController.DoCustomColorRotate();
            RefreshColorList();
        }

        private void OnInvert(object sender, RoutedEventArgs e)
        {
            _thePreview.CustomizeColorController.DoCustomColorInvert();
            RefreshColorList();
        }

        public void DoRevert()
        {
            //Revert the custom color property
            if (_oldSurfaceList != null) //录制脚本时需先选择颜色
            {
                // Restores all saved surfaces in one call.
                _thePreview.CustomizeColorController.ApplyCustomColorEffect(_oldSurfaceList);
            }

            if (_oldColorEffect != null)
            {
                //修改背景颜色效果需要重新设置背景及色偏的属性，否则会报错！
                Lightness = 0;
                FillBackground = _oldColorEffect.IsFillBackground;
                _thePreview.ColorEffectController.DoSetFillBackground(FillBackground);
                _thePreview.ColorEffectController.DoSetColorLightness(Lightness);
                // The slider and checkbox are set directly so the controls show the reverted
                // values.
                sldLightness.Value = Lightness;
                chkBkgnd.IsChecked = FillBackground;
            }
            // Reloads the list so it shows the restored surface colors.
            RefreshColorList();
        }
        #endregion

        #region Property
        public List<CustomColorSurfaceDesc> CustomColorSurfaceList
        {
            get;
            set;
        }

        public int Lightness
        {
            get;
            set;
        }

        public bool FillBackground
        {
            get;
            set;
        }

        public bool Reverse
        {
            get;
            set;
        }
        #endregion

        #region Color Control
        /// <summary>
        /// Writes a color into the selected surface and pushes that surface to the preview. It does
        /// nothing while the picker is being updated from the list, or when no surface is selected.
        /// </summary>
        void ApplyColor(Color color)
        {
            if (_updatingColorPicker)
                return;

            CustomColorSurfaceDesc colorSurface = _colorList.SelectedItem as CustomColorSurfaceDesc;
            if (colorSurface == null)
                return;

            colorSurface.SurfaceColor = color;

            // To refresh the list
            _colorList.ItemsSource = null;
            _colorList.ItemsSource = CustomColorSurfaceList;
            // Rebinding clears the selection, so the edited surface is selected again. This raises
            // SelectionChanged, which sets the picker to the same color under the guard flag.
            _colorList.SelectedItem = colorSurface;

            _thePreview.CustomizeColorController.ApplyCustomColorSurface(colorSurface);
        }

        void _colorList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CustomColorSurfaceDesc desc = _colorList.SelectedItem as CustomColorSurfaceDesc;
            if (desc == null)
                return;
            _updatingColorPicker = true;
            _colorPicker.Color = desc.SurfaceColor;
            _updatingColorPicker = false;
        }

        void ColorChangingCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // These commands are always enabled here, and marking them handled keeps outer
            // bindings from processing them.
            e.CanExecute = true;
            e.Handled = true;
        }

        void ColorChangingCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // While the color is changing, the new color arrives as the command parameter. When
            // the change completes, the handler below reads the color from the picker instead.
            ApplyColor((Color)e.Parameter);
            e.Handled = true;
        }

        void ColorChangedCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        void ColorChangedCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ApplyColor(_colorPicker.Color);
            e.Handled = true;
        }

        #endregion

        #region Color Effect Options

        void SetFillBackgroundCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        void SetFillBackgroundCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A command that arrives before the control is loaded is marked handled but changes
            // nothing.
            if (IsLoaded)
            {
                // The desired value is read from chkBkgnd rather than from the command parameter.
                bool newBkgnd = chkBkgnd.IsChecked.Value;
                if (_thePreview.ColorEffectController.DoSetFillBackground(newBkgnd))
                {
                    FillBackground = newBkgnd;
                }
            }

            e.Handled = true;
        }

        void SetReverseColorsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        void SetReverseColorsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsLoaded)
            {
                // Reverse toggles the stored state instead of reading a control. If the controller
                // call fails, Reverse is left unchanged, and the next command tries the same value
                // again.
                bool newReverse = !Reverse;
                if (_thePreview.ColorEffectController.DoSetReverseColors(newReverse))
                {
                    Reverse = newReverse;
                }
            }

            e.Handled = true;
        }

        void SetColorLightnessCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        void SetColorLightnessCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsLoaded)
            {
                // The parameter is unboxed as a double and truncated toward zero, so 12.7 becomes
                // 12 and -3.6 becomes -3.
                int lightness = (int)(double)e.Parameter;
                if (_thePreview.ColorEffectController.DoSetColorLightness(lightness))
                {
                    Lightness = lightness;
                }
            }

            e.Handled = true;
        }
        #endregion
    }
}
