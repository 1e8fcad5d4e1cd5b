using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PAShell.Feature.Browser
{
    /// <summary>
    /// Provide a special ListBox which turn off auto-scroll during 3-hold-drag.
    /// This will conflict with Thumb's target inference in drag-targeting, which indicate the dragging item while the mouse is still moving.
    /// </summary>
    public class ListBoxNoAutoScroll : ListBox
    {
        #region Override

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.OriginalSource == this && Mouse.Captured == this && Mouse.LeftButton != MouseButtonState.Pressed)
            {
                //when press slider above and drag, occasionally the mouse is captured by the ListBox but no left button state;
                //so we should release the mouse capture.
                this.ReleaseMouseCapture();
            }
        }

        protected override void OnIsMouseCapturedChanged(DependencyPropertyChangedEventArgs e)
        {
            //prevent auto-scroll during 3-hold-drag.
        }

        #endregion
    }
}
