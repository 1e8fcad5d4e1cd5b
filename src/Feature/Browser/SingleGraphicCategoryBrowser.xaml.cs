/*
 * Lets the user browse the graphics of one library category, shown as a tile list, and hand the
 * chosen graphics either to the shell (modeless use) or back to the caller through DialogResult
 * (modal use). The constructor fills the list from the category found under rootPath.
 * Window_Loaded starts the internet watchdog in ESD builds and, once item containers exist,
 * selects and scrolls to a requested item. The SelectedItems and SelectedItem getters turn list
 * entries into AEXLAXLocation values; in ESD builds they first extract and download the full
 * graphic. Done, OnCancel and OnClosing hide the window in modeless mode, so the same instance is
 * reused, and stop the watchdog only in modal mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using ContentBroswer.Core;
using Telranix.ContentBrowser.Extension;
using Telranix.ContentBrowser.Extension.LibraryItems;
using System.Windows.Input;
using System.ComponentModel;
using MonetData;
using MonetData.Struct;
using MonetEngine;
using MonetEngine.Controller;
using PAShell.Feature.UserExp;
using System.Windows.Media;
using ESDImageProcessor;
using Telranix.ContentBrowser.Extension.Misc;
using Telranix.MediaExpert.Interop;
using ESDBridge = ESDImageProcessor.ESDBridge;



namespace PAShell.Feature.Browser
{
    using UserExp = PAShell.Feature.UserExp.UserExp;

    /// <summary>
    /// Interaction logic for SingleGraphicCategoryBrowser.xaml
    /// </summary>
    public partial class SingleGraphicCategoryBrowser : Window
    {
        /// <summary>
        /// Target of InsertLibraryItem when the modeless window finishes a selection.
        /// </summary>
        private Shell _theShell;
        /// <summary>
        /// Name of the item to select once the list's containers are generated; null or empty means
        /// nothing is preselected.
        /// </summary>
        private string _selectItemName;
        private ListBoxDragDropHelper _mainListDragDrop;
        /// <summary>
        /// Applied on every selection change through DoLimit; it is built with the value 5.
        /// </summary>
        private LimitListBoxSelection _mainLimitSelection;

        /// <summary>
        /// Decides the whole close path: when true, closing only hides the window and drag-out is
        /// allowed; when false, the window ends through DialogResult.
        /// </summary>
        public bool IsModaless { get; set; }
        public int HelpID { get; set; }

        #region ESD member and method

        private void ShowDisconnectMessage()
        {
            string strMessage = "You must be connected to the Internet to download thumbnails for graphics";
            CommonWindow.StyleMessageBox.Show(this, strMessage);
        }

        protected void InternetDisconnect()
        {
            // Dispatcher.Invoke runs the message box on the window's UI thread and blocks the
            // caller until it returns, so this callback can be raised from the watchdog thread.
            Dispatcher.Invoke(new Action(ShowDisconnectMessage), new object[] { });
        }

        private bool CheckESDServerConnected()
        {
            // A fresh processor is created only to read IsConnectedToServer; on false the user is
            // told and false is returned.
            ESDDownloadProcessor downloader = new ESDDownloadProcessor();
            if (downloader.IsConnectedToServer == false)
            {
                string strMessage = "To download this graphic, you must be connected to the Internet.";
                CommonWindow.StyleMessageBox.Show(strMessage);
                return false;
            }
            return true;
        }
        #endregion
        #region Zoom property
        public double ZoomValue
        {
            get { return zoom.Value; }
            set { zoom.Value = value; }
        }
        #endregion
        /// <summary>
        /// Owns the disconnect watchdog started in Window_Loaded and stopped by Done, OnCancel or
        /// OnClosing in modal mode.
        /// </summary>
        ESDDownloadProcessor ESDDownloader = new ESDDownloadProcessor();

        public SingleGraphicCategoryBrowser(Shell shell, string rootPath, string startPath, string selectedItemName, string title, bool bShowBreadcrumb)
        {
            InitializeComponent();

            DataTemplate designerModeTemplate = (DataTemplate)FindResource("tmplContentListBoxItemDesignerMode");
            DataTemplate predesignedTemplate = (DataTemplate)FindResource("tmplContentListBoxItemPredesigned");

            // The item template follows the designer-mode preference, and it is chosen only once,
            // at construction.
            _mainListbox.ItemTemplate = UserPreferenceController.ApplicationDesignerMode ? designerModeTemplate : predesignedTemplate;

            _theShell = shell;
            _selectItemName = selectedItemName;
            _mainListDragDrop = new ListBoxDragDropHelper(_mainListbox);
            _mainLimitSelection = new LimitListBoxSelection(_mainListbox, 5);

            // If rootPath names no category, or names something that is not a LibraryCategoryItem,
            // ItemsSource stays unset and the list is empty.
            LibraryCategoryItem cate = GlobalContext.GraphicRoot.GetCategoryItem(rootPath) as LibraryCategoryItem;
            if (cate != null)
            {
                _mainListbox.ItemsSource = cate.GetSearchResult(null);
            }

            this.Title = title;
            txtTitle.Text = title;
            txtTitle2.Text = title;

            _mainListbox.Focus();
        }

        /// <summary>
        /// Dragging needs at least one selection and modeless mode. Reading SelectedItems rebuilds
        /// the list, and in ESD builds that repeats extraction and download.
        /// </summary>
        private bool CanDragDrop(MouseEventArgs e)
        {
            if (SelectedItems.Count == 0)
                return false;

            if (!IsModaless)
                return false;

            return true;
        }

        private void lst_LBtnDown(object sender, MouseEventArgs e)
        {
            if (!CanDragDrop(e))
                return;

            // The drag is posted at Input priority, so it starts only after this mouse handler has
            // returned, taking the position captured from this event.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new ThreadStart(delegate { _mainListDragDrop.DoDragDrop(e.GetPosition(null)); }));
        }

        public bool MultiSelection
        {
            get { return _mainListbox.SelectionMode != SelectionMode.Single; }
            // The getter returns true for any mode other than Single, but the setter only ever
            // chooses Extended or Single.
            set { _mainListbox.SelectionMode = (value == true ? SelectionMode.Extended : SelectionMode.Single); }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Shell.ESDVersion)
            {
                // The static endThread flag is cleared before the watchdog starts, so a thread
                // stopped by an earlier window does not end the new one at once.
                ESDDownloadProcessor.endThread = false;
                ESDDownloader.StartWatchdisConnThread(new ESDDownloadProcessor.DisConnectCallback(InternetDisconnect));
            }

            if (!string.IsNullOrEmpty(_selectItemName))
            {
                SelectItem(_selectItemName);
            }
            _mainListbox.PreviewKeyDown += new KeyEventHandler(mainListbox_PreviewKeyDown);
        }

        private void mainListbox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Home and End are swallowed in the preview phase, so the list never jumps to its
            // first or last item from the keyboard.
            if ((e.Key == Key.Home) || (e.Key == Key.End))
                e.Handled = true;
        }

        /// <summary>
        /// The selection cannot be made yet because containers may not exist; the handler
        /// subscribed here finishes the work when generation completes.
        /// </summary>
        protected void SelectItem(string itemName)
        {
            if (!string.IsNullOrEmpty(_selectItemName))
            {
                _mainListbox.ItemContainerGenerator.StatusChanged += new EventHandler(ListBoxGeneratorStatusChanged);
            }
        }

        /// <summary>
        /// The search is depth-first and checks a child's descendants before the child itself; the
        /// match is exact against the child's lowercased Path, so callers must pass a lowercased
        /// path.
        /// </summary>
        private LibraryCategoryItem LookupCategory(LibraryCategoryItem cate, string lowerCasePath)
        {
            foreach (LibraryCategoryItem child in cate.CategoryChildren)
            {
                LibraryCategoryItem lookup = LookupCategory(child, lowerCasePath);
                if (lookup != null)
                    return lookup;
                if (child.Path.ToLower() == lowerCasePath)
                    return child;
            }
            return null;
        }

        /// <summary>
        /// Finds the ItemsCanvas which hosts items inside a
        /// ListBox
        /// </summary>
        private VirtualizingTilePanel FindItemsPanel(Visual visual)
        {
            VirtualizingTilePanel itemsCanvas = null;

            // The search is depth-first over the visual tree. It stops at the first
            // VirtualizingTilePanel whose direct parent is an ItemsPresenter, which is the list's
            // items host, and it returns null if none is found.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
            {
                Visual childVisual = VisualTreeHelper.GetChild(visual, i) as Visual;
                if (childVisual == null)
                    continue;

                if (childVisual is VirtualizingTilePanel && VisualTreeHelper.GetParent(childVisual) is ItemsPresenter)
                {
                    itemsCanvas = (VirtualizingTilePanel)childVisual;
                    break;
                }
                else
                {
                    itemsCanvas = FindItemsPanel(childVisual);
                    if (itemsCanvas != null)
                        break;
                }
            }

            return itemsCanvas;
        }

        private void ListBoxGeneratorStatusChanged(object sender, EventArgs e)
        {
            if (_mainListbox.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                // The handler unsubscribes as soon as containers exist, so the preselection runs
                // once. Removing a new delegate for the same method works because delegates
                // compare by target and method.
                _mainListbox.ItemContainerGenerator.StatusChanged -= new EventHandler(ListBoxGeneratorStatusChanged);
                // Posting at Normal priority lets the list finish laying out the new containers
                // before the selection and scroll happen.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SelectItemDelegate(SelectItemInCategory));
            }
        }

        private delegate void SelectItemDelegate();

        private void SelectItemInCategory()
        {
            for (int i = 0; i < _mainListbox.Items.Count; i++)
            {
                ContentItem item = _mainListbox.Items[i] as ContentItem;
                // Names are compared case-insensitively and without extensions, so an item named
                // "Star.png" matches a requested "star".
                if (string.Compare(System.IO.Path.GetFileNameWithoutExtension(item.Name), System.IO.Path.GetFileNameWithoutExtension(_selectItemName), true) == 0)
                {
                    _mainListbox.SelectedIndex = i;

                    VirtualizingTilePanel itemsPanel = FindItemsPanel(_mainListbox);
                    if (itemsPanel == null)
                        break;

                    // Setting SelectedIndex alone does not scroll a virtualized tile panel, so the
                    // panel is asked to bring index i into view directly.
                    itemsPanel.MakeVisible(i);

                    break;
                }
            }
        }

        private void lst_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a double-click that lands on a ListBoxItem counts, not one on empty space. In
            // ESD builds, reading SelectedItem here already triggers the download, and it returns
            // null if the download fails.
            bool bItem = HitTestOnType<ListBoxItem>.Test(e, _mainListbox);
            if (bItem && SelectedItem != null)
            {
                Done();
            }
        }

        /// <summary>
        /// Called when OnClosing event fired
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (IsModaless)
            {
                Hide();
                // Cancelling the close keeps the modeless instance alive so it can be shown again.
                e.Cancel = true;
            }
            else
            {
                base.OnClosing(e);
            }

            // The watchdog is stopped only in modal mode; a hidden modeless window keeps watching.
            if (Shell.ESDVersion && !IsModaless)
            {
                ESDDownloader.EndWatchdisConnThread();
            }
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            if (IsModaless)
            {
                Hide();
            }
            else
            {
                // Setting DialogResult on a modal window closes it, which also runs OnClosing.
                DialogResult = false;
            }

            if (Shell.ESDVersion && !IsModaless)
            {
                ESDDownloader.EndWatchdisConnThread();
            }
        }

        /// <summary>
        /// Selected items
        /// </summary>
        public IList<AEXLAXLocation> SelectedItems
        {
            get
            {
                IList<AEXLAXLocation> items = new List<AEXLAXLocation>();

                foreach (LibraryImageItem item in _mainListbox.SelectedItems)
                {
                    if (item != null)
                    {
                        AEXLAXLocation theItem = new AEXLAXLocation();
                        if (Shell.ESDVersion)//get the graphic from meida director if the image in aex is the ESD tile
                        {
                            ESDImgProcessor ESDImgP = new ESDImgProcessor();
                            string PicPath = string.Empty;
                            // The embedded image path comes from the content path with ".aex"
                            // removed plus the item name: "C:\lib\Borders.aex" and "Star" give
                            // "C:\lib\Borders\Star". If extraction fails, no download is tried and
                            // the item still goes on to AexGraphicDownload.
                            if (ESDImgP.ExtractImageFromAex(item.ContentPath.Replace(".aex", "") + "\\" + item.Name, item.ContentIndex, ref PicPath))
                            {
                                int DownloadResult = 0;
                                bool bRes = ESDImgP.GetGraphicFromWeb(PicPath, ref DownloadResult);
                                if (!bRes)
                                {
                                    CheckESDServerConnected();
                                    if (UserExp.IsEnabled)
                                    {
                                        string strUEDesc = String.Format("File: {0}", PicPath);
                                        UserExp.Log(UEEventType.CommandWithContent, UEEvent.GRAPHIC_DOWNLOAD_FAILED, strUEDesc);
                                    }
                                    // A failed download drops only this item from the result; the
                                    // other selected items are still returned.
                                    theItem = null;
                                }
                                else
                                {
                                    if (UserExp.IsEnabled)
                                    {
                                        string strUEDesc = String.Format("Size: {0}, File: {1}", DownloadResult, PicPath);
                                        UserExp.Log(UEEventType.CommandWithContent, UEEvent.GRAPHIC_DOWNLOAD, strUEDesc);
                                    }
                                }
                            }
                            if (theItem != null)
                            {
                                ESDBridge ESDdownloader = new ESDBridge();
                                // AexGraphicDownload fills the location through the ref parameter
                                // instead of the plain Path, Index and Name copy used in non-ESD
                                // builds.
                                ESDdownloader.AexGraphicDownload(item, ref theItem);
                            }
                        }
                        else
                        {
                            theItem.Path = item.ContentPath;
                            theItem.Index = item.ContentIndex;
                            theItem.Name = item.Name;
                        }
                        if (theItem != null)
                            items.Add(theItem);
                    }
                }

                return items;
            }
        }

        /// <summary>
        /// Selected item
        /// </summary>
        public AEXLAXLocation SelectedItem
        {
            get
            {
                // With nothing selected, the result is an empty AEXLAXLocation rather than null.
                // Null is returned only when an ESD download fails.
                AEXLAXLocation result = new AEXLAXLocation();
                LibraryImageItem item = _mainListbox.SelectedItem as LibraryImageItem;
                if (item != null)
                {
                    if (Shell.ESDVersion)//get the graphic from meida director if the image in aex is the ESD tile
                    {
                        ESDImgProcessor ESDImgP = new ESDImgProcessor();
                        string PicPath = string.Empty;
                        if (ESDImgP.ExtractImageFromAex(item.ContentPath.Replace(".aex", "") + "\\" + item.Name, item.ContentIndex, ref PicPath))
                        {
                            int DownloadResult = 0;
                            bool bRes = ESDImgP.GetGraphicFromWeb(PicPath, ref DownloadResult);
                            if (!bRes)
                            {
                                CheckESDServerConnected();
                                if (UserExp.IsEnabled)
                                {
                                    string strUEDesc = String.Format("File: {0}", PicPath);
                                    UserExp.Log(UEEventType.CommandWithContent, UEEvent.GRAPHIC_DOWNLOAD_FAILED, strUEDesc);
                                }
                                // The download failure has already been reported through
                                // CheckESDServerConnected and the user-experience log, so callers
                                // only need to test for null.
                                return null;
                            }
                            if (UserExp.IsEnabled)
                            {
                                string strUEDesc = String.Format("Size: {0}, File: {1}", DownloadResult, PicPath);
                                UserExp.Log(UEEventType.CommandWithContent, UEEvent.GRAPHIC_DOWNLOAD, strUEDesc);
                            }
                        }
                        ESDBridge ESDdownloader = new ESDBridge();
                        ESDdownloader.AexGraphicDownload(item, ref result);
                    }
                    else
                    {
                        result.Path = item.ContentPath;
                        result.Index = item.ContentIndex;
                        result.Name = item.Name;
                    }

                }
                return result;
            }
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            Done();
        }

        private void Done()
        {
            if (IsModaless)
            {
                Hide();

                // SelectedItems is read again for the count, the insert and the log. Each read
                // rebuilds the list, and in ESD builds repeats extraction and download.
                if (SelectedItems.Count > 0)
                {
                    _theShell.InsertLibraryItem(SelectedItems);

                    // UE dispatch...
                    if (UserExp.IsEnabled && SelectedItems.Count > 0)
                    {
                        UEEvent eventId = UEEvent.Ignorable;

                        // The log event is BORDER_ADD only when the window title equals the
                        // localized insert-border title; any other title is logged as Ignorable.
                        if (this.Title == App.StrDict["strWndTitleInsertBorder"])
                            eventId = UEEvent.BORDER_ADD;

                        string strUEDesc = String.Format("AEX: {0}, Name:{1}", SelectedItems[0].Path, SelectedItems[0].Name);

                        UserExp.Log(UEEventType.CommandWithContent, eventId, strUEDesc);
                    }
                }
            }
            else
            {
                
                // Modal callers read SelectedItem or SelectedItems themselves after ShowDialog
                // returns true.
                this.DialogResult = true;
            }

            if (Shell.ESDVersion && !IsModaless)
            {
                ESDDownloader.EndWatchdisConnThread();
            }
        }


        private void zoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The check covers ValueChanged firing before the list box field is assigned, as can
            // happen while InitializeComponent sets the slider's initial value.
            if (_mainListbox != null )
            {
                // Changing the zoom resizes the tiles, so the selected item is scrolled back into
                // view.
                if (_mainListbox.SelectedItem != null)
                    _mainListbox.ScrollIntoView(_mainListbox.SelectedItem);
             
            }
        }

       

        private void btnAd_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start with a web address hands it to the system's default handler, normally
            // the browser.
            System.Diagnostics.Process.Start("http://www.graphics-vendor.example/redirect?redirectcode=20100614104616342");
        }

        private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Help is always available; marking the event handled stops the query from going to
            // outer elements.
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The keyboard help command and the help button both open context help for the same
            // HelpID.
            Win32Helpers.ShowContextHelp(this, HelpID);
            e.Handled = true;
        }

        private void OnHelp(object sender, RoutedEventArgs e)
        {
            Win32Helpers.ShowContextHelp(this, HelpID);
        }

        private void lst_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The limiter runs after every change. Marking the event handled stops it from
            // bubbling to parent elements.
            _mainLimitSelection.DoLimit();
            e.Handled = true;
        }

        private void _mainListbox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_mainListbox.SelectedItem != null)
            {
                // A resize can reflow the tiles, so the selected item is scrolled back into view.
                _mainListbox.ScrollIntoView(_mainListbox.SelectedItem);
            }

        }

    }
}
