/*
 * Shows one shared tool window that lists the layers of a view and sends layer commands to
 * LayerManager. Show and the LayerManager.LayerUpdated handler both go through RefreshForView,
 * which creates the single static instance on first use, points it at the view and reloads the
 * list from the view's LayerController. Command handlers never edit the list directly: they call
 * LayerManager, and the list is reloaded when LayerUpdated is raised. The _updating flag is set
 * while the list is rebuilt, so Executed handlers fired by bound controls during the reload return
 * without acting. Closing is turned into hiding, so the instance is kept for reuse.
 */
using MonetData.Struct;
using MonetEngine;
using MonetFramework;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace PAShell.Feature.Layer
{
    /// <summary>
    /// Interaction logic for LayerWindow.xaml
    /// </summary>
    public partial class LayerWindow : Window
    {
        /// <summary>
        /// Refreshes before showing, so the window opens with the given view's current layers; the
        /// first call also creates the window.
        /// </summary>
        public static void Show(MonetView view)
        {
            LayerWindow.RefreshForView(view);
            _layerWindow.Show();
        }

        private static void RefreshForView(MonetView view)
        {
            // Created only on first use; later calls reuse the same instance and just swap in the
            // new view. Owning it by the main window keeps it above that window, and it stays out
            // of the taskbar.
            if (null == _layerWindow)
            {
                _layerWindow = new LayerWindow();
                _layerWindow.Owner = MonetApplication.Me.MainWindow;
                _layerWindow.ShowInTaskbar = false;
            }

            _layerWindow._view = view;
            // false selects the data-to-UI direction, the only direction UpdateData acts on.
            _layerWindow.UpdateData(false);
        }

        /// <summary>
        /// Does nothing if the window was never created.
        /// </summary>
        public static void HideWindow()
        {
            if (null != _layerWindow)
            {
                _layerWindow.Hide();
            }
        }

        /// <summary>
        /// Initializes a new instance of the LayerWindow class.
        /// </summary>
        public LayerWindow()
        {
            InitializeComponent();

            Closing += new System.ComponentModel.CancelEventHandler(LayerWindow_Closing);
            // The handler refreshes the shared instance through RefreshForView, not necessarily
            // this object.
            LayerManager.LayerUpdated += new EventHandler(LayerManager_LayerUpdated);
        }

        void LayerManager_LayerUpdated(object sender, EventArgs e)
        {
            // The view that raised the update becomes the displayed view.
            LayerWindow.RefreshForView(sender as MonetView);
        }

        private void LayerWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Hide runs first so the window disappears, then the close is cancelled so the static
            // instance survives and can be shown again.
            Hide();
            e.Cancel = true;
        }

        /// <summary>
        /// Rebuilds the list from the controller and restores the selection by layer name, because
        /// the rebuilt LayerDesc objects are new and the old selected object is not among them.
        /// </summary>
        private void UpdateData(bool bUItoData)
        {
            if (bUItoData)
            {
                return;
            }

            // Before the engine view exists there is nothing to query, so the list keeps its
            // previous content.
            if (!_view.IsRawViewCreated)
            {
                return;
            }

            // Blocks the Executed handlers while bound controls are being refilled.
            _updating = true;

            // Captured before ItemsSource is replaced, because rebinding drops the current
            // selection.
            LayerDesc ld = lstLayers.SelectedItem as LayerDesc;
            List<LayerDesc> lds = new List<LayerDesc>();

            if (_view.LayerController.DoGetLayers(ref lds))
            {
                // The ListBox displays the list through this default view, so sorting it by
                // LayerIndex descending puts the highest index first. For example, indexes 0, 1
                // and 2 are shown as 2, 1, 0.
                System.ComponentModel.ICollectionView dataView = CollectionViewSource.GetDefaultView(lds);
                dataView.SortDescriptions.Clear();
                dataView.SortDescriptions.Add(new System.ComponentModel.SortDescription("LayerIndex", System.ComponentModel.ListSortDirection.Descending));
                dataView.Refresh();

                // Setting null first detaches the previous list before the new one is bound.
                lstLayers.ItemsSource = null;
                lstLayers.ItemsSource = lds;
            }

            bool bEditAl = false;
            if (_view.LayerController.DoGetEditAllLayers(ref bEditAl))
            {
                chkEditAllLayers.IsChecked = bEditAl;
            }

            // Matches by name. If the previously selected layer was removed or renamed, nothing
            // ends up selected.
            if (null != ld)
            {
                foreach (LayerDesc l in lds)
                {
                    if (l.LayerName == ld.LayerName)
                    {
                        lstLayers.SelectedItem = l;
                        break;
                    }
                }
            }

            _updating = false;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        private void AddLayerCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// Picks the lowest number i whose name from the strLayerFormat template is not already
        /// used, compared case-insensitively. For example, if the names for 1 and 3 exist, the name
        /// for 2 is added.
        /// </summary>
        private void AddLayerCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (_updating)
            {
                return;
            }

            List<LayerDesc> descs = new List<LayerDesc>();

            if (_view.LayerController.DoGetLayers(ref descs))
            {
                // A new layer is allowed only while fewer than 16 exist; at 16 or more the user
                // gets a message instead.
                if (descs.Count < 16)
                {
                    for (int i = 1; i < Int32.MaxValue; ++i)
                    {
                        string strName = string.Format(App.StrDict["strLayerFormat"], i);
                        bool find = false;

                        foreach (LayerDesc ld in descs)
                        {
                            if (0 == string.Compare(strName, ld.LayerName, true))
                            {
                                find = true;
                                break;
                            }
                        }

                        if (!find)
                        {
                            LayerManager.AddLayer(strName);
                            break;
                        }
                    }
                }
                else
                {
                    PAShell.CommonWindow.StyleMessageBox.Show(App.StrDict["strTooManyLayers"]);
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// The current layer can never be removed. The check is skipped until the window has
        /// finished initializing.
        /// </summary>
        private void RemoveLayerCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            bool bResult = false;

            if (this.IsInitialized && null != lstLayers.SelectedItem)
            {
                LayerDesc ld = lstLayers.SelectedItem as LayerDesc;
                bResult = !ld.IsCurrentLayer;
            }

            e.CanExecute = bResult;
            e.Handled = true;
        }

        private void RemoveLayerCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (_updating)
            {
                return;
            }

            LayerDesc ld = lstLayers.SelectedItem as LayerDesc;
            // Removal is by the layer's own LayerIndex, not by its position in the sorted list.
            LayerManager.RemoveLayer(ld.LayerIndex);

            e.Handled = true;
        }

        private void RenameLayerCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            bool bResult = false;

            if (this.IsInitialized)
            {
                bResult = null != lstLayers.SelectedItem;
            }

            e.CanExecute = bResult;
            e.Handled = true;
        }

        /// <summary>
        /// Opens a modal prompt prefilled with the old name and given the current layer list; the
        /// rename happens only when ShowDialog returns true.
        /// </summary>
        private void RenameLayerCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (_updating)
            {
                return;
            }

            LayerDesc ld = lstLayers.SelectedItem as LayerDesc;
            PromptWindow pw = new PromptWindow();
            pw.Owner = MonetApplication.Me.MainWindow;
            pw.Title = App.StrDict["strNewLayerName"];
            pw.Input = ld.LayerName;
            List<LayerDesc> strLayerName = lstLayers.ItemsSource as List<LayerDesc>;
            pw.CurListLayerDesc = strLayerName;
            bool? bOK;

            bOK = pw.ShowDialog();
            if (bOK.HasValue && bOK.Value)
            {
                LayerManager.RenameLayer(ld.LayerIndex, pw.Input);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Moving up means toward a higher LayerIndex, which sorts nearer the top. The check treats
        /// indexes as 0 to Count - 1, so with 3 layers only indexes 0 and 1 can move up.
        /// </summary>
        private void MoveLayerUpCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            bool bResult = false;

            if (this.IsInitialized)
            {
                if (null != lstLayers.SelectedItem)
                {
                    LayerDesc ld = lstLayers.SelectedItem as LayerDesc;
                    bResult = ((lstLayers.Items.Count - 1) > ld.LayerIndex);
                }
            }

            e.CanExecute = bResult;
            e.Handled = true;
        }

        private void MoveLayerUpCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (_updating)
            {
                return;
            }

            if (null != lstLayers.SelectedItem)
            {
                LayerDesc ld = lstLayers.SelectedItem as LayerDesc;
                LayerManager.MoveForwardOneLayer(ld.LayerIndex);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Any layer above index 0 can move down.
        /// </summary>
        private void MoveLayerDownCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            bool bResult = false;

            if (this.IsInitialized)
            {
                if (null != lstLayers.SelectedItem)
                {
                    LayerDesc ld = lstLayers.SelectedItem as LayerDesc;
                    bResult = (0 < ld.LayerIndex);
                }
            }

            e.CanExecute = bResult;
            e.Handled = true;
        }

        private void MoveLayerDownCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (_updating)
            {
                return;
            }

            if (null != lstLayers.SelectedItem)
            {
                LayerDesc ld = lstLayers.SelectedItem as LayerDesc;
                LayerManager.MoveBackwardOneLayer(ld.LayerIndex);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Enabled only when the list holds at least two layers.
        /// </summary>
        private void MoveAllToLayerCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (null != lstLayers && 1 < lstLayers.Items.Count)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Scans the items for the layer marked current and passes its index to MoveToLayer; if no
        /// item is current, nothing is moved.
        /// </summary>
        private void MoveAllToLayerCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            LayerDesc curr = null;

            for (int i = 0; i < lstLayers.Items.Count; i++)
            {
                LayerDesc l = lstLayers.Items[i] as LayerDesc;

                if (l.IsCurrentLayer)
                {
                    curr = l;
                    break;
                }
            }

            if (null != curr)
            {
                LayerManager.MoveToLayer(curr.LayerIndex);
            }

            e.Handled = true;
        }

        private void SetCurrentLayerCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void SetCurrentLayerCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (_updating)
            {
                return;
            }

            e.Handled = true;
        }

        private void SetLayerVisibleCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// The layer comes from the command parameter (the row whose toggle was used), so it can
        /// differ from the selected row.
        /// </summary>
        private void SetLayerVisibleCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (_updating)
            {
                return;
            }

            LayerDesc d = e.Parameter as LayerDesc;
            LayerManager.ToggleLayerVisible(d.LayerIndex);

            e.Handled = true;
        }

        private void SetLayerPrintableCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void SetLayerPrintableCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (_updating)
            {
                return;
            }

            LayerDesc d = e.Parameter as LayerDesc;
            LayerManager.ToggleLayerPrintable(d.LayerIndex);

            e.Handled = true;
        }

        /// <summary>
        /// If the parameter is not a LayerDesc, CanExecute keeps its default of false.
        /// </summary>
        private void SetLayerLockedCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            LayerDesc d = e.Parameter as LayerDesc;
            if (null != d)
            {
                e.CanExecute = !d.IsCurrentLayer; // Current layer can't be locked
            }
            e.Handled = true;
        }

        private void SetLayerLockedCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (_updating)
            {
                return;
            }

            LayerDesc d = e.Parameter as LayerDesc;
            LayerManager.ToggleLayerLocked(d.LayerIndex);

            e.Handled = true;
        }

        private void SetEditAllLayersCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void SetEditAllLayersCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (_updating)
            {
                return;
            }

            LayerManager.ToggleEditAllLayers();
            e.Handled = true;
        }

        /// <summary>
        /// Double-clicking switches the current layer only to a layer that is not already current,
        /// is visible and is not locked.
        /// </summary>
        private void lstLayers_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (null != lstLayers.SelectedItem)
            {
                LayerDesc ld = lstLayers.SelectedItem as LayerDesc;

                if (!ld.IsCurrentLayer && ld.Visible && !ld.Locked)
                {
                    LayerManager.ChangeToLayer(ld.LayerIndex);
                }
            }

            e.Handled = true;
        }

        private void OnHelp(object sender, RoutedEventArgs e)
        {
            int mapID = (int)HELP_FILE_LAYER.WINDOW_LAYER;
            Win32Helpers.ShowContextHelp(this, mapID);
        }

        /// <summary>
        /// Close is routed through the Closing handler, so Escape hides the window rather than
        /// destroying it.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
                e.Handled = true;
            }
        }

        /// <summary>
        /// The single shared instance, created by RefreshForView on first use.
        /// </summary>
        private static LayerWindow _layerWindow = null;
        private MonetView _view = null;
        /// <summary>
        /// True while UpdateData rebuilds the list; Executed handlers that check it return early.
        /// </summary>
        private bool _updating = false;
    }
}
