/*
 * Samples the colour of the screen pixel under the pointer. The _capturing flag is the state the
 * other members share: StartCapturing sets it and takes mouse capture, the mouse overrides send
 * moves and clicks to Pick only while it is set, and StopCapturing is the one place that clears
 * it, restores the cursor and releases capture. Pick first asks the static OnPreUpdatePixelColor
 * hook, then reads the pixel through GDI and raises one of the routed events. EyeDropperEventArgs
 * carries the colour to handlers of all three events.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace PAShell.Control.ColorUI
{
    public class EyeDropperEventArgs : RoutedEventArgs
    {
        public EyeDropperEventArgs(RoutedEvent routedEvent, Color color) : base(routedEvent)
        {
            Color = color;
        }

        public Color Color { get; private set; }

        /// <summary>
        /// Casting to the registered handler type lets WPF call handlers directly; without this
        /// override the base class would call them through Delegate.DynamicInvoke.
        /// </summary>
        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((EventHandler<EyeDropperEventArgs>)genericHandler)(genericTarget, this);
        }
    }

    /// <summary>
    /// Picks a colour from the screen. While it captures the mouse (after its button is clicked or
    /// StartCapturing is called), moving raises ColorChanging with the colour under the pointer,
    /// a left click raises ColorChanged and ends capturing, and any other click, CancelCapturing or
    /// a lost capture raise ColorChangeCancelled.
    /// </summary>
    public partial class ColorEyedropper : UserControl
    {
        /// <summary>
        /// Each subscriber is asked in turn before each pick with the pointer in screen pixels; the first false skips the pick.
        /// </summary>
        public delegate bool OnPreToUpdatePixelColor(ColorEyedropper eyeDropper, Point pointScreen, bool bMouseDown);
        /// <summary>
        /// Static, so a subscriber is asked for the picks of every ColorEyedropper instance, not
        /// just one.
        /// </summary>
        public static event OnPreToUpdatePixelColor OnPreUpdatePixelColor;

        public static readonly RoutedEvent ColorChangingEvent = EventManager.RegisterRoutedEvent("ColorChanging",
            RoutingStrategy.Bubble, typeof(EventHandler<EyeDropperEventArgs>), typeof(ColorEyedropper));
        public static readonly RoutedEvent ColorChangedEvent = EventManager.RegisterRoutedEvent("ColorChanged",
            RoutingStrategy.Bubble, typeof(EventHandler<EyeDropperEventArgs>), typeof(ColorEyedropper));
        public static readonly RoutedEvent ColorChangeCancelledEvent = EventManager.RegisterRoutedEvent("ColorChangeCancelled",
            RoutingStrategy.Bubble, typeof(EventHandler<EyeDropperEventArgs>), typeof(ColorEyedropper));

        public event EventHandler<EyeDropperEventArgs> ColorChanging
        {
            add { AddHandler(ColorChangingEvent, value); }
            remove { RemoveHandler(ColorChangingEvent, value); }
        }

        public event EventHandler<EyeDropperEventArgs> ColorChanged
        {
            add { AddHandler(ColorChangedEvent, value); }
            remove { RemoveHandler(ColorChangedEvent, value); }
        }

        public event EventHandler<EyeDropperEventArgs> ColorChangeCancelled
        {
            add { AddHandler(ColorChangeCancelledEvent, value); }
            remove { RemoveHandler(ColorChangeCancelledEvent, value); }
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern uint GetPixel(IntPtr hDC, int x, int y);

        /// <summary>
        /// Set only by StartCapturing and cleared only by StopCapturing.
        /// </summary>
        private bool _capturing;

        public ColorEyedropper()
        {
            InitializeComponent();
        }

        public Cursor EyeDropperCursor
        {
            get { return Cursors.Cross; }
        }

        public void StartCapturing()
        {
            _capturing = true;
            Cursor = EyeDropperCursor;
            // A popup that has only just opened may refuse the capture until its window is shown.
            if (!CaptureMouse())
                Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => { if (_capturing && !CaptureMouse()) StopCapturing(); }));
        }

        /// <summary>
        /// StopCapturing returns false when nothing was being captured, so repeated cancels raise
        /// ColorChangeCancelled at most once.
        /// </summary>
        public void CancelCapturing()
        {
            if (StopCapturing())
                RaiseEvent(new EyeDropperEventArgs(ColorChangeCancelledEvent, Colors.Transparent));
        }

        private bool StopCapturing()
        {
            if (!_capturing) return false;
            // The flag is cleared before capture is released: ReleaseMouseCapture raises
            // OnLostMouseCapture, which then sees _capturing false and does not cancel a pick that
            // has just ended normally.
            _capturing = false;
            ClearValue(CursorProperty);
            if (IsMouseCaptured) ReleaseMouseCapture();
            return true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            StartCapturing();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_capturing) Pick(e, false);
        }

        /// <summary>
        /// While capturing, every button is taken here: the left one picks and the rest cancel.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (!_capturing)
            {
                base.OnMouseDown(e);
                return;
            }
            // Marked handled so a click meant for the eyedropper does not also reach other
            // handlers on the route.
            e.Handled = true;
            if (e.ChangedButton == MouseButton.Left)
                Pick(e, true);
            else
                CancelCapturing();
        }

        /// <summary>
        /// Reached when capture is taken away from outside while still capturing; a release made by
        /// StopCapturing arrives with the flag already cleared.
        /// </summary>
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            if (_capturing) CancelCapturing();
        }

        private void Pick(MouseEventArgs e, bool mouseDown)
        {
            // The position relative to this control is turned into screen pixels, because GetPixel
            // below reads the whole-screen device context.
            Point pointScreen = PointToScreen(e.GetPosition(this));
            // Each subscriber is invoked on its own so every return value is checked; calling the
            // multicast delegate directly would yield only the last subscriber's result.
            OnPreToUpdatePixelColor hook = OnPreUpdatePixelColor;
            if (hook != null)
                foreach (OnPreToUpdatePixelColor ask in hook.GetInvocationList())
                    if (!ask(this, pointScreen, mouseDown)) return;

            IntPtr dc = GetDC(IntPtr.Zero);
            uint pixel = GetPixel(dc, (int)pointScreen.X, (int)pointScreen.Y);
            ReleaseDC(IntPtr.Zero, dc);
            // GetPixel returns a COLORREF laid out as 0x00BBGGRR, so red is the low byte;
            // 0x00336699 gives R 0x99, G 0x66, B 0x33. FromRgb makes the colour fully opaque.
            Color color = Color.FromRgb((byte)pixel, (byte)(pixel >> 8), (byte)(pixel >> 16));

            // Capturing stops before ColorChanged is raised, so handlers already see the control
            // out of capture mode and a StartCapturing from a handler is not undone.
            if (mouseDown) StopCapturing();
            RaiseEvent(new EyeDropperEventArgs(mouseDown ? ColorChangedEvent : ColorChangingEvent, color));
        }
    }
}
