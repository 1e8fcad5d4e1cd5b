/*
 * Implements part of the main window's command handlers and startup logic. The photo-frame
 * handlers pass work to the active view's PhotoFrameController. Replacing or editing a frame
 * either opens a browser dialog or round-trips the image through a temp file and the photo editor,
 * and each path finishes with EndPhotoFrameEditing. The same part decides whether the layer,
 * colour-dropdown and default-project commands are enabled, rebuilds the recent-file menus,
 * computes calendar date ranges, and handles the mail-merge conversion prompts, which share the
 * MergeDocConverted property. Window_Loaded runs the startup steps in a fixed order, and views
 * must not be touched before MainWindow and the view container are set up.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Forms.Integration;
using System.Windows.Markup;
using System.Windows.Input;
using System.Windows.Interop;

using Telranix.ContentBrowser.Extension;
using ContentBroswer.Core;
using MonetFramework;
using MonetData;
using MonetData.Enum;
using MonetEngine;
using MonetEngine.Controller;
using PAShell.CommonWindow;
using PAShell.Control.ColorUI;
using PAShell.Toolbar;
using PAShell.Commands;
using PAShell.PASystem;
using PAShell.Feature.View;
using MonetData.ObjectProperty.Base;
using MonetData.ObjectProperty.ElementProperty;
using PAShell.Feature.Navigation;
using PAShell.Feature.Batch;
using PAShell.Helper;
using PAShell.Feature.MailMerge;
using System.Windows.Shell;
using PAShell.Feature.Layer;
using PAShell.Feature.UserExp;
using MonetData.Struct;
using WpfPhotoEditor;

namespace PAShell
{
    /// <summary>
    /// Main window of PAShell
    /// </summary>
    public partial class Shell : Window, IViewEventConsumer
    {
        #region Commands Starts Here
        private void PhotoFramePanToolCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Hands control to the active view's frame controller; there is no null check, so the
            // command is expected to be enabled only while a view exists.
            MonetApplication.Me.ActiveView.PhotoFrameController.StartPhotoFrameEditing();
            e.Handled = true;
        }

        internal void PhotoFrameReplaceFrameCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when a view exists and its current selection is a photo frame; with no
            // view the command is disabled rather than throwing.
            e.CanExecute = (MonetApplication.Me.ActiveView != null) ? (MonetApplication.Me.ActiveView.SelectionType == SelectionType.PhotoFrame) : false;
            e.Handled = true;
        }

        internal void PhotoFrameReplaceFrameCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Frame editing is closed before the selection is read, so the type check below sees
            // the selection as it is outside frame-edit mode.
            MonetApplication.Me.ActiveView.PhotoFrameController.EndPhotoFrameEditing();

            SelectionType st = MonetApplication.Me.ActiveView.SelectionType;

            if (SelectionType.PhotoFrame == st)
            {
                // The graphics root comes from configuration; an empty or missing value skips the
                // dialog silently, though the event is still marked handled.
                string dir = ConfigReader.GetConfigValue(ConfigReader.GraphicsKey) as string;

                if (!string.IsNullOrEmpty(dir))
                {
                    dir = System.IO.Path.Combine(dir, ConfigReader.PhotoFramesFile);
                    PhotoFrame pf = ActiveView.ObjectController.GetSelectionProperty() as PhotoFrame;

                    if (pf != null)
                    {
                        // A false result means new content was downloaded and the window is
                        // closing, so the replace flow must stop here.
                        if (!SyncOnlineContentForGraphics(false))
                            return;

                        // Takes the file name after the last backslash so the browser can
                        // preselect the current frame, e.g. "a\b\frame1.aex" gives "frame1.aex";
                        // with no backslash LastIndexOf returns -1 and the whole string is kept.
                        string preSelectAexName = pf.FramePathLink.Substring(pf.FramePathLink.LastIndexOf('\\') + 1);

                        PAShell.Feature.Browser.SingleGraphicCategoryBrowser browser = new PAShell.Feature.Browser.SingleGraphicCategoryBrowser(
                            (Shell)MonetApplication.Me.MainWindow, dir, null, preSelectAexName, App.StrDict["strReplacePhotoFrame"],false);
                        browser.Owner = MonetApplication.Me.MainWindow;
                        browser.HelpID = 410;
                        // ShowDialog returns a nullable bool; only an explicit true counts as a
                        // choice, so closing the dialog leaves the frame unchanged.
                        bool? tempIsSelected = browser.ShowDialog();
                        if (tempIsSelected != null && tempIsSelected.Value == true)
                        {
                            AEXLAXLocation location = browser.SelectedItem;
                            if (ESDVersion && location != null)
                            {
                                ESDImageProcessor.ESDImgProcessor esdImpProc = new ESDImageProcessor.ESDImgProcessor();
                                string locationUnzipped = string.Empty;
                                // Builds the path by removing ".aex" from the container path and
                                // appending the item name, e.g. Path "X\Pack.aex" and Name "f.png"
                                // give "X\Pack\f.png"; Replace removes every ".aex" in the string,
                                // not just the extension.
                                if (esdImpProc.ExtractImageFromAex((location.Path.Replace(".aex", "")) + "\\" + location.Name, location.Index, ref locationUnzipped))
                                {
                                        int size = 0;
                                        // size is filled with the downloaded byte count on success
                                        // and is logged only in that case.
                                        if (!esdImpProc.GetGraphicFromWeb(locationUnzipped, ref size))
                                        {
                                            CheckESDServerConnected();

                                            if (UserExp.IsEnabled)
                                            {
                                                string strDetail = string.Format("File: {0}", locationUnzipped);
                                                UserExp.Log(UEEventType.CommandWithContent, UEEvent.GRAPHIC_DOWNLOAD_FAILED, strDetail);
                                            }

                                            // Clearing location makes the replace step below skip,
                                            // so a failed download never swaps in a missing
                                            // graphic.
                                            location = null;
                                        }
                                        else
                                        {
                                            if (UserExp.IsEnabled)
                                            {
                                                string strDetail = string.Format("Size: {0}, File: {1}", size, locationUnzipped);
                                                UserExp.Log(UEEventType.CommandWithContent, UEEvent.GRAPHIC_DOWNLOAD, strDetail);
                                            }
                                        }
                                }
                            }
                            if (location != null)
                            {
                                // Reached for non-ESD builds directly, and for ESD builds only
                                // after a successful extract and download.
                                MonetApplication.Me.ActiveView.PhotoFrameController.ReplacePhotoFrameWithPhotoFrame(location);
                            }
                        }
                    }
                }
            }
            e.Handled = true;
        }

        private void PhotoFrameEditCompositionCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delegates entirely to the frame controller; with no active view the command is
            // disabled.
            e.CanExecute = (MonetApplication.Me.ActiveView != null) ? MonetApplication.Me.ActiveView.PhotoFrameController.CanSetComposition() : false;
            e.Handled = true;
        }

        private void PhotoFrameEditCompositionCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // In the "PE" configuration the composition is edited elsewhere: the handler waits 400
            // ms on the UI thread, queues OpenPFinNGPE at Background priority so it runs after
            // this handler returns, and exits early, so the EndPhotoFrameEditing call at the
            // bottom is not reached on this path.
            if (ConfigReader.AssemblyConfiguration == "PE")
            {
                System.Threading.Thread.Sleep(400);
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new OpenNGPEDelegate(OpenPFinNGPE));
                return;
            }

            //extract trimmed photo
            string filePath = System.IO.Path.GetTempFileName();
            
            // GetTempFileName has already created an empty file at filePath; the controller writes
            // the trimmed composition over it and reports whether that worked.
            bool bSuccess = MonetApplication.Me.ActiveView.PhotoFrameController.DoSaveComposition(filePath);

            if (bSuccess)
            {
                WpfPhotoEditor.PhotoEditWindow pe = new PhotoEditWindow(PhotoEditorMode.PictureDetailEditorPA,
                    "PA", UserPreferenceController.Language, WpfPhotoEditor.PhotoEditorFunctionCategory.PA);
                pe.Owner = MonetApplication.Me.MainWindow;
                pe.ImageFilename = filePath;

                // The editor saves into the same file it was given, so editedPath is simply
                // filePath and the edited image is read back from there.
                if (pe.ShowDialog().Value)
                {
                    string editedPath = filePath;
                    MonetApplication.Me.ActiveView.PhotoFrameController.DoSetComposition(editedPath);
                    // This removes the temp file once the composition is applied; the later Delete
                    // on the same path then finds no file, which File.Delete accepts without
                    // throwing.
                    System.IO.File.Delete(editedPath);
                }
            }
            // Runs whether or not saving or editing succeeded, so the empty temp file from
            // GetTempFileName is always removed.
            System.IO.File.Delete(filePath);

            // End 
            MonetApplication.Me.ActiveView.PhotoFrameController.EndPhotoFrameEditing();
            e.Handled = true;
        }

        private void PhotoFrameEditImageCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void PhotoFrameEditImageCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Same split as the composition command: "PE" defers to OpenPFImginNGPE through the
            // dispatcher, and the other builds round-trip the photo through a temp file and the
            // photo editor.
            if (ConfigReader.AssemblyConfiguration == "PE")
            {
                System.Threading.Thread.Sleep(400);
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new OpenNGPEDelegate(OpenPFImginNGPE));
            }
            else
            {
                string filePath = System.IO.Path.GetTempFileName();

                // SavePhoto exports the frame's photo rather than the trimmed composition, and the
                // edited result is added back as a new photo in the frame.
                bool bSuccess = MonetApplication.Me.ActiveView.PhotoFrameController.SavePhoto(filePath);

                if (bSuccess)
                {
                    PhotoEditWindow pe = new PhotoEditWindow(PhotoEditorMode.PictureDetailEditorPA,
                        "PA", UserPreferenceController.Language);
                    pe.Owner = MonetApplication.Me.MainWindow;
                    pe.ImageFilename = filePath;

                    if (pe.ShowDialog().Value)
                    {
                        //copy image ->asset->photoframe
                        string editedPath = filePath;
                        MonetApplication.Me.ActiveView.PhotoFrameController.DoAddPhotoToPhotoFrameFromFile(editedPath);
                        System.IO.File.Delete(editedPath);
                    }
                }
                System.IO.File.Delete(filePath);
            }

            // End 
            MonetApplication.Me.ActiveView.PhotoFrameController.EndPhotoFrameEditing();
            e.Handled = true;
        }

        private void SetAsDefaultStartProject_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            bool can = false;
            // Enabled only for a saved document, i.e. one with a path, unless it is already the
            // default and the startup mode already continues the last project; for example, if the
            // path equals DefaultDocument and the flag is ContinueWorkingOnLastProject, nothing
            // would change and the command is disabled.
            if (IsViewAvailable)
            {
                string filePath = ActiveView.Document.PathName;
                if (!string.IsNullOrEmpty(filePath))
                {
                    if (UserPreferenceController.DefaultDocument != filePath)
                    {
                        can = true;
                    }
                    else if (UserPreferenceController.StartupDialogFlag != StartupDialogType.ContinueWorkingOnLastProject)
                    {
                        can = true;
                    }
                }
            }
            e.CanExecute = can;
            e.Handled = true;
        }

        private void SetAsDefaultStartProject_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Frame editing is ended first so that any pending frame changes belong to the
            // document before it may be saved below.
            EndPhotoFrameEditing.DoIt();

            var filePath = ActiveView.Document.PathName;
            if (!string.IsNullOrEmpty(filePath))
            {
                var saved = true;
                // A ".tmp" path is treated as an unsaved project: the user must agree and complete
                // Save As, otherwise saved is false and no preference changes.
                if (filePath.EndsWith(".tmp"))
                {
                    if ( MessageBoxResult.OK == StyleMessageBox.Show(
                        PAShell.App.StrDict["strSaveProjForDefaultStartup"], null, MessageBoxButton.OKCancel))
                    {
                        saved = OnFileSaveAs(ActiveView);
                    }
                    else
                    {
                        saved = false;
                    }
                }

                if (saved)
                {
                    UserPreferenceController.StartupDialogFlag = StartupDialogType.ContinueWorkingOnLastProject;
                    // PathName is read again rather than reusing filePath, because Save As may
                    // have changed it, and the new name is the one that should open at startup.
                    UserPreferenceController.DefaultDocument = ActiveView.Document.PathName;
                }
            }

            e.Handled = true;
        }

        private void MoveSelectionUp1LayerCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (IsViewAvailable)
            {
                // Starts as true, so unless the controller reports false the command stays
                // disabled; moving between layers only makes sense when edits target a single
                // layer.
                bool isEditAll = true;
                ActiveView.LayerController.DoGetEditAllLayers(ref isEditAll);
                if (!isEditAll && (ActiveView.SelectionType != SelectionType.None))
                {
                    List<LayerDesc> layers = new List<LayerDesc>();
                    ActiveView.LayerController.DoGetLayers(ref layers);
                    foreach (LayerDesc l in layers)
                    {
                        if (l.IsCurrentLayer)
                        {
                            // Enabled only when the current layer is not the top one, e.g. with 3
                            // layers, indexes 0 and 1 can move up and index 2 cannot.
                            if (l.LayerIndex < (layers.Count - 1))
                            {
                                e.CanExecute = true;
                                break;
                            }
                        }
                    }

                }
            }
            e.Handled = true;
        }

        private void MoveSelectionUp1LayerCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The layer work itself lives in LayerManager; this handler does not set Handled, so
            // the event keeps routing.
            LayerManager.MoveSelectionUpOneLayer();
        }

        private void MoveSelectionDown1LayerCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (IsViewAvailable)
            {
                bool isEditAll = true;
                ActiveView.LayerController.DoGetEditAllLayers(ref isEditAll);
                if (!isEditAll && (ActiveView.SelectionType != SelectionType.None))
                {
                    List<LayerDesc> layers = new List<LayerDesc>();
                    ActiveView.LayerController.DoGetLayers(ref layers);
                    foreach (LayerDesc l in layers)
                    {
                        if (l.IsCurrentLayer)
                        {
                            // Mirror of the move-up check: the current layer must have index above
                            // 0 to move down.
                            if (l.LayerIndex > 0)
                            {
                                e.CanExecute = true;
                                break;
                            }
                        }
                    }

                }
            }
            e.Handled = true;
        }

        private void MoveSelectionDown1LayerCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            LayerManager.MoveSelectionDownOneLayer();
        }

        private void ShowLayerTabCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void ShowLayerTabCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The layer tab is shown by refreshing the toolbar, which picks its content from the
            // current state.
            UpdateToolbar();
        }

        private void ShowFillColorDropdownCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canShow = false;
            if (MonetApplication.Me.ActiveView != null)
            {
                canShow = MonetApplication.Me.ActiveView.CustomizeColorController.CanApplyCustomColorFace();
            }

            e.CanExecute = canShow;
            e.Handled = true;
        }

        private void ShowFillColorDropdownCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The dropdown is opened by finding the toolbar's fill-colour toggle and checking it;
            // if the current toolbar has no such button, nothing happens.
            CheckBox cb = FindCheckBox(currentToolbar, "Btn_FillColor");
            if (cb != null)
            {
                // Focus is moved to the toggle before it is checked, so keyboard navigation
                // continues inside the dropdown.
                Keyboard.Focus(cb);
                cb.IsChecked = true;
            }

            e.Handled = true;
        }

        private void ShowLineColorDropdownCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canShow = false;
            if (MonetApplication.Me.ActiveView != null)
            {
                canShow = MonetApplication.Me.ActiveView.CustomizeColorController.CanApplyCustomColorFaceOutline();
                ObjectPropertyBase prop = MonetApplication.Me.ActiveView.ObjectController.GetSelectionProperty();
                // For a ShapeEffect selection there is an extra condition: the outline colour
                // dropdown is only offered when the shape's OutlineThickness is not 1.
                if (prop is ShapeEffect)
                    canShow = canShow && ((prop as ShapeEffect).ShapeVariantion.OutlineThickness != 1);
            }
            e.CanExecute = canShow;
            e.Handled = true;
        }

        private void ShowLineColorDropdownCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Opens the line colour dropdown the same way as the fill colour one, through the
            // "Btn_LineColor" toggle.
            CheckBox cb = FindCheckBox(currentToolbar, "Btn_LineColor");
            if (cb != null)
            {
                Keyboard.Focus(cb);
                cb.IsChecked = true;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Returns true when the caller may continue. In ESD builds it first shows a modal wait
        /// window until the chosen library (regular or large) is synced, then checks the update
        /// flags; if that library received new content, it tells the user, closes the main window
        /// and returns false.
        /// </summary>
        private bool SyncOnlineContentForGraphics(bool isLargeLibrary)
        {
            if (ESDVersion)
            {
                //Update Content
                if ((!graphicSyncFinished && !isLargeLibrary) ||    // regular library hasn't been synced
                    (!bonusGraphicsSyncFinished && isLargeLibrary))  // large library hasn't been synced
                {
                    PAShell.Feature.CheckESDContent.ContentWaitSync wnd = new PAShell.Feature.CheckESDContent.ContentWaitSync();
                    // The string passed to the wait window selects which library it waits for:
                    // "bgraphics" for the large library, "graphics" otherwise.
                    wnd.syncContents = isLargeLibrary ? "bgraphics" : "graphics";
                    wnd.Owner = this;
                    wnd.ShowDialog();
                }

                if ((graphicUpdate && !isLargeLibrary) ||               // graphic library is updated
                    (bonusGraphicsUpdate && isLargeLibrary))            // or large library is updated
                {
                    PAShell.CommonWindow.StyleMessageBox.Show("New content has been successfully downloaded. You must restart the application to continue.");
                    Close();
                    return false;
                }
            }
            return true;
        }

        public static bool CheckESDServerConnected()
        {
            // Non-ESD builds always report connected; ESD builds probe the server, show a message
            // and return false when it cannot be reached.
            if (ESDVersion)
            {
                // check if esd server is available
                ESDImageProcessor.ESDDownloadProcessor esdDownLoader = new ESDImageProcessor.ESDDownloadProcessor();
                if (!esdDownLoader.IsConnectedToServer)
                {
                    String msg = "This version of Prinat Aritist requires an Internet Connection. Please check your Internet connection and try again";
                    PAShell.CommonWindow.StyleMessageBox.Show(msg);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// When true, OnFeedCalendarDate returns the computed default range instead of showing the
        /// calendar dialog.
        /// </summary>
        public bool HideOpenView { get; set; }

        public bool OpenFileCopy { get; set; }
        #endregion
        #region PrintMethods
        #endregion

        #region Toolbar Region
        private void InitializeEditToolbar(EditToolbar toolbar)
        {
            // Edit toolbars are added collapsed, so they take no layout space until they are
            // explicitly shown.
            toolbar.Visibility = System.Windows.Visibility.Collapsed;
            _toolbarHolder.Children.Add(toolbar);
        }

        #endregion

        /// <summary>
        /// Handles the embedded browser's request to open a new window by passing the URL to the
        /// shell, which opens it in the system's default handler.
        /// </summary>
        private void BottomBarBanner_NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
        {
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
            startInfo.FileName = bstrUrl;
            startInfo.UseShellExecute = true;

            // popup in IE/fireforinfo/chrome instead of here
            try
            {
                System.Diagnostics.Process.Start(bstrUrl);
            }
            catch (System.ComponentModel.Win32Exception we)
            {
                // A Win32Exception from the shell launch, for example when no handler is
                // registered, is reported in a message box instead of being thrown.
                PAShell.CommonWindow.StyleMessageBox.Show(
                    we.Message,
                    Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }
            finally
            {
                // Set in finally so the embedded control is cancelled on both success and failure
                // and never opens its own popup window.
                Cancel = true;
            }    
        }

        /// <summary>
        /// Once the top banner page has loaded, it is rendered into a GDI bitmap and converted to a
        /// WPF image; the WPF Image then shows this snapshot and the WinForms host is collapsed, so
        /// the live browser is no longer visible.
        /// </summary>
        private void wbTopBannerAdDocComplete(object sender, ref object URL)
        {   // DrawToBitmap
            System.Drawing.Size imageSize = wbTopBannerAd.ClientSize;
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(imageSize.Width, wbTopBannerAd.ClientSize.Height);
            wbTopBannerAd.DrawToBitmap(bitmap, new System.Drawing.Rectangle(wbTopBannerAd.Location.X, wbTopBannerAd.Location.Y, wbTopBannerAd.Width, wbTopBannerAd.Height));

            // GetHbitmap creates a new GDI object that the caller owns; it has to be freed with
            // DeleteObject after the WPF copy is made, or each page load would leak a GDI handle.
            System.IntPtr hImage = bitmap.GetHbitmap();
            System.Windows.Media.ImageSource image = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hImage, IntPtr.Zero,
               System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

            DeleteGdiObject(hImage);
            // Disposed after the HBITMAP is freed, because CreateBitmapSourceFromHBitmap has
            // already copied the pixels into the WPF image.
            bitmap.Dispose();

            this.imageTopBanner.Source = image;
            this.windowsFormsHost1.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Same snapshot-and-hide sequence as the top banner, applied to the bottom banner browser
        /// and its host.
        /// </summary>
        private void BottomBarBannerDocComplete(object sender, ref object URL)
        {
            System.Drawing.Size imageSize = BottomBarBanner.ClientSize;
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(imageSize.Width, BottomBarBanner.ClientSize.Height);
            BottomBarBanner.DrawToBitmap(bitmap, new System.Drawing.Rectangle(BottomBarBanner.Location.X, BottomBarBanner.Location.Y, BottomBarBanner.Width, BottomBarBanner.Height));

            System.IntPtr hImage = bitmap.GetHbitmap();
            System.Windows.Media.ImageSource image = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hImage, IntPtr.Zero,
               System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

            DeleteGdiObject(hImage);
            bitmap.Dispose();

            this.imageBottomBanner.Source = image;
            this.windowsFormsHost2.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Direct binding to gdi32 DeleteObject, used only to release the HBITMAPs created for the
        /// banner snapshots.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        private static extern bool DeleteGdiObject(IntPtr hObject);

        #region Restore Main window Size from properties
        private void InitializeMainWindowSize()
        {
            // Width and height both zero means no size was ever saved, so the window simply opens
            // centred with its default size.
            if (Properties.Settings.Default.MainWindowWidth == 0 &&
                Properties.Settings.Default.MainWindowHeight == 0)
            {
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                return;
            }

            // Manual placement is required for the saved Left and Top to take effect; the helper
            // then moves the window back on screen if the saved position lies on a monitor that is
            // no longer present.
            WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            Left = Properties.Settings.Default.MainWindowLeft;
            Top = Properties.Settings.Default.MainWindowTop;
            Width = Properties.Settings.Default.MainWindowWidth;
            Height = Properties.Settings.Default.MainWindowHeight;
            DualMonitorHelper.CenterToScreenIfOffScreen(this);
            // The window is restored as Normal here; Window_Loaded maximizes it afterwards if the
            // saved settings say so.
            WindowState = WindowState.Normal;
        }
        #endregion

        #region Update toolbar and mainmenu for recent file list
        void RecentFileManager_RecentFileListChanged(object sender, EventArgs e)
        {
            // Both the toolbar and the main menu lists are rebuilt on every change.
            UpdateRecentHistory();
        }
        #endregion

        #region notify the reason that all layers are hidden

        public bool MergeDocConverted
        {
            get
            {
                bool converted = false;
                // Reads as true only when the view allows inserting merge fields and every layer
                // after the first face is hidden; both parts require a non-null ActiveView.
                bool mailmergeEnabled = ActiveView.MailMergeController.CanInsertMailMergeField();

                if (mailmergeEnabled)
                {
                    converted = ActiveView.LayerController.IsLayersAllHiddenAfterFirstFace();
                }

                return converted;
            }
            set
            {
                bool mailmergeEnabled = ActiveView.MailMergeController.CanInsertMailMergeField();
                if (mailmergeEnabled)
                {
                    // The setter does nothing unless mail merge is available and the value
                    // actually changes, so setting the current value again does not refresh
                    // anything.
                    if (value != ActiveView.LayerController.IsLayersAllHiddenAfterFirstFace())
                    {
                        // The argument is inverted: setting true hides the layers after the first
                        // face and setting false shows them again.
                        ActiveView.LayerController.MakeLayersVisibleAfterFirstFace(!value);

                        // Moves the cursor back to face 0, because after hiding, only the first
                        // face still has visible layers.
                        ActiveView.FaceNavigationController.SetCursorPosition(0);

                        UpdateThumbnailControl();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the caller may go on with inserting a merge field. Documents that are
        /// already converted pass at once. For a NonConvertedMergeDocument the user is asked; Yes
        /// converts it and sets isConverting, No returns false. Any other document type passes
        /// without a prompt and isConverting stays false.
        /// </summary>
        public bool WarningUserToInsertMergeField(out bool isConverting)
        {
            isConverting = false;
            bool needContinue = true;

            if (MergeDocConverted)
            {
                // merge doc has been converted already. No need for other conversion
                return true;
            }

            if (ActiveView.Document.DocType == PADocumentType.NonConvertedMergeDocument) // non-merge => merge conversion
            {
                if (MessageBoxResult.Yes == StyleMessageBox.Show(
                    App.StrDict["strConvertMergeDocumentWarning"],
                    "Confirm",
                    MessageBoxButton.YesNo))
                {
                    // The conversion goes through the MergeDocConverted setter, which hides the
                    // layers after the first face and refreshes navigation and thumbnails.
                    App.Shell.MergeDocConverted = true;
                    isConverting = true;
                }
                else
                {
                    needContinue = false;
                }
            }

            return needContinue;
        }

        /// <summary>
        /// Works like WarningUserToInsertMergeField, but only asks when the view reports that a
        /// mail merge can run, and it does not tell the caller whether a conversion took place.
        /// </summary>
        public bool WarningUserToDoLabelMailMerge()
        {
            bool needContinue = true;

            if (MergeDocConverted)
            {
                //merge doc has been converted already. No need for other conversion
                return true;
            }

            bool bLableMailMerge = ActiveView.MailMergeController.CanDoMailMerge();
            if (bLableMailMerge
                && ActiveView.Document.DocType == PADocumentType.NonConvertedMergeDocument)
            {
                if (MessageBoxResult.Yes == StyleMessageBox.Show(
                    App.StrDict["strConvertMergeDocumentWarning"],
                    "Confirm",
                    MessageBoxButton.YesNo))
                {
                    App.Shell.MergeDocConverted = true;
                }
                else
                {
                    needContinue = false;
                }
            }
            return needContinue;
        }

        #endregion

        #region Manage the thumbnail display when layer hidden
        public void UpdateThumbnailControl()
        {
            // Thumbnails are redrawn after layer visibility changes, because hidden layers change
            // what each face shows.
            _pageNavControl.UpdateThumbnail();
        }

        #endregion
    
        #region Refresh Recent File List

        private void UpdateRecentHistory()
        {
            // Rebuilds the toolbar list first, then the menu list, and then gives focus back to
            // the window.
            UpdateRecentFileListOnToolbar();
            UpdateRecentFileListOnMainMenu();
            this.Focus();
        }

        /// <summary>
        /// Updates the recent file list on main menu.
        /// </summary>
        private void UpdateRecentFileListOnMainMenu()
        {
            // The recent-file entries sit between the menuSeparatorRecentFilesBegin separator and
            // the Exit item, and both markers must remain in the File menu for this rebuild to
            // work.
            var items = menuitemFile.Items;
            int beginIndex = items.IndexOf(menuSeparatorRecentFilesBegin);
            int endIndex = items.IndexOf(menuitemFile_Exit);

            // Removes every item strictly between the two markers, walking backwards so that each
            // removal does not shift the indexes still to be visited.
            for (var index = endIndex - 1; index > beginIndex; index--)
            {
                items.RemoveAt(index);
            }

            foreach (var path in GlobalContext.RecentFileManager.RecentFiles)
            {
                var menuItem = new MenuItem();
                menuItem.Header = path;
                menuItem.CommandParameter = path;
                menuItem.Command = DocumentCommands.OpenCommand;

                // The pre-increment places each file right after the previous one, keeping list
                // order; e.g. with the separator at 5, two files go to 6 and 7, then separator,
                // clear item and separator go to 8, 9 and 10, and Exit ends up at 11.
                items.Insert(++beginIndex, menuItem);
            }

            // The trailing separators and the clear command are added only when at least one
            // recent file exists, so an empty history leaves just the two markers.
            if (GlobalContext.RecentFileManager.RecentFiles.Count > 0)
            {
                items.Insert(++beginIndex, new Separator());
                items.Insert(++beginIndex, CreateCleanOpenFileHistoryMenuItem());
                items.Insert(++beginIndex, new Separator());
            }
        }

        /// <summary>
        /// Creates the clean open file history menu item.
        /// </summary>
        /// <returns></returns>
        private MenuItem CreateCleanOpenFileHistoryMenuItem()
        {
            // A new item is built on every call because a WPF element can only have one logical
            // parent, and both the toolbar and the main menu need their own copy.
            MenuItem item = new MenuItem();
            item.Header = "Clear Recent History";
            item.Click += OnClearRecentHistory;
            return item;
        }

        /// <summary>
        /// Handles the clear recent history.
        /// </summary>
        private void OnClearRecentHistory(object sender, RoutedEventArgs e)
        {
            // The cleared list is saved before the menus are rebuilt, so the empty history also
            // persists.
            GlobalContext.RecentFileManager.RecentFiles.Clear();
            GlobalContext.RecentFileManager.Save();
            UpdateRecentHistory();
        }

        /// <summary>
        /// Updates the recent file list on toolbar.
        /// </summary>
        private void UpdateRecentFileListOnToolbar()
        {
            // The toolbar dropdown holds nothing but recent-file entries, so it is cleared
            // completely and rebuilt each time.
            mnuOpen.Items.Clear();

            foreach (var path in GlobalContext.RecentFileManager.RecentFiles)
            {
                var menuItem = new MenuItem();
                menuItem.Header = path;
                menuItem.CommandParameter = path;
                menuItem.Command = DocumentCommands.OpenCommand;

                mnuOpen.Items.Add(menuItem);
            }

            if (mnuOpen.Items.Count > 0)
            {
                mnuOpen.Items.Add(new Separator());
                mnuOpen.Items.Add(CreateCleanOpenFileHistoryMenuItem());
            }
        }

        #endregion

        #region StatusBar Update

        private void OnViewDestoryed(MonetEngine.MonetView view)
        {
            // The status panes are cleared only after the last view has closed; if another view is
            // still active, its text is kept.
            if (MonetApplication.Me.ActiveView == null)
            {
                statusPane1.Text = null;
                statusPane2.Text = null;
            }
        }

        #endregion

        #region Calendar
 
        public void OnFeedCalendarDate(MonetData.Enum.CalendarSubType calType,
            out DateTime startDate, out DateTime endDate, out DayOfWeek startingDayOfWeek)
        {
            DateTime today = DateTime.Today;

            // In designer mode a fixed date replaces today, so the computed ranges are the same on
            // every run.
            if (UserPreferenceController.ApplicationDesignerMode)
            {
                today = new DateTime(2020, 1, 7);
            }

            DateTime begin, end;

            InitCalendarDates(calType, today, out startingDayOfWeek, out begin, out end);

            // Designer mode and HideOpenView return the computed defaults without asking; in all
            // other cases the modal calendar window decides the final range.
            if (UserPreferenceController.ApplicationDesignerMode || HideOpenView)
            {
                startDate = begin;
                endDate = end;
                return;
            }

            PAShell.Feature.Calendar.CalendarWindow calendarWindow = new PAShell.Feature.Calendar.CalendarWindow(calType, begin, end, DayOfWeek.Sunday);
            calendarWindow.Owner = this;
            // The dialog cannot be cancelled, so all three out values always come from the user's
            // confirmed choice, including the starting day of the week, which may differ from the
            // Sunday passed in.
            calendarWindow.CanCancel = false;
            calendarWindow.ShowDialog();

            startDate = calendarWindow.StartDate;
            endDate = calendarWindow.EndDate;
            startingDayOfWeek = calendarWindow.DayOfWeek;
        }

        /// <summary>
        /// Works out the default range for a calendar type around specificDate, always with Sunday
        /// as the first day of the week. Types that are not handled here keep begin and end equal
        /// to specificDate.
        /// </summary>
        internal static void InitCalendarDates(MonetData.Enum.CalendarSubType calType, DateTime specificDate, out DayOfWeek startingDayOfWeek, out DateTime begin, out DateTime end)
        {
            begin = specificDate;
            end = specificDate;

            startingDayOfWeek = DayOfWeek.Sunday;

            int diff;
            DayOfWeek dow;

            switch (calType)
            {
                case MonetData.Enum.CalendarSubType.DailyPlanner:
                    // A daily planner covers one day from 08:00 to 20:00, whatever time of day
                    // specificDate carries.
                    begin = new DateTime(specificDate.Year, specificDate.Month, specificDate.Day, 8, 0, 0);
                    end = new DateTime(specificDate.Year, specificDate.Month, specificDate.Day, 20, 0, 0);
                    break;

                case MonetData.Enum.CalendarSubType.MonthlyCalendar:
                    begin = new DateTime(specificDate.Year, specificDate.Month, 1);
                    // Goes to the 1st of the next month and steps back one day to reach the last
                    // day of the current month, so months of 28, 29, 30 or 31 days all come out
                    // right.
                    end = begin.AddMonths(1);
                    end = end.AddDays(-1);
                    break;

                case MonetData.Enum.CalendarSubType.WeekelyPlanner:
                    //--justify the current week according to the start point of week---
                    dow = specificDate.DayOfWeek;
                    // With Sunday as the start, diff is the number of days since Sunday; e.g. a
                    // Wednesday gives 3, so begin moves 3 days back to Sunday and end is the
                    // Saturday 6 days later.
                    diff = ((int)dow - (int)startingDayOfWeek);
                    if (diff > 0)
                    {
                        begin = specificDate.AddDays(diff * -1);
                        end = begin.AddDays(6);
                    }
                    else if (diff < 0)
                    {
                        diff += 1;
                        end = specificDate.AddDays(diff * -1);
                        begin = end.AddDays(-6);
                    }
                    else
                    {
                        // specificDate already falls on the start day, so the week starts on that
                        // day.
                        begin = specificDate;
                        end = begin.AddDays(6);
                    }
                    //--------------------------------------------------------------------
                    break;

                case MonetData.Enum.CalendarSubType.YearlyCalendar:
                    begin = new DateTime(specificDate.Year, 1, 1);
                    // Adding 12 months and taking off one day gives the last day of the same year,
                    // so the range runs from the first to the last day of specificDate's year.
                    end = begin.AddMonths(12);
                    end = end.AddDays(-1);                    
                    break;
            }

        }
        #endregion

        #region debug mode
        /// <summary>
        /// A simple wrapper around the _isDebugMode field, with no side effects.
        /// </summary>
        bool IsDebugMode
        {
            get { return _isDebugMode; }
            set { _isDebugMode = value; }
        }
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // In ESD builds the layout check runs on a thread-pool thread through the delegate's
            // BeginInvoke, and AsyncCheckESDLayoutThread_Completed is called when it finishes, so
            // startup continues without waiting for it.
            if (ESDVersion)
            {
                AsyncCheckESDLayoutDelegate caller = new AsyncCheckESDLayoutDelegate(this.AsyncCheckESDLayoutThread);
                caller.BeginInvoke(new AsyncCallback(AsyncCheckESDLayoutThread_Completed), null);
            }

            if (Configuration == "Zuma" && !PAShell.PASystem.ConfigReader.IsPAGoldESD && !PAShell.PASystem.ConfigReader.IsPAPlatinumESD)
            {
                PresentationSource source = PresentationSource.FromVisual(this);
                System.Windows.Media.Matrix m = source.CompositionTarget.TransformToDevice;
                // M11 is the horizontal device scale factor, so dividing by it turns a device size
                // into DIPs; e.g. at 150% scaling M11 is 1.5 and a 300-wide border becomes 200.
                double f = 1.0 / m.M11;
                double w = bdrBottomBarBanner.Width * f;
                bdrBottomBarBanner.Width = w;
                double h = bdrBottomBarBanner.Height * f;
                bdrBottomBarBanner.Height = h;
                string dir = System.Environment.CurrentDirectory;
                // The banner pages are loaded from the current working directory; when each page
                // finishes loading, its document-complete handler replaces the browser with a
                // static snapshot.
                wbTopBannerAd.Navigate(new System.Uri(dir + "\\MiniZumaAd.htm"));
                System.Uri adUrl = new System.Uri(dir + "\\MainPageZumaAd.htm");
                BottomBarBanner.Navigate(adUrl);
                f = 1.0 / m.M11;
                w = bdrTopBannerAd.Width * f;
                bdrTopBannerAd.Width = w;
                h = bdrTopBannerAd.Height * f;
                bdrTopBannerAd.Height = h;


                // FindResource throws if the storyboard resource is missing, so both resources
                // must exist whenever this branch runs.
                System.Windows.Media.Animation.Storyboard BrightenBottomBanner = this.FindResource("BrightenBottomBanner") as System.Windows.Media.Animation.Storyboard;
                System.Windows.Media.Animation.Storyboard BrightenTopBanner = this.FindResource("BrightenTopBanner") as System.Windows.Media.Animation.Storyboard;
                BrightenBottomBanner.Begin();
                BrightenTopBanner.Begin();
            }

            if (Properties.Settings.Default.MainWindowMaximized)
            {
                WindowState = System.Windows.WindowState.Maximized;
            }
            // MainWindow is set before any view exists, because later code uses
            // MonetApplication.Me.MainWindow as the owner of dialogs and as the Shell instance.
            MonetApplication.Me.MainWindow = this;
            _view = new ViewContainer(this);
            _viewHolder.Children.Add(_view);


            // color picker UI
            m_colorWin = new ModalessColorPanel();
            // The colour panel is owned by this window and kept hidden; it is registered below as
            // a view event consumer, so it tracks view changes even while hidden.
            m_colorWin.Owner = this;
            m_colorWin.Hide();

            HideDocMenuItems();

            // The view events are subscribed before any project is opened, so the project opened
            // by SetupStartupProject fires them as well.
            MonetView.ViewCreated += Me_ViewCreated;
            MonetApplication.Me.ActiveViewChanged += new MonetApplication.OnActiveViewChangedDelegate(Me_ActiveViewChanged);

            // The container, the shell, the page navigator and the colour panel are all registered
            // so that each is notified of view events.
            MonetApplication.Me.AddViewEventConsumer(_view);
            MonetApplication.Me.AddViewEventConsumer(this);
            MonetApplication.Me.AddViewEventConsumer(_pageNavControl);
            MonetApplication.Me.AddViewEventConsumer(m_colorWin);

            MonetApplication.Me.RegisterContextMenuManager(new PAContextMenuManager(ESDVersion));

            // Determines which project was opened last or if there are any command-line arguments
            //
            bool shouldStartLastOpenedProject = SetupStartupProject();
            // The welcome splash is closed only after the startup project has been chosen and
            // possibly opened.
            CloseWelcomeScreen2();

            SaveTheFirstLaunchDate();

            // The update and online registration prompts are skipped in the "PE" configuration.
            if (Configuration != "PE")
            {
                PromptCheckForUpdates();
                PromptRegisterOnline();
            }

            if (ESDVersion)
            {
                bool setCache = false;
                // In ESD builds, a failed content-tree check triggers the modal cache-clearing
                // window before the user can continue.
                if (!CheckContentTreeFile())
                {
                    setCache = true;
                }

                if (setCache)
                {
                    PAShell.Feature.ClearESDCache.ClearESDCache clearcache = new PAShell.Feature.ClearESDCache.ClearESDCache();
                    clearcache.Owner = this;   // keep in center screen
                    clearcache.ShowDialog();
                }
            }

            bool showHomeScreen = !(GlobalContext.DependencySettings.HideWelcomeScreen);

            // The home screen appears only when no last project was reopened and the dependency
            // settings do not hide it; in "PE" its tutorial button is hidden.
            if (!shouldStartLastOpenedProject && showHomeScreen)
            {
                PAShell.Feature.WelcomeScreen.HomeScreen wnd = new PAShell.Feature.WelcomeScreen.HomeScreen();
                wnd.Owner = this;
                if (Configuration == "PE")
                {
                    wnd.btnTutorial.Visibility = System.Windows.Visibility.Collapsed;
                }
                wnd.ShowDialog();
            }

            // The layer popup is created only once and starts collapsed in both its Visibility and
            // its VisualStatus.
            if (layerPopupControl == null)
            {
                layerPopupControl = new LayerPopupControl();    
                _toolbarHolder.Children.Add(layerPopupControl);
                layerPopupControl.Visibility = System.Windows.Visibility.Collapsed;
                layerPopupControl.VisualStatus = Visibility.Collapsed;
            }


            if (!UserPreferenceController.ApplicationDesignerMode)
            {
                // The loop runs backwards so that removing a category does not shift the entries
                // still to be checked; names are compared case-insensitively, and this filtering
                // does not happen in designer mode.
                for (int i = GlobalContext.GraphicRoot.CategoryChildren.Count - 1; i >= 0; i--)
                    {
                        CategoryItem item = GlobalContext.GraphicRoot.CategoryChildren[i];

                        if ((string.Compare(item.Name, "My Images", true) == 0) || (string.Compare(item.Name, "Crafts", true) == 0) || (string.Compare(item.Name, "Craft Images", true) == 0))
                        {
                            GlobalContext.GraphicRoot.CategoryChildren.Remove(item);
                        }
                    }
            }
        }
    }
}
