/*
 * Samples the mouse position relative to DetectedElement every 10 ms while detection runs, and
 * publishes two vectors: Speed, the average velocity over the last few samples, and Offset, the
 * displacement since sampling began. Setting IsDetecting to true calls Start, which needs
 * DetectedElement to be set already. Setting it to false calls Stop, which resets Speed to zero.
 * Each timer tick writes Speed and then Offset, raising SpeedChanged and OffsetChanged after each
 * write.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace PAShell.Feature.ElementSkater
{
    public class CursorSpeedDetector : DependencyObject
    {
        #region Dependency Properties and Events
        public static readonly DependencyProperty SpeedProperty;
        public static readonly DependencyProperty OffsetProperty;
        public static readonly DependencyProperty IsDetectingProperty;
        public static readonly DependencyProperty DetectedElementProperty;

        public event EventHandler SpeedChanged;
        public event EventHandler OffsetChanged;

        public Vector Speed
        {
            get { return (Vector)GetValue(SpeedProperty); }
            private set { SetValue(SpeedProperty, value); }
        }

        public Vector Offset
        {
            get { return (Vector)GetValue(OffsetProperty); }
            private set { SetValue(OffsetProperty, value); }
        }

        public bool IsDetecting
        {
            get { return (bool)GetValue(IsDetectingProperty); }
            set { SetValue(IsDetectingProperty, value); }
        }

        public IInputElement DetectedElement
        {
            get { return GetValue(DetectedElementProperty) as IInputElement; }
            set { SetValue(DetectedElementProperty, value); }
        }
        #endregion

        #region Constructors

        static CursorSpeedDetector()
        {
            SpeedProperty = DependencyProperty.Register("Speed", typeof(Vector), typeof(CursorSpeedDetector));
            OffsetProperty = DependencyProperty.Register("Offset", typeof(Vector), typeof(CursorSpeedDetector));
            IsDetectingProperty = DependencyProperty.Register("IsDetecting", typeof(bool), typeof(CursorSpeedDetector),
                new PropertyMetadata(false, new PropertyChangedCallback(IsDetectingPropertyChangedCallback)));
            DetectedElementProperty = DependencyProperty.Register("DetectedElement", typeof(IInputElement),
                typeof(CursorSpeedDetector));
        }

        /// <summary>
        /// Only real transitions act: false to true starts sampling and true to false stops it. The
        /// cast expects d to be a CursorSpeedDetector.
        /// </summary>
        private static void IsDetectingPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CursorSpeedDetector detector = d as CursorSpeedDetector;
            bool oldValue = (bool)e.OldValue;
            bool newValue = (bool)e.NewValue;
            if (oldValue && !newValue)
            {
                detector.Stop();
            }
            else if (!oldValue && newValue)
            {
                detector.Start();
            }
        }
        #endregion

        DispatcherTimer _timer;
        /// <summary>
        /// One sample holds the cursor position relative to DetectedElement and the wall-clock time
        /// it was taken.
        /// </summary>
        struct CursorSnapshot
        {
            public CursorSnapshot(Point pt, DateTime tick)
            {
                Position = pt;
                Tick = tick;
            }

            public Point Position;
            public DateTime Tick;
        }
        //一个用于计算速度的缓冲队列，用于滤去比较“抖动”的误差数据
        Queue<CursorSnapshot> _queue;
        /// <summary>
        /// Cursor position at Start, used as the origin against which Offset is measured.
        /// </summary>
        Point _ptStart;

        public void Start()
        {
            // Throws before any queue or timer is created, so a failed Start leaves no timer
            // running.
            if(DetectedElement == null)
                throw new ArgumentNullException("Element");

            _queue = new Queue<CursorSnapshot>();
            // TimeSpan.Parse("0:0:0.01") is 10 milliseconds. The timer runs at Background priority
            // on this object's dispatcher, so ticks yield to input and rendering work.
            _timer = new DispatcherTimer(TimeSpan.Parse("0:0:0.01"), DispatcherPriority.Background, new
                EventHandler(OnTimer), Dispatcher);

            _ptStart = Mouse.GetPosition(DetectedElement);
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
            _timer = null;

            _queue = null;

            // Zero speed is published on stop, so listeners do not keep the last measured
            // velocity. Offset keeps its last value.
            InternalChangeSpeed(new Vector(0, 0));
        }

        private void OnTimer(object sender, EventArgs e)
        {
            Point pt = Mouse.GetPosition(DetectedElement);
            CursorSnapshot snapshot = new CursorSnapshot(pt, DateTime.Now);
            _queue.Enqueue(snapshot);
            LimitQueueSize();

            // Speed is averaged across the queue, from the oldest to the newest sample. For
            // example, with five samples 10 ms apart the span is 40 ms, so a 40 px horizontal move
            // gives an X speed of 1000 px/s.
            CursorSnapshot first = _queue.Peek();
            Vector distance = snapshot.Position-first.Position;
            double time = (snapshot.Tick - first.Tick).TotalSeconds;
            // On the first tick the queue holds a single sample, so time is zero and Speed keeps
            // its previous value instead of dividing by zero.
            if (time > 0)
                InternalChangeSpeed(new Vector(distance.X/time, distance.Y/time));

            InternalChangeOffset(new Vector(pt.X - _ptStart.X, pt.Y - _ptStart.Y));
        }

        private void LimitQueueSize()
        {
            // At most five samples are kept, so speed reflects roughly the last four intervals and
            // a single jittery sample is smoothed out.
            while (_queue.Count > 5)
                _queue.Dequeue();
        }

        private void InternalChangeSpeed(Vector v)
        {
            // The event is raised on every tick, even when the value has not changed.
            Speed = v;
            RaiseSpeedChangedEvent();
        }

        private void InternalChangeOffset(Vector v)
        {
            Offset = v;
            RaiseOffsetChangedEvent();
        }

        private void RaiseSpeedChangedEvent()
        {
            if (SpeedChanged != null)
                SpeedChanged(this, new EventArgs());
        }

        private void RaiseOffsetChangedEvent()
        {
            if (OffsetChanged != null)
                OffsetChanged(this, new EventArgs());
        }
    }
}
