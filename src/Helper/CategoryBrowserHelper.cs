/*
 * Drives a template browser built from a category tree, a breadcrumb list, a thumbnail list and a
 * search box, all handed in by the caller. Every category change, whether from a tree click, a
 * search or code, goes out as the routed ChangeBrowserCategoryCommand on the command target. Its
 * handler asks the navigation helper to navigate, and ChangingCategory, which runs only as that
 * helper's CustomChangingCategory callback, rebuilds the breadcrumb, syncs the tree, resets the
 * search text and refills the list. Search text and the all/selected combo box refill the list
 * through the same UpdateListBox path. In designer mode, template results are cut down to allowed
 * digit prefixes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Telranix.ContentBrowser.Extension;
using Telranix.ContentBrowser.Extension.TemplateItems;
using MonetEngine.Controller;

namespace PAShell.Helper
{
    /// <summary>
    /// Has no UI of its own: it attaches handlers to the controls given to its constructor and
    /// keeps the current breadcrumb path in _breadcrumbList. Handlers that set control state in
    /// code detach themselves first, so that change does not loop back through the navigation path.
    /// </summary>
    public class CategoryBrowserHelper
    {
        /// <summary>
        /// Signature of CategoryChanging, which is raised after a category change has refreshed all
        /// the controls.
        /// </summary>
        public delegate void CategoryChangedDelegate(ContentBroswer.Core.CategoryItem cate);

        /// <summary>
        /// Called with true to show the pane that offers a search of the whole library, and with
        /// false to hide it.
        /// </summary>
        public delegate void DisplaySearchAllPaneCallback(bool show);

        /// <summary>
        /// When true, the search box and combo box start hidden and are hidden again at the root,
        /// and the search-all pane is never shown.
        /// </summary>
        protected bool _isLargeLibrary;
        /// <summary>
        /// Every Execute of the category command targets this control, and its CommandBindings hold
        /// the handlers that carry out the command.
        /// </summary>
        protected System.Windows.Controls.ContentControl _commandTarget;
        protected ContentBroswer.Core.CategoryItem _topRootCategory;
        /// <summary>
        /// Created once in the static constructor and shared by all instances; each instance adds
        /// its own binding on its own command target.
        /// </summary>
        public static RoutedCommand ChangeBrowserCategoryCommand { get; private set; }

        /// <summary>
        /// Invoked without a null check whenever UpdateListBox runs a search or a full listing, so
        /// it must be assigned before the first category change or search.
        /// </summary>
        public DisplaySearchAllPaneCallback DisplaySearchAllPane;


        protected CategoryNavigationHelper _navigationHelper;
        protected ListBox _contentListBox;
        protected TreeView _categoryTreeView;
        protected ListBox _breadcrumbListBox;
        protected System.Windows.Controls.Image _imageLogo;
        protected TextBox _searchTextBox;
        protected ComboBox _searchComboBox;
        protected TextBlock _searchResult;
        /// <summary>
        /// Called after every list refill to get the thumbnail size index that is stamped on each
        /// listed item.
        /// </summary>
        protected GetThumbnailSizeCallback _getSizeCallback;
        protected DoCheckAdCallback _checkAdCallback;

        static CategoryBrowserHelper()
        {
            ChangeBrowserCategoryCommand = new RoutedCommand("ChangeBrowserCategoryCommand", typeof(ApplicationCommands));
        }

        private CategoryChangedDelegate _categoryChanging;

        /// <summary>
        /// The custom accessors build the new delegate and swap it in with
        /// Interlocked.CompareExchange, retrying if another thread changed the field between the
        /// read and the swap, so concurrent subscribe and unsubscribe calls are not lost.
        /// </summary>
        public event CategoryChangedDelegate CategoryChanging
        {
            add
            {
                while (true)
                {
                    var current = _categoryChanging;
                    var combined = (CategoryChangedDelegate)Delegate.Combine(current, value);

                    if (System.Threading.Interlocked.CompareExchange(ref _categoryChanging, combined, current) == current)
                        return;
                }
            }
            remove
            {
                while (true)
                {
                    var current = _categoryChanging;
                    var removed = (CategoryChangedDelegate)Delegate.Remove(current, value);

                    if (System.Threading.Interlocked.CompareExchange(ref _categoryChanging, removed, current) == current)
                        return;
                }
            }
        }

        /// <summary>
        /// Order matters here: TopRootCategory must be set before the tree gets it as its only item
        /// and before it becomes the navigation helper's home, and ChangingCategory is hooked to
        /// the helper before SetHomeCategory is called.
        /// </summary>
        public CategoryBrowserHelper(System.Windows.Controls.ContentControl commandTarget,
             ContentBroswer.Core.CategoryItem rootCategory,
             ListBox contentList,
             TreeView categoryTree,
             TextBlock searchResult,
             ListBox breadcrumbList,
             GetThumbnailSizeCallback getSizeCallback,
             DoCheckAdCallback checkAdCallback,
             System.Windows.Controls.Image imageLogo,
             TextBox searchTextBox,
             ComboBox searchComboBox,
             bool isLargeLibrary)
        {
            _commandTarget = commandTarget;
            TopRootCategory = rootCategory;
            AddCommandBinding(ChangeBrowserCategoryCommand, ChangeBrowserCategoryCommand_CanExecute, ChangeBrowserCategoryCommand_Executed);

            _contentListBox = contentList;
            _searchResult = searchResult;
            _categoryTreeView = categoryTree;
            _breadcrumbListBox = breadcrumbList;
            _breadcrumbListBox.LayoutUpdated += new EventHandler(_breadcrumbListBox_LayoutUpdated);
            _getSizeCallback = getSizeCallback;
            _checkAdCallback = checkAdCallback;
            _imageLogo = imageLogo;
            _searchTextBox = searchTextBox;
            _searchTextBox.TextChanged += new System.Windows.Controls.TextChangedEventHandler(_searchTextBox_TextChanged);
            _searchTextBox.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(_searchTextBox_GotKeyboardFocus);
            _searchTextBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(_searchTextBox_LostKeyboardFocus);
            _searchTextBox.MouseEnter += new MouseEventHandler(_searchTextBox_MouseEnter);
            _searchTextBox.MouseLeave += new MouseEventHandler(_searchTextBox_MouseLeave);

            _searchComboBox = searchComboBox;
            // Index 0 means the whole library and index 1 means the current category;
            // UpdateListBox, the text handler and UpdateSearchOption all rely on these positions.
            _searchComboBox.Items.Add(App.StrDict["strAll"]);
            _searchComboBox.Items.Add(App.StrDict["strSelected"]);
            _searchComboBox.SelectedIndex = 1;
            _searchComboBox.SelectionChanged += new SelectionChangedEventHandler(_searchComboBox_SelectionChanged);
            _categoryTreeView.Items.Add(TopRootCategory);
            _categoryTreeView.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(_categoryTreeView_SelectedItemChanged);
            _categoryTreeView.Loaded += new RoutedEventHandler(_categoryTreeView_Loaded);
            _categoryTreeView.PreviewMouseDoubleClick += new MouseButtonEventHandler(_categoryTreeView_PreviewMouseDoubleClick);
            // Registered through AddHandler so that Expanded events bubbling up from any nested
            // TreeViewItem reach the handler, not only the root's.
            _categoryTreeView.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(_categoryTreeView_TreeViewItemExpanded));
            NavigationHelper.CustomChangingCategory += new CategoryNavigationHelper.ChangeCategoryDelegate(ChangingCategory);
            NavigationHelper.SetHomeCategory(TopRootCategory);

            _isLargeLibrary = isLargeLibrary;
            if (_isLargeLibrary)
            {
                _searchTextBox.Visibility = Visibility.Collapsed;
                _searchComboBox.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Marks a double-click as handled when HitTestOnType reports the root item as the element
        /// hit, so the root's own handling never sees it; double-clicks on other items pass
        /// through.
        /// </summary>
        void _categoryTreeView_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The container is null until the generator has created it, and then the handler does
            // nothing.
            TreeViewItem rootTreeItem = _categoryTreeView.ItemContainerGenerator.ContainerFromItem(TopRootCategory) as TreeViewItem;

            if (rootTreeItem != null)
            { 
            if (HitTestOnType<TreeViewItem>.GetFindTypeElement(e, rootTreeItem) == rootTreeItem)
                e.Handled = true;
            }
        }

        void _categoryTreeView_TreeViewItemExpanded(object sender, RoutedEventArgs e)
        {
            //Get the expanded item.
            TreeViewItem containerControl = e.OriginalSource as TreeViewItem;
            if (containerControl == null) return;

            int itemCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(containerControl);
            // Walks from the last child to the first, so the first child is brought into view last
            // and wins if they do not all fit.
            for (int i = itemCount - 1; i >= 0; --i)//if expand a parent, we only want to display its children as more as possible.
            {
                DependencyObject o = System.Windows.Media.VisualTreeHelper.GetChild(containerControl, i);
                (o as FrameworkElement).BringIntoView();
            }
        }

        /// <summary>
        /// Hides the root item's Expander toggle after the tree has loaded, so the root cannot be
        /// collapsed from the toggle.
        /// </summary>
        void _categoryTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            TreeViewItem rootTreeItem = _categoryTreeView.ItemContainerGenerator.ContainerFromItem(TopRootCategory) as TreeViewItem;
            if (rootTreeItem != null)
            {
                var toggle = rootTreeItem.Template.FindName("Expander", rootTreeItem) as ToggleButton;

                if (toggle != null && toggle.Visibility != Visibility.Collapsed)
                {
                    toggle.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Every tree selection is turned into the category command. In a large library, below the
        /// root only the search box comes back; the combo box stays hidden.
        /// </summary>
        void _categoryTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ContentBroswer.Core.CategoryItem categoryItem = e.NewValue as ContentBroswer.Core.CategoryItem;
            ChangeBrowserCategoryCommand.Execute(categoryItem, _commandTarget);
            if (_isLargeLibrary)
            {
                if(categoryItem == TopRootCategory)
                {
                    _searchTextBox.Visibility = Visibility.Collapsed;
                    _searchComboBox.Visibility = Visibility.Collapsed;
                }
                else
                     _searchTextBox.Visibility = Visibility.Visible;
            }
        }

        private void CheckingAd(ContentBroswer.Core.CategoryItem ciNew)
        {
            bool isList = false;
            if (isList)
                if (_checkAdCallback != null) _checkAdCallback(ciNew);
        }


        /// <summary>
        /// Navigates first, then scans the refreshed list for the entry whose ContentIndex equals
        /// the given item's and whose ContentPath matches it ignoring case. The first such entry is
        /// selected and scrolled to. The given item and every listed item are cast to
        /// DiskContentItem.
        /// </summary>
        public void SelectContentItem(ContentBroswer.Core.CategoryItem categoryItem, ContentBroswer.Core.ContentItem imageItem)
        {
            ChangeBrowserCategoryCommand.Execute(categoryItem, _commandTarget);

            if (imageItem != null && _contentListBox.ItemsSource != null)
            {
                int index = (imageItem as Telranix.ContentBrowser.Extension.DiskContentItem).ContentIndex;
                string path = (imageItem as Telranix.ContentBrowser.Extension.DiskContentItem).ContentPath;
                path = path.ToLower();
                foreach (ContentBroswer.Core.ContentItem item in _contentListBox.ItemsSource)
                {
                    int itemIndex = (item as DiskContentItem).ContentIndex;
                    string itemPath = (item as DiskContentItem).ContentPath;
                    itemPath = itemPath.ToLower();
                    if (itemIndex == index && itemPath == path)
                    {
                        _contentListBox.SelectedItem = item;
                        _contentListBox.ScrollIntoView(item);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing on a null or empty list. With a single crumb, both styles apply to the same
        /// button: it is highlighted and its left arrow is hidden.
        /// </summary>
        public static void RestyleBreadcrumbList(ObservableCollection<ContentBroswer.Core.CategoryItem> breadcrumbList, ListBox breadcrumbListBox)
        {
            if (breadcrumbList != null && breadcrumbList.Count > 0)
            {

                OutstandLastCrumb(breadcrumbList, breadcrumbListBox);
                ModifyHomeCrumb(breadcrumbList, breadcrumbListBox);
            }
        }

        /// <summary>
        /// LayoutUpdated fires on many layout passes, and the restyle is repeated each time. Crumb
        /// buttons that have no container yet are skipped and get styled on a later pass.
        /// </summary>
        void _breadcrumbListBox_LayoutUpdated(object sender, EventArgs e)
        {
            RestyleBreadcrumbList(_breadcrumbList, _breadcrumbListBox);
        }

        /// <summary>
        /// Paints the left arrow, middle block and right arrow of the last crumb with the
        /// MouseOverCrumbBrushKey brush. Nothing changes unless all three template parts and the
        /// brush are found.
        /// </summary>
        private static void OutstandLastCrumb(ObservableCollection<ContentBroswer.Core.CategoryItem> breadcrumbList, ListBox breadcrumbListBox)
        {
            ContentBroswer.Core.CategoryItem ci = breadcrumbList[breadcrumbList.Count - 1];
            Button crumbButton = FindCrumbButton(ci, breadcrumbListBox);
            if (crumbButton != null)
            {
                System.Windows.Shapes.Path leftPath = crumbButton.Template.FindName("leftArrow", crumbButton) as System.Windows.Shapes.Path;
                System.Windows.Shapes.Path midPath = crumbButton.Template.FindName("middleBlock", crumbButton) as System.Windows.Shapes.Path;
                System.Windows.Shapes.Path rightPath = crumbButton.Template.FindName("rightArrow", crumbButton) as System.Windows.Shapes.Path;
                if (Application.Current != null)
                {
                    // FindResource throws when the key cannot be resolved, so that resource must
                    // exist once an application is running.
                    Brush brush = Application.Current.FindResource("MouseOverCrumbBrushKey") as Brush;
                    if (leftPath != null && midPath != null && rightPath != null && brush != null)
                    {
                        leftPath.Fill = midPath.Fill = rightPath.Fill = brush;
                    }
                }
            }
        }
        /// <summary>
        /// Collapses the left arrow of the first crumb so the home crumb has no arrow pointing into
        /// it.
        /// </summary>
        private static void ModifyHomeCrumb(ObservableCollection<ContentBroswer.Core.CategoryItem> breadcrumbList, ListBox breadcrumbListBox)
        {
            ContentBroswer.Core.CategoryItem ci = breadcrumbList[0];
            Button crumbButton = FindCrumbButton(ci, breadcrumbListBox);
            if (crumbButton != null)
            {
                System.Windows.Shapes.Path leftPath = crumbButton.Template.FindName("leftArrow", crumbButton) as System.Windows.Shapes.Path;
                if (leftPath != null) leftPath.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Goes from the item to its ListBoxItem container, then to the first ContentPresenter
        /// inside it, then to the element named _crumbButton in that presenter's DataTemplate. It
        /// returns null if any step is missing, and the cast throws if the named element is not a
        /// Button.
        /// </summary>
        private static Button FindCrumbButton(ContentBroswer.Core.CategoryItem rightMostItem, ListBox breadcrumbListBox)
        {
            // Get the ListBoxItem corresponding to the object bound to the ListBox.
            if (rightMostItem != null)
            {
                DependencyObject item = breadcrumbListBox.ItemContainerGenerator.ContainerFromItem(rightMostItem);
                if (item != null)
                {
                    ListBoxItem obj = item as ListBoxItem;
                    if (obj != null)
                    {
                        // Get the ContentPresenter of the ListBoxItem
                        ContentPresenter presenter = FindVisualChild<ContentPresenter>(obj);
                        if (presenter != null)
                        {
                            // Get the DataTemplate of the ContentPresenter
                            DataTemplate crumbTemplate = presenter.ContentTemplate;
                            if (crumbTemplate != null)
                            {
                                // Find the Button of the DataTemplate
                                Button button = (Button)crumbTemplate.FindName("_crumbButton",presenter);
                                return button;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A depth-first, pre-order search that returns the first visual descendant of the
        /// requested type, or null if none is found.
        /// </summary>
        private static childItem FindVisualChild<childItem>(DependencyObject obj)
                            where childItem : DependencyObject
        {
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }


        /// <summary>
        /// ItemsSource is detached while the collection is rebuilt, so the list box does not react
        /// to each Clear and Insert. Walking up through Parent and inserting at the front puts the
        /// root first: Birthday under Cards under the root becomes [root, Cards, Birthday]. A null
        /// item leaves the trail empty.
        /// </summary>
        private void UpdateBreadcrumb(ContentBroswer.Core.CategoryItem item)
        {
            _breadcrumbListBox.ItemsSource = null;
            _breadcrumbList.Clear();

            for (; item != null; item = item.Parent)
            {
                _breadcrumbList.Insert(0, item);
            }

            _breadcrumbListBox.ItemsSource = _breadcrumbList;
        }


        /// <summary>
        /// The same collection is read by the LayoutUpdated restyle, so it always holds the trail
        /// currently shown.
        /// </summary>
        protected ObservableCollection<ContentBroswer.Core.CategoryItem> _breadcrumbList = new ObservableCollection<ContentBroswer.Core.CategoryItem>();

        /// <summary>
        /// Runs only as the navigation helper's CustomChangingCategory callback. The search text is
        /// reset before the list is refilled with no keyword, and the combo box is matched to the
        /// new category afterwards. Subscribers are notified only after the AutoPauseCommand scope
        /// has been disposed.
        /// </summary>
        private void ChangingCategory(ContentBroswer.Core.CategoryItem ci)
        {
            using (new PAShell.Commands.AutoPauseCommand())
            {
                UpdateBreadcrumb(ci);
                UpdateTreeViewSelection(ci);

                ResetSearchString();

                UpdateListBox(ci);
                CheckingAd(ci);

                UpdateSearchOption(ci);
            }

            if (_categoryChanging != null)
            {
                _categoryChanging(ci);
            }
        }

        /// <summary>
        /// The placeholder text; search handlers compare the box text with it to tell the hint from
        /// a real keyword.
        /// </summary>
        private readonly string SearchHint = PAShell.App.StrDict["strSearchHint"];
        /// <summary>
        /// The keyword is read before navigating, because navigating to the root resets the box to
        /// the hint unless the box has focus. The list is then refilled from the root with that
        /// keyword.
        /// </summary>
        public void SearchAll()
        {
            string keyword = _searchTextBox.Text;
            if (NavigationHelper.CurrentCategory != TopRootCategory)
            {
                ChangeBrowserCategoryCommand.Execute(TopRootCategory, _commandTarget);
            }

            UpdateListBox(TopRootCategory, keyword, true);
        }

        /// <summary>
        /// Keeps the combo box in step with the category: All at the root and Selected elsewhere.
        /// The handler is detached during the change so that it does not rerun the search.
        /// </summary>
        private void UpdateSearchOption(ContentBroswer.Core.CategoryItem ci)
        {
            if (ci == TopRootCategory && _searchComboBox.SelectedIndex == 1)
            {
                _searchComboBox.SelectionChanged -= _searchComboBox_SelectionChanged;
                _searchComboBox.SelectedIndex = 0;
                _searchComboBox.SelectionChanged += _searchComboBox_SelectionChanged;
            }
            else if (ci != TopRootCategory && _searchComboBox.SelectedIndex == 0)
            {
                _searchComboBox.SelectionChanged -= _searchComboBox_SelectionChanged;
                _searchComboBox.SelectedIndex = 1;
                _searchComboBox.SelectionChanged += _searchComboBox_SelectionChanged;
            }
        }



        /// <summary>
        /// Ignores the hint and empty text. Otherwise it reruns the text-change search, which jumps
        /// to the root when All is chosen, then writes the keyword back because that navigation may
        /// have replaced it with the hint.
        /// </summary>
        private void _searchComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string keyword = _searchTextBox.Text;
            if (SearchHint == keyword || String.IsNullOrEmpty(keyword)) return;

            _searchTextBox_TextChanged(null, null);
            SetSearchString(keyword);
        }

        /// <summary>
        /// Leaves the text alone while the box has focus, so a category change does not wipe what
        /// the user is typing.
        /// </summary>
        private void ResetSearchString()
        {
            if (_searchTextBox.IsFocused) return;
            SetSearchString(SearchHint);
        }

        /// <summary>
        /// Detaches TextChanged while writing, so setting the hint or a keyword in code never
        /// starts a search.
        /// </summary>
        private void SetSearchString(string txt)
        {
            _searchTextBox.TextChanged -= _searchTextBox_TextChanged;
            _searchTextBox.Text = txt;
            _searchTextBox.TextChanged += _searchTextBox_TextChanged;
        }

        private void _searchTextBox_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Puts the hint back when the box is left empty.
        /// </summary>
        private void LostFocusSearchTextBox()
        {
            if (string.IsNullOrEmpty(_searchTextBox.Text))
            {
                SetSearchString(SearchHint);
            }
        }

        private void _searchTextBox_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            FocusSearchTextBox();
            e.Handled = true;
        }

        /// <summary>
        /// Clears the hint so the user starts typing into an empty box; real text is instead
        /// selected, so typing replaces it. The box is focused in both cases.
        /// </summary>
        private void FocusSearchTextBox()
        {
            if (_searchTextBox.Text == SearchHint)
            {
                SetSearchString(null);
            }
            else
            {
                _searchTextBox.SelectAll();
            }
            _searchTextBox.Focus();
        }

        /// <summary>
        /// Only marks the event as handled; the box keeps whatever text it had.
        /// </summary>
        private void _searchTextBox_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            e.Handled = true;
        }

        private void _searchTextBox_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            FocusSearchTextBox();
            e.Handled = true;
        }


        /// <summary>
        /// With All selected, it moves to the root before searching, so the whole library is
        /// searched. The box has focus while the user types, so the text reset during that
        /// navigation leaves the keyword in place.
        /// </summary>
        private void _searchTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string keyword = _searchTextBox.Text;
            if (_searchComboBox.SelectedIndex == 0 && NavigationHelper.CurrentCategory != TopRootCategory)
            {
                ChangeBrowserCategoryCommand.Execute(TopRootCategory, _commandTarget);
            }

            ContentBroswer.Core.CategoryItem ci = NavigationHelper.CurrentCategory;
            if (ci != null)
                UpdateListBox(ci, keyword, true);
        }


        /// <summary>
        /// Null or empty keyword lists the whole category; a keyword of one or two characters
        /// empties the list without searching; three or more characters run a search. For example,
        /// "ca" clears the list and "car" calls GetSearchResult("car").
        /// </summary>
        private void UpdateListBox(ContentBroswer.Core.CategoryItem item, string keyword = null, bool isSearching = false)
        {
            List<ContentBroswer.Core.ContentItem> result = null;
            if (String.IsNullOrEmpty(keyword) || keyword.Length > 2)
            {
                result = item == null ? null : item.GetSearchResult(keyword);

                // Only template categories go through the designer-mode prefix filter; other
                // categories list their results unfiltered.
                if (item is TemplateCategoryItem)
                    result = ApplyFilter(result);

                // Shows the no-results text only for a search or listing that actually ran and
                // came back empty.
                if (result.Count == 0)
                    _searchResult.Visibility = Visibility.Visible;
                else
                    _searchResult.Visibility = Visibility.Collapsed;

                // The search-all pane is offered only for a real search below the root and never
                // in a large library.
                if (item != TopRootCategory && keyword != null && keyword.Length > 2 && !_isLargeLibrary)
                {
                    DisplaySearchAllPane(true);
                }
                else
                {
                    DisplaySearchAllPane(false);
                }

            }
            else
            {
                _searchResult.Visibility = Visibility.Collapsed;
            }

            // In the short-keyword case result is still null, so the list is emptied.
            _contentListBox.ItemsSource = result;
            if( _imageLogo != null)
                _imageLogo.Visibility = Visibility.Hidden;
            if (_contentListBox != null && _getSizeCallback != null)
            {
                // The typed foreach casts every listed item to TemplateImageItem; the loop stops
                // at the first null item.
                foreach (TemplateImageItem item1 in _contentListBox.Items)
                {
                    if (item1 == null)
                        break;
                    item1.ThumbnailSizeIndex = _getSizeCallback();


                }
            }
        }

        /// <summary>
        /// Outside designer mode the list is returned unchanged. In designer mode only
        /// TemplateImageItems whose DigitPrefix is in the allowed set are kept. With allowed
        /// prefixes {"10"}, an item with prefix "10" stays, while items with prefix "20", a null
        /// prefix, or of another type are dropped.
        /// </summary>
        private List<ContentBroswer.Core.ContentItem> ApplyFilter(List<ContentBroswer.Core.ContentItem> result)
        {
            if(UserPreferenceController.ApplicationDesignerMode == false)
                return result ;
            Dictionary<String, Boolean> dict = new Dictionary<String, Boolean>();

            foreach (DigitPrefixEntry entry in GlobalContext.DigitPrefixEntries)
            {
                if (entry.IsAllowed == true)
                {
                    dict.Add(entry.Prefix, true);
                }
            }

            List<ContentBroswer.Core.ContentItem> newResult = new List<ContentBroswer.Core.ContentItem>();
            try
            {
                foreach (ContentBroswer.Core.ContentItem e in result)
                {
                    TemplateImageItem ti = e as TemplateImageItem;
                    if (ti != null && ti.DigitPrefix != null && dict.ContainsKey(ti.DigitPrefix) == true)
                        newResult.Add(ti);
                }
            }
            catch (Exception)
            {}

            return newResult;
        }

        /// <summary>
        /// Returns the ancestor that sits directly under the topmost category: Birthday under Cards
        /// under the root gives Cards, and Cards itself gives Cards. The root and null both give
        /// null.
        /// </summary>
        private ContentBroswer.Core.CategoryItem GetFirstLevel(ContentBroswer.Core.CategoryItem ci)
        {
            ContentBroswer.Core.CategoryItem temp = ci;
            if (temp == null || temp.Parent == null)
                return null;
            while (temp.Parent.Parent != null)
            {
                temp = temp.Parent;
            }
            return temp;
        }
        /// <summary>
        /// Descends from the root's children, at each level taking the first child whose lowercased
        /// Path starts the lowercased input. It stops when no child matches or when a leaf is
        /// reached. With "C:\Lib\Cards\Birthday" it returns Birthday if both levels match, or null
        /// if no first-level child matches.
        /// </summary>
        protected ContentBroswer.Core.CategoryItem GetBreadcurmItemFromPath(string path)
        {
            List<ContentBroswer.Core.CategoryItem> children = TopRootCategory.CategoryChildren;
            ContentBroswer.Core.CategoryItem matched = null;
            string parent = path.ToLower();

            while (children != null)
            {
                List<ContentBroswer.Core.CategoryItem> saved = children;
                if (children.Count <= 0) break;
                foreach (ContentBroswer.Core.CategoryItem item in children)
                {
                    if (parent.StartsWith(item.Path.ToLower()))
                    {
                        matched = item;
                        children = item.CategoryChildren;
                        break;
                    }
                }

                if (saved == children)
                    break;
            }
            return matched;
        }

        #region Navigation

        /// <summary>
        /// Created on first access; the constructor already uses it to hook ChangingCategory and to
        /// set the home category.
        /// </summary>
        public CategoryNavigationHelper NavigationHelper
        {
            get
            {
                if (_navigationHelper == null)
                {
                    _navigationHelper = new CategoryNavigationHelper(_commandTarget);
                }
                return _navigationHelper;
            }
        }


        /// <summary>
        /// Uses the same descent as GetBreadcurmItemFromPath but compares case-sensitively,
        /// recurses instead of looping, and returns the starting item rather than null when no
        /// child matches.
        /// </summary>
        private ContentBroswer.Core.CategoryItem FindCategoryFromPath(string srcPath, ContentBroswer.Core.CategoryItem startFromItem)
        {
            ContentBroswer.Core.CategoryItem tmp = null;
            foreach (ContentBroswer.Core.CategoryItem item in startFromItem.CategoryChildren)
            {
                if (srcPath.StartsWith(item.Path))
                {
                    tmp = item;
                    break;
                }
            }

            if (tmp != null)
                return FindCategoryFromPath(srcPath, tmp);
            return startFromItem;
        }
        /// <summary>
        /// Returns early if the item is already selected. Otherwise it expands every ancestor and,
        /// for the root, the root itself, so the selected item can be shown. Selection is set with
        /// the handler detached so it does not fire the category command again. Every category here
        /// is cast to DiskCategoryItem.
        /// </summary>
        public void UpdateTreeViewSelection(ContentBroswer.Core.CategoryItem item)
        {
            if (item == null || (item as DiskCategoryItem).IsSelected == true)
                return;

            for (ContentBroswer.Core.CategoryItem ci = item.Parent; ci != null; ci = ci.Parent)
            {
                (ci as DiskCategoryItem).IsExpanded = true;
            }
            if (item == TopRootCategory && (item as DiskCategoryItem).IsExpanded == false)
            {
                (item as DiskCategoryItem).IsExpanded = true;
            }
            _categoryTreeView.SelectedItemChanged -= _categoryTreeView_SelectedItemChanged;
            (item as DiskCategoryItem).IsSelected = true;
            _categoryTreeView.SelectedItemChanged += _categoryTreeView_SelectedItemChanged;
        }
        public ContentBroswer.Core.CategoryItem TopRootCategory { get; private set; }


        public delegate void DoCheckAdCallback(ContentBroswer.Core.CategoryItem newCate);
        public delegate int GetThumbnailSizeCallback();

        /// <summary>
        /// The binding goes on the command target, so the command only reaches these handlers when
        /// it is executed with that target.
        /// </summary>
        private void AddCommandBinding(ICommand command, CanExecuteRoutedEventHandler canExecute, ExecutedRoutedEventHandler executed)
        {
            _commandTarget.CommandBindings.Add(new CommandBinding(command, executed, canExecute));
        }

        /// <summary>
        /// Always allowed, so Execute never does nothing on that account.
        /// </summary>
        private void ChangeBrowserCategoryCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// Executing with the current category is a no-op. Any other category, including null, is
        /// passed to the navigation helper.
        /// </summary>
        void ChangeBrowserCategoryCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ContentBroswer.Core.CategoryItem item = e.Parameter as ContentBroswer.Core.CategoryItem;
            if (item == NavigationHelper.CurrentCategory)
            {
                return;
            }
            NavigationHelper.Navigate(item, true);
        }
        #endregion

    }
}
