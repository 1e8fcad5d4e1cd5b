/*
 * Routes the main window's menu and toolbar commands to the controllers of the active view. Each
 * CanExecute handler enables its command from the presence of ActiveView and a matching Can* query
 * on a controller, and it always marks the event handled. Most Executed handlers that change
 * objects first call EndPhotoFrameEditing.DoIt(), then call one Do* method on ActiveView, and log
 * a usage event when recording is enabled. Photo editing takes one of two routes, chosen by
 * AssemblyConfiguration. It either starts an external executable on an exported temp PNG and then
 * imports the result, or it opens an in-process PhotoEditWindow on a temp PNG. The preference
 * handlers toggle flags on UserPreferenceController and keep menu check marks in step with them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.ComponentModel;
using System.Threading;
using System.IO;
using System.Windows.Threading;

using System.Drawing.Printing;

using System.Windows.Forms;

using MonetEngine;
using MonetData.Enum;
using MonetData.Struct;
using MonetEngine.Controller;
using MonetFramework;


using WpfPhotoEditor;

using PAShell.Feature.PageSetting;
using PAShell.Feature.Paper;
using PAShell.Feature.Email;
using PAShell.Feature.Share;
using PAShell.Feature.Preference;
using PAShell.CommonWindow;
using PAShell.PASystem;

namespace PAShell
{
    /// <summary>
    /// Shell Wpf Window of Photo Art (PA)
    /// </summary>
    public partial class Shell : Window, IViewEventConsumer
    {
        #region Select item commands
        /// <summary>
        /// Enables select-all variants and keeps the "select item" menu header in step with the
        /// selection. WPF re-queries CanExecute as input and focus change, so the header is
        /// refreshed without a separate selection event.
        /// </summary>
        private void SelectAllCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts disabled, so the command stays off when there is no usable view.
            e.CanExecute = false;

            if (IsViewAvailable)
            {
                SelectAllType eSelectAllType = SelectAllType.SelectAll;

                if (e.Parameter != null)
                {
                    // A non-null parameter must be a boxed SelectAllType; any other type throws on
                    // this unboxing cast.
                    eSelectAllType = (SelectAllType)e.Parameter;
                }

                e.CanExecute = this.ActiveView.ObjectController.CanSelectAll(eSelectAllType);

                // Only the SelectItem variant touches the header. It shows the selected item's
                // name, or "Item Name" when the name is null or empty.
                if (eSelectAllType == SelectAllType.SelectItem)
                {
                    string strItem = this.ActiveView.ObjectController.GetSelectedItemName();
                    mi_selectItemName.Header = string.IsNullOrEmpty(strItem) ? "Item Name" : strItem;
                }
            }
            else
            {
                // Resets the header when no view is available, so a name from a previous document
                // is not left showing.
                mi_selectItemName.Header = "Item Name";
            }

            // Marking the event handled stops WPF from routing this CanExecute query further up
            // the element tree.
            e.Handled = true;
        }
        #endregion Select item

        #region Align object
        /// <summary>
        /// Centers the selection both ways. Any open photo frame edit is ended before the align
        /// controller moves objects, and each object-changing handler below keeps the same order.
        /// </summary>
        public void SetObjectBothCenterCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
                ActiveView.ObjectAlignController.DoCenterBoth();
            }
        }

        private void SetObjectBothCenterCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The short-circuit && means the controller is queried only when a view exists, so no
            // null view is dereferenced.
            e.CanExecute = ((ActiveView != null) && ActiveView.ObjectAlignController.CanCenterBoth());
            e.Handled = true;
        }

        /// <summary>
        /// Same pattern as both-way centering, but only along the horizontal axis.
        /// </summary>
        public void SetObjectHorizontalCenterCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
                ActiveView.ObjectAlignController.DoCenterHorizontally();
            }
        }

        private void SetObjectHorizontalCenterCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((ActiveView != null) && ActiveView.ObjectAlignController.CanCenterHorizontally());
            e.Handled = true;
        }

        /// <summary>
        /// Same pattern again, centering only along the vertical axis.
        /// </summary>
        public void SetObjectVerticalCenterCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
                ActiveView.ObjectAlignController.DoCenterVertically();
            }
        }

        private void SetObjectVerticalCenterCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((ActiveView != null) && ActiveView.ObjectAlignController.CanCenterVertically());
            e.Handled = true;
        }
        #endregion Align object

        #region Organize object
        /// <summary>
        /// The four z-order handlers differ only in which ObjectZOrderController method they call.
        /// Front and back are one-step moves to the extremes, while forward and backward each move
        /// the object one position.
        /// </summary>
        public void BringObjectToFrontCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
                ActiveView.ObjectZOrderController.DoBringToFront();
            }
        }

        /// <summary>
        /// The z-order controller decides whether the move is possible, for example when the
        /// selection is already frontmost.
        /// </summary>
        private void BringObjectToFrontCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((ActiveView != null) && ActiveView.ObjectZOrderController.CanBringToFront());
            e.Handled = true;
        }

        public void BringObjectForwardCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
                ActiveView.ObjectZOrderController.DoBringForward();
            }
        }

        private void BringObjectForwardCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((ActiveView != null) && ActiveView.ObjectZOrderController.CanBringForward());
            e.Handled = true;
        }

        public void SendObjectBackwardCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
                ActiveView.ObjectZOrderController.DoSendBackward();
            }
        }

        private void SendObjectBackwardCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((ActiveView != null) && ActiveView.ObjectZOrderController.CanSendBackward());
            e.Handled = true;
        }

        public void SendObjectToBackCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
                ActiveView.ObjectZOrderController.DoSendToBack();
            }
        }

        private void SendObjectToBackCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((ActiveView != null) && ActiveView.ObjectZOrderController.CanSendToBack());
            e.Handled = true;
        }
        #endregion Organize object

        #region Object alignment
        /// <summary>
        /// Aligns several selected objects, then logs an ARRANGE_ALIGN event with the direction
        /// text "Horizontal". The log is written only after the action and only when usage
        /// recording is enabled.
        /// </summary>
        public void SetObjectsAlignHorizontallyCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
                ActiveView.ObjectAlignController.DoAlignHorizontally();
                if (Feature.UserExp.UserExp.IsEnabled)
                {
                    Feature.UserExp.UserExp.Log(Feature.UserExp.UEEventType.Command,
                        Feature.UserExp.UEEvent.ARRANGE_ALIGN, "Horizontal");
                }
            }
        }

        private void SetObjectsAlignHorizontallyCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((ActiveView != null) && ActiveView.ObjectAlignController.CanAlignHorizontally());
            e.Handled = true;
        }

        /// <summary>
        /// Vertical counterpart of the handler above; it logs "Vertical" under the same event.
        /// </summary>
        public void SetObjectsAlignVerticallyCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
                ActiveView.ObjectAlignController.DoAlignVertically();
                if (Feature.UserExp.UserExp.IsEnabled)
                {
                    Feature.UserExp.UserExp.Log(Feature.UserExp.UEEventType.Command,
                        Feature.UserExp.UEEvent.ARRANGE_ALIGN, "Vertical");
                }
            }
        }

        private void SetObjectsAlignVerticallyCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((ActiveView != null) && ActiveView.ObjectAlignController.CanAlignVertically());
            e.Handled = true;
        }
        #endregion Object alignment

        #region Object sizing
        /// <summary>
        /// Maximizes the selected object through the object controller, after any photo frame edit
        /// has been ended.
        /// </summary>
        public void MaximizeCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
                ActiveView.ObjectController.DoObjectMaximize();
            }
        }

        private void MaximizeCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((ActiveView != null) && ActiveView.ObjectController.CanObjectMaximize());
            e.Handled = true;
        }
        #endregion Object sizing

        #region Object grouping
        /// <summary>
        /// Groups the selection and logs ARRANGE_GROUP with "Group"; ungrouping below logs the same
        /// event with "Ungroup".
        /// </summary>
        public void GroupObjectsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
                ActiveView.ObjectGroupController.DoObjectGroup();
                // User Exp Recorder
                if (Feature.UserExp.UserExp.IsEnabled)
                {
                    Feature.UserExp.UserExp.Log(Feature.UserExp.UEEventType.Command,
                        Feature.UserExp.UEEvent.ARRANGE_GROUP, "Group");
                }
                // User Exp Recorder end
            }
        }

        private void GroupObjectsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((ActiveView != null) && ActiveView.ObjectGroupController.CanObjectGroup());
            e.Handled = true;
        }

        public void UngroupObjectsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
                ActiveView.ObjectGroupController.DoObjectUnGroup();
                // User Exp Recorder
                if (Feature.UserExp.UserExp.IsEnabled)
                {
                    Feature.UserExp.UserExp.Log(Feature.UserExp.UEEventType.Command,
                        Feature.UserExp.UEEvent.ARRANGE_GROUP, "Ungroup");
                }
                // User Exp Recorder end
            }
        }

        private void UngroupObjectsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((ActiveView != null) && ActiveView.ObjectGroupController.CanObjectUnGroup());
            e.Handled = true;
        }
        #endregion Object grouping

        /// <summary>
        /// Round-trips an image through an external editor executable. bPhotoFrame picks the
        /// source: the photo frame, or otherwise the selected graphic. bCrop picks the frame's
        /// composition over its photo and adds a crop switch. The import at the end mirrors the
        /// export, so the flags must be the same for both halves. For example, (true, true) saves
        /// the composition and later calls DoSetComposition, while (false, false) extracts the
        /// graphic and later calls ReplaceObjectWithGraphic.
        /// </summary>
        private void EditInNGPE(bool bCrop, bool bPhotoFrame)
        {
            // GetTempFileName creates a uniquely named .tmp file. ChangeExtension only rewrites
            // the string, so the .png path names a separate file that the export below writes.
            string strTempPhotoFrameFile = System.IO.Path.GetTempFileName();
            strTempPhotoFrameFile = System.IO.Path.ChangeExtension(strTempPhotoFrameFile, "png");

            if (bPhotoFrame)
            {
                bool bSaved = false;
                if (bCrop)
                {
                    bSaved = MonetApplication.Me.ActiveView.PhotoFrameController.DoSaveComposition(strTempPhotoFrameFile);
                }
                else
                {
                    bSaved = MonetApplication.Me.ActiveView.PhotoFrameController.SavePhoto(strTempPhotoFrameFile);
                }
            }
            else
            {
                // The graphic path uses whatever path ExtractGraphicToPNGFile returns, which then
                // becomes the file handed to the editor.
                strTempPhotoFrameFile = ActiveView.PhotoGraphicController.ExtractGraphicToPNGFile(strTempPhotoFrameFile);
            }

            // The executable path comes from configuration and is checked only after the image has
            // been exported. A missing value shows a message and returns before any process
            // starts.
            string strPath = ConfigReader.GetConfigValue(ConfigReader.NGPEPathForExeKey) as string;

            if (string.IsNullOrEmpty(strPath))
            {
                StyleMessageBox.Show("Please enter a valid path for the NGPEPathForExe Registry key.");
                return;
            }

            var psi = new ProcessStartInfo();
            psi.FileName = strPath;
            // With UseShellExecute false, FileName is run directly as an executable and not opened
            // through a file association.
            psi.UseShellExecute = false;

            // Builds the command line. For a crop on a temp file the result is like -pa -crop
            // -file "…\tmpA1.png". The quotes keep paths with spaces as one argument.
            var strArg = "-pa ";
            if (bCrop)
            {
                strArg += "-crop ";
            }
            strArg += ("-file \"" + strTempPhotoFrameFile + "\"");

            psi.Arguments = strArg;

            // Stored in a field so that the import below and NGPEProcessExited read the same path.
            _lastImageFilePath = strTempPhotoFrameFile;

            bool bOK = true;
            try
            {
                // WaitWindow receives the start info and the file path and runs modally.
                // ShowDialog blocks until it closes. Only an explicit false result or an exception
                // counts as cancelled; a null result is treated as success.
                WaitWindow waitWindow = new WaitWindow("Edit in Photo Explosion", "Editing in Photo Explosion...");

                waitWindow.Owner = this;
                waitWindow.SetProcessInfo(psi);
                waitWindow.FilePath = strTempPhotoFrameFile;

                var ret = waitWindow.ShowDialog();
                if (ret.HasValue)
                {
                    if (!ret.Value)
                    {
                        bOK = false;
                    }
                }
            }
            catch
            {
                bOK = false;
            }

            // When the dialog was cancelled, nothing is imported and the document is left as it
            // was.
            if ((null != _lastImageFilePath))
            {
                if (!bOK)
                {
                    // Cancelled
                }
                else
                {
                    // wait a little before checking the file
                    Thread.Sleep(500);

                    // Polls for the edited file up to four times, 500 ms apart, after the initial
                    // 500 ms wait, so it gives up about 2.5 seconds after the dialog closes. A
                    // file that appears at 1.2 s is found by the check at 1.5 s, which is the
                    // second loop pass.
                    bool bFileOK = false;
                    int nt = 0;
                    while ((!bFileOK) && (nt < 4))
                    {
                        // PE gradually write the file, wait a bit
                        Thread.Sleep(500);
                        bFileOK = File.Exists(_lastImageFilePath);
                        nt++;
                    }
                   
                    // When the file never appears, a message is shown and the document is left
                    // unchanged.
                    if (!bFileOK)
                    {
                        StyleMessageBox.Show("Timed out waiting for Photo Explosion to save file.");
                        return;
                    }

                    // Imports with the operation that matches the export chosen at the top,
                    // reading from the same path.
                    if (bPhotoFrame)
                    {
                        if (bCrop)
                        {
                            MonetApplication.Me.ActiveView.PhotoFrameController.DoSetComposition(_lastImageFilePath);
                        }
                        else
                        {
                            MonetApplication.Me.ActiveView.PhotoFrameController.DoAddPhotoToPhotoFrameFromFile(_lastImageFilePath);
                        }
                    }
                    else
                    {
                        ActiveView.PhotoGraphicController.ReplaceObjectWithGraphic(_lastImageFilePath, true);
                    }
                }
            }
        }

        /// <summary>
        /// Dispatcher.BeginInvoke takes a Delegate, so a method group must be cast to a concrete
        /// delegate type such as this one before it can be passed.
        /// </summary>
        private delegate void OpenNGPEDelegate();

        /// <summary>
        /// Opens the selected graphic in the external editor, without cropping.
        /// </summary>
        private void OpeninNGPE()
        {
            EditInNGPE(false, false);
        }

        /// <summary>
        /// Sends the photo frame's composition in crop mode.
        /// </summary>
        private void OpenPFinNGPE()
        {
            EditInNGPE(true, true);
        }

        /// <summary>
        /// Sends the photo inside the photo frame, without cropping.
        /// </summary>
        private void OpenPFImginNGPE()
        {
            EditInNGPE(false, true);
        }

        /// <summary>
        /// Sends the selected graphic in crop mode.
        /// </summary>
        private void CropInNGPE()
        {
            EditInNGPE(true, false);
        }

        /// <summary>
        /// Edits the selected photo. Under the "PE" configuration it defers to the external editor;
        /// otherwise it uses the in-process PhotoEditWindow on a temp PNG.
        /// </summary>
        private void EditPhotoCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                if (PAShell.PASystem.ConfigReader.AssemblyConfiguration == "PE")
                {
                    // Sleeps 400 ms on the calling thread, then queues the external edit at
                    // Background priority. The edit therefore runs only after the current command
                    // has returned and after pending higher-priority dispatcher work, such as
                    // rendering, has run.
                    System.Threading.Thread.Sleep(400);
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (OpenNGPEDelegate)OpeninNGPE);
                }
                else
                {
                    // Make a temp png to pass into the Photo Editor
                    string strTempPhotoFrameFile = ActiveView.PhotoGraphicController.ExtractGraphicToTempPNGFile();

                    // External mode makes the editor work on the file named by ImageFilename. The
                    // result is read back from that same path below.
                    PhotoEditWindow photoEditWindow = new PhotoEditWindow(
                        WpfPhotoEditor.PhotoEditorMode.External,
                        "PA",
                        UserPreferenceController.Language);

                    photoEditWindow.ImageFilename = strTempPhotoFrameFile;
                    photoEditWindow.Owner = MonetApplication.Me.MainWindow;

                    var ret = photoEditWindow.ShowDialog();

                    // On acceptance, the graphic is replaced from the edited temp file before the
                    // file is deleted. On rejection, the temp file is only deleted, so no temp PNG
                    // is left in either case.
                    if (ret.Value)
                    {
                        string strNewPhotoFrameFile = strTempPhotoFrameFile;

                        // Update the graphic on the spot
                        ActiveView.PhotoGraphicController.ReplaceObjectWithGraphicFromPhotoEditor(strNewPhotoFrameFile, true);

                        // Delete the temp file
                        File.Delete(strNewPhotoFrameFile);
                    }
                    else
                    {
                        // Delete the temp file
                        File.Delete(strTempPhotoFrameFile);
                    }
                }
            }
        }

        /// <summary>
        /// Handles exit of the external editor process when _lastImageFilePath is set.
        /// </summary>
        private void NGPEProcessExited(object source, EventArgs e)
        {
            Process nGPEProcess = (Process)source;

            if (null != _lastImageFilePath)
            {
                // Remembers the folder of the last exchanged image as the last graphic open path
                // in the user settings.
                PAShell.Properties.Settings.Default.LastGraphicOpenPath = Path.GetDirectoryName(_lastImageFilePath);

                ActiveView.PhotoGraphicController.ReplaceObjectWithGraphic("C:\\ImageTray\\Desert.jpg", false);
            }
        }

        /// <summary>
        /// Crop counterpart of EditPhotoCommand_Executed. Under "PE" it closes the view's context
        /// menu before the deferred external crop. Otherwise it opens PhotoEditWindow on its Crop
        /// category with the "CropCmd" argument.
        /// </summary>
        private void CropPhotoCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                if (PAShell.PASystem.ConfigReader.AssemblyConfiguration == "PE")
                {
                    // close the context menu
                    ActiveView.ContextMenu.IsOpen = false;

                    // Same 400 ms pause and Background-priority deferral as the edit command, here
                    // running CropInNGPE.
                    System.Threading.Thread.Sleep(400);
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (OpenNGPEDelegate)CropInNGPE);
                }
                else
                {
                    // Make a temp png to pass into the Photo Editor
                    string strTempPhotoFrameFile = ActiveView.PhotoGraphicController.ExtractGraphicToTempPNGFile();

                    PhotoEditWindow photoEditWindow = new PhotoEditWindow(
                        WpfPhotoEditor.PhotoEditorMode.External,
                        "PA",
                        UserPreferenceController.Language, PhotoEditorFunctionCategory.Crop, false, "CropCmd");

                    photoEditWindow.ImageFilename = strTempPhotoFrameFile;
                    photoEditWindow.Owner = MonetApplication.Me.MainWindow;

                    var ret = photoEditWindow.ShowDialog();

                    // Same outcome handling as the edit command: on acceptance, replace from the
                    // same temp path and then delete it; on rejection, only delete it.
                    if (ret.Value)
                    {
                        string strNewPhotoFrameFile = strTempPhotoFrameFile;

                        // Update the graphic on the spot
                        ActiveView.PhotoGraphicController.ReplaceObjectWithGraphicFromPhotoEditor(strNewPhotoFrameFile, true);

                        // Delete the temp file
                        File.Delete(strNewPhotoFrameFile);
                    }
                    else
                    {
                        // Delete the temp file
                        File.Delete(strTempPhotoFrameFile);
                    }
                }

            }
        }

        /// <summary>
        /// Without a view CanExecute is never set, so it keeps its default of false.
        /// </summary>
        private void EditPhotoCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                e.CanExecute = ActiveView.PhotoGraphicController.CanEditPhoto();
            }
            e.Handled = true;
        }


        #region View commands
        /// <summary>
        /// Fits the page to the window. A bool parameter selects the low-quality flag, and any
        /// missing or non-bool parameter falls back to true. InvalidateMeasure makes WPF lay out
        /// the view again after the zoom changes.
        /// </summary>
        public void FitToWindowCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
                bool bLowQuality = true;
                if (e.Parameter is bool)
                {
                    bLowQuality = (bool)e.Parameter;
                }
                ActiveView.ZoomController.DoFitToWindow(bLowQuality);
                ActiveView.InvalidateMeasure();
            }
        }
        private void FitToWindowCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !(null == ActiveView);
            // Also keeps the "fit in window" menu item's check mark in step with the zoom
            // controller. This is skipped when the menu item has not been assigned.
            if (e.CanExecute && _menuItemFitInWindow != null)
            {
                _menuItemFitInWindow.IsChecked = ActiveView.ZoomController.IsFitToWindow();
            }
            e.Handled = true;
        }

        public void SetActualSizeCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
                ActiveView.ZoomController.DoActualSize();
            }
        }
        private void SetActualSizeCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !(null == ActiveView);
            e.Handled = true;
        }

        public void ZoomOnSelectionCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
                ActiveView.ZoomController.DoZoomOnSelection();
            }
        }

        private void ZoomOnSelectionCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // IsViewAvailable is tested first, so ActiveView.SelectionType is read only when a
            // view exists. Zooming needs a non-empty selection.
            e.CanExecute = IsViewAvailable == false ? false : (ActiveView.SelectionType != SelectionType.None);
            e.Handled = true;
        }

        public void DoZoomCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
                // The parameter must be a boxed double; the unboxing cast throws for any other
                // type. The second cast truncates toward zero, so 150.7 zooms to 150 percent.
                int zoomPercentage = (int)(double)e.Parameter;
                ActiveView.ZoomController.DoZoom(zoomPercentage);
            }
        }
        private void DoZoomCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !(null == ActiveView);
            e.Handled = true;
        }

        /// <summary>
        /// Zooms in by raising the zoom slider by its SmallChange, not by calling the controller.
        /// WPF's Slider coerces Value into [Minimum, Maximum], and CanExecute turns the command off
        /// once Maximum is reached.
        /// </summary>
        public void ZoomInCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                ZoomSlider.Value += ZoomSlider.SmallChange;
            }
            e.Handled = true;
        }

        private void ZoomInCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((ActiveView != null) && (ZoomSlider.Value < ZoomSlider.Maximum));
            e.Handled = true;
        }

        /// <summary>
        /// Mirror of zoom in: lowers the slider by SmallChange, and CanExecute turns the command
        /// off at Minimum.
        /// </summary>
        public void ZoomOutCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                ZoomSlider.Value -= ZoomSlider.SmallChange;
            }
            e.Handled = true;
        }

        private void ZoomOutCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((ActiveView != null) && (ZoomSlider.Value > ZoomSlider.Minimum));
            e.Handled = true;
        }
        #endregion View commands

        #region Show/Hide commands

        private void HideSelectionCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Hiding needs three things: an available view, a non-empty selection, and the object
            // controller's agreement.
            if (this.IsViewAvailable
                && (this.ActiveView.SelectionType != SelectionType.None)
                && this.ActiveView.ObjectController.CanHideSelection()
               )
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }

            e.Handled = true;
        }

        public void HideSelectionCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // No view check here; the command must only run once CanExecute has enabled it.
            this.ActiveView.ObjectController.DoHideSelection();
            e.Handled = true;
        }

        private void ShowSelectionCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same three conditions as hiding, but asking whether the selection can be shown.
            if (this.IsViewAvailable
                && (this.ActiveView.SelectionType != SelectionType.None)
                && this.ActiveView.ObjectController.CanShowSelection()
               )
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }

            e.Handled = true;
        }

        public void ShowSelectionCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.ActiveView.ObjectController.DoShowSelection();
            e.Handled = true;
        }

        /// <summary>
        /// Enables whenever a view exists. Each show-all handler below makes one kind of object
        /// visible again: all objects, title text, lines, body text, graphics or shapes.
        /// </summary>
        private void ShowObjectsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !(null == ActiveView);
            e.Handled = true;
        }


        public void ShowAllObjectsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.ActiveView.ObjectController.DoShowAllObjects();
            e.Handled = true;
        }

        public void ShowAllTitleTextCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.ActiveView.ObjectController.DoShowAllText();
            e.Handled = true;
        }

        public void ShowAllLineCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.ActiveView.ObjectController.DoShowAllLines();
            e.Handled = true;
        }

        public void ShowAllBodyTextCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.ActiveView.ObjectController.DoShowAllPublishingText();
            e.Handled = true;
        }

        public void ShowAllGraphicCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.ActiveView.ObjectController.DoShowAllGraphics();
            e.Handled = true;
        }

        public void ShowAllShapeCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.ActiveView.ObjectController.DoShowAllShapes();
            e.Handled = true;
        }
        #endregion Show/Hide commands


        #region Email Menu Handlers

        /// <summary>
        /// E-mail, online upload and video creation all share the same availability rule.
        /// </summary>
        private void EmailCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanShareExecute();
            e.Handled = true;
        }

        /// <summary>
        /// Sharing needs a view whose document is neither of the Face type nor of the DateCube
        /// subtype. Either one alone disables it.
        /// </summary>
        private bool CanShareExecute()
        {
            bool bExecutable = (ActiveView != null);
            if (bExecutable)
            {
                MonetData.Enum.PADocumentType nDocType = ActiveView.Document.DocType;
                var nDocSubType = ActiveView.Document.DocSubType;

                bExecutable = (nDocType != MonetData.Enum.PADocumentType.Face) &&
                              (nDocSubType != MonetData.Enum.PADocumentSubType.DateCube);
            }

            return bExecutable;
        }

        /// <summary>
        /// Opens the e-mail window modally for the active view. Both dialog results lead to no
        /// further action here.
        /// </summary>
        private void EmailCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EndPhotoFrameEditing.DoIt();

            var emailWindow = new EmailWindow(ActiveView);
            emailWindow.Owner = MonetApplication.Me.MainWindow;
            var ret = emailWindow.ShowDialog();
            if (ret.HasValue)
            {
                if (ret.Value)
                {
                }
                else
                {
                }
            }
        }

        private void UploadToYouTubeCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanShareExecute();
            e.Handled = true;
        }

        private void UploadToYouTubeCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EndPhotoFrameEditing.DoIt();

            // Opens the same EmailWindow, with ShareParams set to the online sharing mode.
            ShareParams shareParams = new ShareParams(ShareParams.SHARE_ONLINE);
            var emailWindow = new EmailWindow(ActiveView, shareParams);
            emailWindow.Owner = MonetApplication.Me.MainWindow;
            var ret = emailWindow.ShowDialog();
            if (ret.HasValue)
            {
                if (ret.Value)
                {
                }
                else
                {
                }
            }
        }

        private void CreateVideo_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanShareExecute();
            e.Handled = true;
        }

        private void CreateVideo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EndPhotoFrameEditing.DoIt();

            // Again reuses EmailWindow, with ShareParams set to video creation.
            ShareParams shareParams = new ShareParams(ShareParams.CREATE_VIDEO);
            var videoWindow = new EmailWindow(ActiveView, shareParams);
            videoWindow.Owner = MonetApplication.Me.MainWindow;
            var ret = videoWindow.ShowDialog();
            if (ret.HasValue)
            {
                if (ret.Value)
                {
                }
                else
                {
                }
            }
        }

        #endregion Email Menu Handlers

        #region PageNumberSetting Menu Handler
        private void PageNumberSettingCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if(ActiveView != null)
            {
                var doc = ActiveView.Document;
                // The document itself decides whether page numbering applies.
                e.CanExecute = doc.CanSetPageNumber();
            }
            e.Handled = true;
        }

        private void PageNumberSettingCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EndPhotoFrameEditing.DoIt();

            var doc = ActiveView.Document;

            int nStartPage = 0;
            int nTotalPage = 0;
            // GetPageNumberSetting fills the start and total page numbers by reference; a false
            // result skips the dialog. Only the placement and alignment are written back; the
            // start and total are shown but not changed.
            if(doc.GetPageNumberSetting(ref nStartPage, ref nTotalPage))
            {
                var pageNumberSettingWindow = new PageNumberSettingWindow(nStartPage,nTotalPage);
                pageNumberSettingWindow.Owner = this;
                var ret = pageNumberSettingWindow.ShowDialog();

                if(ret.HasValue && ret.Value)
                {
                    doc.UpdatePageNumberSetting(pageNumberSettingWindow.Placement,pageNumberSettingWindow.Alignment);
                }
            }
        }
        #endregion PageNumberSetting Menu Handler

        #region EditDimension Menu Handler
        private void EditDimensionCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ActiveView != null;
            e.Handled = true;
        }

        private void EditDimensionCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EndPhotoFrameEditing.DoIt();

            // Builds one preview of the document with the workspace gradient. Whichever dimensions
            // dialog is chosen below then receives this same preview.
            MonetPreviewView previewControl = MonetPreviewView.CreatePreview(MonetApplication.Me.ActiveView.Document, PreviewType.ArtworkGridView);
            previewControl.SetWorkspaceRadialGradient(WorkspaceGradientStartColor, WorkspaceGradientEndColor);
            // Documents that allow canvas editing get the canvas dialog; all others get the
            // face-grid dialog.
            if (MonetApplication.Me.ActiveView.DimensionsController.CanEditCanvasDimensions())
            {
                CanvasDimensionsWindow canvasDimensionsWindow = new CanvasDimensionsWindow();
                canvasDimensionsWindow.Owner = this;

                canvasDimensionsWindow.SetPreviewControl(previewControl);

                CanvasDimensions existDimensions = new CanvasDimensions();
                MonetApplication.Me.ActiveView.DimensionsController.GetCanvasDimensions(ref existDimensions);
                canvasDimensionsWindow.CanvasDimensions = existDimensions;

                var ret = canvasDimensionsWindow.ShowDialog();
                if (ret.HasValue && ret.Value)
                {
                    // DoEditDocDimensions takes face dimensions first and canvas dimensions
                    // second, so the unused slot is null. The face branch below mirrors this.
                    MonetApplication.Me.ActiveView.DimensionsController.DoEditDocDimensions(
                        null,
                        CanvasDimensionsWindow.TranslateDimensions(canvasDimensionsWindow.CanvasDimensions),
                        canvasDimensionsWindow.ResizeObjectToProject);
                }
            }
            else
            {
                FaceDimensionsWindow faceDimensionsWindow = new FaceDimensionsWindow();
                faceDimensionsWindow.Owner = this;

                faceDimensionsWindow.SetPreviewControl(previewControl);

                FaceDimensions exitstFaceDimension = new FaceDimensions();
                MonetApplication.Me.ActiveView.DimensionsController.GetFaceDimensions(ref exitstFaceDimension, false);

                faceDimensionsWindow.FaceDimensions = exitstFaceDimension;
                // Counts faces before editing. For a grid 3 across and 2 down this gives 6; a new
                // 2 by 2 grid has 4, which triggers the warning below.
                int nOldFaces = exitstFaceDimension.ItemsAcross * exitstFaceDimension.ItemsDown;

                var ret = faceDimensionsWindow.ShowDialog();
                if (ret.HasValue && ret.Value)
                {
                    bool bDelAllErr = false;

                    if (nOldFaces > faceDimensionsWindow.FaceDimensions.ItemsAcross * faceDimensionsWindow.FaceDimensions.ItemsDown)
                    {
                        // Cancelling the warning returns before any change is made and before the
                        // usage log is written. Choosing OK continues the edit and marks the undo
                        // history for clearing.
                        if (System.Windows.MessageBoxResult.Cancel == StyleMessageBox.Show(App.StrDict["LessItemWarning"], ConfigReader.ProductName, MessageBoxButton.OKCancel))
                        {
                            e.Handled = true;
                            return;
                        }
                        bDelAllErr = true;
                    }

                    // Saves MergeDocConverted and restores true afterwards, so a true value
                    // survives the edit. If it was false, whatever value the edit sets is kept.
                    var bridgeConvert = MergeDocConverted;
                    MonetApplication.Me.ActiveView.DimensionsController.DoEditDocDimensions(
                        FaceDimensionsWindow.TranslateDimensions(faceDimensionsWindow.FaceDimensions),
                        null,
                        faceDimensionsWindow.ResizeObjectToProject);
                    MergeDocConverted = bridgeConvert ? bridgeConvert : MergeDocConverted;
                    // Refreshes the thumbnails, since the face count or layout may have changed.
                    UpdateThumbnailControl();

                    if (bDelAllErr)
                    {
                        // After faces have been reduced, the undo and redo lists are emptied.
                        MonetApplication.Me.ActiveView.RedoUndoController.ClearUndoRedoList();
                    }
                }
            }
            // User Exp Recorder
            if (Feature.UserExp.UserExp.IsEnabled)
            {
                // The PAGESETUP event is logged on every path that reaches here, whether the
                // dialog was accepted or cancelled.
                Feature.UserExp.UserExp.Log(Feature.UserExp.UEEventType.Command,
                    Feature.UserExp.UEEvent.PAGESETUP, null);
            }
            e.Handled = true;
        }
        #endregion EditDimension Menu Handler

        /// <summary>
        /// Show Address Book main window
        /// </summary>
        private void StartAddressBookWindowCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled, whatever the view state.
            e.CanExecute = true;
            e.Handled = true;
        }
        /// <summary>
        /// Show Address Book main window
        /// </summary>
        private void StartAddressBookWindowCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            
            // Opens the address book's main window and passes the product name.
            Telranix.AddressBook.App.ShowMainWindow(ConfigReader.ProductName );
            // User Exp Recorder
            if (Feature.UserExp.UserExp.IsEnabled)
            {
                Feature.UserExp.UserExp.Log(Feature.UserExp.UEEventType.Command,
                    Feature.UserExp.UEEvent.ADDRESSBOOK, null);
            }
        }

        private void StartUserPreferenceWindowCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void StartUserPreferenceWindowCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Shows the preferences dialog modally, owned by the main window; its result is not
            // used.
            UserPreferenceWindow userPreferenceWindow = new UserPreferenceWindow();
            userPreferenceWindow.Owner = MonetApplication.Me.MainWindow;
            userPreferenceWindow.ShowDialog();
        }

        #region Preference changed handlers

        private void SetSnapToGuidesCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Snapping to guides is available only while the rulers are visible.
            e.CanExecute = ActiveView != null && ActiveView.UserPreferenceController.RulersVisible;

            if (e.CanExecute)
            {
                // When the command parameter is a MenuItem, its check mark is synced to the
                // current snap setting.
                if (e.Parameter is System.Windows.Controls.MenuItem)
                {
                    System.Windows.Controls.MenuItem menuItem = e.Parameter as System.Windows.Controls.MenuItem;
                    menuItem.IsChecked = e.CanExecute && ActiveView.UserPreferenceController.SnapToGuides;
                }
            }

            e.Handled = true;
        }

        private void SetSnapToGuidesCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Toggles the setting; setting it is left entirely to UserPreferenceController.
            bool bOldValue = ActiveView.UserPreferenceController.SnapToGuides;
            ActiveView.UserPreferenceController.SnapToGuides = !bOldValue;
            e.Handled = true;
        }

        private void SetRulersVisibleCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsViewAvailable;
            e.Handled = true;

            // Syncs the check mark of a MenuItem passed as the parameter with ruler visibility.
            // Marking the event handled earlier does not stop this code from running.
            if (e.CanExecute)
            {
                if (e.Parameter is System.Windows.Controls.MenuItem)
                {
                    System.Windows.Controls.MenuItem menuItem = e.Parameter as System.Windows.Controls.MenuItem;
                    menuItem.IsChecked = ActiveView.UserPreferenceController.RulersVisible;
                }
            }
        }

        private void SetRulersVisibleCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Ends any photo frame edit through the controller directly, not through
            // EndPhotoFrameEditing.DoIt(), before the rulers are toggled.
            ActiveView.PhotoFrameController.EndPhotoFrameEditing();
            bool bOldValue = ActiveView.UserPreferenceController.RulersVisible;
            ActiveView.UserPreferenceController.RulersVisible = !bOldValue;

            // User Exp Recorder
            if (Feature.UserExp.UserExp.IsEnabled)
            {
                // Logs the new visibility; bool.ToString gives "True" or "False".
                Feature.UserExp.UserExp.Log(Feature.UserExp.UEEventType.Command,
                    Feature.UserExp.UEEvent.OPTION_RULERS, (!bOldValue).ToString());
            }

            e.Handled = true;
        }

        private void SetResizeAroundCenterCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsViewAvailable;

            // Syncs the resize-around-center menu check mark with the preference. This is skipped
            // when the menu item field has not been assigned.
            if (e.CanExecute && _menuResizeObjAroundCenter != null)
            {
                _menuResizeObjAroundCenter.IsChecked = ActiveView.UserPreferenceController.ResizeObjectAroundCenter;
            }

            e.Handled = true;
        }
        #endregion Preference changed handlers
    }
}
