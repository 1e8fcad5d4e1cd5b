using System;
using System.Windows;

namespace PAShell.Helper
{
    // Keeps windows on the monitor that holds them (or the nearest one), in device-independent units.
    public static class DualMonitorHelper
    {
        private static Rect Bounds(Window w)
        {
            double width = w.ActualWidth > 0 ? w.ActualWidth : (double.IsNaN(w.Width) ? 0 : w.Width);
            double height = w.ActualHeight > 0 ? w.ActualHeight : (double.IsNaN(w.Height) ? 0 : w.Height);
            return new Rect(double.IsNaN(w.Left) ? 0 : w.Left, double.IsNaN(w.Top) ? 0 : w.Top, width, height);
        }

        // Device pixels per unit; before the window has a handle, the desktop's DPI.
        private static Vector Scale(Window w)
        {
            PresentationSource source = PresentationSource.FromVisual(w);
            if (source != null)
                return new Vector(source.CompositionTarget.TransformToDevice.M11, source.CompositionTarget.TransformToDevice.M22);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                return new Vector(g.DpiX / 96, g.DpiY / 96);
        }

        private static Rect WorkArea(Window w, Rect b)
        {
            Vector m = Scale(w);
            System.Drawing.Rectangle area = System.Windows.Forms.Screen.FromRectangle(new System.Drawing.Rectangle(
                (int)(b.X * m.X), (int)(b.Y * m.Y), (int)(b.Width * m.X), (int)(b.Height * m.Y))).WorkingArea;
            return new Rect(area.X / m.X, area.Y / m.Y, area.Width / m.X, area.Height / m.Y);
        }

        public static void CalculateCenterScreenPosition(Window w, out double left, out double top)
        {
            Rect b = Bounds(w), area = WorkArea(w, b);
            left = area.Left + (area.Width - b.Width) / 2;
            top = area.Top + (area.Height - b.Height) / 2;
        }

        public static void MakeWholeWindowVisibleIfNot(Window w)
        {
            Rect b = Bounds(w), area = WorkArea(w, b);
            w.Left = Math.Max(area.Left, Math.Min(b.Left, area.Right - b.Width));
            w.Top = Math.Max(area.Top, Math.Min(b.Top, area.Bottom - b.Height));
        }

        public static void CenterToScreenIfOffScreen(Window w)
        {
            Rect b = Bounds(w);
            if (!WorkArea(w, b).Contains(b))
            {
                double left, top;
                CalculateCenterScreenPosition(w, out left, out top);
                w.Left = left;
                w.Top = top;
            }
        }
    }
}
