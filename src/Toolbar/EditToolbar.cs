/*
 * Base control for context toolbars. Its constructor builds a 500 ms fade-in storyboard and a 500
 * ms fade-out storyboard, and it keeps a VisualStatus value and an overridable ClearControls for
 * derived toolbars.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace PAShell.Toolbar
{
    public class EditToolbar : UserControl, IContextToolbar
    {

        #region 抽象函数
        /// <summary>
        /// Plain stored value that starts as Collapsed; it is not tied to the control's Visibility.
        /// </summary>
        private Visibility _VisualStatus = Visibility.Collapsed;
        public EditToolbar()
        {
            CreatePopupAnimation();
            CreatePopdownAnimation();
        }

        /// <summary>
        /// 创建Popup操作时的动画效果
        /// </summary>
        private void CreatePopupAnimation()
        {
            // Only the target property is set, so the element to fade is given by whoever begins
            // the storyboard.
            this.PopupAnimation = new Storyboard();

            DoubleAnimationUsingKeyFrames daukf = new DoubleAnimationUsingKeyFrames();
            //总体的动画时间为500ms
            daukf.Duration = TimeSpan.FromMilliseconds(500);

            //初始透明度为0，渐变为1
            daukf.KeyFrames.Add(new SplineDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0))));
            // This spline eases out: the fade starts fast and slows toward full opacity.
            daukf.KeyFrames.Add(new SplineDoubleKeyFrame(1, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(500)), new KeySpline(0, 0, .5, 1)));
            //结束
            Storyboard.SetTargetProperty(daukf, new PropertyPath(Popup.OpacityProperty));
            this.PopupAnimation.Children.Add(daukf);
        }

        /// <summary>
        /// Empty by default; derived toolbars override it.
        /// </summary>
        public virtual void ClearControls()
        { }

        /// <summary>
        /// 创建Popdown操作时的动画效果
        /// </summary>
        private void CreatePopdownAnimation()
        {
            this.PopdownAnimation = new Storyboard();

            // Holds a single keyframe, so the fade runs from the element's current opacity down to
            // 0 over the 500 ms.
            DoubleAnimationUsingKeyFrames daukf = new DoubleAnimationUsingKeyFrames();
            //总体的动画时间为500ms
            daukf.Duration = TimeSpan.FromMilliseconds(500);

            //初始透明度为1，降为0
            daukf.KeyFrames.Add(new SplineDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(500))));
            //结束
            Storyboard.SetTargetProperty(daukf, new PropertyPath(Popup.OpacityProperty));
            this.PopdownAnimation.Children.Add(daukf);
        }

        public Storyboard PopupAnimation { get; private set; }
        public Storyboard PopdownAnimation { get; private set; }

        #endregion

        public Visibility VisualStatus
        {
            get { return _VisualStatus; }
            set { _VisualStatus = value; }
        }
    }
}
