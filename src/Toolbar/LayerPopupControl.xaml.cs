/*
 * Toolbar popup that lists the layers of the active view and lets the user switch layers. Update
 * rebuilds the list and the edit-all-layers check box when the popup opens and whenever
 * LayerManager reports a layer update. It does nothing when there is no active view or its raw
 * view isn't created yet. Double-clicking a layer asks LayerManager to make it current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using MonetData;
using MonetData.Struct;
using MonetFramework;
using PAShell.Feature.Layer;

namespace PAShell.Toolbar
{
    /// <summary>
    /// Interaction logic for LayerPopupControl.xaml
    /// </summary>
    public partial class LayerPopupControl : EditToolbar
    {
        public LayerPopupControl()
        {
            InitializeComponent();
            LayerManager.LayerUpdated += new EventHandler(this.LayerManager_LayerUpdated);
        }

        private void Popup_Opened(object sender, EventArgs e)
        {
            Update();
        }

        private void Update()
        {
            if (MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.IsRawViewCreated)
            {
                List<LayerDesc> layerDescList = new List<LayerDesc>();
                if (MonetApplication.Me.ActiveView.LayerController.DoGetLayers(ref layerDescList))
                {
                    // This default view is the one the ListBox uses once the list is bound, so
                    // sorting it here orders the items by LayerIndex with the highest first.
                    ICollectionView view = CollectionViewSource.GetDefaultView(layerDescList);
                    view.SortDescriptions.Clear(); // avoid duplicate SortDescriptions
                    view.SortDescriptions.Add(new SortDescription("LayerIndex", ListSortDirection.Descending));
                    view.Refresh();
                    lstLayers.ItemsSource = null; // this is for refreshment, do not delete it
                    lstLayers.ItemsSource = layerDescList;
                }

                bool editAllLayers = false;

                // The check box is left untouched if the controller call reports failure.
                if (MonetApplication.Me.ActiveView.LayerController.DoGetEditAllLayers(ref editAllLayers))
                {
                    chkEditAllLayers.IsChecked = editAllLayers;
                }
            }            
        }

        private void AdvBtn_Click(object sender, RoutedEventArgs e)
        {
            chkLayers.IsChecked = false;
            e.Handled = true;
        }

        private void lstLayers_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (lstLayers.SelectedItem != null)
            {
                LayerDesc layerDesc = lstLayers.SelectedItem as LayerDesc;
                // Only a layer that is not already current, is visible and is unlocked can be
                // switched to; others are ignored.
                if (!layerDesc.IsCurrentLayer && layerDesc.Visible && !layerDesc.Locked)
                {
                    LayerManager.ChangeToLayer(layerDesc.LayerIndex);
                }
            }

            e.Handled = true;
        }

        private void LayerManager_LayerUpdated(object sender, EventArgs e)
        {
            Update();
        }

        private void Popup_KeyDown(object sender, KeyEventArgs e)
        {
        }
    }
}
