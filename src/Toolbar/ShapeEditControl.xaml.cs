/*
 * Builds a toolbar panel that sends shape and color edits to the active view: shape frames, 2D and
 * 3D shape effects, outline thickness, horizontal and vertical flips, reverse colors and color
 * profiles. The constructor binds each routed command to a CanExecute/Executed pair. Each
 * CanExecute checks that MonetApplication.Me.ActiveView exists and, for most commands, asks one of
 * its controllers. Each Executed passes the command parameter on to that view's controller. The
 * frame and effect descriptor lists are static and built lazily from the engine on first access,
 * so every instance and the value converters below share the same objects. The converters map the
 * view's current property values back to those shared list items for selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using PAShell.Commands;
using EditCommands = PAShell.Commands.EditCommands;
using MonetData.Struct;
using MonetFramework;
using MonetData;
using PropertyStruct = MonetData.ObjectProperty.PropertyStruct;
using System.ComponentModel;
using PAShell.Feature.SpecialEffect;
using PAShell.Feature.UserExp;

namespace PAShell.Toolbar
{
    /// <summary>ShapeEditControl.xaml 的交互逻辑</summary>
    public partial class ShapeEditControl : UserControl
    {
        /// <summary>
        /// Static caches stay null until their property getter first runs. After that, every
        /// control instance and every converter reads the same list objects.
        /// </summary>
        private static List<ShapeFrameDesc> _ShapeFrames;
        private static List<ShapeEffectDesc2D> _ShapeEffects2D;
        private static List<ShapeEffectDesc3D> _ShapeEffects3D;
        /// <summary>
        /// Standalone placeholder that is used only until the ShapeEffects3D getter first runs. The
        /// getter then re-points it at the Custom entry inside the list, so any values written here
        /// before that point are dropped.
        /// </summary>
        private static ShapeEffectDesc3D _CustomEffect3D = new ShapeEffectDesc3D("", "", 0, -1, -1, -1, -1);

        public ShapeEditControl()
        {
            InitializeComponent();
            // Init reads engine controllers and application resources, so it is skipped in the
            // designer. The command bindings below are still added there.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Init();
            }

            this.AddCommandBinding(EditCommands.SetShapeEffects2DCommand,
                new CanExecuteRoutedEventHandler(SetShapeEffects2DCommand_CanExecute), SetShapeEffects2DCommand_Executed);
            this.AddCommandBinding(EditCommands.SetFrameShapeCommand,
                new CanExecuteRoutedEventHandler(SetFrameShapeCommand_CanExecute), SetFrameShapeCommand_Executed);

            this.AddCommandBinding(EditCommands.SetOutlineThicknessCommand,
                new CanExecuteRoutedEventHandler(SetOutlineThicknessCommand_CanExecute), SetOutlineThicknessCommand_Executed);

            this.AddCommandBinding(EditCommands.SetFlipHorizontalCommand,
                new CanExecuteRoutedEventHandler(SetFlipHorizontalCommand_CanExecute), SetFlipHorizontalCommand_Executed);

            this.AddCommandBinding(EditCommands.SetFlipVerticalCommand,
                new CanExecuteRoutedEventHandler(SetFlipVerticalCommand_CanExecute), SetFlipVerticalCommand_Executed);

            this.AddCommandBinding(EditCommands.SetReverseColorsCommand,
                new CanExecuteRoutedEventHandler(SetReverseColorsCommand_CanExecute), SetReverseColorsCommand_Executed);

            this.AddCommandBinding(EditCommands.SetColorProfileCommand,
                new CanExecuteRoutedEventHandler(SetColorProfileCommand_CanExecute), SetColorProfileCommand_Executed);
        }

        /// <summary>
        /// CommandBinding's constructor takes (command, executed, canExecute). This helper takes
        /// canExecute before executed and reorders them when it builds the binding.
        /// </summary>
        private void AddCommandBinding(ICommand command, CanExecuteRoutedEventHandler canExecute,
            ExecutedRoutedEventHandler executed)
        {
            CommandBindings.Add(new CommandBinding(command, executed, canExecute));
        }

        private void Init()
        {
            // Assigning ItemsSource reads the static properties, which builds each list on first
            // use. Because of this, ShapeEffects3D has already re-pointed CustomEffect3D before
            // the commit handler is attached below. The color profile list is the same collection
            // that ColorEffectConverter searches.
            lstColorProfile.ItemsSource = ColorEffectToolbar.ColorProfileInfos;
            lstFrameShapes.ItemsSource = ShapeFrames;
            lst2DEffects.ItemsSource = ShapeEffects2D;
            lst3DEffects.ItemsSource = ShapeEffects3D;

            // These strings become the parameter of SetOutlineThicknessCommand.
            // ConvertOutlineString2Int parses them with the invariant culture, so they must use
            // '.' as the decimal separator. Clearing first keeps the entries fixed to this set.
            CB_OutlinePoint.Items.Clear();
            CB_OutlinePoint.Items.Add("0");
            CB_OutlinePoint.Items.Add("0.25");
            CB_OutlinePoint.Items.Add("0.5");
            CB_OutlinePoint.Items.Add("0.75");
            CB_OutlinePoint.Items.Add("1");
            CB_OutlinePoint.Items.Add("2");
            CB_OutlinePoint.Items.Add("3");
            CB_OutlinePoint.Items.Add("4");

            // Each constructed control adds its own handler. Every handler writes into the one
            // shared static CustomEffect3D object.
            SpecialEffectControl.SpecialEffectCommited += new SpecialEffectControl.OnSpecialEffectCommited(SpecialEffectControl_SpecialEffectCommited);
        }
        /// <summary>
        /// Copies the committed effect's ID and four variants onto the shared Custom entry. This
        /// mutates the list item in place rather than replacing it. ShapeEffects3DConverter can
        /// then match a view whose 3D effect carries exactly these values to the Custom entry.
        /// </summary>
        void SpecialEffectControl_SpecialEffectCommited(PropertyStruct.CustomSpecialEffect specialEffect)
        {
            ShapeEditControl.CustomEffect3D.ID = specialEffect.SpecialFxID;
            ShapeEditControl.CustomEffect3D.Var0 = specialEffect.VariantZero;
            ShapeEditControl.CustomEffect3D.Var1 = specialEffect.VariantOne;
            ShapeEditControl.CustomEffect3D.Var2 = specialEffect.VariantTwo;
            ShapeEditControl.CustomEffect3D.Var3 = specialEffect.VariantThree;

        }
        /// <summary>
        /// Lazy getter. The first call creates the list, lets the engine fill it through a ref
        /// argument and attaches icons; later calls return the same list.
        /// </summary>
        public static List<ShapeFrameDesc> ShapeFrames
        {
            get
            {
                if (ShapeEditControl._ShapeFrames == null)
                {
                    _ShapeFrames = new List<ShapeFrameDesc>();
                    MonetEngine.Controller.ShapeEffectController.GetShapeFrames(ref _ShapeFrames);

                    // Icons are attached by position. The engine must therefore return at least
                    // three frames, in the order these resource keys assume. FindResource throws
                    // if a key is missing, and 'as' yields null if the resource is not a
                    // BitmapSource.
                    _ShapeFrames[0].ClientIcon = App.Current.FindResource("FrameShape1") as BitmapSource;
                    _ShapeFrames[1].ClientIcon = App.Current.FindResource("FrameShape2") as BitmapSource;
                    _ShapeFrames[2].ClientIcon = App.Current.FindResource("FrameShape3") as BitmapSource;
                }
                return _ShapeFrames;
            }
        }

        /// <summary>
        /// Same lazy pattern as ShapeFrames. The engine list must hold at least 33 entries, because
        /// indices 0 to 32 each receive a fixed icon.
        /// </summary>
        public static List<ShapeEffectDesc2D> ShapeEffects2D
        {
            get
            {
                if (ShapeEditControl._ShapeEffects2D == null)
                {
                    _ShapeEffects2D = new List<ShapeEffectDesc2D>();
                    MonetEngine.Controller.ShapeEffectController.Get2DEffects(ref _ShapeEffects2D);

                    // The icon for each slot is tied to the engine's ordering. If that ordering
                    // changes, these indices must be updated along with it.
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

        /// <summary>
        /// Unlike the other two lists, this one gains a client-side Custom entry at index 1 after
        /// the engine fills it. Engine item 0 stays first, and engine item 1 moves to index 2.
        /// </summary>
        public static List<ShapeEffectDesc3D> ShapeEffects3D
        {
            get
            {
                if (ShapeEditControl._ShapeEffects3D == null)
                {
                    _ShapeEffects3D = new List<ShapeEffectDesc3D>();
                    MonetEngine.Controller.ShapeEffectController.Get3DEffects(ref _ShapeEffects3D);

                    // Built with the same empty and default constructor arguments as the
                    // placeholder field, with a display name taken from the application string
                    // dictionary.
                    ShapeEffectDesc3D desc = new ShapeEffectDesc3D("", App.StrDict["strColorEffect_2Custom"], 0, -1, -1, -1, -1);
                    _ShapeEffects3D.Insert(1, desc);

                    // A running counter walks indices 0 to 33, so it follows the positions after
                    // the insertion. The engine must supply at least 33 effects, which gives 34
                    // entries in total.
                    int i = 0;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_1Default") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("2Custom") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_2Multi-Color") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_3Multi-Outline") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_4Blended") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_5Touching") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_6HorizontalStrata") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_7VerticalStrata") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_8BoxStrata") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_9AnchoredShadow") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_10FloatingShadow") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_11_2Layers") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_12_3Layers") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_13_7Layers") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_14Block") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_15Block2Shades") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_16Block6Shades") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_17Block18Shades") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_18BlockPerspective") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_19BlockVanishing") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_20BlockTwist") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_21BlockSpiral") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_22LayerPerspective") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_23LayerVanishing") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_24LayerTwist") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_25LayerSpiral") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_26LadderPerspective") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_27LadderVanishing") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_28LayerTwist") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_29LayerSpiral") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_30ZoomPerspective") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_31ZoomVanishing") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_32ZoomTwist") as BitmapSource;
                    _ShapeEffects3D[i++].ClientIcon = App.Current.FindResource("3D_33ZoomSpiral") as BitmapSource;

                    // From here on, committed custom effects edit the entry that lst3DEffects
                    // displays, not the detached placeholder.
                    ShapeEditControl.CustomEffect3D = _ShapeEffects3D[1];
                }
                return _ShapeEffects3D;
            }
        }

        /// <summary>
        /// The public setter replaces the shared reference. After that, commits no longer reach the
        /// list entry unless the new value is that entry.
        /// </summary>
        public static ShapeEffectDesc3D CustomEffect3D
        {
            get
            {
                return _CustomEffect3D;
            }
            set
            {
                _CustomEffect3D = value;
            }
        }

        #region Command handlers
        /// <summary>
        /// Frame shapes are gated by CanApply2DEffect, the same check used by the 2D effect
        /// command.
        /// </summary>
        private void SetFrameShapeCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (MonetApplication.Me.ActiveView != null)
                && MonetApplication.Me.ActiveView.ShapeEffectController.CanApply2DEffect();
            e.Handled = true;
        }

        private void SetFrameShapeCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter must be a ShapeFrameDesc. Only its ID reaches the controller.
            ShapeFrameDesc desc = e.Parameter as ShapeFrameDesc;
            MonetApplication.Me.ActiveView.ShapeEffectController.DoApplyShapeFrame(desc.ID);
            e.Handled = true;
        }

        private void SetShapeEffects2DCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (MonetApplication.Me.ActiveView != null)
                && MonetApplication.Me.ActiveView.ShapeEffectController.CanApply2DEffect();
            e.Handled = true;
        }

        private void SetShapeEffects2DCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Unlike the frame command, the whole descriptor is handed to the controller, not just
            // its ID.
            ShapeEffectDesc2D desc = e.Parameter as ShapeEffectDesc2D;            
            MonetApplication.Me.ActiveView.ShapeEffectController.DoApply2DEffect(desc);
            e.Handled = true;
        }        

        /// <summary>
        /// Gated by the controller's CanSetOutlineThickness, on top of the active-view check.
        /// </summary>
        private void SetOutlineThicknessCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (MonetApplication.Me.ActiveView != null)
                && MonetApplication.Me.ActiveView.ShapeEffectController.CanSetOutlineThickness();
            e.Handled = true;
        }
        /// <summary>
        /// Turns a point string into hundredths of a point; for example, "0.75" gives 75 and "2"
        /// gives 200. A null string gives 0. A non-numeric string makes double.Parse throw
        /// FormatException. The invariant culture keeps "0.25" parsing the same under any user
        /// locale.
        /// </summary>
        public static int ConvertOutlineString2Int(string item)
        {
            int point = 0;
            if (item != null)
            {
                double pointF = double.Parse(item, System.Globalization.CultureInfo.InvariantCulture);
                // The cast truncates toward zero, so any fraction of a hundredth is dropped.
                point = (int)(pointF * 100);
            }
            return point;
        }

        private void SetOutlineThicknessCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter that is not a string becomes null here, which converts to 0 and takes
            // the zero branch below.
            int point = ConvertOutlineString2Int(e.Parameter as string);
            MonetApplication.Me.ActiveView.ShapeEffectController.DoSetOutlineThickness(point);
            // For "0", the controller first receives 0 and then 1, and the face outline color is
            // then set to transparent. The end state is a 1-hundredth outline that cannot be seen,
            // rather than a thickness of zero.
            if (point == 0)
            {
                MonetApplication.Me.ActiveView.ShapeEffectController.DoSetOutlineThickness(1);
                MonetApplication.Me.ActiveView.CustomizeColorController.ApplyCustomColorFaceOutline(Colors.Transparent, true);
            }

            e.Handled = true;
        }

        private void SetFlipVerticalCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when a view exists and its shape controller allows a vertical flip.
            e.CanExecute = (MonetApplication.Me.ActiveView != null) && MonetApplication.Me.ActiveView.ShapeEffectController.CanSetFlipVert();
            e.Handled = true;
        }

        private void SetFlipVerticalCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter must be a boxed bool. A null or other type throws when it is unboxed.
            bool val = (bool)e.Parameter;
            MonetApplication.Me.ActiveView.ShapeEffectController.DoSetFlipVert(val);
            // Usage is logged only when logging is enabled, and only after the flip has been
            // applied. The "Vertical" label tells this apart from the horizontal flip, which
            // shares the same event.
            if (UserExp.IsEnabled)
            {
                UserExp.Log(UEEventType.Command, UEEvent.ARRANGE_FLIP, "Vertical");
            }
            e.Handled = true;
        }

        private void SetFlipHorizontalCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same gating as the vertical flip, using the controller's horizontal check.
            e.CanExecute = (MonetApplication.Me.ActiveView != null) && MonetApplication.Me.ActiveView.ShapeEffectController.CanSetFlipHorz();
            e.Handled = true;
        }

        private void SetFlipHorizontalCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter must be a boxed bool, as in the vertical flip.
            bool val = (bool)e.Parameter;
            MonetApplication.Me.ActiveView.ShapeEffectController.DoSetFlipHorz(val);
            if (UserExp.IsEnabled)
            {
                // Same event as the vertical flip, told apart by the "Horizontal" label.
                UserExp.Log(UEEventType.Command, UEEvent.ARRANGE_FLIP, "Horizontal");
            }
            e.Handled = true;
        }

        private void SetReverseColorsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Reverse colors depends on the color-effect controller, not the shape controller.
            e.CanExecute = (MonetApplication.Me.ActiveView != null)
                && MonetApplication.Me.ActiveView.ColorEffectController.CanDoColorEffect();
            e.Handled = true;
        }

        private void SetReverseColorsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter is negated before it is passed on. A parameter of true calls
            // DoSetReverseColors(false), and false calls it with true.
            bool val = (bool)e.Parameter;
            MonetApplication.Me.ActiveView.ColorEffectController.DoSetReverseColors(!val);

            e.Handled = true;
        }
        #endregion

        private void SetColorProfileCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The only check is that a view exists; no controller is queried.
            e.CanExecute = (MonetApplication.Me.ActiveView != null ? true : false);
            e.Handled = true;
        }

        private void SetColorProfileCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter that is not a ColorListDataObject becomes null and is ignored. The event
            // is still marked handled.
            ColorListDataObject selColorProfile = e.Parameter as ColorListDataObject;
            if (selColorProfile != null)
            {                
                // The profile is applied by its GUID string, the same key ColorEffectConverter
                // uses to find the list item.
                MonetApplication.Me.ActiveView.ColorEffectController.DoSetColorEffect(selColorProfile.GUID_String);
            }


            e.Handled = true;
        }
    }

    // convert from ColorEffect to ColorListDataObject.
    public class ColorEffectConverter : IValueConverter
    {
        /// <summary>
        /// Searches the shared profile list linearly and returns the first entry whose GUID_String
        /// equals the effect's ColorEffectID, using ordinal string equality. A null or
        /// non-ColorEffect value, or a GUID with no match, yields null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {            
            PropertyStruct.ColorEffect colorEffectdesc = value as PropertyStruct.ColorEffect;
            if (colorEffectdesc == null)
            {                
                return null;
            }
            
            foreach (ColorListDataObject colorEffect in ColorEffectToolbar.ColorProfileInfos)
            {
                if (colorEffect.GUID_String == colorEffectdesc.ColorEffectID)
                {                    
                    return colorEffect;
                }                
            }
            return null;
        }
        /// <summary>
        /// Returns null, so this converter only supports source-to-target updates.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class ShapeFrameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxes the bound value, which must be a boxed int. The loop returns the first frame
            // with that ID, or null if none has it. Reading ShapeFrames here builds the list if no
            // control has built it yet.
            int ID = (int)value;
            foreach (ShapeFrameDesc desc in ShapeEditControl.ShapeFrames)
            {
                if (desc.ID == ID)
                {
                    return desc;
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects a ShapeFrameDesc and returns its ID boxed as an int, mirroring Convert.
            ShapeFrameDesc desc = value as ShapeFrameDesc;
            return desc.ID;
        }
    }

    public class ShapeEffects2DConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-ShapeEffect2D value returns null. Otherwise the first list entry with
            // an equal ID is returned, since 2D entries are matched by ID alone.
            PropertyStruct.ShapeEffect2D desc2D = value as PropertyStruct.ShapeEffect2D;
            if (desc2D == null)
            {
                return null;
            }

            foreach (ShapeEffectDesc2D desc in ShapeEditControl.ShapeEffects2D)
            {
                if (desc.ID == desc2D.ShapeEffectID2D)
                {
                    return desc;
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the selected descriptor unchanged rather than turning it back into a
            // PropertyStruct value.
            return value;
        }
    }

    public class ShapeEffects3DConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-ShapeEffect3D value returns null. Otherwise it finds the list entry
            // for the view's current 3D effect.
            PropertyStruct.ShapeEffect3D desc3D = value as PropertyStruct.ShapeEffect3D;
            if (desc3D == null)
            {
                return null;
            }

            foreach (ShapeEffectDesc3D desc in ShapeEditControl.ShapeEffects3D)
            {
                // Requires the ID and all four variants to be equal, so entries that share an ID
                // but differ in variants stay distinct. The first match in list order wins. If the
                // committed custom values equal engine item 0, that entry is returned; if they
                // equal a later engine entry, the Custom entry at index 1 comes first and is
                // returned.
                if (desc.ID == desc3D.ShapeEffectID3D && desc.Var0 == desc3D.Var0 && desc.Var1 == desc3D.Var1
                 && desc.Var2 == desc3D.Var2 && desc.Var3 == desc3D.Var3)
                {
                    return desc;
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Passes the selected descriptor back unchanged, as ShapeEffects2DConverter does.
            return value;
        }
    }
}
