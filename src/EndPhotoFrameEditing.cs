/*
 * Ends photo frame editing on the active view, and does nothing when no view is active.
 */
namespace PAShell
{
    using MonetFramework;

    public static class EndPhotoFrameEditing
    {
        public static void DoIt()
        {
            if (MonetApplication.Me.ActiveView != null)
            {
                MonetApplication.Me.ActiveView.PhotoFrameController.EndPhotoFrameEditing();
            }
        }
    }
}
