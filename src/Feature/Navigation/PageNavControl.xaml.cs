/*
 * Keeps a list box of page thumbnails in step with the active view's pages, and turns list
 * selection and the insert, duplicate, add-several and delete actions into calls on the view's
 * FaceNavigationController. RefreshAll rebuilds the whole list and reselects the cursor page,
 * while RefreshSelectedPage redraws one thumbnail after the document was marked dirty.
 * Document-dirty and display-buffer events arrive through ConnectEvent. The m_bGoingToPage flag
 * keeps the panel's own navigation from being treated as an edit. Every handler that changes pages
 * ends with RefreshAll, and most also call UpdateButtonsStatus, so the list and buttons match the
 * document afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using MonetEngine;
using System.Windows.Input;
using PAShell.Commands;
using MonetFramework;
using System.ComponentModel;
using System.Collections.ObjectModel;
using MonetData.Struct;
using PAShell;


namespace PAShell.Feature.Navigation
{
    /// <summary>
    /// Interaction logic for PageNavControl.xaml
    /// </summary>
    public partial class PageNavControl : UserControl, IViewEventConsumer
    {
        


        /// <summary>
        /// Binding item for one list row. FaceIndex links the row to a document face; because faces
        /// can be skipped or reordered, it is not always the row's position in the list.
        /// </summary>
        public class NavigationItemObject : INotifyPropertyChanged
        {
            public int FaceIndex
            {
                get;
                set;
            }

            private string _description;
            public string Description
            {
                get { return _description; }
                set
                {
                    // string.Compare returns 0 for two nulls and nonzero for null versus text, so
                    // a change notification only goes out when the description really differs.
                    if (string.Compare(_description, value) != 0)
                    {
                        _description = value;
                        FirePropertyChanged("Description");
                    }
                }
            }

            private ImageSource _thumbnail;
            public ImageSource Thumbnail
            {
                get { return _thumbnail; }
                set
                {
                    // Compares by reference, so assigning a freshly rendered image for the same
                    // page always notifies the binding and the row redraws.
                    if (_thumbnail != value)
                    {
                        _thumbnail = value;
                        FirePropertyChanged("Thumbnail");
                    }
                }
            }
            #region INotifyPropertyChanged Members

            /// <summary>
            /// Occurs when a property value changes.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Fires the property changed event.
            /// </summary>
            /// <param name="propName">Name of the prop.</param>
            private void FirePropertyChanged(string propName)
            {
                if (this.PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
            #endregion

        }
        /// <summary>
        /// Thumbnails are requested at 240 by 240 while the item template caps their display at
        /// 120, so they are shown downscaled.
        /// </summary>
        readonly private int THUMBNAIL_WIDTH = 240;
        readonly private int THUMBNAIL_HEIGHT = 240;

        /// <summary>
        /// True only while this control's own DoNavGotoPage call runs, so view_DisplayBufferUpdated
        /// can ignore display updates raised during it.
        /// </summary>
        private bool m_bGoingToPage = false;

        private int m_defferRefreshTimes = 0;

        /// <summary>
        /// Counts DocumentDirty events for the active document since the last refresh;
        /// view_DisplayBufferUpdated only redraws a thumbnail when it is above zero, and both
        /// refresh paths reset it.
        /// </summary>
        private int m_docDirtyTimes = 0;

        public PageNavControl()
        {
            InitializeComponent();
            // Init must run after InitializeComponent because it assigns lstItems.ItemsSource.
            Init();
            BindCommands();
        }

        private void BindCommands()
        {
            AddCommandBinding(InsertCommands.InsertBlankPageCommand, InsertPageCommand_CanExecute, InsertBlankPageCommand_Executed);
            AddCommandBinding(InsertCommands.InsertDuplicatePageCommand, InsertPageCommand_CanExecute, InsertDuplicatePageCommand_Executed);
            AddCommandBinding(InsertCommands.InsertMultiplePagesCommand, InsertPageCommand_CanExecute, InsertMultiplePagesCommand_Executed);
            AddCommandBinding(DialogCommands.StartDeletePagesDialogCommand, StartDeletePagesDialogCommand_CanExecute, StartDeletePagesDialogCommand_Executed);
        }

        private void AddCommandBinding(ICommand command, CanExecuteRoutedEventHandler canExecute, ExecutedRoutedEventHandler executed)
        {
            // CommandBinding takes the executed handler before the can-execute handler, the
            // reverse of this helper's parameter order.
            CommandBindings.Add(new CommandBinding(command, executed, canExecute));
        }

        private ObservableCollection<NavigationItemObject> _thumbnails;
        private void Init()
        {
            _thumbnails = new ObservableCollection<NavigationItemObject>();
            this.lstItems.ItemsSource = _thumbnails;
    

            // Both are application-wide events, so a paper stock change in any document or any
            // switch of the active view rebuilds the list.
            MonetDocument.DocumentPaperStockChanged += OnDocumentPaperStockChanged;
            MonetApplication.Me.ActiveViewChanged += Me_CurrentViewChanged;
        }

        private void OnDocumentPaperStockChanged(MonetDocument doc)
        {
            RefreshAll();
        }



        private void Me_CurrentViewChanged(MonetView view)
        {
            RefreshAll();
            UpdateButtonsStatus();

            //设置焦点到列表上。
            this.Dispatcher.BeginInvoke(new System.Threading.ThreadStart(delegate()
            {
                // Queued at Background priority, so it runs after the layout and render work
                // already waiting on the dispatcher, once the rebuilt items exist.
                this.lstItems.Focus();
            }), DispatcherPriority.Background);
        }

        private void UpdateButtonsStatus()
        {
            // With no view the buttons are Hidden, which keeps their layout space. With a view,
            // any button the controller refuses is Collapsed and takes no space. Delete follows
            // CanDeleteCanvas; the three add buttons follow CanAddCanvas.
            if (MonetApplication.Me.ActiveView == null)
            {
                this.insertButton.Visibility = Visibility.Hidden;
                this.duplicateButton.Visibility = Visibility.Hidden;
                this.addPagesButton.Visibility = Visibility.Hidden;
                this.deleteButton.Visibility = Visibility.Hidden;
            }
            else
            {
                this.insertButton.Visibility = MonetApplication.Me.ActiveView.FaceNavigationController.CanAddCanvas() ? Visibility.Visible : Visibility.Collapsed;
                this.duplicateButton.Visibility = MonetApplication.Me.ActiveView.FaceNavigationController.CanAddCanvas() ? Visibility.Visible : Visibility.Collapsed;
                this.addPagesButton.Visibility = MonetApplication.Me.ActiveView.FaceNavigationController.CanAddCanvas() ? Visibility.Visible : Visibility.Collapsed;
                this.deleteButton.Visibility = MonetApplication.Me.ActiveView.FaceNavigationController.CanDeleteCanvas() ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        bool GetFaceThumbnail(int index, ref string faceName, int width, int height, ref ImageSource thumbnail)
        {
            // Thin wrapper that requires an active view; faceName and thumbnail are only
            // meaningful when it returns true.
            if (MonetApplication.Me.ActiveView.FaceNavigationController.GetPageThumbnail(index, ref faceName, ref thumbnail, width, height))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Moves the first Middle thumbnail to just before the first Right thumbnail.
        /// </summary>
        /// <param name="thumbnails"></param>
        public static void PutMiddleBeforeRight(ObservableCollection<NavigationItemObject> thumbnails)
        {

            //修改排序。
            NavigationItemObject middleThumbnail = null;
            // Only the first item matching each prefix is considered.
            foreach (NavigationItemObject item in thumbnails)
            {
                if (item.Description.StartsWith("Middle"))
                {
                    middleThumbnail = item;

                    break;
                }
            }
            NavigationItemObject rightThumbnail = null;
            foreach (NavigationItemObject item in thumbnails)
            {
                if (item.Description.StartsWith("Right"))
                {
                    rightThumbnail = item;

                    break;
                }
            }
            // Moves the first Middle item into the slot the first Right item held. Example: [Left,
            // Right, Middle] gives rightIndex 1; removing Middle leaves [Left, Right], and
            // inserting at 1 yields [Left, Middle, Right]. If either item is absent, nothing
            // moves.
            if (middleThumbnail != null && rightThumbnail != null)
            {
                int rightIndex = thumbnails.IndexOf(rightThumbnail);

                //给pagenav项排序
                thumbnails.Remove(middleThumbnail);
                thumbnails.Insert(rightIndex, middleThumbnail);
           
            }
        }
        

        /// <summary>
        /// 刷新当前选中的页面缩略图
        /// </summary>
        private void RefreshSelectedPage()
        {
           //获得当前页面
             int seletedIndex = this.lstItems.SelectedIndex;
             // With no selected row there is nothing to redraw, even if the document changed.
             if (-1 == seletedIndex)
             {
                 return;
             }

             int faceIndex = 0;
             // The face to redraw comes from the controller's cursor, not from the selected row,
             // so an edit on the current page updates that page's row wherever the selection sits.
             if (!MonetApplication.Me.ActiveView.FaceNavigationController.GetCursorPosition(ref faceIndex))
             {
                 return;
             }
             
             // A negative cursor position means the face layout no longer matches the list, so the
             // whole list is rebuilt instead.
             if (faceIndex >= 0)
             {
                 string faceName = "";
                 ImageSource thumbnail = null;
                 this.GetFaceThumbnail(faceIndex, ref faceName, THUMBNAIL_WIDTH, THUMBNAIL_HEIGHT, ref thumbnail);

                 // The row is found by FaceIndex rather than by position because rows may be
                 // reordered or skipped. Example: faceIndex 2 with 5 rows updates whichever row
                 // carries FaceIndex 2.
                 if (_thumbnails.Count > faceIndex)
                 {
                     foreach (NavigationItemObject item in _thumbnails)
                     {
                         if (item.FaceIndex == faceIndex)
                         {
                             item.Thumbnail = thumbnail;
                             break;
                         }
                     }
                 }
             }
             else //文档已经改变，不能再重用原来的navigationcontrol，
             {
                //更新所有页面控件信息
                this.RefreshAll();
             }

             // Reset so that later display updates do nothing until the document is dirtied again.
             m_docDirtyTimes = 0;
        }

        private void RefreshAll(int count)
        {
            //首先判断有没有cell控件获取焦点，如果有的话，需要让主界面获取
            for (int i = 0; i < this.lstItems.Items.Count; i++)
            {
                ListBoxItem lbItem = this.lstItems.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                if (null != lbItem && lbItem.IsFocused)
                {//如果当前cell控件获取了焦点，则需要手动跳转到掌面板，否则在删除cell时会出现界面不响应问题。
                    App.Shell.Focus();
                    break;
                }
            }
            
            _thumbnails.Clear();
            string faceName = "";
            ImageSource thumbnail = null;
            // A face whose thumbnail can't be fetched is skipped without ending the loop, so
            // FaceIndex can run ahead of the row position. faceName and thumbnail are reused
            // across iterations, and each new item takes whatever the call just wrote.
            for (int i = 0; i < count; i++)
            {
                if (GetFaceThumbnail(i, ref faceName, THUMBNAIL_WIDTH, THUMBNAIL_HEIGHT, ref thumbnail))
                {
                    NavigationItemObject nio = new NavigationItemObject();
                    nio.Description = faceName;
                    nio.Thumbnail = thumbnail;
                    nio.FaceIndex = i;

                    // stop at the first hidden face group
                    bool hidden = MonetApplication.Me.ActiveView.LayerController.IsFaceLayersHidden(i);
                    // The hidden face itself is not added either.
                    if (hidden)
                    {
                        break;
                    }
                    _thumbnails.Add(nio);
                }
            }

            PutMiddleBeforeRight(_thumbnails);
          
        }

        #region IViewEventConsumer Members

        //下面函数实现可以提供，但又可选的接口。


        public void UpdateThumbnail()
        {
            // Entry point for view consumers; it always takes the full rebuild path.
            RefreshAll();
        }
        #endregion

        internal void RefreshAll()
        {
            // While collapsed, nothing is rebuilt and the call is only counted. The list keeps its
            // old rows until a later call arrives while the control is not collapsed.
            if (this.Visibility == Visibility.Collapsed)
            {
                m_defferRefreshTimes++;
                return;
            }

            m_defferRefreshTimes = 0;
            m_docDirtyTimes = 0;

            // Detached so that setting SelectedItem below doesn't run lstItems_SelectionChanged
            // and navigate a second time. It is reattached at the end on every path past the
            // collapsed check.
            this.lstItems.SelectionChanged -= lstItems_SelectionChanged;
            if (MonetApplication.Me.ActiveView == null)
            {
                // With no view, a count of 0 just empties the list.
                RefreshAll(0);
            }
            else
            {
                //得到有几个页面
                int pageCount = 0;

                // If the page count can't be read, the rows are left as they are.
                if (MonetApplication.Me.ActiveView.FaceNavigationController.GetPageCount(ref pageCount))
                {
                    RefreshAll(pageCount);
                    int currentPage = 0;
                    MonetApplication.Me.ActiveView.FaceNavigationController.GetCursorPosition(ref currentPage);

                    // Clamped against the row count, not the face count. Example: cursor 5 with 3
                    // rows navigates to face 0.
                    if (this._thumbnails.Count <= currentPage)
                    {
                        currentPage = 0;
                    }

                    EndPhotoFrameEditing.DoIt();
                    // The flag wraps only the navigation call, so the display updates it causes
                    // are ignored.
                    m_bGoingToPage = true;
                    MonetApplication.Me.ActiveView.FaceNavigationController.DoNavGotoPage(currentPage);
                    m_bGoingToPage = false;

                    // Selects the row whose FaceIndex matches. If the face was skipped or lies
                    // past a hidden face, no row is selected.
                    foreach (NavigationItemObject item in this._thumbnails)
                    {
                        if (item.FaceIndex == currentPage)
                        {
                            this.lstItems.SelectedItem = item;
                            break;
                        }
                    }

                }
            }

            this.lstItems.SelectionChanged += lstItems_SelectionChanged;
        }


        void lstItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.lstItems.Items.Count > 0)
            {
                // A cleared selection yields null and is ignored.
                NavigationItemObject item = this.lstItems.SelectedItem as NavigationItemObject;
                if (item == null)
                {
                    return;
                }

                // Same order as in RefreshAll: end photo frame editing, raise the flag, navigate,
                // then lower the flag.
                EndPhotoFrameEditing.DoIt();
                m_bGoingToPage = true;
                
                MonetApplication.Me.ActiveView.FaceNavigationController.DoNavGotoPage(item.FaceIndex);
                m_bGoingToPage = false;
            }
        }


        #region//下面是命令响应部分

        #region insert new page commands
        internal void InsertPageCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // CanExecute is false with no view. Setting Handled stops the routed query from
            // travelling further up the tree.
            e.CanExecute = (MonetApplication.Me.ActiveView != null)?(MonetApplication.Me.ActiveView.FaceNavigationController.CanAddCanvas()):false;
            e.Handled = true;
        }

        internal void InsertBlankPageCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Refreshes the list and buttons after every insert, because an insert changes the
            // pages and may change whether more can be added.
            MonetApplication.Me.ActiveView.FaceNavigationController.DoInsertBlankPage();
            RefreshAll();
            UpdateButtonsStatus();
            e.Handled = true;
        }

        internal void InsertDuplicatePageCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            MonetApplication.Me.ActiveView.FaceNavigationController.DoDuplicateCurrentPage();
            RefreshAll();
            UpdateButtonsStatus();
            e.Handled = true;
        }

        internal void InsertMultiplePagesCommand_Executed (object sender, ExecutedRoutedEventArgs e)
        {
            // Filled by the controller and handed to the dialog; if it can't be filled, no dialog
            // is shown.
            FaceNavigation nav = new FaceNavigation ();
            if (!MonetApplication.Me.ActiveView.FaceNavigationController.GetNavigationData (nav))
            {
                return;
            }
            AddPagesWindow addPagesWindow = new AddPagesWindow(nav);
            // If we don't set the owner the window may show up behind the 
            // main editing window.
            addPagesWindow.Owner = (MonetFramework.MonetApplication.Me.MainWindow);
            // ShowDialog returns a nullable bool; only true inserts pages, so cancelling leaves
            // the document untouched.
            if (addPagesWindow.ShowDialog() == true)
            {
                bool addBlankPage = addPagesWindow.AddBlankPage;
                int numberPages = addPagesWindow.PageNumber;
                // The post-decrement runs the body exactly PageNumber times. Example: 3 is tested
                // as 3, 2 and 1, giving three inserts, while 0 or less gives none. A single
                // refresh follows all inserts.
                while (numberPages-- > 0)
                {
                    if (addBlankPage)
                    {
                        MonetApplication.Me.ActiveView.FaceNavigationController.DoInsertBlankPage();
                    }
                    else
                    {
                        MonetApplication.Me.ActiveView.FaceNavigationController.DoDuplicateCurrentPage();
                    }
                }
                RefreshAll();
                UpdateButtonsStatus();
            }
            e.Handled = true;
        }
        #endregion
        #region delete pages command
        private void StartDeletePagesDialogCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (MonetApplication.Me.ActiveView != null) && MonetApplication.Me.ActiveView.FaceNavigationController.CanDeleteCanvas();
            e.Handled = true;
        }

        private void StartDeletePagesDialogCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Set first, so the command counts as handled even when the navigation data can't be
            // read.
            e.Handled = true;

            FaceNavigation nav = new FaceNavigation();
            if (!MonetApplication.Me.ActiveView.FaceNavigationController.GetNavigationData(nav))
            {
                return;
            }

            DeletePagesWindow window = new DeletePagesWindow(nav);
            // If we don't set the owner the window will show up behind the 
            // main, editing window.
            window.Owner = (MonetFramework.MonetApplication.Me.MainWindow);
            if (window.ShowDialog() == true)
            {
                // Each index is applied in the order PagesIndexSelected yields them, by moving the
                // cursor there and deleting the current page, against the document as the earlier
                // deletions left it.
                foreach (int page in window.PagesIndexSelected)
                {
                    MonetApplication.Me.ActiveView.FaceNavigationController.SetCursorPosition(page);
                    MonetApplication.Me.ActiveView.FaceNavigationController.DoDeleteCurrentPage();
                }
            }
            // Runs whether the dialog was confirmed or cancelled.
            RefreshAll();
            UpdateButtonsStatus();
        }
        #endregion

        #region//以下为自己响应的消息

        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            if (MonetApplication.Me.ActiveView != null)
            {
                // Deletes the page at the controller's cursor straight away, with no dialog.
                MonetApplication.Me.ActiveView.FaceNavigationController.DoDeleteCurrentPage();
                RefreshAll();
                UpdateButtonsStatus();
            }
        }
        #endregion
        #endregion
        
        #region IViewEventConsumer 成员


        public void ConnectEvent(MonetView view)
        {
            // DocumentDirty is static, so ConnectEvent and DisconnectEvent must be paired per
            // view. Connecting twice without disconnecting subscribes twice, and each dirty event
            // is then counted twice.
            view.DisplayBufferUpdated += new MonetView.DisplayBufferUpdatedHandler(view_DisplayBufferUpdated);
            MonetDocument.DocumentDirty += MonetDocument_DocumentDirty;
        }

        public void DisconnectEvent(MonetView view)
        {
            // A new delegate still removes the earlier subscription, because delegate equality
            // compares target and method.
            view.DisplayBufferUpdated -= new MonetView.DisplayBufferUpdatedHandler(view_DisplayBufferUpdated);
            MonetDocument.DocumentDirty -= MonetDocument_DocumentDirty;
        }

        void view_DisplayBufferUpdated()
        {
            //如果是自己触发的事件，不需要处理页面变化信息
            if (m_bGoingToPage)
            {
                return;
            }

            // Buffer updates with no dirty count since the last refresh, such as plain redraws,
            // are ignored.
            if (m_docDirtyTimes > 0)
            {
                if (this.Visibility == Visibility.Visible)
                {
                    RefreshSelectedPage();
                }
                else
                {
                    // m_docDirtyTimes is not reset here, so the next buffer update while visible
                    // still redraws the page.
                    m_defferRefreshTimes++;
                }

               
            }
            
        }


        #endregion

        void MonetDocument_DocumentDirty(MonetDocument doc)
        {
            // Only the active view's document counts; this reads ActiveView without a null check.
            if (MonetApplication.Me.ActiveView.Document == doc)
            {
                m_docDirtyTimes++;
            }
        }
    }
}
