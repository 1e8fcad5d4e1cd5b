namespace PAShell
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    //==========================================================================

    /// <summary>
    /// Probes the Visual tree from the root above point to see if specified type exists
    /// (special for Platform PAShell.Control.ObjView, to see if siblings exist, to support
    /// group selection, one should call GetFindTypeElement, then find parent Layer of it)
    /// </summary>
    /// <typeparam name="FindType">The type of XXX custom Control to find</typeparam>
    public static class HitTestOnType<FindType> where FindType : DependencyObject
    {
        /// <summary>
        /// The entry point to the test
        /// </summary>
        /// <param name="mouseEventArgs">Mouse event causing the test (to retrieve mouse position at)</param>
        /// <param name="mouseIn">Mouse in (view/cavas under consideration)</param>
        /// <returns>Whether specified type of control exists at under the mouse position</returns>
        public static bool Test(System.Windows.Input.MouseButtonEventArgs mouseEventArgs, FrameworkElement mouseIn)
        {
            // Retrieve the coordinate of the mouse position
            Point pt = mouseEventArgs.GetPosition(mouseIn);

            // Perform the hit test
            HitTestResult result = VisualTreeHelper.HitTest(mouseIn, pt);

            // Perform hit testing and iterate through
            // all visual elements at the specified
            // point.
            if (result == null)
            {
                return false;
            }

            DependencyObject reObj = result.VisualHit;

            while (reObj != null && !(reObj is FindType))
            {
                reObj = VisualTreeHelper.GetParent(reObj);
            }
            return (!(reObj == null));
        }

        /// <summary>
        /// Get the visual control of specified type that exists in the Visual tree involving mouse position.
        /// </summary>
        /// <param name="mouseEventArgs">Mouse event causing the test (to retrieve mouse position at)</param>
        /// <param name="mouseIn">Mouse in(view/cavas under consideration)</param>
        /// <returns>The specified type of control existing at mouse position</returns>
        public static DependencyObject GetFindTypeElement(MouseButtonEventArgs mouseEventArgs, FrameworkElement mouseIn)
        {
            // Retrieve the coordinate of the mouse position
            Point pt = mouseEventArgs.GetPosition(mouseIn);

            // Perform the hit test
            HitTestResult result = VisualTreeHelper.HitTest(mouseIn, pt);

            // Perform hit testing and iterate through
            // all visual elements at the specified
            // point.
            if (result == null)
            {
                return null;
            }

            DependencyObject reObj = result.VisualHit;

            while (reObj != null && !(reObj is FindType))
            {
                reObj = VisualTreeHelper.GetParent(reObj);
            }

            return reObj;
        }
    }
}
