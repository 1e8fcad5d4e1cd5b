/*
 * Toolbar popup for picture editing that binds five routed commands (frame shape, 2D effect,
 * horizontal flip, vertical flip, reverse colors) to the active view's shape and color effect
 * controllers, and fills its three lists from static catalogs. Each CanExecute handler checks that
 * an active view exists and that its controller allows the action; each Executed handler casts the
 * command parameter and calls the matching controller method. ShapeFrames and ShapeEffects2D
 * lazily build process-wide lists from the shape effect controller and attach resource icons by
 * position on first read. Choosing a color profile applies it directly, and IsGraphicConverter
 * reports whether a bound value is a VectorGraphic.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using MonetData.ObjectProperty.ElementProperty;
using MonetData.Struct;
using MonetEngine.Controller;
using PAShell.Commands;
using PAShell.Feature.UserExp;
using PAShell;

namespace PAShell.Toolbar
{
    /// <summary>
    /// Interaction logic for PhotoPopupControl.xaml
    /// </summary>
    public partial class PhotoPopupControl : EditToolbar
    {
        /// <summary>
        /// Static caches shared by every instance; each stays null until its property is first
        /// read, is filled once there and is then reused.
        /// </summary>
        private static List<ShapeFrameDesc> _ShapeFrames = null;
        private static List<ShapeEffectDesc2D> _ShapeEffects2D = null;

        public PhotoPopupControl()
        {
            InitializeComponent();
            // Item sources are assigned only at run time, so in the designer the three lists stay
            // empty.
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) Init();

            // The bindings are added to this control, so the commands are handled while they route
            // through it; each handler marks the event handled so outer bindings do not run too.
            this.AddCommandBinding(EditCommands.SetShapeEffects2DCommand, SetShapeEffects2DCommand_CanExecute, SetShapeEffects2DCommand_Executed);
            this.AddCommandBinding(EditCommands.SetFrameShapeCommand, SetFrameShapeCommand_CanExecute, SetFrameShapeCommand_Executed);

            this.AddCommandBinding(EditCommands.SetFlipHorizontalCommand, SetFlipHorizontalCommand_CanExecute, SetFlipHorizontalCommand_Executed);
            this.AddCommandBinding(EditCommands.SetFlipVerticalCommand, SetFlipVerticalCommand_CanExecute, SetFlipVerticalCommand_Executed);

            this.AddCommandBinding(EditCommands.SetReverseColorsCommand, SetReverseColorsCommand_CanExecute, SetReverseColorsCommand_Executed);
        }

        /// <summary>
        /// CommandBinding's constructor takes the executed handler before canExecute; this wrapper
        /// lets the constructor pass them canExecute-first.
        /// </summary>
        void AddCommandBinding(ICommand command, CanExecuteRoutedEventHandler canExecute, ExecutedRoutedEventHandler executed)
        {
            this.CommandBindings.Add(new CommandBinding(command, executed, canExecute));
        }

        void Init()
        {
            // The lists bind to static catalogs held by other toolbar classes, so every popup
            // instance shares the same item objects.
            this.lstColorProfile.ItemsSource = ColorEffectToolbar.ColorProfileInfos;
            this.lstFrameShapes.ItemsSource = ShapeEditControl.ShapeFrames;
            this.lst2DEffects.ItemsSource = ShapeEditControl.ShapeEffects2D;
        }

        public static List<ShapeFrameDesc> ShapeFrames
        {
            get
            {
                // The controller fills the new list through ref, then icons are attached by index:
                // entries 0, 1 and 2 get FrameShape1, FrameShape2 and FrameShape3, so the list
                // must hold at least three frames in that order.
                if (_ShapeFrames == null)
                {
                    _ShapeFrames = new List<ShapeFrameDesc>();
                    ShapeEffectController.GetShapeFrames(ref _ShapeFrames);
                    _ShapeFrames[0].ClientIcon = App.Current.FindResource("FrameShape1") as BitmapSource;
                    _ShapeFrames[1].ClientIcon = App.Current.FindResource("FrameShape2") as BitmapSource;
                    _ShapeFrames[2].ClientIcon = App.Current.FindResource("FrameShape3") as BitmapSource;
                }
                return _ShapeFrames;
            }
        }

        public static List<ShapeEffectDesc2D> ShapeEffects2D
        {
            get
            {
                if (_ShapeEffects2D == null)
                {
                    // Same pattern with 33 icons: entry i gets the resource whose key starts with
                    // 2D_ followed by i+1, e.g. index 0 gets 2D_1Default and index 32 gets
                    // 2D_33Vase. A resource that is not a BitmapSource leaves that icon null
                    // through the as cast.
                    _ShapeEffects2D = new List<ShapeEffectDesc2D>();
                    ShapeEffectController.Get2DEffects(ref _ShapeEffects2D);
                    _ShapeEffects2D[0].ClientIcon = App.Current.FindResource("2D_1Default") as BitmapSource;
                    _ShapeEffects2D[1].ClientIcon = App.Current.FindResource("2D_2RightPennant") as BitmapSource;
                    _ShapeEffects2D[2].ClientIcon = App.Current.FindResource("2D_3LeftPennant") as BitmapSource;
                    _ShapeEffects2D[3].ClientIcon = App.Current.FindResource("2D_4RightFlag") as BitmapSource;
                    _ShapeEffects2D[4].ClientIcon = App.Current.FindResource("2D_5LeftFlag") as BitmapSource;
                    _ShapeEffects2D[5].ClientIcon = App.Current.FindResource("2D_6SlashUp") as BitmapSource;
                    _ShapeEffects2D[6].ClientIcon = App.Current.FindResource("2D_7SlashDown") as BitmapSource;
                    _ShapeEffects2D[7].ClientIcon = App.Current.FindResource("2D_8Advancing") as BitmapSource;
                    _ShapeEffects2D[8].ClientIcon = App.Current.FindResource("2D_9Receding") as BitmapSource;
                    _ShapeEffects2D[9].ClientIcon = App.Current.FindResource("2D_10Rising") as BitmapSource;
                    _ShapeEffects2D[10].ClientIcon = App.Current.FindResource("2D_11Falling") as BitmapSource;
                    _ShapeEffects2D[11].ClientIcon = App.Current.FindResource("2D_12TaperUp") as BitmapSource;
                    _ShapeEffects2D[12].ClientIcon = App.Current.FindResource("2D_13TaperDown") as BitmapSource;
                    _ShapeEffects2D[13].ClientIcon = App.Current.FindResource("2D_14TaperLeft") as BitmapSource;
                    _ShapeEffects2D[14].ClientIcon = App.Current.FindResource("2D_15TaperRight") as BitmapSource;
                    _ShapeEffects2D[15].ClientIcon = App.Current.FindResource("2D_16ConcaveUp") as BitmapSource;
                    _ShapeEffects2D[16].ClientIcon = App.Current.FindResource("2D_17ArchUp") as BitmapSource;
                    _ShapeEffects2D[17].ClientIcon = App.Current.FindResource("2D_18ConvexUp") as BitmapSource;
                    _ShapeEffects2D[18].ClientIcon = App.Current.FindResource("2D_19ConcaveDown") as BitmapSource;
                    _ShapeEffects2D[19].ClientIcon = App.Current.FindResource("2D_20ArchDown") as BitmapSource;
                    _ShapeEffects2D[20].ClientIcon = App.Current.FindResource("2D_21ConvexDown") as BitmapSource;
                    _ShapeEffects2D[21].ClientIcon = App.Current.FindResource("2D_22DoubleConcave") as BitmapSource;
                    _ShapeEffects2D[22].ClientIcon = App.Current.FindResource("2D_23DoubleConvex") as BitmapSource;
                    _ShapeEffects2D[23].ClientIcon = App.Current.FindResource("2D_24RecedingWave") as BitmapSource;
                    _ShapeEffects2D[24].ClientIcon = App.Current.FindResource("2D_25AdvancingWave") as BitmapSource;
                    _ShapeEffects2D[25].ClientIcon = App.Current.FindResource("2D_26Ribbon") as BitmapSource;
                    _ShapeEffects2D[26].ClientIcon = App.Current.FindResource("2D_27KinkyRibbon") as BitmapSource;
                    _ShapeEffects2D[27].ClientIcon = App.Current.FindResource("2D_28Eye") as BitmapSource;
                    _ShapeEffects2D[28].ClientIcon = App.Current.FindResource("2D_29Teardrop") as BitmapSource;
                    _ShapeEffects2D[29].ClientIcon = App.Current.FindResource("2D_30OverPaisley") as BitmapSource;
                    _ShapeEffects2D[30].ClientIcon = App.Current.FindResource("2D_31UnderPaisley") as BitmapSource;
                    _ShapeEffects2D[31].ClientIcon = App.Current.FindResource("2D_32Urn") as BitmapSource;
                    _ShapeEffects2D[32].ClientIcon = App.Current.FindResource("2D_33Vase") as BitmapSource;
                }
                return _ShapeEffects2D;
            }
        }

        #region Commands

        void SetFrameShapeCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Frame shape and 2D effect commands share the CanApply2DEffect check; ActiveView is
            // tested first so the controller is only reached when a view exists.
            e.CanExecute = (MonetFramework.MonetApplication.Me.ActiveView != null) && MonetFramework.MonetApplication.Me.ActiveView.ShapeEffectController.CanApply2DEffect();
            e.Handled = true;
        }

        void SetFrameShapeCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter is taken as the ShapeFrameDesc of the chosen item, and only its ID is
            // passed on to the controller.
            ShapeFrameDesc effectDesc = e.Parameter as ShapeFrameDesc;
            MonetFramework.MonetApplication.Me.ActiveView.ShapeEffectController.DoApplyShapeFrame(effectDesc.ID);
            e.Handled = true;
        }

        void SetShapeEffects2DCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (MonetFramework.MonetApplication.Me.ActiveView != null) && MonetFramework.MonetApplication.Me.ActiveView.ShapeEffectController.CanApply2DEffect();
            e.Handled = true;
        }

        void SetShapeEffects2DCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ShapeEffectDesc2D effectDesc = e.Parameter as ShapeEffectDesc2D;
            // Unlike the frame command, the whole description object goes to the controller rather
            // than just its ID.
            MonetFramework.MonetApplication.Me.ActiveView.ShapeEffectController.DoApply2DEffect(effectDesc);
            e.Handled = true;
        }

        void SetFlipVerticalCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (MonetFramework.MonetApplication.Me.ActiveView != null) && MonetFramework.MonetApplication.Me.ActiveView.ShapeEffectController.CanSetFlipVert();
            e.Handled = true;
        }

        void SetFlipVerticalCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter must be a boxed bool; the unboxing cast throws for null or any other
            // type. The flip is applied before the usage event is logged, and logging happens only
            // while UserExp is enabled.
            bool bFlip = (bool)e.Parameter;
            MonetFramework.MonetApplication.Me.ActiveView.ShapeEffectController.DoSetFlipVert(bFlip);
            if (UserExp.IsEnabled)
            {
                UserExp.Log(UEEventType.Command, UEEvent.ARRANGE_FLIP, "Vertical");
            }
            e.Handled = true;
        }

        void SetFlipHorizontalCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (MonetFramework.MonetApplication.Me.ActiveView != null) && MonetFramework.MonetApplication.Me.ActiveView.ShapeEffectController.CanSetFlipHorz();
            e.Handled = true;
        }

        void SetFlipHorizontalCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Mirrors the vertical flip handler, with "Horizontal" as the logged detail.
            bool bFlip = (bool)e.Parameter;
            MonetFramework.MonetApplication.Me.ActiveView.ShapeEffectController.DoSetFlipHorz(bFlip);
            if (UserExp.IsEnabled)
            {
                UserExp.Log(UEEventType.Command, UEEvent.ARRANGE_FLIP, "Horizontal");
            }
            e.Handled = true;
        }

        void SetReverseColorsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Reverse colors is gated by the general color-effect check rather than a check of its
            // own.
            e.CanExecute = (MonetFramework.MonetApplication.Me.ActiveView != null) && MonetFramework.MonetApplication.Me.ActiveView.ColorEffectController.CanDoColorEffect();
            e.Handled = true;
        }

        void SetReverseColorsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool reverse = (bool)e.Parameter;
            // The controller receives the negated parameter: true from the control passes false,
            // and false passes true.
            MonetFramework.MonetApplication.Me.ActiveView.ColorEffectController.DoSetReverseColors(!reverse);
            e.Handled = true;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs on every selection change, including when the selection is cleared; a null or
        /// non-ColorListDataObject selection does nothing, otherwise the item's GUID string picks
        /// the color effect on the active view.
        /// </summary>
        private void ColorProfile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ColorListDataObject colorItem = this.lstColorProfile.SelectedItem as ColorListDataObject;
            if (colorItem != null) MonetFramework.MonetApplication.Me.ActiveView.ColorEffectController.DoSetColorEffect(colorItem.GUID_String);
        }

        #endregion
    }

    /// <summary>
    /// One-way converter for bindings that need to know whether the bound object is a vector
    /// graphic.
    /// </summary>
    public class IsGraphicConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns a boxed bool: true only for a VectorGraphic; null or any other value gives
            // false.
            return value is VectorGraphic;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returning null means a two-way binding cannot push a value back through this
            // converter.
            return null;
        }

        #endregion
    }
}
