/*
 * Extends Slider so that, with IsValueLoopChange set, a large step past either end wraps to the
 * other end; otherwise, or when Value is not exactly at the limit, the Slider's own large-step
 * behaviour applies.
 */
using System.Windows;
using System.Windows.Controls;

namespace PAShell.Control
{
    public class SpinControl : Slider
    {

        /// <summary>
        /// Defaults to false, so wrapping is opt-in.
        /// </summary>
        public static readonly DependencyProperty IsValueLoopChangeProperty =
            DependencyProperty.Register("IsValueLoopChange", typeof(bool), typeof(SpinControl),
                                        new FrameworkPropertyMetadata(false));

        static SpinControl()
        {
        }

        public SpinControl()
        {
        }

        /// <summary>
        /// IsValueLoopChangeProperty
        /// </summary>
        public bool IsValueLoopChange
        {
            get { return (bool)GetValue(IsValueLoopChangeProperty); }
            set { SetValue(IsValueLoopChangeProperty, value); }
        }

        protected override void OnIncreaseLarge()
        {
            // E.g. range 0–10, LargeChange 4: 8 is moved to 10 by the base step, and the next
            // large increase wraps to 0.
            if (this.Value == this.Maximum && this.IsValueLoopChange)
            {
                this.Value = this.Minimum;
            }
            else
            {
                base.OnIncreaseLarge();
            }
        }

        protected override void OnDecreaseLarge()
        {
            if (this.Value == this.Minimum && this.IsValueLoopChange)
            {
                this.Value = this.Maximum;
            }
            else
            {
                base.OnDecreaseLarge();
            }
        }
    }
}
