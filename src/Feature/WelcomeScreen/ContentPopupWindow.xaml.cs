/*
 * Shows a preview popup for a template item. It opens the document on a BackgroundWorker and, back
 * on the UI thread, builds a view and reads one thumbnail per page. It then picks one preview by
 * document type: a 3D folding card, a single 2D image, a page-flipping booklet with a slider, or a
 * plain list as fallback. Window_Closing sets _closing so a document that finishes opening after
 * close is closed instead of shown. The booklet slider and the card checkbox each sync with their
 * preview, and a guard flag stops those writes from starting new turns or animations.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using MonetEngine;
using PAShell.Control;
using Telranix.ContentBrowser.Extension.TemplateItems;
using PAShell.Feature.Preview3D;
using PAShell.Feature.Navigation;
using static PAShell.Feature.Navigation.PageNavControl;
using MonetData.Enum;
using WPFMitsuControls;

namespace PAShell.Feature.WelcomeScreen
{
    /// <summary>
    /// Interaction logic for ContentPopupWindow.xaml
    /// </summary>
    public partial class ContentPopupWindow : Window
    {
        /// <summary>
        /// Filled by GetThumbnails with one item per page whose thumbnail could be read. It stays
        /// null until a view exists, and every preview branch reads its indexes and Count.
        /// </summary>
        ObservableCollection<NavigationItemObject> _thumbnails = null;
        /// <summary>
        /// These are the requested bounds passed to GetPageThumbnail. Preview sizes are taken from
        /// the returned images, not from these values.
        /// </summary>
        readonly int THUMBNAIL_WIDTH = 400;
        readonly int THUMBNAIL_HEIGHT = 400;


        /// <summary>
        /// Runs _shell.OpenDocument off the UI thread. Its completion handler builds the view and
        /// the previews.
        /// </summary>
        private BackgroundWorker    _backgroundWorker = new BackgroundWorker();
        private MonetView       _view;
        private Shell               _shell;
        private TemplateImageItem   _tii;
        /// <summary>
        /// Set by Window_Closing and read when the worker completes, which can happen after the
        /// window has closed.
        /// </summary>
        private bool                _closing;
        /// <summary>
        /// Page-turn queue: the timer is null when idle, _iTurningPageCount holds the turns still
        /// pending and _toNext holds their direction.
        /// </summary>
        private DispatcherTimer     _timerTurnPage;
        private int                 _iTurningPageCount;
        private bool                _toNext;

        /// <summary>
        /// Milliseconds between turns, 500 divided by the pending count, so a whole run takes about
        /// half a second. For example, 5 turns give 100 ms each.
        /// </summary>
        private double              _interval;

        /// <summary>
        /// True only while previewBooklet_PageChanged writes the slider, so StartPageTurning
        /// ignores the ValueChanged that the write raises.
        /// </summary>
        private bool            _PageTurningOff = false;
        /// <summary>
        /// True only while preview3d_StateChanged updates chkFace, so the checkbox handlers do not
        /// start another open/close animation.
        /// </summary>
        private bool            _CardOpenOff = false;
        public ContentPopupWindow(Shell shell, TemplateImageItem tii)
        {
            InitializeComponent();
            // Restores the last size that ResizeGrip_Drag stored in settings.
            this.Width = PAShell.Properties.Settings.Default.PreviewWindowWidth;
            this.Height = PAShell.Properties.Settings.Default.PreviewWindowHeight;
            // When the booklet is visible, the window drags only if the press hits none of the
            // booklet's visuals. Presses on its pages are left to the booklet itself.
            this.MouseLeftButtonDown += (sender, e) =>
            {
                if (previewBooklet.Visibility == Visibility.Visible)
                {
                    Point pt = e.GetPosition(previewBooklet);
                    HitTestResult result = VisualTreeHelper.HitTest(previewBooklet, pt);
                    if (result == null || result.VisualHit == null)
                    {
                        DragMove();
                    }
                }
                else
                {
                    DragMove();
                }
            };
            _shell = shell;
            _tii = tii;
            // Opening starts from Window_Loaded, not from the constructor, so the worker runs only
            // once the window is shown.
            Loaded += Window_Loaded;
            Closing += Window_Closing;


            // Both handlers are attached here, before Window_Loaded can call RunWorkerAsync.
            _backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            _backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
            this.KeyDown += new KeyEventHandler(ContentPopupWindow_KeyDown);

        }

        void ContentPopupWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }
        }
        /// <summary>
        /// Runs on the worker thread. It only hands the opened document back through e.Result and
        /// touches no UI.
        /// </summary>
        void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = _shell.OpenDocument(_tii);
        }

        void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Any result that is not a MonetDocument leaves the window showing no preview.
            MonetDocument document = e.Result as MonetDocument;
            if (document != null)
            {
                // The window closed while the document was opening. Nothing else holds the
                // document, so it is closed here.
                if (_closing)
                {
                    document.Close();
                    return;
                }
                // _view is assigned before GetThumbnails runs, because GetThumbnails reads page
                // data from it.
                MonetView view = MonetView.CreateView(document, false);
                if (view != null)
                {
                    _viewHolder.Child = view;
                    view.Measure(new Size(100, 100));
                    _view = view;

                    if (GetThumbnails())
                    {
                        // The collection goes through PageNavControl.PutMiddleBeforeRight before
                        // any preview reads it. The indexes used below refer to the collection as
                        // that call leaves it.
                        PageNavControl.PutMiddleBeforeRight(_thumbnails);

                        // Stays true when no branch set up a preview, for example a card with
                        // another resource type or fewer than 4 thumbnails. The list view is then
                        // shown.
                        bool bNoSpread = true;
                        switch (document.DocType)
                        {
                            case MonetData.Enum.PADocumentType.Card:
                                switch (document.DocumentResourceBasedType)
                                {
                                    case PADocumentResourceBasedType.LandscapeFullFold:
                                    case PADocumentResourceBasedType.PortraitFullFold:
                                        {
                                            // This break leaves only the inner switch, so
                                            // bNoSpread stays true and the list fallback is used.
                                            if (_thumbnails.Count < 4)
                                                break;
                                            // Full-fold cards use HalffoldWide and half-fold cards
                                            // use HalffoldTall. Face size comes from the first
                                            // thumbnail, and the first four thumbnails become the
                                            // four faces.
                                            preview3d.CardType = CardType.HalffoldWide;
                                            preview3d.FaceWidth = _thumbnails[0].Thumbnail.Width;
                                            preview3d.FaceHeight = _thumbnails[0].Thumbnail.Height;
                                            preview3d.Face1 = _thumbnails[0].Thumbnail;
                                            preview3d.Face2 = _thumbnails[1].Thumbnail;
                                            preview3d.Face3 = _thumbnails[2].Thumbnail;
                                            preview3d.Face4 = _thumbnails[3].Thumbnail;
                                            pnl3D.Visibility = Visibility.Visible;
                                            preview2d.Visibility = Visibility.Collapsed;
                                            previewBooklet.Visibility = Visibility.Collapsed;
                                            previewList.Visibility = Visibility.Collapsed;
                                            preview3d.Visibility = Visibility.Visible;
                                            bNoSpread = false;
                                            break;
                                        }
                                    case PADocumentResourceBasedType.LandscapeHalfFold:
                                    case PADocumentResourceBasedType.PortraitHalfFold:
                                        {
                                            if (_thumbnails.Count < 4)
                                                break;
                                            preview3d.CardType = CardType.HalffoldTall;
                                            preview3d.FaceWidth = _thumbnails[0].Thumbnail.Width;
                                            preview3d.FaceHeight = _thumbnails[0].Thumbnail.Height;
                                            preview3d.Face1 = _thumbnails[0].Thumbnail;
                                            preview3d.Face2 = _thumbnails[1].Thumbnail;
                                            preview3d.Face3 = _thumbnails[2].Thumbnail;
                                            preview3d.Face4 = _thumbnails[3].Thumbnail;
                                            pnl3D.Visibility = Visibility.Visible;
                                            preview2d.Visibility = Visibility.Collapsed;
                                            previewBooklet.Visibility = Visibility.Collapsed;
                                            previewList.Visibility = Visibility.Collapsed;
                                            preview3d.Visibility = Visibility.Visible;
                                            bNoSpread = false;
                                            break;
                                        }
                                }
                                break;
                            case PADocumentType.Flyer:
                            case PADocumentType.Poster:
                            case PADocumentType.Banner:
                                {
                                    // These single-sheet types show only the first thumbnail as a
                                    // flat image.
                                    preview2d.Source = _thumbnails[0].Thumbnail;
                                    preview3d.Visibility = Visibility.Collapsed;
                                    previewBooklet.Visibility = Visibility.Collapsed;
                                    previewList.Visibility = Visibility.Collapsed;
                                    preview2d.Visibility = Visibility.Visible;
                                    bNoSpread = false;
                                    break;
                                }
                            case PADocumentType.Booklet:
                                // The width is twice one page so two facing pages fit side by
                                // side.
                                previewBooklet.Width = _thumbnails[0].Thumbnail.Width * 2;
                                previewBooklet.Height = _thumbnails[0].Thumbnail.Height;
                                previewBooklet.ItemsSource = _thumbnails;
                                sldrBooklet.Minimum = 0;
                                // The top stop is (Count+1)/2+1, and ugBooklet gets that many
                                // label columns. For 6 pages, 7/2 gives 3, so the top stop is 4.
                                sldrBooklet.Maximum = (_thumbnails.Count + 1) / 2 + 1;
                                sldrBooklet.Visibility = Visibility.Visible;

                                ugBooklet.Columns = (_thumbnails.Count + 1) / 2 + 1;
                                // The first and last pages each get their own label and inner
                                // pages are labelled in pairs. With 6 pages: i=0 gives "1", i=1
                                // gives "2~3", i=3 gives "4~5", and i=5 (the last) gives "6", so
                                // there are 4 labels for 4 columns.
                                for (int i = 0; i < _thumbnails.Count;)
                                {
                                    string strTmp = "";
                                    if (i == 0)
                                    {
                                        strTmp = string.Format("{0}", ++i);
                                    }
                                    else if (_thumbnails.Count - 1 == i)
                                    {
                                        strTmp = string.Format("{0}", ++i);
                                    }
                                    else
                                    {
                                        strTmp = string.Format("{0}~{1}", i + 1, i + 1 + 1);
                                        i = i + 2;
                                    }
                                    TextBlock l = new TextBlock();
                                    l.HorizontalAlignment = HorizontalAlignment.Center;
                                    l.Text = strTmp;
                                    ugBooklet.Children.Add(l);
                                }
                                ugBooklet.Visibility = Visibility.Visible;
                                preview2d.Visibility = Visibility.Collapsed;
                                preview3d.Visibility = Visibility.Collapsed;
                                previewList.Visibility = Visibility.Collapsed;
                                previewBooklet.Visibility = Visibility.Visible;
                                bNoSpread = false;
                                break;

                        }
                        if (bNoSpread == true)
                        {
                            // Cleared first so the following assignment is a real change even if
                            // the same collection was already bound.
                            previewList.ItemsSource = null;
                            previewList.ItemsSource = _thumbnails;
                            preview2d.Visibility = Visibility.Collapsed;
                            preview3d.Visibility = Visibility.Collapsed;
                            previewBooklet.Visibility = Visibility.Collapsed;
                            previewList.Visibility = Visibility.Visible;
                        }
                    }
                }
                else
                {
                    document.Close();
                }
            }

        }


        /// <summary>
        /// RunWorkerAsync is called on the UI thread, so RunWorkerCompleted runs there too and can
        /// touch controls.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Returns true whenever the page count is known, even if some or all thumbnails fail.
        /// Failed pages are skipped, which shifts later indexes down. It returns false when there
        /// is no view or no page count, and the old collection is then kept.
        /// </summary>
        private bool GetThumbnails()
        {
            int pageCount = 0;
            if (_view != null && _view.FaceNavigationController.GetPageCount(ref pageCount))
            {
                string faceName = "";
                _thumbnails = new ObservableCollection<NavigationItemObject>();

                // faceName and thumbnail are reused across iterations through ref. Each item takes
                // the values they hold right after its own call.
                ImageSource thumbnail = null;

                for (int i = 0; i < pageCount; i++)
                {
                    if (GetFaceThumbnail(i, ref faceName, THUMBNAIL_WIDTH, THUMBNAIL_HEIGHT, ref thumbnail))
                    {
                        NavigationItemObject item = new NavigationItemObject();
                        item.Description = faceName;
                        item.Thumbnail = thumbnail;
                        _thumbnails.Add(item);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes the call straight to the view's face navigation controller and returns its
        /// success flag.
        /// </summary>
        private bool GetFaceThumbnail(int index, ref string faceName, int width, int height, ref ImageSource thumbnail)
        {
            if (_view.FaceNavigationController.GetPageThumbnail(index, ref faceName, ref thumbnail, width, height))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// _closing is set before the view is destroyed so a still-running worker closes its
        /// document on completion. _view is nulled so nothing uses the destroyed view.
        /// </summary>
        void Window_Closing(object sender, CancelEventArgs e)
        {
            _closing = true;
            if (_view != null)
            {
                _view.Destory(true, false);
                _view = null;
            }
        }

        /// <summary>
        /// Closes the window once the close storyboard finishes.
        /// </summary>
        private void closeStoryBoard_Completed(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Setting DialogResult closes a dialog window. False signals the preview was dismissed
        /// without opening.
        /// </summary>
        private void Close_Clicked(object sender, MouseButtonEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ResizeGrip_Drag(object sender, DragDeltaEventArgs e)
        {
            // The smaller of the two drag deltas is applied to both dimensions. For example, a
            // drag of (+30, +10) grows width and height by 10 each.
            double change = Math.Min(e.HorizontalChange, e.VerticalChange);
            double width = this.Width;
            // Width is NaN when the window sizes itself, so the rendered width is used as the
            // base.
            if (Double.IsNaN(width))
            {
                width = this.ActualWidth;
            }
            width += change;
            // Clamps to MinWidth/MaxWidth, treating NaN as no bound (0 or Double.MaxValue). Height
            // is clamped the same way below.
            width = Math.Max(width, Double.IsNaN(this.MinWidth) ? 0 : this.MinWidth);
            width = Math.Min(width, Double.IsNaN(this.MaxWidth) ? Double.MaxValue : this.MaxWidth);

            double height = this.Height;
            if (Double.IsNaN(height))
            {
                height = this.ActualHeight;
            }
            height += change;
            height = Math.Max(height, Double.IsNaN(this.MinHeight) ? 0 : this.MinHeight);
            height = Math.Min(height, Double.IsNaN(this.MaxHeight) ? Double.MaxValue : this.MaxHeight);

            this.Width = width;
            this.Height = height;

            // Stores the size so the next popup opens at it from the constructor.
            PAShell.Properties.Settings.Default.PreviewWindowWidth = width;
            PAShell.Properties.Settings.Default.PreviewWindowHeight = height;

            e.Handled = true;
        }

        /// <summary>
        /// A double-click accepts the preview, the same as Open_Click.
        /// </summary>
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// StartPageTurning
        /// </summary>
        private void StartPageTurning(bool toNext, int count)
        {
            // Merges a new request with any pending turns. When idle it takes the new direction
            // and count. While running it stops the timer and adds the count for the same
            // direction or subtracts it for the opposite one. For example, 3 pending forward plus
            // 5 backward gives -2, which becomes 2 backward.
            if (_PageTurningOff)
                return;

            // Note that 500 / count is integer division, so 3 turns give 166 ms.
            if (_timerTurnPage == null)
            {
                _toNext = toNext;
                _iTurningPageCount = count;
                _interval = 500 / count;
            }
            else
            {
                _timerTurnPage.Stop();
                _timerTurnPage = null;

                if (_toNext != toNext)
                {
                    _iTurningPageCount -= count;
                }
                else
                {
                    _iTurningPageCount += count;
                }
                if (_iTurningPageCount < 0)
                {
                    _toNext = toNext;
                    _iTurningPageCount = -_iTurningPageCount;
                }
            }

            // A new timer is made only when turns remain, so a request that cancels the pending
            // ones exactly leaves the queue idle with a null timer.
            if (_iTurningPageCount > 0)
            {
                _interval = 500 / _iTurningPageCount;

                _timerTurnPage = new DispatcherTimer(
                                    TimeSpan.FromMilliseconds(_interval), DispatcherPriority.Background,
                                    new EventHandler(OnPageTurning), this.Dispatcher);

                _timerTurnPage.Start();
            }

        }
        /// <summary>
        /// OnPageTurning
        /// </summary>
        private void OnPageTurning(object sender, EventArgs e)
        {
            // Each tick runs one animated turn that lasts the interval minus 100 ms, floored at 0,
            // so it ends before the next tick. For example, a 500 ms interval gives a 400 ms
            // animation.
            if (_iTurningPageCount > 0)
            {
                if (_toNext)
                {
                    previewBooklet.AnimateToNextPage(false, Math.Max(0, (int)(_interval - 100.0)));
                }
                else
                {
                    previewBooklet.AnimateToPreviousPage(false, Math.Max(0, (int)(_interval - 100.0)));
                }
                _iTurningPageCount--;
            }
            else
            {
                // On the tick after the last turn the timer stops and is nulled, which
                // StartPageTurning reads as idle.
                _timerTurnPage.Stop();
                _timerTurnPage = null;
            }
        }

        /// <summary>
        /// sldrBooklet_ValueChanged
        /// </summary>
        private void sldrBooklet_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Slider values are truncated to whole stops. The top stop, (Count+1)/2+1, is treated
            // as one below it, so for 6 pages both 4 and 3 map to 3.
            int oldvalue = (int)e.OldValue;
            int newvalue = (int)e.NewValue;

            if (newvalue == (_thumbnails.Count + 1) / 2 + 1)
                newvalue--;

            if (newvalue > oldvalue)
                this.StartPageTurning(true, newvalue - oldvalue);
            else if (oldvalue > newvalue)
                this.StartPageTurning(false, oldvalue - newvalue);
        }
        /// <summary>
        /// previewBooklet_PageChanged
        /// </summary>
        private void previewBooklet_PageChanged(object sender, EventArgs e)
        {
            // If the booklet's sheet index has left the slider's [index, index+1) range, the thumb
            // is set to index+0.5. That value truncates back to the index, and the guard keeps the
            // resulting ValueChanged from queuing turns.
            if (sldrBooklet.Value >= (previewBooklet.CurrentSheetIndex + 1) ||
                sldrBooklet.Value < previewBooklet.CurrentSheetIndex)
            {
                this._PageTurningOff = true;
                sldrBooklet.Value = previewBooklet.CurrentSheetIndex + 0.5;
                this._PageTurningOff = false;
            }
        }

        /// <summary>
        /// StartOpenCloseCardAnimation
        /// </summary>
        private void ShowInside_Checked(object sender, RoutedEventArgs e)
        {
            // Ignored while preview3d_StateChanged is syncing the checkbox, so only a user's click
            // toggles the card.
            if (_CardOpenOff == false)
                preview3d.OpenCloseCard();
        }
        /// <summary>
        /// StartOpenCloseCardAnimation
        /// </summary>
        private void ShowFront_Checked(object sender, RoutedEventArgs e)
        {
            if (_CardOpenOff == false)
                preview3d.OpenCloseCard();
        }

        private void preview3d_StateChanged(object sender, EventArgs e)
        {
            // A fully opened card sets the checkbox to checked "Show Front", and a closed card
            // sets it to unchecked "Show Inside". Other animation states leave the checkbox as it
            // is.
            if (preview3d.GetState() == CardAniState.FullOpened)
            {
                this._CardOpenOff = true;
                this.chkFace.Content = "Show Front";
                this.chkFace.IsChecked = true;
                this._CardOpenOff = false;
            }
            else if (preview3d.GetState() == CardAniState.Closed)
            {
                this._CardOpenOff = true;
                this.chkFace.Content = "Show Inside";
                this.chkFace.IsChecked = false;
                this._CardOpenOff = false;
            }
        }
        /// <summary>
        /// Accepts the preview by closing the dialog with a true result.
        /// </summary>
        private void Open_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

    }
}
