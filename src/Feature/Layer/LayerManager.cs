/*
 * Wraps layer operations on the active view in a static facade. Each public method forwards its
 * arguments to the matching Do method on MonetApplication.Me.ActiveView.LayerController and
 * returns that call's bool unchanged. It raises LayerUpdated only when the result is true, so
 * listeners hear only of operations the controller reports as succeeded. The active view is looked
 * up anew on every call, so consecutive calls can act on different views if the user switches
 * views in between.
 */
using System;
using MonetFramework;

namespace PAShell.Feature.Layer
{
    public static class LayerManager
    {
        #region Layers

        /// <summary>
        /// The name is passed through as given and is not checked here. When the controller returns
        /// false, no event is raised and the caller must handle the false result itself.
        /// </summary>
        public static bool AddLayer(string layerName)
        {
            bool result = MonetApplication.Me.ActiveView.LayerController.DoAddLayer(layerName);
            if (result) RaiseLayerUpdated();
            return result;
        }

        public static bool ChangeToLayer(int layerPosition)
        {
            bool result = MonetApplication.Me.ActiveView.LayerController.DoChangeToLayer(layerPosition);
            if (result) RaiseLayerUpdated();
            return result;
        }

        public static bool MoveBackwardOneLayer(int layerPosition)
        {
            bool result = MonetApplication.Me.ActiveView.LayerController.DoMoveBackwardOneLayer(layerPosition);
            if (result) RaiseLayerUpdated();
            return result;
        }

        public static bool MoveForwardOneLayer(int layerPosition)
        {
            bool result = MonetApplication.Me.ActiveView.LayerController.DoMoveForwardOneLayer(layerPosition);
            if (result) RaiseLayerUpdated();
            return result;
        }

        /// <summary>
        /// Unlike the positional methods, the selection variants pass no argument, which leaves the
        /// choice of objects entirely to the controller.
        /// </summary>
        public static bool MoveSelectionDownOneLayer()
        {
            bool result = MonetApplication.Me.ActiveView.LayerController.DoMoveSelectionDownOneLayer();
            if (result) RaiseLayerUpdated();
            return result;
        }

        public static bool MoveSelectionUpOneLayer()
        {
            bool result = MonetApplication.Me.ActiveView.LayerController.DoMoveSelectionUpOneLayer();
            if (result) RaiseLayerUpdated();
            return result;
        }

        public static bool MoveToLayer(int layerPosition)
        {
            bool result = MonetApplication.Me.ActiveView.LayerController.DoMoveToLayer(layerPosition);
            if (result) RaiseLayerUpdated();
            return result;
        }

        public static bool RemoveLayer(int layerPosition)
        {
            bool result = MonetApplication.Me.ActiveView.LayerController.DoRemoveLayer(layerPosition);
            if (result) RaiseLayerUpdated();
            return result;
        }

        public static bool RenameLayer(int layerPosition, string layerName)
        {
            bool result = MonetApplication.Me.ActiveView.LayerController.DoRenameLayer(layerPosition, layerName);
            if (result) RaiseLayerUpdated();
            return result;
        }

        public static bool ToggleEditAllLayers()
        {
            bool result = MonetApplication.Me.ActiveView.LayerController.DoToggleEditAllLayers();
            if (result) RaiseLayerUpdated();
            return result;
        }

        public static bool ToggleLayerLocked(int layerPosition)
        {
            bool result = MonetApplication.Me.ActiveView.LayerController.DoToggleLayerLocked(layerPosition);
            if (result) RaiseLayerUpdated();
            return result;
        }
        public static bool ToggleLayerPrintable(int layerPosition)
        {
            bool result = MonetApplication.Me.ActiveView.LayerController.DoToggleLayerPrintable(layerPosition);
            if (result) RaiseLayerUpdated();
            return result;
        }

        public static bool ToggleLayerVisible(int layerPosition)
        {
            bool result = MonetApplication.Me.ActiveView.LayerController.DoToggleLayerVisible(layerPosition);
            if (result) RaiseLayerUpdated();
            return result;
        }

        #endregion

        #region Event

        /// <summary>
        /// This is a static event, so a subscriber stays referenced, and keeps receiving
        /// notifications, until it unsubscribes.
        /// </summary>
        public static event EventHandler LayerUpdated;
        /// <summary>
        /// This is public, so code that changes layers outside these wrappers can notify listeners
        /// too. The sender is the view that is active when the event is raised, and EventArgs.Empty
        /// carries no details, so handlers must query the layer state themselves.
        /// </summary>
        public static void RaiseLayerUpdated()
        {
            if (LayerUpdated != null)
                LayerUpdated(MonetApplication.Me.ActiveView, EventArgs.Empty);
        }

        #endregion
    }
}
