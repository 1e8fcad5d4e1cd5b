/*
 * Drives a decelerating glide frame by frame on WPF's rendering event. Go derives an acceleration
 * opposing Speed, either from Acceleration's magnitudes or from StopWithin. It then stamps the
 * start time and subscribes OnTimer once. Each frame, OnTimer computes the displacement since Go
 * per axis and raises PositionChanged, then unsubscribes through Stop once both axes have come to
 * rest.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace PAShell.Feature.ElementSkater
{
    public class Skater : DependencyObject
    {
        public Vector Speed { get; set; }
        public Vector? Acceleration { get; set; }
        public TimeSpan? StopWithin { get; set; }
        public bool IsSkating { get; private set; }
        public event PositionChangedEventHandler PositionChanged;

        private DateTime _tickGo;
        private Vector _acceleration;

        public void Go()
        {
            if (Acceleration.HasValue)
            {
                double xAcc = Acceleration.Value.X;
                double yAcc = Acceleration.Value.Y;
                // Each component is flipped to oppose Speed: Speed (100, -50) with Acceleration
                // (20, 20) gives (-20, 20).
                xAcc *= Math.Sign(Speed.X) == Math.Sign(Acceleration.Value.X) ? -1 : 1;
                yAcc *= Math.Sign(Speed.Y) == Math.Sign(Acceleration.Value.Y) ? -1 : 1;
                _acceleration = new Vector(xAcc, yAcc);
            }
            else if (StopWithin.HasValue)
            {
                // E.g. Speed (100, 0) with StopWithin 0.5 s gives (-200, 0), bringing x to rest
                // after 0.5 s.
                _acceleration = -Speed / StopWithin.Value.TotalSeconds;
            }
            else
            {
                throw new ArgumentNullException("Acceleration or StopWithin needs a value");
            }
            // Calling Go again while skating restarts the clock without subscribing a second time.
            _tickGo = DateTime.Now;
            if (!IsSkating)
            {
                IsSkating = true;
                System.Windows.Media.CompositionTarget.Rendering += OnTimer;
            }
        }

        public void Stop()
        {
            if (IsSkating)
            {
                System.Windows.Media.CompositionTarget.Rendering -= OnTimer;
                IsSkating = false;
            }
        }

        private void OnTimer(object sender, EventArgs e)
        {
            DateTime tickNow = DateTime.Now;
            double timeSinceGo = (tickNow - _tickGo).TotalSeconds;

            //x v0*t+a*t*t/2
            //x
            double waitTimeX = -Speed.X / _acceleration.X;
            // 0/0 arises on an axis with no speed and no acceleration; that axis then counts as
            // already stopped.
            waitTimeX = double.IsNaN(waitTimeX) ? 0 : waitTimeX;
            double validTimeX = Math.Min(timeSinceGo, waitTimeX);
            // Displacement from the start, frozen once the axis stops: speed 100 and acceleration
            // -200 stop at 0.5 s, so any later frame gives 100*0.5 - 200*0.25/2 = 25.
            double xs = Speed.X * validTimeX + _acceleration.X * validTimeX * validTimeX / 2;
            //y
            double waitTimeY = -Speed.Y / _acceleration.Y;
            waitTimeY = double.IsNaN(waitTimeY) ? 0 : waitTimeY;
            double validTimeY = Math.Min(timeSinceGo, waitTimeY);
            double ys = Speed.Y * validTimeY + _acceleration.Y * validTimeY * validTimeY / 2;
            if (PositionChanged != null)
            {
                PositionChanged(this,
                    new PositionChangedEventArgs(new Vector(xs, ys)));
            }
            if (timeSinceGo > waitTimeX && timeSinceGo > waitTimeY)
            {
                this.Stop();
            }
        }


        public delegate void PositionChangedEventHandler(object sender, PositionChangedEventArgs e);

        public class PositionChangedEventArgs : EventArgs
        {
            public PositionChangedEventArgs(Vector distance)
            {
                Distance = distance;
            }

            public Vector Distance { get; private set; }
        }
    }
}
