/*
 * Lets a window be dragged by pressing the left button anywhere on it, while keeping it inside its
 * Owner. Button down captures the mouse and records the grab point, each move offsets Left and Top
 * by the cursor's distance from it and passes them to ForceInOwner, and button up clears the point
 * and releases capture.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace PAShell.Helper {
    public class ConfinedWindow : Window {
        private Point? ptDn = null;
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            if (this.CaptureMouse()) {
                ptDn = e.GetPosition(this);
            }
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            if (this.IsMouseCaptured && ptDn.HasValue) {
                Point ptCur = e.GetPosition(this);
                // The grab point is never updated while dragging: positions are relative to the
                // window, so measuring against the original point keeps that spot under the
                // cursor.
                Vector ptDelta = ptCur - ptDn.Value;
                double left = this.Left + ptDelta.X;
                double top = this.Top + ptDelta.Y;
                this.ForceInOwner(left, top);
            }
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) {
            if (this.IsMouseCaptured) {
                ptDn = null;
                this.ReleaseMouseCapture();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Owner must be set. Clamps to the owner's left and top edges, and to its right and bottom
        /// edges only on an axis where this window is smaller; e.g. owner Left 100, width 800,
        /// window width 200, requested left 750 gives min(950, 900) - 200 = 700.
        /// </summary>
        public void ForceInOwner(double left, double top) {
            double minLeft = this.Owner.Left;
            double minTop = this.Owner.Top;

            left = Math.Max(left, minLeft);
            if (this.ActualWidth < this.Owner.ActualWidth) {
                double maxLeft = this.Owner.Left + this.Owner.ActualWidth;
                left = Math.Min(left + this.ActualWidth, maxLeft) - this.ActualWidth;
            }
            top = Math.Max(top, minTop);
            if (this.ActualHeight < this.Owner.ActualHeight) {
                double maxTop = this.Owner.Top + this.Owner.ActualHeight;
                top = Math.Min(top + this.ActualHeight, maxTop) - this.ActualHeight;
            }

            this.Left = left;
            this.Top = top;
        }
    }
}
