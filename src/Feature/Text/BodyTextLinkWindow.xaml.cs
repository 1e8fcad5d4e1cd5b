/*
 * Runs a modal dialog for choosing which body text to link the current body text to. The tree is
 * bound to the pages of a BodyTextLinkInfo. Selecting a page or a body text draws a white canvas
 * the size of that page, with one rectangle per body text: yellow for the current body text, light
 * blue for the others, and a red outline on the selected one. Link is enabled only for a body text
 * flagged CanBeDestin. On confirmation, the source and destination IDs and three flags for the
 * existing links that will be broken are stored in properties for the caller to read after
 * ShowDialog returns true.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using MonetData.Struct;
using MonetEngine;

namespace PAShell.Feature.Text
{
    /// <summary>
    /// Interaction logic for BodyTextLinkWindow.xaml
    /// </summary>
    public partial class BodyTextLinkWindow : Window
    {
        public BodyTextLinkWindow(MonetView view, BodyTextLinkInfo li)
        {
            InitializeComponent();
            _view = view;
            _info = li;

            // Skips data binding inside the designer, where no real view or info exists.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Init();
                // Nothing is selected yet at this point, so this starts the Link button disabled.
                UpdateLinkBtnState();
            }

            Loaded += BodyTextLinkWindow_Loaded;
        }

        void Init()
        {
            tree.ItemsSource = null;
            tree.ItemsSource = _info.Pages;
        }

        /// <summary>
        /// Expansion and selection wait for Loaded because tree item containers are generated only
        /// after layout; before that, ContainerFromItem returns null. Selecting the first page
        /// raises SelectedItemChanged, which draws the first preview.
        /// </summary>
        void BodyTextLinkWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ExpendAllTreeNode();

            if (tree.HasItems)
            {
                TreeViewItem item = tree.ItemContainerGenerator.ContainerFromItem(tree.Items[0]) as TreeViewItem;

                if (null != item)
                {
                    item.IsSelected = true;
                }
            }
        }

        void ExpendAllTreeNode()
        {
            foreach (object item in tree.Items)
            {
                TreeViewItem treeItem = tree.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;

                if (null != treeItem)
                {
                    ExpandAllRecursively(treeItem, true);
                    treeItem.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Walks child containers depth-first and expands each one; children whose containers have
        /// not been generated yet are skipped.
        /// </summary>
        void ExpandAllRecursively(ItemsControl items, bool expand)
        {
            foreach (object item in items.Items)
            {
                ItemsControl i = items.ItemContainerGenerator.ContainerFromItem(item) as ItemsControl;
                if (null != i)
                {
                    ExpandAllRecursively(i, expand);
                }

                TreeViewItem treeItem = i as TreeViewItem;
                if (null != treeItem)
                {
                    treeItem.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Set only by Link_Click, just before DialogResult becomes true.
        /// </summary>
        public string LinkSource
        {
            get;
            private set;
        }

        public string LinkDestin
        {
            get;
            private set;
        }

        public bool BreakSrcPrevLink
        {
            get;
            private set;
        }

        public bool BreakSrcNextLink
        {
            get;
            private set;
        }

        public bool BreakDstPrevLink
        {
            get;
            private set;
        }

        #region Events

        private void Link_Click(object sender, RoutedEventArgs e)
        {
            if (tree.SelectedItem is BodyTextLinkDesc)
            {
                BodyTextLinkDesc item = tree.SelectedItem as BodyTextLinkDesc;
                BodyTextLinkDesc src = FindDesc(_info.CurrentBodyTextID);

                LinkSource = src.ID;
                LinkDestin = item.ID;

                // The source's previous link counts as broken only when the source and destination
                // share the same OwnerID; any existing next link on the source, or previous link
                // on the destination, counts in every case.
                BreakSrcPrevLink =
                        src.HasPrevLink &&
                        src.OwnerID == item.OwnerID;

                BreakSrcNextLink = src.HasNextLink;

                BreakDstPrevLink = item.HasPrevLink;

                // If any link would be broken, the user must confirm; answering No leaves the
                // dialog open with nothing accepted.
                if (BreakSrcPrevLink || BreakSrcNextLink || BreakDstPrevLink)
                {
					if (MessageBoxResult.Yes == PAShell.CommonWindow.StyleMessageBox.Show(App.StrDict["strLinkBodyText_3"], App.StrDict["strWarning"], MessageBoxButton.YesNo))
					{
						DialogResult = true;
					}
                }
                else
                {
                    DialogResult = true;
                }
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Rebuilds the preview from scratch on every selection change. The page is taken directly
        /// when a page node is selected, or found through the ID when a body text is selected.
        /// </summary>
        private void tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            BodyTextLinkInfoPage page = null;

            if (e.NewValue is BodyTextLinkDesc)
            {
                page = FindPage((e.NewValue as BodyTextLinkDesc).ID);
            }
            else if (e.NewValue is BodyTextLinkInfoPage)
            {
                page = e.NewValue as BodyTextLinkInfoPage;
            }

            Canvas canvasPage = new Canvas();
            canvasPage.ClipToBounds = true;
            canvasPage.Width = page.Width;
            canvasPage.Height = page.Heigh;
            canvasPage.Background = System.Windows.Media.Brushes.White;

            foreach (BodyTextLinkDesc d in page.BodyTextes)
            {
                Border b = new Border();
                b.Width = d.Location.Width;
                b.Height = d.Location.Height;
                Canvas.SetTop(b, d.Location.Top);
                Canvas.SetLeft(b, d.Location.Left);

                // Uses an ordinal string comparison of IDs to mark the current body text.
                if (0 == string.Compare(d.ID, _info.CurrentBodyTextID))
                {
                    b.Background = System.Windows.Media.Brushes.Yellow;
                }
                else
                {
                    b.Background = System.Windows.Media.Brushes.LightBlue;
                }

                if (e.NewValue == d)
                {
                    b.BorderBrush = System.Windows.Media.Brushes.Red;
                    // The outline is 1% of the box width; for example, a box 300 wide gets a
                    // 3-unit red border.
                    b.BorderThickness = new Thickness(b.Width / 100);
                    b.SnapsToDevicePixels = true;
                }

                canvasPage.Children.Add(b);
            }

            previewHolder.Child = canvasPage;

            UpdateLinkBtnState();

            e.Handled = true;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Linear search over every page; returns the first body text with an exactly matching ID,
        /// or null if none matches.
        /// </summary>
        private BodyTextLinkDesc FindDesc(string id)
        {
            foreach (BodyTextLinkInfoPage page in _info.Pages)
            {
                foreach (BodyTextLinkDesc d in page.BodyTextes)
                {
                    if (0 == string.Compare(id, d.ID))
                    {
                        return d;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as FindDesc, but returns the page that contains the matching body text, or
        /// null if no page does.
        /// </summary>
        private BodyTextLinkInfoPage FindPage(string id)
        {
            foreach (BodyTextLinkInfoPage page in _info.Pages)
            {
                foreach (BodyTextLinkDesc d in page.BodyTextes)
                {
                    if (0 == string.Compare(id, d.ID))
                    {
                        return page;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Link is enabled only when a body text (not a page) is selected and it is allowed to be a
        /// destination.
        /// </summary>
        private void UpdateLinkBtnState()
        {
            if (tree.SelectedItem is BodyTextLinkDesc)
            {
                btnLink.IsEnabled = (tree.SelectedItem as BodyTextLinkDesc).CanBeDestin;
            }
            else
            {
                btnLink.IsEnabled = false;
            }
        }

        #endregion

        private void OnHelp(object sender, RoutedEventArgs e)
        {
            int mapID = (int)HELP_FILE_TEXT.BODYTEXT_LINK;
            Win32Helpers.ShowContextHelp(this, mapID);
        }

        private void HelpCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// Opens the same help topic as OnHelp.
        /// </summary>
        private void HelpCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Win32Helpers.ShowContextHelp(this, (int)HELP_FILE_TEXT.BODYTEXT_LINK);
            e.Handled = true;
        }

        /// <summary>
        /// Closes without setting DialogResult to true, so the caller reads no link, just as with
        /// Cancel.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
                e.Handled = true;
            }
        }

        private MonetView _view;
        private BodyTextLinkInfo _info;
    }
}
