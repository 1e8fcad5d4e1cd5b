/*
 * Implements a color mixer control whose committed Color and working channels (Alpha,
 * red/green/blue and hue/saturation/lightness, all fractions from 0 to 1) are kept in dependency
 * properties. Changing any one channel converts it into the other color space under the
 * SuspendPropertyChange guard, so RGB and HSL stay in step without their callbacks re-entering
 * each other. Every such change then redraws the gradients, the indicator and the previews. Color
 * changes only when an edit is committed: a finished drag, released mouse capture, a typed value
 * or an eyedropper pick. Committing resyncs every channel from Color and raises
 * ColorChangedCommand, while each redraw of the working color raises ColorChangingCommand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FlexColorCore;
using System.Windows.Input;
using System.Windows.Data;

namespace PAShell.Control.ColorUI
{
    /// <summary>
    /// The ColorPicker Control
    /// </summary>
    public partial class ColorPicker : System.Windows.Controls.UserControl,
        IAlpha, IRGBColor, IHSLColor
    {



        #region Dependency property registration

        /// <summary>
        /// Holds the committed color. Its default of white matches the channel defaults below
        /// (alpha, red, green, blue and lightness 1; hue and saturation 0), so both start out
        /// describing the same color.
        /// </summary>
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color",
            typeof(Color), typeof(ColorPicker),
            new PropertyMetadata(Colors.White, ColorPropertyChangedCallback));

        /// <summary>
        /// Every double channel shares ChannelCoerceValueCallback, so the stored value is always
        /// inside 0..1 before any changed callback sees it.
        /// </summary>
        public static readonly DependencyProperty AlphaProperty = DependencyProperty.Register("Alpha",
            typeof(double), typeof(ColorPicker),
            new PropertyMetadata(1.0, AlphaPropertyChangedCallback, ChannelCoerceValueCallback));

        public static readonly DependencyProperty RGB_RedProperty = DependencyProperty.Register("RGB_Red",
            typeof(double), typeof(ColorPicker),
            new PropertyMetadata(1.0, RGB_RedPropertyChangedCallback, ChannelCoerceValueCallback));

        public static readonly DependencyProperty RGB_GreenProperty = DependencyProperty.Register("RGB_Green",
            typeof(double), typeof(ColorPicker),
            new PropertyMetadata(1.0, RGB_GreenPropertyChangedCallback, ChannelCoerceValueCallback));

        public static readonly DependencyProperty RGB_BlueProperty = DependencyProperty.Register("RGB_Blue",
            typeof(double), typeof(ColorPicker),
            new PropertyMetadata(1.0, RGB_BluePropertyChangedCallback, ChannelCoerceValueCallback));

                /// <summary>
                /// Hue is stored as a fraction of the full hue range, not in degrees: the coercion
                /// caps it at 1, and UpdateIndicatorPosition multiplies it by the canvas width.
                /// </summary>
                public static readonly DependencyProperty HSL_HueProperty = DependencyProperty.Register("HSL_Hue",
            typeof(double), typeof(ColorPicker),
            new PropertyMetadata(0.0, HSL_HuePropertyChangedCallback, ChannelCoerceValueCallback));

        public static readonly DependencyProperty HSL_SaturationProperty = DependencyProperty.Register("HSL_Saturation",
            typeof(double), typeof(ColorPicker),
            new PropertyMetadata(0.0, HSL_SaturationPropertyChangedCallback, ChannelCoerceValueCallback));

        public static readonly DependencyProperty HSL_LightnessProperty = DependencyProperty.Register("HSL_Lightness",
            typeof(double), typeof(ColorPicker),
            new PropertyMetadata(1.0, HSL_LightnessPropertyChangedCallback, ChannelCoerceValueCallback));


        /// <summary>
        /// Has no default, so it is null until a host sets it; ExecuteCommand then skips it. It
        /// runs with the working color every time the current-color rectangle is redrawn, which
        /// includes each mouse move while dragging.
        /// </summary>
        public static readonly DependencyProperty ColorChangingCommandProperty = DependencyProperty.Register("ColorChangingCommand",
            typeof(ICommand), typeof(ColorPicker));

        /// <summary>
        /// Runs from UpdateSelectedColorRectangle with the new committed Color.
        /// </summary>
        public static readonly DependencyProperty ColorChangedCommandProperty = DependencyProperty.Register("ColorChangedCommand",
            typeof(ICommand), typeof(ColorPicker));

        /// <summary>
        /// Runs only from the eyedropper cancel path, after the channels have been reset to the
        /// committed Color.
        /// </summary>
        public static readonly DependencyProperty ColorChangeCancelledCommandProperty = DependencyProperty.Register("ColorChangeCancelledCommand",
            typeof(ICommand), typeof(ColorPicker));


        /// <summary>
        /// Checked only in the Alpha wrapper's setter.
        /// </summary>
        public static readonly DependencyProperty CanChangeAlphaChannelProperty = DependencyProperty.Register("CanChangeAlphaChannel",
            typeof(bool), typeof(ColorPicker), new PropertyMetadata(true));

        #endregion 

        #region Dependency property change event handler
        /// <summary>
        /// Spreads a new committed Color over all seven channels and then redraws everything. WPF
        /// calls this only when the value really differs, so assigning an equal Color neither
        /// redraws nor raises ColorChangedCommand.
        /// </summary>
        private static void ColorPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker cp = d as ColorPicker;

            // When the guard is set, a batch update elsewhere is already writing the channels and
            // will redraw the UI itself.
            if (cp.SuspendPropertyChange) return;

            Color c = (Color)e.NewValue;
            double a, r, g, b, h, s, l;

            // The alpha comes from the Color itself, so the committed alpha replaces the working
            // one.
            ColorSpaceConverter.NormalizeColor(c, out a, out r, out g, out b);
            ColorSpaceConverter.RGB2HSL(r, g, b, out h, out s, out l);

            // Without the guard, setting RGB_Red would make its callback recompute HSL from the
            // new red and the old green and blue, and every later assignment would trigger further
            // conversions. Alpha is set through the wrapper, so it keeps its old value when
            // CanChangeAlphaChannel is false.
            cp.SuspendPropertyChange = true;
            // RGB
            cp.Alpha = a;
            cp.RGB_Red = r;
            cp.RGB_Green = g;
            cp.RGB_Blue = b;
            // HSL
            cp.HSL_Hue = h;
            cp.HSL_Saturation = s;
            cp.HSL_Lightness = l;
            cp.SuspendPropertyChange = false;
               

            // Update UI
            cp.UpdateSaturationSlider();
            cp.UpdatePolorLightRectangle();
            cp.UpdateCurrentColorRectangle();
            // This is the only caller of UpdateSelectedColorRectangle, so ColorChangedCommand runs
            // only when Color changes.
            cp.UpdateSelectedColorRectangle();
            cp.UpdateIndicatorPosition();
            cp.UpdateChannelPreviews();
        }

        // --------------------------------------
        //
        // Assume any changes of the following channel will not internally change the Color property value.
        // Therefore, the Color property will never be updated when those channels are changed.
        //
        // So, the Color property holds the last value selected via UI/commands,
        // while Alpha/RGB/Color/HSL holds the color being mixing value
        // --------------------------------------

        private static void AlphaPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Alpha does not affect the hue, saturation or lightness drawings, so only the swatch
            // and the channel previews are redrawn.
            ColorPicker cp = d as ColorPicker;
            if (cp.SuspendPropertyChange) return;

            cp.UpdateCurrentColorRectangle();
            cp.UpdateChannelPreviews();
        }

        /// <summary>
        /// Recomputes HSL from the new red and the current green and blue, then redraws. Color is
        /// not touched, as the note above explains.
        /// </summary>
        private static void RGB_RedPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker cp = d as ColorPicker;
            if (cp.SuspendPropertyChange) return;

            double newvalue = (double)e.NewValue;

            double h, s, l;
            // The new value comes from the event arguments and is already clamped by the coercion.
            ColorSpaceConverter.RGB2HSL(newvalue, cp.RGB_Green, cp.RGB_Blue, out h, out s, out l);

            // The guard stops the three HSL callbacks from converting back into RGB and
            // overwriting the channel the user just set.
            cp.SuspendPropertyChange = true;
            cp.HSL_Hue = h;
            cp.HSL_Saturation = s;
            cp.HSL_Lightness = l;
            cp.SuspendPropertyChange = false;


            // Update UI
            cp.UpdateSaturationSlider();
            cp.UpdatePolorLightRectangle();
            cp.UpdateCurrentColorRectangle();
            cp.UpdateIndicatorPosition();
            cp.UpdateChannelPreviews();
        }

        /// <summary>
        /// Same as the red callback, with green taken from the event.
        /// </summary>
        private static void RGB_GreenPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker cp = d as ColorPicker;
            if (cp.SuspendPropertyChange) return;

            double newvalue = (double)e.NewValue;

            double h, s, l;
            ColorSpaceConverter.RGB2HSL(cp.RGB_Red, newvalue, cp.RGB_Blue, out h, out s, out l);

            cp.SuspendPropertyChange = true;
            cp.HSL_Hue = h;
            cp.HSL_Saturation = s;
            cp.HSL_Lightness = l;
            cp.SuspendPropertyChange = false;


            cp.UpdateSaturationSlider();
            cp.UpdatePolorLightRectangle();
            cp.UpdateCurrentColorRectangle();
            cp.UpdateIndicatorPosition();
            cp.UpdateChannelPreviews();
        }

        /// <summary>
        /// Same as the red callback, with blue taken from the event.
        /// </summary>
        private static void RGB_BluePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker cp = d as ColorPicker;
            if (cp.SuspendPropertyChange) return;


            double newvalue = (double)e.NewValue;

            double h, s, l;
            ColorSpaceConverter.RGB2HSL(cp.RGB_Red, cp.RGB_Green, newvalue, out h, out s, out l);

            cp.SuspendPropertyChange = true;
            cp.HSL_Hue = h;
            cp.HSL_Saturation = s;
            cp.HSL_Lightness = l;
            cp.SuspendPropertyChange = false;


            // Update UI
            cp.UpdateSaturationSlider();
            cp.UpdatePolorLightRectangle();
            cp.UpdateCurrentColorRectangle();
            cp.UpdateIndicatorPosition();
            cp.UpdateChannelPreviews();
        }

        /// <summary>
        /// The reverse path: converts the new hue, with the current saturation and lightness, into
        /// RGB and writes the three RGB channels under the guard.
        /// </summary>
        private static void HSL_HuePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker cp = d as ColorPicker;
            if (cp.SuspendPropertyChange) return;

            double newvalue = (double)e.NewValue;


            double r, g, b;
            ColorSpaceConverter.HSL2RGB(newvalue, cp.HSL_Saturation, cp.HSL_Lightness, out r, out g, out b);

            // The guard stops the RGB callbacks from recomputing HSL. That would replace the hue
            // the user chose with one derived back from RGB.
            cp.SuspendPropertyChange = true;
            cp.RGB_Red = r;
            cp.RGB_Green = g;
            cp.RGB_Blue = b;
            cp.SuspendPropertyChange = false;

 
            // Update UI
            cp.UpdateSaturationSlider();
            cp.UpdatePolorLightRectangle();
            cp.UpdateCurrentColorRectangle();
            cp.UpdateIndicatorPosition();
            cp.UpdateChannelPreviews();
        }

        /// <summary>
        /// Same as the hue callback, with saturation taken from the event.
        /// </summary>
        private static void HSL_SaturationPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker cp = d as ColorPicker;
            if (cp.SuspendPropertyChange) return;

            double newvalue = (double)e.NewValue;
 

            double r, g, b;
            ColorSpaceConverter.HSL2RGB(cp.HSL_Hue, newvalue, cp.HSL_Lightness, out r, out g, out b);

            cp.SuspendPropertyChange = true;
            cp.RGB_Red = r;
            cp.RGB_Green = g;
            cp.RGB_Blue = b;
            cp.SuspendPropertyChange = false;

           
            // Update UI
            cp.UpdateSaturationSlider();
            cp.UpdatePolorLightRectangle();
            cp.UpdateCurrentColorRectangle();
            cp.UpdateIndicatorPosition();
            cp.UpdateChannelPreviews();
        }

        /// <summary>
        /// Same as the hue callback, with lightness taken from the event.
        /// </summary>
        private static void HSL_LightnessPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker cp = d as ColorPicker;
            if (cp.SuspendPropertyChange) return;

            double newvalue = (double)e.NewValue;
 

            double r, g, b;
            ColorSpaceConverter.HSL2RGB(cp.HSL_Hue, cp.HSL_Saturation, newvalue, out r, out g, out b);

            cp.SuspendPropertyChange = true;
            cp.RGB_Red = r;
            cp.RGB_Green = g;
            cp.RGB_Blue = b;
            cp.SuspendPropertyChange = false;

            // Update UI
            cp.UpdateSaturationSlider();
            cp.UpdatePolorLightRectangle();
            cp.UpdateCurrentColorRectangle();
            cp.UpdateIndicatorPosition();
            cp.UpdateChannelPreviews();
        }


        /// <summary>
        /// Clamps any channel into 0..1, for example 1.3 becomes 1 and -0.2 becomes 0. WPF passes
        /// the clamped value to the changed callbacks as NewValue.
        /// </summary>
        private static object ChannelCoerceValueCallback(DependencyObject d, object baseValue)
        {
            double v = (double)baseValue;

            v = Math.Min(1, Math.Max(0, v));

            return v;
        }
        #endregion



        #region .ctor

        public ColorPicker()
        {
            InitializeComponent();

            // The XAML bindings such as {Binding RGB_Red} have no source, so they resolve against
            // the control's own properties. Bindings set on the picker element itself by a host
            // therefore also resolve against the picker unless they name an explicit source.
            this.DataContext = this;

            SuspendPropertyChange = false;
        }

        #endregion

        #region Property wrappers

        public Color Color
        {
            get { return (Color)this.GetValue(ColorProperty); }
            set { this.SetValue(ColorProperty, value); }
        }

        public ICommand ColorChangingCommand
        {
            get { return this.GetValue(ColorChangingCommandProperty) as ICommand; }
            set { this.SetValue(ColorChangingCommandProperty, value); }
        }

        public ICommand ColorChangedCommand
        {
            get { return this.GetValue(ColorChangedCommandProperty) as ICommand; }
            set { this.SetValue(ColorChangedCommandProperty, value); }
        }

        public ICommand ColorChangeCancelledCommand
        {
            get { return this.GetValue(ColorChangeCancelledCommandProperty) as ICommand; }
            set { this.SetValue(ColorChangeCancelledCommandProperty, value); }
        }

        public bool CanChangeAlphaChannel
        {
            get { return (bool)this.GetValue(CanChangeAlphaChannelProperty); }
            set { this.SetValue(CanChangeAlphaChannelProperty, value); }
        }

        #endregion

        #region IRGBColor/IHSLColor/IAlpha interface implementation

        /// <summary>
        /// The guarded setter applies only to code that goes through this wrapper. XAML bindings
        /// write AlphaProperty directly.
        /// </summary>
        public double Alpha
        {
            get
            {
                return (double)this.GetValue(AlphaProperty);
            }
            set
            {
                // When alpha changes are disallowed, the assignment is silently ignored and the
                // old alpha stays.
                if (CanChangeAlphaChannel)
                {
                    this.SetValue(AlphaProperty, value);
                }
            }
        }

        public double RGB_Red
        {
            get { return (double)this.GetValue(RGB_RedProperty); }
            set { this.SetValue(RGB_RedProperty, value); }
        }

        public double RGB_Green
        {
            get { return (double)this.GetValue(RGB_GreenProperty); }
            set { this.SetValue(RGB_GreenProperty, value); }
        }

        public double RGB_Blue
        {
            get { return (double)this.GetValue(RGB_BlueProperty); }
            set { this.SetValue(RGB_BlueProperty, value); }
        }

        public double HSL_Hue
        {
            get { return (double)this.GetValue(HSL_HueProperty); }
            set { this.SetValue(HSL_HueProperty, value); }
        }

        public double HSL_Saturation
        {
            get { return (double)this.GetValue(HSL_SaturationProperty); }
            set { this.SetValue(HSL_SaturationProperty, value); }
        }

        public double HSL_Lightness
        {
            get { return (double)this.GetValue(HSL_LightnessProperty); }
            set { this.SetValue(HSL_LightnessProperty, value); }
        }

        #endregion


        #region Auto update (if Color property is not modified via UI/command)

        /// <summary>
        /// Runs a command only when one is set. A RoutedCommand is executed with the picker as its
        /// target, so routing starts at this control; any other ICommand is called directly with
        /// the color as its parameter.
        /// </summary>
        void ExecuteCommand(ICommand cmd, object param)
        {
            if (cmd != null)
            {
                if (cmd is RoutedCommand)
                {
                    RoutedCommand routedCmd = cmd as RoutedCommand;

                    routedCmd.Execute(param, this);
                }
                else
                {
                    cmd.Execute(param);
                }
            }
        }

        /// <summary>
        /// Paints the saturation slider background as a vertical ramp for the current hue at a
        /// fixed lightness of 0.5. The start point (0,1) and end point (0,0) put saturation 0 at
        /// the bottom and 1 at the top.
        /// </summary>
        private void UpdateSaturationSlider()
        {
            LinearGradientBrush brush = new LinearGradientBrush();
            brush.StartPoint = new System.Windows.Point(0, 1);
            brush.EndPoint = new System.Windows.Point(0, 0);

            // Uses 19 stops at i/18. For example, i = 9 gives offset 0.5 with saturation 0.5, so
            // each stop's position equals its saturation.
            for (int i = 0; i <= 18; i++)
            {
                double r, g, b;
                ColorSpaceConverter.HSL2RGB(this.HSL_Hue, 1.0 * i / 18, 0.5, out r, out g, out b);

                Color c;
                ColorSpaceConverter.DenormalizeColor(1.0, r, g, b, out c);

                GradientStop stop = new GradientStop(c, 1.0*i/18);

                brush.GradientStops.Add(stop);
            }

            sldSaturation.Background = brush;
        }


        /// <summary>
        /// Fills rectPolorLight with a horizontal hue ramp from left to right at the current
        /// saturation and a fixed lightness of 0.5. In the XAML, a rectangle above it shades from
        /// white at the top to black at the bottom, which supplies the lightness axis used by the
        /// indicator math.
        /// </summary>
        private void UpdatePolorLightRectangle()
        {
            LinearGradientBrush brush = new LinearGradientBrush();
            brush.StartPoint = new System.Windows.Point(0, 0);
            brush.EndPoint = new System.Windows.Point(1, 0);


            for (int i = 0; i <= 18; i++)
            {
                Color c;

                double r, g, b;
                ColorSpaceConverter.HSL2RGB(1.0 * i / 18, this.HSL_Saturation, 0.5, out r, out g, out b);

                ColorSpaceConverter.DenormalizeColor(1.0, r, g, b, out c);

                GradientStop stop = new GradientStop(c, 1.0*i/18);

                brush.GradientStops.Add(stop);

            }

            // Freezing makes the brush immutable; a fresh brush is built on every call anyway.
            brush.Freeze();

            this.rectPolorLight.Fill = brush;
        }


        private void UpdateCurrentColorRectangle()
        {
            double r, g, b;
            // The swatch is built from HSL, not RGB. Inside a guarded batch, the HSL values may
            // therefore not yet match the RGB ones.
            ColorSpaceConverter.HSL2RGB(this.HSL_Hue, this.HSL_Saturation, this.HSL_Lightness, out r, out g, out b);

            Color c;
            ColorSpaceConverter.DenormalizeColor(this.Alpha, r, g, b, out c);

            SolidColorBrush brush = new SolidColorBrush(c);

            brush.Freeze();

            this.rectCurrentColor.Fill = brush;
            // The color passed on includes the working alpha.
            ExecuteCommand(ColorChangingCommand, c);
        }

        /// <summary>
        /// Shows the committed Color beside the working color and announces it.
        /// </summary>
        private void UpdateSelectedColorRectangle()
        {
            SolidColorBrush brush = new SolidColorBrush(this.Color);

            brush.Freeze();

            this.rectSelectedColor.Fill = brush;
            ExecuteCommand(ColorChangedCommand, this.Color);

        }

        /// <summary>
        /// Moves the indicator to the point for the current hue and lightness. Example: on a 200 by
        /// 100 canvas, hue 0.25 and lightness 0.8 give (50, 20); the 10 by 10 indicator is offset
        /// by half its size to (45, 15) so that it is centered. Before layout the sizes are 0, so
        /// Canvas_SizeChanged recomputes the position later.
        /// </summary>
        private void UpdateIndicatorPosition()
        {
            Size containerSize = new Size(this.cvsIndicator.ActualWidth, this.cvsIndicator.ActualHeight);


            // The y value is inverted because lightness 1 is at the top, where the overlay is
            // white.
            Point pt = new Point(containerSize.Width * this.HSL_Hue,
                                 containerSize.Height * (1.0 - this.HSL_Lightness));

            Canvas.SetLeft(this.indicator, pt.X - this.indicator.ActualWidth / 2);
            Canvas.SetTop(this.indicator, pt.Y - this.indicator.ActualHeight / 2);
        }

        /// <summary>
        /// The inverse of UpdateIndicatorPosition: (50, 20) on a 200 by 100 canvas gives hue 0.25
        /// and lightness 0.8. Values are not clamped here; the channel coercion clamps them when
        /// they are assigned.
        /// </summary>
        private void GetHueLightnessFromPolorLight(Point pt, Size containerSize, out double hue, out double lightness)
        {
            hue = pt.X / containerSize.Width;
            lightness = (containerSize.Height - pt.Y) / containerSize.Height;
        }



        /// <summary>
        /// Paints each slider track as a ramp that varies only its own channel from 0 to 255 and
        /// keeps the other channels of the working color. Dragging a slider therefore shows which
        /// colors it can reach.
        /// </summary>
        private void UpdateChannelPreviews()
        {
            LinearGradientBrush brush = new LinearGradientBrush();
            brush.StartPoint = new System.Windows.Point(0, 0);
            brush.EndPoint = new System.Windows.Point(1, 0);
             
            Color c;
            // Unlike the swatch, the previews are built from the RGB channels.
            ColorSpaceConverter.DenormalizeColor(Alpha, RGB_Red, RGB_Green, RGB_Blue, out c);      
            GradientStop stop0 = new GradientStop();
            stop0.Offset = 0;
            GradientStop stop1 = new GradientStop();
            stop1.Offset = 1;
            brush.GradientStops.Add(stop0);
            brush.GradientStops.Add(stop1);



            // Red
            stop0.Color = Color.FromArgb(c.A, 0, c.G, c.B);
            stop1.Color = Color.FromArgb(c.A, 255, c.G, c.B);
            // One brush is reused: its stops are changed for each channel, and a snapshot is taken
            // with CloneCurrentValue. Assigning the brush itself would leave all four rectangles
            // sharing it, and they would all show the last (alpha) ramp.
            this.rectRedPreview.Fill = brush.CloneCurrentValue();

            // Green
            stop0.Color = Color.FromArgb(c.A, c.R, 0, c.B);
            stop1.Color = Color.FromArgb(c.A, c.R, 255, c.B);
            this.rectGreenPreview.Fill = brush.CloneCurrentValue();

            // Blue
            stop0.Color = Color.FromArgb(c.A, c.R, c.G, 0);
            stop1.Color = Color.FromArgb(c.A, c.R, c.G, 255);
            this.rectBluePreview.Fill = brush.CloneCurrentValue();

            // Alpha
            stop0.Color = Color.FromArgb(0, c.R, c.G, c.B);
            // The alpha ramp always runs from fully transparent to opaque, whatever the current
            // alpha is.
            stop1.Color = Color.FromArgb(255, c.R, c.G, c.B);
            this.rectAlphaPreview.Fill = brush.CloneCurrentValue();


        }
        #endregion





        #region Private field & property

        /// <summary>
        /// Re-entrancy guard shared by the channel callbacks, ColorPropertyChangedCallback and the
        /// eyedropper handlers. While it is true, channel changes are stored but not converted or
        /// redrawn.
        /// </summary>
        bool SuspendPropertyChange { get; set; }

        #endregion



        #region UI event handler

#region Saturation slider event handler

        /// <summary>
        /// Runs when the bound slider value changes, whether from dragging or from code. The
        /// saturation slider's own background depends only on hue, so it is not redrawn here.
        /// </summary>
        private void Saturation_Changed(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdatePolorLightRectangle();

            UpdateCurrentColorRectangle();

            UpdateChannelPreviews();

            e.Handled = true;
        }
#endregion

#region Channel slider and text event handler

        /// <summary>
        /// Shared by the red, green and blue sliders. The binding has already written the channel
        /// and its callback has redrawn, so this pass repeats the full redraw. It also runs when
        /// code changes the channel, because it does not check the guard.
        /// </summary>
        private void Channel_Changed(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateSaturationSlider();

            UpdatePolorLightRectangle();

            UpdateCurrentColorRectangle();

            UpdateIndicatorPosition();

            UpdateChannelPreviews();

            e.Handled = true;
        }

        /// <summary>
        /// Handles typed values for red, green, blue and alpha. SourceUpdated fires only because
        /// the bindings set NotifyOnSourceUpdated. A TextBox binding pushes its value when the box
        /// loses focus, so typing commits once per edit, not once per keystroke.
        /// </summary>
        private void ChannelBinding_ValueChanged(object sender, DataTransferEventArgs e)
        {
            UpdateSaturationSlider();

            UpdatePolorLightRectangle();

            UpdateCurrentColorRectangle();

            UpdateIndicatorPosition();

            UpdateChannelPreviews();

            // unlike CHANGING other channels (such as HSL), CHANGING RGB channel is supposed to CHANGE the Color propery too,
            // since the Color property itself is exact RGB color value,
            // while other color channels have to be converted into RGB color space first

            Color c;
            // Assigning Color runs ColorPropertyChangedCallback. That callback recomputes all
            // channels from the denormalized color and raises ColorChangedCommand.
            ColorSpaceConverter.DenormalizeColor(Alpha, RGB_Red, RGB_Green, RGB_Blue, out c);
            Color = c;



            e.Handled = true;
        }
        
        #endregion

#region Alpha slider event handler

        private void Alpha_Changed(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateCurrentColorRectangle();

            UpdateChannelPreviews();

            e.Handled = true;
        }
#endregion

#region Polor-light Canvas mouse event handler

        /// <summary>
        /// Starts a drag on the field: it takes mouse capture, then applies the clicked hue and
        /// lightness at once. Color stays unchanged until capture is lost.
        /// </summary>
        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // CaptureMouse returns false when capture is refused; the click is then ignored and
            // left unhandled.
            if (cvsIndicator.CaptureMouse())
            {
                Point pos = e.GetPosition(cvsIndicator);

                double hue, lightness;
                this.GetHueLightnessFromPolorLight(pos, new Size(cvsIndicator.ActualWidth, cvsIndicator.ActualHeight), out hue, out lightness);


                // Each assignment runs its own callback. Hue is converted and redrawn first with
                // the old lightness, then lightness is applied.
                this.HSL_Hue = hue;
                this.HSL_Lightness = lightness;

                // The indicator is placed at the raw mouse position, not recomputed from the
                // clamped channels.
                Canvas.SetLeft(this.indicator, pos.X - this.indicator.ActualWidth / 2);
                Canvas.SetTop(this.indicator, pos.Y - this.indicator.ActualHeight / 2);



                e.Handled = true;
            }

        }

        /// <summary>
        /// Updates hue and lightness only while this canvas holds capture.
        /// </summary>
        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (cvsIndicator.IsMouseCaptured)
            {
                Point pos = e.GetPosition(cvsIndicator);

                Rect rc = new Rect(0, 0, cvsIndicator.ActualWidth, cvsIndicator.ActualHeight);

                // Positions outside the canvas are ignored rather than clamped to the edge.
                // Dragging past a side therefore leaves the last inside value.
                if (rc.Contains(pos))
                {
                    double hue, lightness;
                    this.GetHueLightnessFromPolorLight(pos, new Size(cvsIndicator.ActualWidth, cvsIndicator.ActualHeight), out hue, out lightness);

                    this.HSL_Hue = hue;
                    this.HSL_Lightness = lightness;

                    Canvas.SetLeft(this.indicator, pos.X - this.indicator.ActualWidth / 2);
                    Canvas.SetTop(this.indicator, pos.Y - this.indicator.ActualHeight / 2);

                    // These calls repeat what the hue and lightness callbacks have already drawn.
                    UpdateSaturationSlider();

                    UpdateCurrentColorRectangle();

                    UpdateChannelPreviews();

                }
                e.Handled = true;
            }
        }

        private void Canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (cvsIndicator.IsMouseCaptured)
            {
                // Releasing capture raises LostMouseCapture, which commits the color. The commit
                // happens there and not here, so that losing capture some other way commits too.
                cvsIndicator.ReleaseMouseCapture();

                e.Handled = true;
            }
        }

        /// <summary>
        /// Ends every drag on the field, whether the button was released or capture was taken away.
        /// It turns the working channels into the committed Color.
        /// </summary>
        private void Canvas_LostMouseCapture(object sender, MouseEventArgs e)
        {
            Color c;
            ColorSpaceConverter.DenormalizeColor(Alpha, RGB_Red, RGB_Green, RGB_Blue, out c);
            Color = c;


 
            e.Handled = true;
        }

        /// <summary>
        /// Attached to every slider thumb: finishing a drag commits the working RGB and alpha as
        /// Color, which resyncs HSL from it.
        /// </summary>
        private void Thumb_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            Color c;
            ColorSpaceConverter.DenormalizeColor(Alpha, RGB_Red, RGB_Green, RGB_Blue, out c);
            Color = c;

            e.Handled = true;
        }



        /// <summary>
        /// The indicator is stored in pixels, so it must be repositioned whenever the canvas size
        /// changes.
        /// </summary>
        private void Canvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateIndicatorPosition();
            e.Handled = true;
        }
#endregion

#region Eye dropper

        /// <summary>
        /// Previews a color under the eyedropper without committing it. RGB and HSL are both
        /// written under the guard and then redrawn once, so no conversion runs between them.
        /// </summary>
        private void EyeDropper_ColorChanging(object sender, EyeDropperEventArgs e)
        {
            if (!SuspendPropertyChange)
            {
                double hue, saturation, lightness;
                double a, r, g, b;

                // The picked color's alpha is read into a but never assigned, so the working alpha
                // is kept during the preview.
                ColorSpaceConverter.NormalizeColor(e.Color, out a, out r, out g, out b);
                ColorSpaceConverter.RGB2HSL(r, g, b, out hue, out saturation, out lightness);

                SuspendPropertyChange = true;
                RGB_Red = r;
                RGB_Green = g;
                RGB_Blue = b;

                HSL_Hue = hue;
                HSL_Saturation = saturation;
                HSL_Lightness = lightness;

                SuspendPropertyChange = false;

                // Update UI
                UpdateSaturationSlider();
                UpdatePolorLightRectangle();
                UpdateCurrentColorRectangle();
                UpdateIndicatorPosition();
                UpdateChannelPreviews();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Commits the picked color, including its alpha, through the normal Color path.
        /// </summary>
        private void EyeDropper_ColorChanged(object sender, EyeDropperEventArgs e)
        {
            Color = e.Color;
            e.Handled = true;
        }

        /// <summary>
        /// Undoes an eyedropper preview by reloading every channel from Color, which still holds
        /// the last committed value, and then tells the host.
        /// </summary>
        private void EyeDropper_ColorChangeCancelled(object sender, EyeDropperEventArgs e)
        {
            if (!SuspendPropertyChange)
            {
                double hue, saturation, lightness;
                double a, r, g, b;

                // Alpha is not restored here, because a is never assigned; the preview never
                // changed it.
                ColorSpaceConverter.NormalizeColor(this.Color, out a, out r, out g, out b);
                ColorSpaceConverter.RGB2HSL(r, g, b, out hue, out saturation, out lightness);

                SuspendPropertyChange = true;
                RGB_Red = r;
                RGB_Green = g;
                RGB_Blue = b;

                HSL_Hue = hue;
                HSL_Saturation = saturation;
                HSL_Lightness = lightness;

                SuspendPropertyChange = false;

                // Update UI
                UpdateSaturationSlider();
                UpdatePolorLightRectangle();
                UpdateCurrentColorRectangle();
                UpdateIndicatorPosition();
                UpdateChannelPreviews();

                // Runs only when the channels were actually reset, not when the guard was already
                // set.
                ExecuteCommand(ColorChangeCancelledCommand, Color);
            }
            e.Handled = true;
        }

#endregion

        #endregion


    }
}
