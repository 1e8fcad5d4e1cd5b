// Stand-in for the KnobControl library (a small working replacement, written from its callers): a round knob
// that the user turns by dragging with the mouse; Angle runs clockwise from the top, 0 to under 360 degrees.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace KnobControl
{
    [TemplatePart(Name = "PART_Pointer", Type = typeof(UIElement))]
    public class KnobControl : Control
    {
        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double),
            typeof(KnobControl), new FrameworkPropertyMetadata(0.0,
            (d, e) => ((KnobControl)d).Turn(), (d, v) => ((double)v % 360 + 360) % 360));

        public static readonly RoutedEvent DialFinishedEvent = EventManager.RegisterRoutedEvent("DialFinished",
            RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(KnobControl));

        private readonly RotateTransform _rotation = new RotateTransform();
        private bool _dragging;
        private double _startAngle;

        static KnobControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(KnobControl), new FrameworkPropertyMetadata(typeof(KnobControl)));
        }

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        public bool RotationIsAnimated { get; set; } = true;

        public event RoutedPropertyChangedEventHandler<double> DialFinished
        {
            add { AddHandler(DialFinishedEvent, value); }
            remove { RemoveHandler(DialFinishedEvent, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_Pointer") is UIElement pointer)
            {
                pointer.RenderTransformOrigin = new Point(0.5, 0.5);
                pointer.RenderTransform = _rotation;
            }
        }

        private void Turn()
        {
            AnimationTimeline turn = RotationIsAnimated && !_dragging && IsLoaded
                ? new DoubleAnimation(Angle, TimeSpan.FromMilliseconds(200)) : null;
            _rotation.BeginAnimation(RotateTransform.AngleProperty, turn);
            _rotation.Angle = Angle;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (CaptureMouse())
            {
                _dragging = true;
                _startAngle = Angle;
                Follow(e);
                e.Handled = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragging)
                Follow(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (_dragging)
            {
                ReleaseMouseCapture();
                e.Handled = true;
            }
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            if (_dragging)
            {
                _dragging = false;
                RaiseEvent(new RoutedPropertyChangedEventArgs<double>(_startAngle, Angle, DialFinishedEvent));
            }
        }

        private void Follow(MouseEventArgs e)
        {
            Point p = e.GetPosition(this);
            Angle = Math.Atan2(p.X - ActualWidth / 2, ActualHeight / 2 - p.Y) * 180 / Math.PI;
        }
    }
}
