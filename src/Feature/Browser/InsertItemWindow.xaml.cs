/*
 * A dialog for browsing a graphics library by category, picking one or more graphics and inserting
 * them, with a separate favorites view. A CategoryBrowserHelper drives the category tree, the main
 * list, the breadcrumb and search, and the window reacts through its callbacks. Selected list
 * entries become AEXLAXLocation values through SelectedItem and SelectedItems; for online content,
 * each read extracts and downloads the graphic first. Done hands the result to the shell when the
 * window is modaless, or sets DialogResult when it is modal. The same modaless flag decides
 * whether closing hides the window or really closes it, and dragging is only allowed in modaless
 * mode.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PAShell.Feature.Browser;
using PAShell.Helper;
using Telranix.ContentBrowser.Extension.LibraryItems;
using ContentBroswer.Core;
using PAShell.CommonWindow;
using System.Linq;
using Telranix.ContentBrowser.Extension;
using System.Windows.Media.Animation;
using System.Windows.Media;
using Telranix.ContentBrowser.Extension.Misc;
using ESDImageProcessor;
using MonetData.Struct;
using System.Windows.Threading;

namespace PAShell.Feature.Browser
{
    /// <summary>
    /// Insert a clipart into the page
    /// </summary>
    public partial class InsertItemWindow : Window
    {
        #region Private fields
        /// <summary>
        /// Receives the chosen graphics through InsertLibraryItem in Done when the window is
        /// modaless.
        /// </summary>
        private readonly Shell _theShell;
        /// <summary>
        /// Category path opened by MoveToPath once the window has loaded; null or empty falls back
        /// to the first category in the tree.
        /// </summary>
        private readonly string _startPath;
        /// <summary>
        /// File name (the extension is ignored) of the graphic to select after the start category's
        /// containers have been generated.
        /// </summary>
        private readonly string _selectItemName;
        /// <summary>
        /// Owns navigation, search and the category tree; its TopRootCategory is also the store
        /// that favorites are read from and saved to.
        /// </summary>
        private readonly CategoryBrowserHelper _browserHelper;
        private readonly ListBoxDragDropHelper _mainListDragDrop;
        private readonly ListBoxDragDropHelper _favListDragDrop;
        /// <summary>
        /// Selection limiters for the two lists, both built with a limit argument of 5; DoLimit is
        /// called on each selection change of the list that is active.
        /// </summary>
        private readonly LimitListBoxSelection _mainLimitSelection;
        private readonly LimitListBoxSelection _favLimitSelection;
        /// <summary>
        /// When true, reading the selection downloads each graphic first, and a disconnection
        /// watchdog runs from construction until the real close.
        /// </summary>
        private bool _isOnlineContent;
        /// <summary>
        /// Canvas layered over the window content; it holds the temporary images flown toward the
        /// favorites button by DoAnimateAddFav.
        /// </summary>
        private Canvas _animationLayer = new Canvas();//added for animation
        /// <summary>
        /// Runs the disconnection watchdog for online content; started in the constructor and ended
        /// in OnClosing.
        /// </summary>
        ESDDownloadProcessor ESDDownloader = new ESDDownloadProcessor();        
        #endregion

        #region Properties

        /// <summary>
        /// Indicates whether the window is modaless or not
        /// </summary>
        public bool IsModaless { get; set; }

        /// <summary>
        /// Context-help identifier passed to Win32Helpers.ShowContextHelp by both the help button
        /// and the help command.
        /// </summary>
        public int HelpID { get; set; }

        /// <summary>
        /// The zoom value
        /// </summary>
        public double ZoomValue
        {
            set
            {
                // Proxies the zoom slider; setting it raises zoom_ValueChanged, which scrolls the
                // selected item back into view.
                this.zoom.Value = value;
            }
            get
            {
                return this.zoom.Value;
            }
        }


        #endregion

        #region Member functions
        //added for ESD settings
        private void CheckESDConnected_OnTreeViewItemSelected(object sender, RoutedEventArgs e)
        {
            // Selecting a tree item resets the watchdog's disconnection count; the handler is only
            // attached for online content.
            ESDDownloader.ResetDisconnCount();
        }

        private void ShowDisconnectMessage()
        {
            const string DownloadMessage = "You must be connected to the Internet to download thumbnails for graphics";
            StyleMessageBox.Show(this, DownloadMessage);
        }

        protected void InternetDisconnect()
        {
            // Invoke runs the message box synchronously on the window's dispatcher, so this
            // callback can be raised from the watchdog that the constructor starts and only
            // returns after the box is closed.
            this.Dispatcher.Invoke(new Action(this.ShowDisconnectMessage));
        }
        //added for ESD settings
        private bool CheckESDServerConnected()
        {
            // Uses its own local processor rather than the field, and shows an unowned message box
            // when the server is not reachable; callers ignore the returned value.
            ESDDownloadProcessor ESDDownloader = new ESDDownloadProcessor();
            if (ESDDownloader.IsConnectedToServer == false)
            {
                string DownloadMessage = "To download this graphic, you must be connected to the Internet.";
                StyleMessageBox.Show(DownloadMessage);
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="shell">The shell object</param>
        /// <param name="startPath">The initial item path to display</param>
        /// <param name="selectedItemName">The name of the item to be selected</param>
        /// <param name="title">The window title</param>
        public InsertItemWindow(Shell shell, string startPath, string selectedItemName, string title, bool isOnlineContent)
            : this(shell, startPath, selectedItemName, title, isOnlineContent, false, GlobalContext.GraphicRoot)
        {
        }

        /// <summary>
        /// The shorter constructor forwards here with isLargeLibrary false and the global graphics
        /// root. _isOnlineContent is set before InitializeComponent, so anything raised while the
        /// XAML loads already sees the right mode.
        /// </summary>
        public InsertItemWindow(Shell shell, string startPath, string selectedItemName, string title, bool isOnlineContent, bool isLargeLibrary, LibraryCategoryItem root)
        {
            _isOnlineContent = isOnlineContent;      //added for ESD settings
            InitializeComponent();

            // Z-index 1 places the animation canvas above the other children of LayoutGrid, so
            // flying images are drawn on top of the lists.
            LayoutGrid.Children.Add(this._animationLayer);
            this._animationLayer.SetValue(Panel.ZIndexProperty, 1);

            DataTemplate tmpGraphicDesignerMode = (DataTemplate)base.FindResource("tmplContentListBoxItemDesignerMode");
            DataTemplate tmpGraphicPD = (DataTemplate)base.FindResource("tmplContentListBoxItemPredesigned");
            // Designer mode and predesigned mode each use their own item template for the main
            // list.
            _listboxMain.ItemTemplate = MonetEngine.Controller.UserPreferenceController.ApplicationDesignerMode ? tmpGraphicDesignerMode : tmpGraphicPD;
            //added for ESD settings
            if (_isOnlineContent)
            {
                // handledEventsToo is true so the reset still runs when the tree marks its
                // selection event as handled.
                CategoryList.AddHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(CheckESDConnected_OnTreeViewItemSelected), true);
                // The static stop flag is cleared before the watchdog starts, because ending the
                // watchdog in OnClosing may have left it set.
                ESDDownloadProcessor.endThread = false;
                ESDDownloader.StartWatchdisConnThread(new ESDDownloadProcessor.DisConnectCallback(InternetDisconnect));
            }

            //these need to be same with ClipartBrowser
            _theShell = shell;
            _startPath = startPath;
            _selectItemName = selectedItemName;
            // The null arguments are panes that this window does not provide; search and
            // comboSearch feed the helper's search.
            _browserHelper = new CategoryBrowserHelper(this, root,
                _listboxMain, 
                CategoryList,
                _searchResult,
                breadcrumb,
                null,
                null,
                null,
                search,
                comboSearch,
                isLargeLibrary);
            // The CategoryChanging handler is empty; the helper also calls DisplaySearchAllPane to
            // show or hide the search-all grid.
            _browserHelper.CategoryChanging += new CategoryBrowserHelper.CategoryChangedDelegate(_browserHelper_CategoryChanged);
            _browserHelper.DisplaySearchAllPane = new CategoryBrowserHelper.DisplaySearchAllPaneCallback(_browserHelper_DisplaySearchAllPane);
            _mainListDragDrop = new ListBoxDragDropHelper(_listboxMain);
          
            _favListDragDrop = new ListBoxDragDropHelper(_listboxFavorite);
            _mainLimitSelection = new LimitListBoxSelection(_listboxMain, 5);
            _favLimitSelection = new LimitListBoxSelection(_listboxFavorite, 5);
     
            
            // Keyboard focus starts on the main list.
            this._listboxMain.Focus();
            this.Title = title;
        }

        void _browserHelper_DisplaySearchAllPane(bool show)
        {
            // Collapsed rather than Hidden, so the hidden search-all grid takes no layout space.
            this.gridSearchAll.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OnSearchAll(object sender, RoutedEventArgs e)
        {
            this._browserHelper.SearchAll();
        }
        void _browserHelper_CategoryChanged(CategoryItem cate)
        {
        }

        public CategoryBrowserHelper BrowserHelper
        {
            get { return this._browserHelper; }
        }
   
        private void btnHome_Click(object sender, RoutedEventArgs e)
        {
            // Navigates to the top of the category tree and leaves the favorites view if it is
            // open.
            CategoryBrowserHelper.ChangeBrowserCategoryCommand.Execute(this.BrowserHelper.TopRootCategory, this);
            ShowMainList();
        }

        private void NaviControls_Click(object sender, RoutedEventArgs e)
        {
            ShowMainList();
        }

        /// <summary>
        /// Dragging needs all three of a pressed left button, a non-empty selection and modaless
        /// mode. Reading SelectedItems here runs the full conversion, downloads included for online
        /// content.
        /// </summary>
        private bool CanDragDrop(MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return false;
            }
            if (this.SelectedItems.Count == 0)
            {
                return false;
            }
            if (!IsModaless)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Marks the event handled when a drag is not allowed; otherwise starts the drag from
        /// whichever list is currently shown, using the mouse position relative to the window.
        /// </summary>
        private void lst_LBtnDown(object sender, MouseEventArgs e)
        {
            if (!CanDragDrop(e))
            {
                e.Handled = true;
                return;
            }
            if (IsFavoriteView)
            {
                _favListDragDrop.DoDragDrop(e.GetPosition(null));
            }
            else
            {
                _mainListDragDrop.DoDragDrop(e.GetPosition(null));
            }
        }

        public bool MultiSelection
        {
            get
            {
                // True for both Multiple and Extended; the setter only ever chooses Extended or
                // Single.
                return !(this._listboxMain.SelectionMode == SelectionMode.Single);
            }
            set
            {
                this._listboxMain.SelectionMode = value ? SelectionMode.Extended : SelectionMode.Single;
            }
        }
        #endregion

        #region Event handlers
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Navigates to the root first without the flag set, then MoveToPath may move deeper to
            // the starting category.
            this.BrowserHelper.NavigationHelper.Navigate(this._browserHelper.TopRootCategory, false);
            this._listboxMain.PreviewKeyDown += listboxMain_PreviewKeyDown;

            MoveToPath(_startPath);
        }

        private void listboxMain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Home and End are swallowed before the list sees them, so the main list never jumps
            // to its first or last item by keyboard.
            if (e.Key == Key.Home || e.Key == Key.End)
            {
                e.Handled = true;
            }
        }

        protected void MoveToPath(string path)
        {
            // With no start path the first top-level category in the tree is used; with an empty
            // tree the path stays empty and no navigation happens.
            if (string.IsNullOrEmpty(path))
            {
                if (CategoryList.Items.Count > 0)
                {
                    CategoryItem item = CategoryList.Items[0] as CategoryItem;
                    path = item.Path;
                }
            }

            // Subscribes before the category changes so that the handler sees the containers
            // generated for the new category's items.
            if (!string.IsNullOrEmpty(_selectItemName))
            {
                this._listboxMain.ItemContainerGenerator.StatusChanged += new EventHandler(ListBoxGeneratorStatusChanged);
            }
            if (!string.IsNullOrEmpty(path))
            {
                // The match is case-insensitive because both sides are lowered. A path that is not
                // found falls back to the root category.
                CategoryItem moveToItem = LookupCategory(this._browserHelper.TopRootCategory as LibraryCategoryItem, path.ToLower());
                if (moveToItem == null)
                {
                    moveToItem = _browserHelper.TopRootCategory;
                }
                if (moveToItem != null)
                {
                    CategoryBrowserHelper.ChangeBrowserCategoryCommand.Execute(moveToItem, this);
                }
            }
        }

        /// <summary>
        /// Lookup the category with lower case path
        /// </summary>
        /// <param name="cate">The category where to lookup, typically the root</param>
        /// <param name="lowerCasePath">The lower case of the path to be searched</param>
        /// <returns>The found category if found, otherwise null</returns>
        private LibraryCategoryItem LookupCategory(LibraryCategoryItem cate, string lowerCasePath)
        {
            // Depth-first: a child's descendants are searched before the child itself is compared,
            // and the root passed in is never compared, only its children. Returns null when
            // nothing matches.
            foreach (LibraryCategoryItem child in cate.CategoryChildren)
            {
                LibraryCategoryItem ret = LookupCategory(child, lowerCasePath);
                if (ret != null)
                {
                    return ret;
                }
                else if (child.Path.ToLower() == lowerCasePath)
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Find the first VirtualizingTilePanel decendant
        /// </summary>
        /// <param name="visual">The visual to be searched</param>
        /// <returns>The panel if found, otherwise null</returns>
        private VirtualizingTilePanel FindItemsPanel(Visual visual)
        {
            // Depth-first walk of the visual tree returning the first VirtualizingTilePanel whose
            // parent is an ItemsPresenter, which is the list's items host; a panel placed
            // elsewhere is descended into but not returned.
            VirtualizingTilePanel ret = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
            {
                Visual child = VisualTreeHelper.GetChild(visual, i) as Visual;
                if (child != null)
                {
                    if (child is VirtualizingTilePanel && VisualTreeHelper.GetParent(child) is ItemsPresenter)
                    {
                        ret = (VirtualizingTilePanel)child;
                        break;
                    }
                    else
                    {
                        ret = FindItemsPanel(child);
                        if (ret != null)
                        {
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        private delegate void SelectItemDelegate();

        /// <summary>
        /// Called after generator finished generated all containers, callee is the dispatcher thread so no need for BeginInvoke
        /// </summary>
        /// <param name="sender">The caller</param>
        /// <param name="e">Event arguments</param>
        private void ListBoxGeneratorStatusChanged(object sender, EventArgs e)
        {
            // Only the ContainersGenerated status triggers selection; earlier statuses are ignored
            // and the handler stays attached.
            if (this._listboxMain.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                // Detaching with a new delegate works because delegates for the same method and
                // target compare equal; after this the selection runs once per MoveToPath call.
                this._listboxMain.ItemContainerGenerator.StatusChanged -= new EventHandler(ListBoxGeneratorStatusChanged);
                // BeginInvoke defers the selection until the generator has finished raising its
                // events.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new SelectItemDelegate(SelectItemInCategory));

            }
        }

        private void SelectItemInCategory()
        {
            // Selects the first item whose name matches ignoring extension and case, so "Star.png"
            // matches a requested "star.wmf".
            for (int i = 0; i < this._listboxMain.Items.Count; i++)
            {
                ContentItem item = (ContentItem)this._listboxMain.Items[i];
                if (String.Compare(System.IO.Path.GetFileNameWithoutExtension(item.Name),
                                   System.IO.Path.GetFileNameWithoutExtension(this._selectItemName),
                                   true) == 0)
                {
                    this._listboxMain.SelectedIndex = i;
                    VirtualizingTilePanel panel = FindItemsPanel(this._listboxMain);
                    // Without a tile panel the item stays selected but is not scrolled into view.
                    if (panel == null) break;
                    panel.MakeVisible(i);
                    return;
                }
            }
        }

        private void lst_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListBox lbx = sender as ListBox;
            // Only a double click that lands on a ListBoxItem confirms; double clicks on empty
            // space or the scrollbar are ignored.
            bool locked = HitTestOnType<ListBoxItem>.Test(e, lbx);

            if (locked && this.SelectedItem != null)
            { Done(); }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // A modaless window is kept alive by hiding it and cancelling the close, so it can be
            // shown again with its state intact; the watchdog keeps running in that case.
            if (IsModaless)
            {
                Hide();
                e.Cancel = true;
            }
            else
            {
                // Only a real close stops the disconnection watchdog for online content.
                base.OnClosing(e);
                //added for ESD settings
                if (_isOnlineContent)
                {
                    ESDDownloader.EndWatchdisConnThread();
                }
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
                // Setting DialogResult on a modal window also closes it, which passes through
                // OnClosing.
                this.DialogResult = false;
            }
        }

        public IList<AEXLAXLocation> SelectedItems
        {
            get
            {
                // Built fresh on every read, including the downloads for online content, so
                // repeated reads repeat that work.
                IList<AEXLAXLocation> selectedArray = new List<AEXLAXLocation>();
                AEXLAXLocation aexItem;
                foreach (LibraryImageItem imageItem in this.ActivedListBox.SelectedItems)
                {
                    // The entries are cast to LibraryImageItem, and null entries are skipped.
                    if (imageItem == null)
                    {
                        continue;
                    }
                    aexItem = new AEXLAXLocation();
                    //Download graphic if it belongs to ESD
                    if (_isOnlineContent)
                    {
                            // The extraction path is ContentPath without ".aex", then the item
                            // name: "Lib\Animals.aex" with "cat.wmf" gives "Lib\Animals\cat.wmf".
                            ESDImgProcessor ESDImgDownload = new ESDImgProcessor();
                            string TempFileFullPath = string.Empty;
                            int size;
                            if (ESDImgDownload.ExtractImageFromAex(imageItem.ContentPath.Replace(".aex", "") + "\\" + imageItem.Name, imageItem.ContentIndex, ref TempFileFullPath))
                            {
                                size = 0;
                                // On a failed download the user is told to connect, the failure is
                                // logged when user experience logging is on, and the item is left
                                // out of the result.
                                if (ESDImgDownload.GetGraphicFromWeb(TempFileFullPath, ref size) == false)
                                {
                                    this.CheckESDServerConnected();
                                    if (PAShell.Feature.UserExp.UserExp.IsEnabled)
                                    {
                                        string data = string.Format("File: {0}", TempFileFullPath);
                                        PAShell.Feature.UserExp.UserExp.Log(PAShell.Feature.UserExp.UEEventType.CommandWithContent, PAShell.Feature.UserExp.UEEvent.GRAPHIC_DOWNLOAD_FAILED, data);
                                    }
                                    aexItem = null;
                                }
                                else
                                {
                                    if (PAShell.Feature.UserExp.UserExp.IsEnabled)
                                    {
                                        string data = string.Format("Size: {0}, File: {1}", size, TempFileFullPath);
                                        PAShell.Feature.UserExp.UserExp.Log(PAShell.Feature.UserExp.UEEventType.CommandWithContent, PAShell.Feature.UserExp.UEEvent.GRAPHIC_DOWNLOAD, data);
                                    }
                                }
                            }
                        // When extraction returns false no download is tried, but the item is
                        // still passed through ESDBridge and added.
                        if (aexItem != null)
                        {
                            ESDBridge ESDData = new ESDBridge();
                            ESDData.AexGraphicDownload(imageItem, ref aexItem);
                        }
                    }
                    //for non-ESD data, no download is needed
                    else
                    {
                        // Non-online items map directly from the library entry: container path,
                        // index within it, and name.
                        aexItem.Path = imageItem.ContentPath;
                        aexItem.Index = imageItem.ContentIndex;
                        aexItem.Name = imageItem.Name;
                    }
                    if (aexItem != null)
                    {
                        selectedArray.Add(aexItem);
                    }
                }
                return selectedArray;
            }
        }
        public AEXLAXLocation SelectedItem
        {
            get
            {
                // With no selection an empty AEXLAXLocation is returned, not null; null is
                // returned only when an online download fails.
                AEXLAXLocation selectItem = new AEXLAXLocation();
                LibraryImageItem imageItem = this.ActivedListBox.SelectedItem as LibraryImageItem;
                if (imageItem != null)
                {
                    //Download graphic if it belongs to ESD database
                    if (_isOnlineContent)
                    {
                            ESDImgProcessor ESDImgDownload = new ESDImgProcessor();
                            string TempFileFullPath = string.Empty;
                            int size;
                            // Same extraction, download and logging steps as SelectedItems,
                            // applied to the single selected item.
                            if (ESDImgDownload.ExtractImageFromAex(imageItem.ContentPath.Replace(".aex", "") + "\\" + imageItem.Name, imageItem.ContentIndex, ref TempFileFullPath))
                            {
                                size = 0;
                                if (ESDImgDownload.GetGraphicFromWeb(TempFileFullPath, ref size) == false)
                                {
                                    this.CheckESDServerConnected();
                                    //'CheckESDServerConnected'- use this function to show a warning dialog to indicate customer that the server is not connected
                                    if (PAShell.Feature.UserExp.UserExp.IsEnabled)
                                    {
                                        string data = string.Format("File: {0}", TempFileFullPath);
                                        PAShell.Feature.UserExp.UserExp.Log(PAShell.Feature.UserExp.UEEventType.CommandWithContent, PAShell.Feature.UserExp.UEEvent.GRAPHIC_DOWNLOAD_FAILED, data);
                                    }
                                    // A failed download makes the whole property null; callers
                                    // such as lst_MouseDoubleClick only check for null before
                                    // calling Done.
                                    return null;
                                }
                                else
                                {
                                    if (PAShell.Feature.UserExp.UserExp.IsEnabled)
                                    {
                                        string data = string.Format("Size: {0}, File: {1}", size, TempFileFullPath);
                                        PAShell.Feature.UserExp.UserExp.Log(PAShell.Feature.UserExp.UEEventType.CommandWithContent, PAShell.Feature.UserExp.UEEvent.GRAPHIC_DOWNLOAD, data);
                                    }
                                }
                            }
                        // Reached when the download succeeded or when extraction returned false.
                        ESDBridge ESDData = new ESDBridge();
                        ESDData.AexGraphicDownload(imageItem, ref selectItem);
                    }
                    //for non ESD database, no download is needed
                    else
                    {
                        selectItem.Path = imageItem.ContentPath;
                        selectItem.Index = imageItem.ContentIndex;
                        selectItem.Name = imageItem.Name;
                    }                  
                }
                return selectItem;
            }
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            Done();
        }

        private void AddToFavorite(object sender, MouseButtonEventArgs e)
        {
            // Walks up the visual tree from the clicked heart image until a ListBoxItem is found
            // or the root is passed.
            Image img = sender as Image;
            if (img == null)
            {
                return;
            }
            DependencyObject tmp = img;
            ListBoxItem found = null;
            do
            {
                tmp = VisualTreeHelper.GetParent(tmp);
                if (tmp is ListBoxItem)
                {
                    found = tmp as ListBoxItem;
                }
            } while (found == null && tmp != null);
            if (found != null)
            {
                // Clicking an item outside the current selection replaces the selection with that
                // item, so the favorite flag goes to what the user clicked.
                if (!this._listboxMain.SelectedItems.Contains(found.DataContext))
                {
                    this._listboxMain.SelectedItem = found.DataContext;
                }
                // Each selected item is flagged and animated; favorites are saved once after the
                // loop.
                foreach (LibraryImageItem item in this._listboxMain.SelectedItems)
                {
                    item.IsFavorite = true;
                    //do animation of AddFavorite
                    DoAnimateAddFav(item);
                }
                ((BrowserHelper.TopRootCategory as DiskCategoryItem)).SaveFavorites();
            }
        }
        #region Animation of Adding clipart to Favorite pane
        private void DoAnimateAddFav(LibraryImageItem tii)
        {
            // No container exists for an item that is virtualized off screen, so no animation is
            // shown for it.
            UIElement container = this._listboxMain.ItemContainerGenerator.ContainerFromItem(tii) as UIElement;
            if (container == null)
            {
                return;
            }
            Visual visualSource = container;
            Visual visualDestination = this;
            // Both rectangles are transformed into window coordinates, which match the animation
            // canvas's coordinates in the usual layout.
            Rect bounds = VisualTreeHelper.GetDescendantBounds(visualSource);
            bounds = container.TransformToVisual(visualDestination).TransformBounds(bounds);
            Rect toBounds = VisualTreeHelper.GetDescendantBounds(this._btnSHFav);
            toBounds = this._btnSHFav.TransformToVisual(visualDestination).TransformBounds(toBounds);
            if (bounds.IsEmpty || toBounds.IsEmpty)
            {
                return; // don't show the animation for empty rectangle
            }
            Image flyingImage = new Image();
            flyingImage.Stretch = Stretch.Uniform;
            ListBoxItem lbi = container as ListBoxItem;
            // The flying image reuses the source of the element named "img" in the item's data
            // template.
            ContentPresenter cp = TemplateBrowser.FindVisualChild<ContentPresenter>(lbi);
            DataTemplate dt = cp.ContentTemplate;
            Image sourceImage = dt.FindName("img", cp) as Image;

            flyingImage.Source = sourceImage.Source;

            Storyboard sb = new Storyboard();
            // All four animations share the same half-second duration, moving left and top and
            // resizing width and height from the item to the favorites button.
            Duration duration = new Duration(TimeSpan.Parse("0:0:0.5"));
            DoubleAnimation anim = new DoubleAnimation();
            anim.From = bounds.Left;
            anim.To = toBounds.Left;
            anim.Duration = duration;
            Storyboard.SetTarget(anim, flyingImage);
            Storyboard.SetTargetProperty(anim, new PropertyPath(Canvas.LeftProperty));

            DoubleAnimation anim2 = new DoubleAnimation();
            anim2.From = bounds.Top;
            anim2.To = toBounds.Top;
            anim2.Duration = duration;
            Storyboard.SetTarget(anim2, flyingImage);
            Storyboard.SetTargetProperty(anim2, new PropertyPath(Canvas.TopProperty));

            DoubleAnimation anim3 = new DoubleAnimation();
            anim3.From = bounds.Width;
            anim3.To = toBounds.Width;
            anim3.Duration = duration;
            Storyboard.SetTarget(anim3, flyingImage);
            Storyboard.SetTargetProperty(anim3, new PropertyPath(FrameworkElement.WidthProperty));

            DoubleAnimation anim4 = new DoubleAnimation();
            anim4.From = bounds.Height;
            anim4.To = toBounds.Height;
            anim4.Duration = duration;
            Storyboard.SetTarget(anim4, flyingImage);
            Storyboard.SetTargetProperty(anim4, new PropertyPath(FrameworkElement.HeightProperty));

            // Add the storyboard -----------------------------------------
            sb.Children.Add(anim);
            sb.Children.Add(anim2);
            sb.Children.Add(anim3);
            sb.Children.Add(anim4);

            //Add onCompleted Callback of storyboard
            sb.Completed += AddFavAni_Completed;


            // The image is added just before the storyboard starts and is removed by
            // AddFavAni_Completed.
            this._animationLayer.Children.Add(flyingImage);

            sb.Begin();
        }

        private void AddFavAni_Completed(object sender, EventArgs e)
        {
            // Removes the oldest flying image. Because every animation lasts the same time, they
            // finish in the order they started: with three items animated together, each
            // completion removes the earliest image still shown.
            if (this._animationLayer.Children.Count > 0)
            {            
                this._animationLayer.Children.RemoveAt(0);
            }
        }
        #endregion Animation of Adding clipart to Favorite pane


        private void RemoveFavorite(object sender, MouseButtonEventArgs e)
        {
            RemoveFavorite();
        }

        private void RemoveFavorite()
        {
            // Clears the flag on the selected favorites, refreshes the list from the store and
            // saves; nothing is saved when nothing is selected.
            if (this._listboxFavorite != null && 0 < this._listboxFavorite.SelectedItems.Count)
            {
                foreach (LibraryImageItem item in this._listboxFavorite.SelectedItems)
                {
                    item.IsFavorite = false;
                }
                UpdateFavoriteList();
                (this.BrowserHelper.TopRootCategory as DiskCategoryItem).SaveFavorites();
            }
            // Returns to the main list once the last favorite has been removed.
            ShowMainListIfNoFavorites();
        }

        private void ShowHideFav_Click(object sender, RoutedEventArgs e)
        {
            // The list is refreshed before switching, and with no favorites the view stays on the
            // main list.
            if (this._gridFavorites.Visibility == Visibility.Hidden || this._gridFavorites.Visibility == Visibility.Collapsed)
            {
                this.UpdateFavoriteList();
                if (this._listboxFavorite.Items.Count != 0)
                    this.ShowFavoriteList();
            }
            else
            {
                this.ShowMainList();
            }
        }

        private void ShowMainListIfNoFavorites()
        {
            if (this._listboxFavorite.Items.Count == 0)
            {
                ShowMainList();
            }
        }

        private void ShowFavoriteList()
        {
            this._browserGrid.Visibility = Visibility.Collapsed;
            this._gridFavorites.Visibility = Visibility.Visible;
            this.searchPane.Visibility = Visibility.Collapsed;
            this._btnSHFav.ToolTip = "Show All Projects";
            this._btnSHFav.ToolTip = "Show All Projects";
            // Clears any old favorite selection so that a stale choice is not carried into Done.
            this._listboxFavorite.SelectedItem = null;
            btnRmvAllFav.Visibility = Visibility.Visible;
            btnRmvFav.Visibility = Visibility.Visible;
        }

        private void ShowMainList()
        {
            this._browserGrid.Visibility = Visibility.Visible;
            this._gridFavorites.Visibility = Visibility.Collapsed;
            this.searchPane.Visibility = Visibility.Visible;
            this._btnSHFav.ToolTip = "Show Favorites";
            btnRmvAllFav.Visibility = Visibility.Collapsed;
            btnRmvFav.Visibility = Visibility.Collapsed;
        }

        private void UpdateFavoriteList()
        {
            // Rebuilds the favorites list from the root category's stored favorites after any
            // change to a flag.
            this._listboxFavorite.ItemsSource = (this.BrowserHelper.TopRootCategory as DiskCategoryItem).GetFavorites();
        }

        private void RemoveFav_Click(object sender, RoutedEventArgs e)
        {
            if (this._listboxFavorite.SelectedItems.Count < 1)
            {
                // Warns the user instead of silently doing nothing when no favorite is selected.
                StyleMessageBox.Show(this, App.StrDict["strSelectItemToRemove"]);
                return;
            }
            RemoveFavorite();
        }

        private void RemoveAllFav_Click(object sender, RoutedEventArgs e)
        {
            // Clears every favorite shown, not just the selected ones, then refreshes, saves and
            // returns to the main list.
            foreach (LibraryImageItem item in this._listboxFavorite.Items)
            {
                item.IsFavorite = false;
            }
            UpdateFavoriteList();
            (this.BrowserHelper.TopRootCategory as DiskCategoryItem).SaveFavorites();
            ShowMainListIfNoFavorites();
        }

        private void OnFavListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _favLimitSelection.DoLimit();
        }

        private void Done()
        {
            // Modaless mode hides the window and inserts the graphics through the shell. Modal
            // mode only sets DialogResult, and the caller reads the selection afterwards.
            if (this.IsModaless)
            {
                this.Hide();
                if (this.SelectedItems.Count > 0)
                {
                    this._theShell.InsertLibraryItem(this.SelectedItems);

                    if (PAShell.Feature.UserExp.UserExp.IsEnabled)
                    {
                        PAShell.Feature.UserExp.UEEvent evt = Feature.UserExp.UEEvent.Ignorable;
                        string contentData = "";
                        // The graphics-root prefix is only stripped when the title is the
                        // graphic-insert title. Otherwise contentData stays empty, StartsWith("")
                        // is true, and Substring(0) keeps the whole path.
                        if (this.Title == App.StrDict["strWndTitleInsertGraphic"])
                        {
                            evt = PAShell.Feature.UserExp.UEEvent.GRAPHIC_ADDFROMLIBRARY;
                            contentData = PASystem.ConfigReader.GetConfigValue(
                                PASystem.ConfigReader.GraphicsKey) as string;
                        }
                        foreach (AEXLAXLocation item in this.SelectedItems)
                        {
                            // With contentData "Lib\" and a path "Lib\Animals.aex", the logged
                            // value is "AEX: Animals.aex".
                            string itemData = string.Format("AEX: {0}, Name: {1}",
                            item.Path.StartsWith(contentData) ? item.Path.Substring(contentData.Length) : item.Path,
                            item.Name);
                            PAShell.Feature.UserExp.UserExp.Log(
                                PAShell.Feature.UserExp.UEEventType.CommandWithContent,
                                evt,
                                itemData);
                        }
                    }
                }
            }
            else
            {
                this.DialogResult = true;
            }
            // The current category path is remembered as the last opened library path, but only
            // when confirming from the main list.
            if (!this.IsFavoriteView && this.SelectedItems.Count > 0
                && this.CategoryList.SelectedItem is CategoryItem)
            {
                CategoryItem item = this.CategoryList.SelectedItem as CategoryItem;
                PAShell.Properties.Settings.Default.LastGraphicLibraryOpenPath = item.Path;
            }        
        }

        private bool IsFavoriteView
        {
            get
            {
                // Favorites mode is detected from the grid's visibility alone; ShowFavoriteList
                // and ShowMainList are the only places in this window that change it.
                return this._gridFavorites.Visibility == Visibility.Visible;
            }
        }

        private ListBox ActivedListBox
        {
            get
            {
                // Selection, dragging and zoom scrolling all work on whichever list is showing.
                if (IsFavoriteView)
                {
                    return this._listboxFavorite;
                }
                else
                {
                    return this._listboxMain;
                }
            }
        }

        private void zoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Keeps the selected item in view after the tile size changes.
            if (this.ActivedListBox.SelectedItem != null)
            {
                this.ActivedListBox.ScrollIntoView(this.ActivedListBox.SelectedItem);
            }
        }

        private void btnAd_Click(object sender, RoutedEventArgs e)
        {
            // Hands a fixed web address to Process.Start, which opens it with the system's default
            // handler.
            System.Diagnostics.Process.Start("http://www.vendor.example/redirect?redirectcode=20100614104616342");
        }

        private void OnHelp(object sender, RoutedEventArgs e)
        {
            Win32Helpers.ShowContextHelp(this, this.HelpID);
        }

        private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Help is always available, and marking the event handled stops it from being routed
            // any further.
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Win32Helpers.ShowContextHelp(this, this.HelpID);
            e.Handled = true;
        }

        private void lst_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsFavoriteView)
            {
                // Only the list being shown is limited.
                _favLimitSelection.DoLimit();
            }
            else
            {
                _mainLimitSelection.DoLimit();
            }
        }

        private void DownloadOpen(object sender, MouseButtonEventArgs e)
        {
            // Always works on the main list, whichever view is showing.
            ListBox lst = _listboxMain;

            if (lst.SelectedItem != null)
            {
                LibraryImageItem lii = lst.SelectedItem as LibraryImageItem;

                // Loads the thumbnail synchronously under a wait cursor; the cursor is restored
                // only if LoadThumbnail returns normally.
                if (!lii.IsThumbnailReady)
                {
                    Cursor old = Cursor;

                    Cursor = Cursors.Wait;
                    lii.LoadThumbnail();
                    Cursor = old;
                }
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape goes through Close, so a modaless window is hidden rather than closed.
            if (e.Key == Key.Escape)
            {
                Close();
                e.Handled = true;
            }
        }

        private void _listboxMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the selection visible after resizing the main list; the favorites list has a
            // matching handler below.
            if (this._listboxMain.SelectedItem != null)
            {
                this._listboxMain.ScrollIntoView(this._listboxMain.SelectedItem);
            }
        }

        private void _listboxFavorite_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this._listboxFavorite.SelectedItem != null)
            {
                this._listboxFavorite.ScrollIntoView(this._listboxFavorite.SelectedItem);
            }
        }
        #endregion
    }
}
