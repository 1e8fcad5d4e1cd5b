/*
 * Runs the template-choosing window: a category tree with a zoomable thumbnail list, a favourites
 * list shown in place of the main grid, drag-and-fling scrolling, and opening the chosen template
 * through the shell. In the online edition every open path (double-click, the Open command, the
 * "More" popup) first calls downloadProgressbar. It starts a background worker to size and fetch
 * the template's layout and graphics, and keeps the UI thread in a two-phase progress loop until
 * the worker's per-file signals say it is finished. The two threads share the sDestin and
 * ClosedInDownload fields and two ManualResetEvents: downloadEvent carries worker-to-UI signals,
 * and pgSetupEvent carries the UI's answers. Favourites are flags on the items, saved through the
 * root category's SaveFavorites. Which grid is visible decides which list the Open command acts
 * on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Threading;
using System.Windows.Interop;
using System.Diagnostics;
using MonetFramework;

namespace PAShell.Feature.Browser
{
    using System.Windows.Input;
    using Telranix.ContentBrowser.Extension;
    using Telranix.ContentBrowser.Extension.TemplateItems;
    
    using ContentBroswer.Core;
    using ESDImageProcessor;
    using PAShell.Helper;
	using PAShell.Feature.ElementSkater;

    /// <summary>
    /// Interaction logic for TemplateBrowser.xaml
    /// </summary>
    public partial class TemplateBrowser : Window
    {
        /// <summary>
        /// Its shape matches DependencyObject.SetValue(DependencyProperty, object), so the progress
        /// bar's and the text block's own SetValue methods can be bound to it and queued on the
        /// dispatcher.
        /// </summary>
        private delegate void UpdateProgressBarDelegate(System.Windows.DependencyProperty dp, Object value);

        /// <summary>
        /// Temp file path created anew by each downloadProgressbar call; the worker thread reads it
        /// from this field, not from its parameter object, and the shell finally receives it as
        /// tempDestin.
        /// </summary>
        string sDestin;
        ESDDownloadProcessor ESDDownloader;
        /// <summary>
        /// Set when the window closes; both the worker's download loop and the UI progress loop
        /// poll it to stop early, and callers check it after a download to skip opening the
        /// template.
        /// </summary>
        bool ClosedInDownload = false;
        string m_strUri;
        /// <summary>
        /// Cached result of the connection probe: 0 means not yet tested, 1 reachable, -1
        /// unreachable; IsConnActive fills it on first use.
        /// </summary>
        int m_connActive;
        /// <summary>
        /// Each list has its own limiter, called with DoLimit on every selection change of that
        /// list.
        /// </summary>
        LimitListBoxSelection _mainLimitSelection;
        LimitListBoxSelection _favLimitSelection;
        /// <summary>
        /// Category path to open when the window loads; when it is empty or has no exact match
        /// under the root, the root category is shown instead.
        /// </summary>
        string _startPath;
        protected CategoryBrowserHelper _browserHelper;
        /// <summary>
        /// Overlay canvas that holds the flying thumbnail copies of the add-to-favourites animation
        /// until AddFavAni_Completed removes them, one per finished storyboard.
        /// </summary>
        Canvas _animationLayer;
        Shell _Shell;
        /// <summary>
        /// Chooses which setting receives the selected category path when a template is opened:
        /// LastProjectOpenPath when true, LastScratchOpenPath otherwise.
        /// </summary>
        bool _browsingTemplates;
        /// <summary>
        /// Produces the coasting scroll after a fling or a wheel turn; its PositionChanged events
        /// report the distance travelled since it was started. _csd measures pointer movement and
        /// speed during a drag.
        /// </summary>
        Skater _skater;
        CursorSpeedDetector _csd;
        /// <summary>
        /// Scroll offsets captured at mouse-down, which is the drag origin, and when coasting
        /// starts; the drag and skate handlers subtract the reported movement from these origins.
        /// </summary>
        Vector _vPosWhenDown;
        Vector _vPosWhenUp;
        /// <summary>
        /// ScrollViewer inside _listMain, looked up once by GetScrollViewer and then reused.
        /// </summary>
        ScrollViewer scroll;

        public TemplateBrowser()
        {
            // Builds the element tree from the XAML and attaches the handlers named there;
            // choosing and showing the first category happens later, in TemplateBrowser_Loaded.
            InitializeComponent();
            _skater = new Skater() { StopWithin = TimeSpan.FromSeconds(1) };
            _skater.PositionChanged += new Skater.PositionChangedEventHandler(_skater_PositionChanged);
            _csd = new CursorSpeedDetector() { DetectedElement = _listMain };
            _csd.OffsetChanged += new EventHandler(_csd_OffsetChanged);
        }

        #region execution methods of the child thread

        /// <summary>
        /// this function can be
        /// 1)used by download graphics thread, and call progress display about download graphic
        /// 2)used by download graphics&layout thread, and call progress display include graphic&layout
        /// </summary>
        /// <param name="param"></param>
        void downloadGraphicThread(object param)
        {
            // Runs on the background thread started by downloadProgressbar. Everything it needs
            // arrives in the ChooseGraphicParameter, and its results (totalSize, sizeList,
            // unfoundList) are written back into that same object for the UI thread to read after
            // the first signal.
            ChooseGraphicParameter cgp = (ChooseGraphicParameter)param;
            ManualResetEvent	downloadEvent = cgp.downloadEvent;
            ManualResetEvent	pgSetupEvent = cgp.pgSetupEvent;
            ESDImgProcessor		EsdProcessor = cgp.EsdProcessor;
            bool                localTemplate = cgp.localTemplate;
            TemplateImageItem   tii = cgp.tii;
            Dictionary<string, int> downloadList = cgp.downloadList;

            // When the template's image was extracted locally only its graphics are sized;
            // otherwise GetLayoutAndGraphicSize also receives the layout's full path, so layout
            // and graphics are sized together into downloadList.
            if (true == localTemplate)
                cgp.totalSize = EsdProcessor.GetGraphicSize(downloadList);
            else
                cgp.totalSize = EsdProcessor.GetLayoutAndGraphicSize(tii.ContentPath + "\\" + tii.Name, downloadList);

            // Sorts the sized entries: a size of 0 outside a \graphics\ folder is recorded as not
            // found, while every other size is appended to sizeList, the list the UI uses to split
            // the second half of the bar, so that it holds one size for each file fetched below.
            foreach (KeyValuePair<string, int> d in downloadList)
            {
                if (0 == d.Value)
                {
                    if (!d.Key.ToLower().Contains("\\graphics\\"))
                    {
                        if (null == cgp.unfoundList)
                            cgp.unfoundList = new List<string>();
                        cgp.unfoundList.Add(d.Key);
                    }
                    else
                    {
                        if (null == cgp.sizeList)
                            cgp.sizeList = new List<int>();
                        cgp.sizeList.Add(0);
                    }
                }
                else
                {
                    if (null == cgp.sizeList)
                        cgp.sizeList = new List<int>();
                    cgp.sizeList.Add(d.Value);
                }
            }

            // Not-found entries leave downloadList so no fetch is tried for them, but they stay in
            // unfoundList, which makes the UI ask the user before opening. Example: sizes {a.lay:
            // 0, b\graphics\c.png: 0, d.png: 500} give unfoundList [a.lay] and sizeList [0, 500],
            // and downloadList keeps the last two keys.
            if (null != cgp.unfoundList && 0 < cgp.unfoundList.Count)
            {
                foreach (string d in cgp.unfoundList)
                {
                    downloadList.Remove(d);
                }
            }

            //to achieve the accurate progress effection, use "smooth if" technique
            downloadEvent.Set();
            // downloadEvent has just told the UI that sizing is done and the bar may jump to 50%;
            // the wait is capped at one second, so the downloads begin even if the UI has not
            // answered by then.
            pgSetupEvent.WaitOne(1000);

            bool bRet;
            foreach (KeyValuePair<string, int> d in downloadList)
            {
                // Each key is fetched using the shared sDestin field; a successful fetch also
                // removes that key from unfoundList when that list has entries.
                bRet = EsdProcessor.GetGraphicFromWeb(sDestin, d.Key);
                if (bRet && null != cgp.unfoundList && 0 != cgp.unfoundList.Count)
                    cgp.unfoundList.Remove(d.Key);

                // Checked after every fetch, so closing the window stops the worker at the next
                // file boundary rather than in the middle of a download.
                if (ClosedInDownload)
                {
                    break;
                }
                // After each file the UI is signalled to move the bar to that file's target, and
                // the worker waits for the UI's answer to this signal before the next file. The
                // UI thread closes both events once its loop ends, after which Reset, Set or
                // WaitOne throws; the catch ends the worker instead of letting an exception escape
                // a background thread, which would end the process.
                try
                {
                pgSetupEvent.Reset();
                downloadEvent.Set();
                pgSetupEvent.WaitOne();
            }
                catch (System.Exception e)
                {
                    break;
        }
            }
        }
        #endregion


        /// <summary>
        /// Makes sure a template's layout and graphics are present before it is opened, showing
        /// progress while they download. Returns false when there is no server connection or the
        /// user declines to go on with missing graphics, and true otherwise; outside the online
        /// edition it always returns true. It runs on the UI thread, which stays responsive only
        /// through the Background-priority dispatcher calls inside its loops.
        /// </summary>
        bool downloadProgressbar(TemplateImageItem tii)
        {
            if (Shell.ESDVersion)
            {
                Dictionary<string, int> downloadList = new Dictionary<string, int>();
                bool bRet = true;
                bool localTemplate = false;
                // A new temp file for every call; the path is shared with the worker through the
                // sDestin field and handed to the shell at the end.
                sDestin = Path.GetTempFileName();
                ESDImgProcessor EsdProcessor = new ESDImgProcessor();

                // When ExtractImageFromLax writes the image to the temp file, CheckGraphicSize
                // fills downloadList, and a false result from it skips the whole progress display.
                // When extraction fails, bRet stays true and the worker sizes the layout as well.
                if (EsdProcessor.ExtractImageFromLax(tii.ContentPath + "\\" + tii.Name, tii.ContentIndex, sDestin))
                {
                    bRet = EsdProcessor.CheckGraphicSize(sDestin, downloadList);
                    localTemplate = true;
                }

                if (bRet) //need to waiting for download
                {
                    // The zoom slider is hidden while the progress bar is visible; both are
                    // switched back once the loops end.
                    _progressbar.Visibility = Visibility.Visible;
                    _sliderZoom.Visibility = Visibility.Hidden;

                    //define two delegates.
                    UpdateProgressBarDelegate updatePbDelegate = ProgressBarDw.SetValue;
                    UpdateProgressBarDelegate updateTxtDelegate = txtProgress.SetValue;

                    //set init value
                    ProgressBarDw.Minimum = 0;

                    //kick off download thread
                    ChooseGraphicParameter cgp = new ChooseGraphicParameter();
                    ManualResetEvent downloadEvent = new ManualResetEvent(false);
                    ManualResetEvent pgSetupEvent = new ManualResetEvent(false);
                    cgp.downloadEvent = downloadEvent;
                    cgp.EsdProcessor = EsdProcessor;
                    cgp.localTemplate = localTemplate;
                    cgp.downloadList = downloadList;
                    cgp.tii = tii;
                    cgp.sDestin = sDestin;	
                    cgp.pgSetupEvent = pgSetupEvent;
                    Thread downThread = new Thread(new ParameterizedThreadStart(downloadGraphicThread));
                    downThread.IsBackground = true;
                    downThread.Start(cgp);

                    //update progress bar
                    ProgressBarDw.Maximum = 100000;

                    // The bar runs from 0 to 100000 so that small per-file fractions still move it
                    // visibly. The first half, 0 to 50000, stands for sizing; the second half is
                    // divided among the files in proportion to their sizes.
                    double accuracyThanPercent = 100000;
                    double ret = 0;
                    string strPercent = "0%";
                    bool bOverFirst = false;
                    // Phase one: until the worker signals that sizing is done, ret grows by 2000
                    // per pass, 2% of the range. Updates stop at 48%, since ret has then reached
                    // 50000, so the bar never claims more than sizing is worth, and the signal
                    // snaps it to exactly 50%.
                    while (false == bOverFirst)
                    {
                        if(downloadEvent.WaitOne(0))
                        {
                            downloadEvent.Reset();
                            bOverFirst = true;
                            ret = accuracyThanPercent/2;
                            strPercent = "50%";
                        }
                        else
                        {
                            ret += 2000;
                            int percent = (int)((ret/accuracyThanPercent)*100);
                            strPercent = percent.ToString()+"%";
                        }

                        if (ret<50000||true==bOverFirst)
                        {
                            // Dispatcher.Invoke from the window's own thread at Background
                            // priority queues the set and waits for it. Queued work of higher
                            // priority, such as layout and rendering, therefore runs first, which
                            // lets the bar repaint while this method holds the thread.
                            this.Dispatcher.Invoke(updatePbDelegate, System.Windows.Threading.DispatcherPriority.Background, System.Windows.Controls.Primitives.RangeBase.ValueProperty, (double)ret);
                            this.Dispatcher.Invoke(updateTxtDelegate, System.Windows.Threading.DispatcherPriority.Background, TextBlock.TextProperty, strPercent);
                        }
                    }
                    // Tells the worker the bar has reached 50%, ending its one-second wait so the
                    // downloads can start.
                    pgSetupEvent.Set();

                    double dTotalPlustSmooth, dSmoothInte;
                    int iIndex;
                    // Phase two runs only when the worker reported a non-zero total; with
                    // totalSize 0 the bar is hidden at once.
                    if (0 < cgp.totalSize)
                    {
                        iIndex = 0;
                        // Each file's target is its share of the second 50000 added to the
                        // previous target, and the step is that share divided into 500 pieces.
                        // Example: totalSize 400 with sizes [100, 300] gives a first target of
                        // 50000 + 12500 = 62500 and a step of 25. With at most one step per 10 ms
                        // wait, an unfinished file needs at least five seconds to fill its share,
                        // and the bar then holds there.
                        dTotalPlustSmooth = ret + 50000.0*((double)cgp.sizeList[iIndex]/(double)cgp.totalSize);
                        dSmoothInte = 50000*((double)cgp.sizeList[iIndex]/((double)cgp.totalSize*500));

                        do
                        {
                            //need to smooth if
                            if (downloadEvent.WaitOne(10)||ClosedInDownload)
                            {
                                // A finished file, or a closed window, jumps the bar to the
                                // current target and moves the target on by the next file's share.
                                // In the example the first signal sets ret to 62500 and the target
                                // to 100000, with a step of 75.
                                downloadEvent.Reset();
                                ret = dTotalPlustSmooth;
                         
                                iIndex++;
                                if (cgp.sizeList.Count > iIndex)
                                {
                                    dTotalPlustSmooth += 50000 * ((double)cgp.sizeList[iIndex] / (double)cgp.totalSize);
                                    dSmoothInte = 50000 * ((double)cgp.sizeList[iIndex] / ((double)cgp.totalSize * 500));
                                }
                                else //if new value is 0
                                {
                                    // With no sizes left, ret is pushed past Maximum, which is
                                    // what ends the do-while; in the example the second signal
                                    // does this, setting ret to 100000 and then to 100001.
                                    ret = ProgressBarDw.Maximum+1;
                                }

                                // Answers the worker only after the bar has been moved for its
                                // signal.
                                pgSetupEvent.Set();
                            }

                            //if change hapnnen continue smooth until it overwhelms actual process
                            if (ret<dTotalPlustSmooth)
                            {
                                // Between signals the bar advances one step per pass but is capped
                                // at the current target, so it never runs ahead of the files
                                // actually finished.
                                ret += dSmoothInte;
                                if (ret>dTotalPlustSmooth)
                                    ret = dTotalPlustSmooth;

                                // Percentage of the full range; e.g. 62500 shows "62%".
                                int animateM = (int)((double)ret*100/(double)ProgressBarDw.Maximum);
                                strPercent = animateM.ToString()+"%";
                       
                                this.Dispatcher.Invoke(updatePbDelegate, System.Windows.Threading.DispatcherPriority.Background, System.Windows.Controls.Primitives.RangeBase.ValueProperty, (double)ret);
                                this.Dispatcher.Invoke(updateTxtDelegate, System.Windows.Threading.DispatcherPriority.Background, TextBlock.TextProperty, strPercent);
                            }
                        }
                        while(ret <= ProgressBarDw.Maximum);
                    }

                    // The events are closed on the UI side once both loops end; any later call
                    // from the worker lands in its catch.
                    downloadEvent.Close();
                    pgSetupEvent.Close();

                    //download over
                    _progressbar.Visibility = Visibility.Hidden;
                    _sliderZoom.Visibility = Visibility.Visible;

                    // When something could not be found, a missing server connection abandons the
                    // open with a message. Otherwise the user decides whether to open the template
                    // anyway, and No returns false, so the caller does not open it.
                    if (null != cgp.unfoundList && 0 < cgp.unfoundList.Count)
                    {
                        if (!CheckESDServerConnected())
                            return false;

                        if (UserExp.UserExp.IsEnabled)
                        {
                            // Only the first remaining key of downloadList is logged as the file
                            // concerned; an empty list logs an empty name.
                            string file = string.Empty;
                            foreach (KeyValuePair<string, int> g in downloadList)
                            {
                                file = g.Key;
                                break;
                            }
                            string param = string.Format("File: {0}", file);
                            UserExp.UserExp.Log(UserExp.UEEventType.CommandWithContent,
                                UserExp.UEEvent.LAYOUT_DOWNLOAD_FAILED, param);
                        }

                        string strHint = "Couldn't download associated graphics for this template. Do you want to go ahead anyway?";
                        string strTitle = "Confirmation";
                        MessageBoxButton button = MessageBoxButton.YesNo;
                        MessageBoxImage icon = MessageBoxImage.Question;

                        if (MessageBox.Show(strHint, strTitle, button, icon) == MessageBoxResult.No)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (UserExp.UserExp.IsEnabled)
                        {
                            string file = string.Empty;
                            foreach (KeyValuePair<string, int> g in downloadList)
                            {
                                file = g.Key;
                                break;
                            }
                            // A download with nothing missing is logged with the total size the
                            // worker reported and the first file name.
                            string param = string.Format("Size: {0}, File: {1}", cgp.totalSize, file);
                            UserExp.UserExp.Log(UserExp.UEEventType.CommandWithContent,
                                UserExp.UEEvent.LAYOUT_DOWNLOAD, param);
                        }
                    }
                }

                // Runs even when nothing had to be downloaded, so in the online edition the shell
                // always receives this call's temp path.
                _Shell.tempDestin = sDestin;
                
            }

            return true;
        }


        
        /// <summary>
        /// Creates a new ESDDownloadProcessor only to ask whether the server is reachable; on
        /// failure it shows its own message, so callers just return.
        /// </summary>
        bool CheckESDServerConnected()
        {
            // check if the connection is active 
            ESDDownloadProcessor processor = new ESDDownloadProcessor();
            if (!processor.IsConnectedToServer)
            {
                string strHint = "To download this template, you must be connected to the Internet.";
                CommonWindow.StyleMessageBox.Show(strHint);
                return false;
            }
            return true;
        }

        /// <summary>
        /// NOTE: We have to clear much disconnection at this point since when in store screen it might cause alot recursion.
        ///       Whenever Category Changed, we think it looks the user active, render the disconnection to normal state.
        ///       including Navigate all list and Search Results
        /// </summary>
        private void CheckESDConnected_OnTreeViewItemSelected(object sender, RoutedEventArgs e)
        {
            ESDDownloader.ResetDisconnCount();
        }



        private void ShowDisconnectMessage()
        {
            string strHint = "You must be connected to the Internet to download thumbnails for projects";
            CommonWindow.StyleMessageBox.Show(this, strHint);

        }

        /// <summary>
        /// Runs ShowDisconnectMessage on the window's thread and waits for it, so it can be called
        /// from a background thread.
        /// </summary>
        protected void InternetDisconnect()
        {
            this.Dispatcher.Invoke(new System.Action(ShowDisconnectMessage), null);
        }

        #region --- System override ---
        #endregion


        public CategoryBrowserHelper BrowserHelper
        {
            get
            {
                return _browserHelper;
            }
        }

        /// <summary>
        /// Reads and writes the zoom slider directly, so setting a different value raises
        /// ValueChanged and resizes every thumbnail through zoom_ValueChanged.
        /// </summary>
        public double ZoomValue
        {
            get
            {
                return _sliderZoom.Value;
            }
            set
            {
                _sliderZoom.Value = value;
            }
        }
        #region 1.constructor
        public TemplateBrowser(Shell shell, string startPath, bool browsingTemplates, string title)
            : this()
        {
            _Shell = shell;
            _startPath = startPath;
            _browsingTemplates = browsingTemplates;
            if (!string.IsNullOrEmpty(title))
                this.Title = title;

            _animationLayer = new Canvas();
            LayoutRoot.Children.Add(_animationLayer);
            _animationLayer.SetValue(Panel.ZIndexProperty, 1);

            if (Shell.ESDVersion)
            {
                ESDDownloader = new ESDDownloadProcessor();
                CategoryTree.AddHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(CheckESDConnected_OnTreeViewItemSelected), true);
                ESDDownloadProcessor.endThread = false;
                ESDDownloader.StartWatchdisConnThread(new ESDDownloadProcessor.DisConnectCallback(InternetDisconnect));
            }

            _browserHelper = new CategoryBrowserHelper(this,
                browsingTemplates ? GlobalContext.TemplateRoot : GlobalContext.BlankTemplateRoot,
                _listMain,
                CategoryTree,
                _searchResult,
                breadcrumb,
                GetThumbnailIndexFromSize,
                DoCheckAd,
                null,
                search,
                comboSearch,
                false);
            _browserHelper.CategoryChanging += new CategoryBrowserHelper.CategoryChangedDelegate(_browserHelper_CategoryChanged);
            _browserHelper.DisplaySearchAllPane = new CategoryBrowserHelper.DisplaySearchAllPaneCallback(_browserHelper_DisplaySearchAllPane);
            _mainLimitSelection = new LimitListBoxSelection(_listMain, 5);
            _favLimitSelection = new LimitListBoxSelection(_listFavorite, 5);
        }
        #endregion

        #region ***2 methods***

        #region 2.1 OnSourceControl*
        void TemplateBrowser_Loaded(object sender, RoutedEventArgs e)
        {
            _progressbar.Visibility = Visibility.Hidden;
            
            // For one assembly configuration the banner is shrunk by the inverse of the horizontal
            // device scale, so its size in device pixels stays as designed. At 144 DPI, M11 is 1.5
            // and a 300×90 banner becomes 200×60; the height uses the horizontal factor too.
            if (PAShell.PASystem.ConfigReader.AssemblyConfiguration == "Zuma")
            {
                PresentationSource presentationSource = PresentationSource.FromVisual(this);
                // transform matrix (device depend)
                Matrix matrix = presentationSource.CompositionTarget.TransformToDevice;
                
                double dpiWidthFactor = 1 / matrix.M11;
                double newWidth = this.bdrBannerAd.Width * dpiWidthFactor;
                bdrBannerAd.Width = newWidth;

                double newHeight = bdrBannerAd.Height * dpiWidthFactor;
                bdrBannerAd.Height = newHeight;
            }


            // examine my start path and use it!
            ContentBroswer.Core.CategoryItem ciNavigateTo = null;
            if (!string.IsNullOrEmpty(_startPath))
            {
                // The start path is matched against the tree by case-insensitive prefix; when no
                // category matches it exactly, the root is used.
                ciNavigateTo = FindStartPathCategory(_startPath, BrowserHelper.TopRootCategory);
            }
            if (ciNavigateTo == null)
                ciNavigateTo = BrowserHelper.TopRootCategory;

            BrowserHelper.NavigationHelper.Navigate(ciNavigateTo);
			// The key hook is attached only after the first navigation has been requested.
			_listMain.PreviewKeyDown += new KeyEventHandler(listMain_PreviewKeyDown);
        }

		private void listMain_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// disable listmain key handle when press home or end key.
			// because this two key is used by cliping window now.
			if (e.Key == Key.Home || e.Key == Key.End)
			{
				// Marking these keys handled in the tunnelling preview stage keeps the list from
				// moving its selection to the first or last item.
				e.Handled = true;
			}
		}

        /// <summary>
        /// Intercepts the embedded banner browser's request to open a new window. Only absolute
        /// http or https addresses are passed to the shell's default handler; anything else is
        /// dropped, and a launch error is shown in a message box.
        /// </summary>
        private void wbBannerAd_NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
        {
            ProcessStartInfo proc = new ProcessStartInfo();
            proc.FileName = bstrUrl;
            proc.UseShellExecute = true;
            try
            {
                Uri target;
                if (Uri.TryCreate(bstrUrl, UriKind.Absolute, out target)
                    && (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(bstrUrl);
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                CommonWindow.StyleMessageBox.Show(ex.Message, this.Title,
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Cancel sets whether or not the current navigation should be cancelled. Setting Cancel to true cancels 
                //     the current navigation and 
                //     prevents it from being attempted again.
                Cancel = true;
            }
        }

        private void _browserHelper_DisplaySearchAllPane(bool show)
        {
            gridSearchAll.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OnSearchAll(object sender, RoutedEventArgs e)
        {
            _browserHelper.SearchAll();
        }

        /// <summary>
        /// Recursive descent: a category is entered only when the start path begins with its path,
        /// ignoring case, and it is returned on an exact match. With root "c:\t", the start path
        /// "c:\t\cards\birthday" passes through the child "c:\t\cards" to the child with that exact
        /// path; a path outside the root returns null at once.
        /// </summary>
        ContentBroswer.Core.CategoryItem FindStartPathCategory(string startPath, ContentBroswer.Core.CategoryItem beginWithCate)
        {
            string lowerStartPath = startPath.ToLower();
            if (lowerStartPath.StartsWith(beginWithCate.Path.ToLower()))
            {
                if (lowerStartPath == beginWithCate.Path.ToLower())
                    return beginWithCate;
                foreach (ContentBroswer.Core.CategoryItem ci in beginWithCate.CategoryChildren)
                {
                    ContentBroswer.Core.CategoryItem newCi = FindStartPathCategory(startPath, ci);
                    if (newCi != null)
                        return newCi;
                }
            }
            return null;
        }

        /// <summary>
        /// Here is the major place we need to clean up any LAX related resources such as connections, unlock files etc
        /// </summary>
        private void TemplateBrowser_Closed(object sender, EventArgs e)
        {
            // We're leaving the welcome screen , stop BG processing.
            if (Shell.ESDVersion)
            {
                ESDDownloader.EndWatchdisConnThread();
            }
            // Setting this after the watch thread is ended tells a download still running, in
            // either thread's loop, to stop; the handler that started it then sees the flag and
            // skips opening.
            ClosedInDownload = true;
        }

        /// <summary>
        /// called when category changed
        /// </summary>
        void _browserHelper_CategoryChanged(ContentBroswer.Core.CategoryItem cate)
        {
            bool bIsBrowsingLayouts = true; // for now. We may use it later
            _sliderZoom.Visibility = (bIsBrowsingLayouts) ? Visibility.Visible : Visibility.Hidden;

            // A new category always selects its first item when the list has any, so the Open
            // command becomes available straight away.
            if (_listMain.HasItems)
            {
                _listMain.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Check whether a specified category has ads
        /// </summary>
        protected void DoCheckAd(ContentBroswer.Core.CategoryItem ciNew)
        {
        }

        /// <summary>
        /// Uses the slider value for both sides of a square, so the tier follows the zoom setting
        /// alone.
        /// </summary>
        protected int GetThumbnailIndexFromSize()
        {
            Size size = new Size(_sliderZoom.Value, _sliderZoom.Value);
            return GetThumbnailIndexFromSize(size);
        }

        /// <summary>
        /// Picks a thumbnail resolution tier from the shorter side: below 128 gives 0, below 256
        /// gives 1, anything else 2; e.g. 100 gives 0, 200 gives 1 and 300 gives 2.
        /// </summary>
        private int GetThumbnailIndexFromSize(Size size)
        {
            double length = Math.Min(size.Width, size.Height);
            int nRet = 0;
            if (length < 128)
            {
                nRet = 0;
            }
            else if (length < 256)
            {
                nRet = 1;
            }
            else // >= 256
            {
                nRet = 2;
            }
            return nRet;
        }

        #endregion

        #region 2.2 OnEvent*

        private void HelpCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Help is always available; marking it handled stops the routed event from being
            // offered to other bindings.
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // The help window is owned by this dialog here, while HelpBtn_Click passes the shell
            // with the same context ID.
            Win32Helpers.ShowContextHelp(this, 400);
            e.Handled = true;
        }

        /// <summary>
        /// The list acted on is the main list while its grid is visible, otherwise the favourites
        /// list, and Open is enabled only when that list has a selection. The null check covers a
        /// query made before the list exists.
        /// </summary>
        private void OpenSelectedProjectCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (_listMain == null)
            {
                e.CanExecute = false;
                return;
            }
            System.Windows.Controls.ListBox lst = (Visibility.Visible == _gridMainBrowser.Visibility)
                ? _listMain : _listFavorite;
            e.CanExecute = lst.SelectedItems.Count > 0;
            e.Handled = true;
        }

        /// <summary>
        /// Saves the current category path, then downloads and opens each selected template in
        /// turn. A refused download or a window closed during the download returns without setting
        /// DialogResult, and only after every template has been handed to the shell is DialogResult
        /// set, which closes the dialog. The event arguments are not used, which is why PopupDoMore
        /// can call this with nulls.
        /// </summary>
        private void OpenSelectedProjectCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            System.Windows.Controls.ListBox lst = (Visibility.Visible == _gridMainBrowser.Visibility)
                ? _listMain : _listFavorite;
            // update the last path.
            if (lst.SelectedItems.Count > 0)
            {
                if (CategoryTree.SelectedItem is CategoryItem)
                {
                    CategoryItem ci = CategoryTree.SelectedItem as CategoryItem;
                    if (this._browsingTemplates)
                        PAShell.Properties.Settings.Default.LastProjectOpenPath = ci.Path;
                    else
                        PAShell.Properties.Settings.Default.LastScratchOpenPath = ci.Path;
                }
            }
            
            foreach ( TemplateImageItem selectedTemplate in lst.SelectedItems)
            {
                if (!downloadProgressbar(selectedTemplate))
                    return;
                if (!ClosedInDownload)
                {
                    // HideOpenView is cleared for a direct open; PopupDoMore sets it only while
                    // its popup is showing.
                    _Shell.HideOpenView = false;
                    _Shell.ChooseProjectAndEdit(selectedTemplate);
                }
                else
                    return;

            }

            this.DialogResult = true;
        }

        /// <summary>
        /// Opens the detail popup for the item whose "More" icon was clicked. It climbs the visual
        /// tree from the icon to its ListBoxItem, selects that item, downloads it, and shows the
        /// popup owned by the main application window; a true result from the popup opens the
        /// current selection through the Open handler.
        /// </summary>
        private void PopupDoMore(object sender, MouseButtonEventArgs e)
        {
            // disable csd in case mouse movement.
            _csd.IsDetecting = false;
            // The list is chosen by which grid is visible, as in the Open command.
            ListBox lst = null;
            if (Visibility.Visible == _gridMainBrowser.Visibility)
                lst = _listMain;
            else if (Visibility.Visible == _gridFavorites.Visibility)
                lst = _listFavorite;

            System.Windows.Controls.Image img = sender as System.Windows.Controls.Image;
            if(null == img)
                return;
            DependencyObject d = img;
            bool Found = false;
            PAShell.Feature.WelcomeScreen.ContentPopupWindow lpw = null;

            // Climbs one parent per pass until a ListBoxItem is found or the top of the tree is
            // passed.
            do
            {
                d = VisualTreeHelper.GetParent(d);
                if (d is ListBoxItem)
                {
                    ListBoxItem lbi = d as ListBoxItem;
                    lst.SelectedItem = lbi.DataContext;

                    TemplateImageItem ti = lbi.DataContext as TemplateImageItem;
					
                    if (!downloadProgressbar(ti))
                        return;
				
					lpw = new PAShell.Feature.WelcomeScreen.ContentPopupWindow(this._Shell, ti);
					
                    // A failure while the popup is up is swallowed after trying to close it, so
                    // the browser stays usable; the finally always clears HideOpenView again.
                    try
                    {
						_Shell.HideOpenView = true;
                        lpw.Owner = MonetApplication.Me.MainWindow;

                        if (true == lpw.ShowDialog())
                        {
                            OpenSelectedProjectCommand_Executed(null, null);
                        }
					}
                    catch (System.Exception)
                    {
						try
						{
							lpw.Close();
						}
						catch (System.Exception)
						{
						}
					}
					finally
					{
						_Shell.HideOpenView = false;
					}

					Found = true;
                }
            }while(!Found && d != null);
		}

        private void btnHome_Click(object sender, RoutedEventArgs e)
        {
            // Switching to the main list first means Home also leaves the favourites view before
            // going to the root.
            ShowMainList();
            BrowserHelper.NavigationHelper.Navigate(BrowserHelper.TopRootCategory, true);
        }

        private void zoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The null check covers the slider raising this event before the list exists.
            if (_listMain != null)
            {

                foreach (TemplateImageItem tii in _listMain.Items)
                {
                    // Every item in the main list gets the tier for the new zoom value, by the
                    // same mapping as GetThumbnailIndexFromSize.
                    tii.ThumbnailSizeIndex = GetThumbnailIndexFromSize(new Size(e.NewValue, e.NewValue));
                }
                if (_listMain.SelectedItem != null)
                {
                    // Item sizes have changed, so the selected item is scrolled back into view.
                    _listMain.ScrollIntoView(_listMain.SelectedItem);
                }
            }
        }

        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
            int helpID = 400;
                Win32Helpers.ShowContextHelp(_Shell, helpID);
        }

        public void btnWelcomeScreen_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("ShowStartup");
        }


        //------ event processing function of _listMain ------- start
        private void lst_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListBox lst = sender as ListBox;
            // Double-clicks that did not land on a list item, such as on empty space, are ignored.
            bool bHitItem = HitTestOnType<ListBoxItem>.Test(e, lst);
            if (false == bHitItem)
                return;

            // disable csd in case mouse movement.
            _csd.IsDetecting = false;

            // Opens only when exactly one item is selected and its thumbnail has loaded; otherwise
            // the double-click does nothing.
            if (lst.SelectedItems.Count == 1 && lst.SelectedItem != null)
            {
                TemplateImageItem ti = lst.SelectedItem as TemplateImageItem;
                if (ti.IsThumbnailReady)
                {
                    // The original cursor is put back on each return path below.
                    Cursor origCursor = this.Cursor;
                    this.Cursor = System.Windows.Input.Cursors.Wait;

                    if (CategoryTree.SelectedItem is CategoryItem)
                    {
                        CategoryItem ci = CategoryTree.SelectedItem as CategoryItem;
                        if (this._browsingTemplates)
                            PAShell.Properties.Settings.Default.LastProjectOpenPath = ci.Path;
                        else
                            PAShell.Properties.Settings.Default.LastScratchOpenPath = ci.Path;
                    }

                    if (downloadProgressbar(ti))
                    {
                        if (!ClosedInDownload)
                        {
                            _Shell.ChooseProjectAndEdit(ti);
                            this.Cursor = origCursor;
                            
                        }
                        else
                        {
                            this.Cursor = origCursor;
                            return;
                        }
                    }
                    else 
                    {
                        this.Cursor = origCursor;
                        return;
                    }
                    // The dialog closes only after the template has been handed to the shell.
                    this.DialogResult = true;


                }
            }
        }
        //------ event processing function of _listMain ------- end

        private void OnMainListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _mainLimitSelection.DoLimit();
        }

        private void NaviControls_Click(object sender, RoutedEventArgs e)
        {
            // These buttons only switch back to the main list in this handler.
            ShowMainList();
        }
       
        /// <summary>
        /// Marks every selected main-list item as a favourite, starts a flying animation for each,
        /// and logs it with the content path made relative to the templates root. The favourites
        /// are saved once after the loop, even when nothing was selected.
        /// </summary>
        private void AddSelectedItemsToFavorites()
        {
            if (_listMain != null && 0 < _listMain.SelectedItems.Count)
            {
                foreach (TemplateImageItem tii in _listMain.SelectedItems)
                {
                    tii.IsFavorite = true;
                    // do animation
                    DoAnimateAddFav(tii);

                    if (UserExp.UserExp.IsEnabled)
                    {
                        string root = PAShell.PASystem.ConfigReader.GetConfigValue(PAShell.PASystem.ConfigReader.TemplatesKey) as string;
                        string file = string.Format("LAX: {0}, Name: {1}",
                            (tii.ContentPath.StartsWith(root) ? tii.ContentPath.Substring(root.Length) : tii.ContentPath)
                            , tii.Name);
                        UserExp.UserExp.Log(UserExp.UEEventType.CommandWithContent,
                            UserExp.UEEvent.LAYOUT_ADDFAVORITE, file);
                    }
                }
            }
            ((BrowserHelper.TopRootCategory) as DiskCategoryItem).SaveFavorites();

        }

        /// <summary>
        /// Climbs from the clicked heart icon to its ListBoxItem. If that item is already part of
        /// the selection, the whole selection is added; otherwise the selection is replaced by just
        /// this item, so clicking an unselected item's heart adds only that item.
        /// </summary>
        private void AddToFavorite(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.Image img = sender as System.Windows.Controls.Image;
            if (null == img)
                return;

            DependencyObject d = img;
            ListBoxItem lbi = null;
            do
            {
                d = VisualTreeHelper.GetParent(d);
                if (d is ListBoxItem)
                {
                    lbi = d as ListBoxItem;
                }
            }
            while (null == lbi && null != d);

            if (null != lbi)
            {
                // if item is not selected, and we need to select it.
                if (!_listMain.SelectedItems.Contains(lbi.DataContext))
                    _listMain.SelectedItem = lbi.DataContext;

                AddSelectedItemsToFavorites();
            }
        }

        /// <summary>
        /// Flies a copy of the item's thumbnail from the item's bounds to the favourites button's
        /// bounds over half a second, animating position and size together. Both rectangles are
        /// converted to window coordinates first, and nothing is animated when either has no
        /// extent.
        /// </summary>
        private void DoAnimateAddFav(TemplateImageItem tii)
        {
            // get object1.
            UIElement root = _listMain.ItemContainerGenerator.ContainerFromItem(tii) as UIElement;
            if (root == null)
                return;

            // get final position 1.
            Rect rectFrom = VisualTreeHelper.GetDescendantBounds(root);
            rectFrom = root.TransformToVisual(this).TransformBounds(rectFrom);

            // get final position 2.
            Rect rectTo = VisualTreeHelper.GetDescendantBounds(_btnSHFav);
            rectTo = _btnSHFav.TransformToVisual(this).TransformBounds(rectTo);

            if (rectFrom.IsEmpty)
                return;
            if (rectTo.IsEmpty)
                return;

            Image imgClone = new Image();
            imgClone.Stretch = Stretch.Uniform;

            ListBoxItem lbi = root as ListBoxItem;
            ContentPresenter cp = FindVisualChild<ContentPresenter>(lbi);
            DataTemplate dt = cp.ContentTemplate;
            // The thumbnail is looked up by the name "img" inside the item's data template, a name
            // every item template here defines.
            System.Windows.Controls.Image img = dt.FindName("img", cp) as System.Windows.Controls.Image;

            imgClone.Source = img.Source;

            Storyboard sb = new Storyboard();
            
            Duration dur = new Duration(TimeSpan.Parse("0:0:0.5"));


            DoubleAnimation db1 = new DoubleAnimation();
            db1.From = rectFrom.Left;
            db1.To = rectTo.Left;
            db1.Duration = dur ;
            Storyboard.SetTarget(db1, imgClone);
            Storyboard.SetTargetProperty(db1, new PropertyPath(Canvas.LeftProperty));

            DoubleAnimation db2 = new DoubleAnimation();
            db2.From = rectFrom.Top;
            db2.To = rectTo.Top;
            db2.Duration = dur ;
            Storyboard.SetTarget(db2, imgClone);
            Storyboard.SetTargetProperty(db2, new PropertyPath(Canvas.TopProperty));

            DoubleAnimation db3 = new DoubleAnimation();
            db3.From = rectFrom.Width;
            db3.To = rectTo.Width;
            db3.Duration = dur ;
            Storyboard.SetTarget(db3, imgClone);
            Storyboard.SetTargetProperty(db3, new PropertyPath(Image.WidthProperty));

            DoubleAnimation db4 = new DoubleAnimation();
            db4.From = rectFrom.Height;
            db4.To = rectTo.Height;
            db4.Duration = dur ;
            Storyboard.SetTarget(db4, imgClone);
            Storyboard.SetTargetProperty(db4, new PropertyPath(Image.HeightProperty));

            sb.Children.Add(db1);
            sb.Children.Add(db2);
            sb.Children.Add(db3);
            sb.Children.Add(db4);

            // The completion handler removes the oldest copy; since every storyboard lasts the
            // same 0.5 s, the first one started finishes first, so index 0 is the copy whose
            // flight just ended.
            sb.Completed += new EventHandler(AddFavAni_Completed);

            _animationLayer.Children.Add(imgClone);
            sb.Begin();
        }

        private void AddFavAni_Completed(object sender, EventArgs e)
        {
            if (_animationLayer.Children.Count > 0)
                _animationLayer.Children.RemoveAt(0);
        }

        private void RemoveFavorite(object sender, MouseButtonEventArgs e)
        {
            RemoveFavorite();
        }

        /// <summary>
        /// Clears the favourite flag on every selected favourite, logs each one, rebuilds the list
        /// from the root category and saves it; when the list ends up empty, the view returns to
        /// the main list.
        /// </summary>
        private void RemoveFavorite()
        {
            if (_listFavorite != null && 0 < _listFavorite.SelectedItems.Count)
            {
                foreach (TemplateImageItem tii in _listFavorite.SelectedItems)
                {
                    tii.IsFavorite = false;
                    if (UserExp.UserExp.IsEnabled)
                    {
                        string root = PAShell.PASystem.ConfigReader.GetConfigValue(PAShell.PASystem.ConfigReader.TemplatesKey) as string;
                        string file = string.Format("LAX: {0}, Name: {1}",
                            (tii.ContentPath.StartsWith(root) ? tii.ContentPath.Substring(root.Length) : tii.ContentPath)
                            , tii.Name);
                        UserExp.UserExp.Log(UserExp.UEEventType.CommandWithContent,
                            UserExp.UEEvent.LAYOUT_REMOVEFAVORITE, file);
                    }
                }
                UpdateFavoriteList();
                ((BrowserHelper.TopRootCategory) as DiskCategoryItem).SaveFavorites();
            }
            ShowMainListIfNoFavorites();
        }

        private void ShowHideFav_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between the two views; favourites are shown only when the refreshed list has
            // items, so with none the click changes nothing.
            if (_gridFavorites.Visibility == Visibility.Hidden || _gridFavorites.Visibility == Visibility.Collapsed)
            {
                UpdateFavoriteList();
                if (_listFavorite.Items.Count != 0)
                {
                    ShowFavoriteList();
                }
            }
            else
            {
                ShowMainList();
            }
        }

        private void ShowMainListIfNoFavorites()
        {
            if (_listFavorite.Items.Count == 0)
            {
                // show the main category view
                ShowMainList();
            }
        }

        private void ShowFavoriteList()
        {
            _gridMainBrowser.Visibility = Visibility.Hidden;
            _gridFavorites.Visibility = Visibility.Visible;
            searchPane.Visibility = Visibility.Hidden;
            _btnSHFav.ToolTip = "Show All Projects";
            // Clearing the favourites selection on entry keeps Open disabled until the user picks
            // an item.
            _listFavorite.SelectedItem = null;
            btnRmvAllFav.Visibility = Visibility.Visible;
            btnRmvFav.Visibility = Visibility.Visible;
        }

        private void ShowMainList()
        {
            _gridMainBrowser.Visibility = Visibility.Visible;
            _gridFavorites.Visibility = Visibility.Hidden;
            searchPane.Visibility = Visibility.Visible;
            
            _btnSHFav.ToolTip = "Show Favorites";
            btnRmvAllFav.Visibility = Visibility.Hidden;
            btnRmvFav.Visibility = Visibility.Hidden;
        }

        private void UpdateFavoriteList()
        {
            // The list is rebuilt from the root category's current favourites rather than edited
            // in place, so it reflects flags changed from either view.
            _listFavorite.ItemsSource
            = (BrowserHelper.TopRootCategory as DiskCategoryItem).GetFavorites();
        }

        private void RemoveFav_Click(object sender, RoutedEventArgs e)
        {
            // At least one favourite must be selected; otherwise a localized prompt is shown and
            // nothing is removed.
            if (1 > _listFavorite.SelectedItems.Count)
            {
                CommonWindow.StyleMessageBox.Show(this, App.StrDict["strSelectItemToRemove"]);
                return;
            }

            RemoveFavorite();
        }

        private void RemoveAllFav_Click(object sender, RoutedEventArgs e)
        {
            // Clears the flag on every favourite, not only the selected ones; the log entry
            // carries no content.
            foreach (TemplateImageItem tii in _listFavorite.Items)
            {
                tii.IsFavorite = false;
            }
            UpdateFavoriteList();
            ((BrowserHelper.TopRootCategory) as DiskCategoryItem).SaveFavorites();

            ShowMainListIfNoFavorites();

            // UserExp!
            if (UserExp.UserExp.IsEnabled)
            {
                UserExp.UserExp.Log(UserExp.UEEventType.CommandWithContent,
                    UserExp.UEEvent.LAYOUT_REMOVEALLFAVORITES, null);
            }
        }

        private void OnFavListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _favLimitSelection.DoLimit();
        }

        /// <summary>
        /// Click the ad to open the corresponding URL in default browser
        /// </summary>
        private void btnAd_Click(object sender, RoutedEventArgs e)
        {
            // Launches only when ProcessInAppAdd has set a link for the current category.
            if (!string.IsNullOrEmpty(this.m_strUri))
            {
                System.Diagnostics.Process.Start(this.m_strUri);
            }
        }

        /// <summary>
        /// Process Ad for when the category changes
        /// </summary>
        private void ProcessInAppAdd(string currentCategory)
        {
            // Maps two exact category names to fixed ad links; any other category clears the link,
            // which also hides the ad button.
            if (currentCategory.Equals("Scrapbooks"))
                this.m_strUri = "http://usa.publisher.example/redirect?redirectcode=20100614104442060";
            else if (currentCategory.Equals("Greeting Cards"))
                this.m_strUri = "http://usa.publisher.example/redirect?redirectcode=20100614104526795";
            else
                this.m_strUri = "";

            if (!string.IsNullOrEmpty(this.m_strUri))
            {
                this.btnAd.Visibility = Visibility.Visible;
            }
            else
            {
                this.btnAd.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Make sure there is an active internet connection
        /// </summary>
        private bool connectionAvailable()
        {

            // Probes a fixed site with a GET request: status OK gives true, any other status or a
            // WebException gives false. HttpWebRequest reports error statuses and network failures
            // as WebException, so most failures arrive through the catch.
            try
            {

                System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://www.publisher.example");
                System.Net.HttpWebResponse httpWebResponse = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();

                if (httpWebResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    httpWebResponse.Close();
                    return true;
                }

                httpWebResponse.Close();
                return false;

            }
            catch (System.Net.WebException)
            {
                return false;
            }
        }

        private bool IsConnActive()
        {
            // The probe runs only on the first call; later calls reuse the stored answer without
            // probing again.
            if (this.m_connActive == 0)
            {
                bool isNetworkAvailable = this.connectionAvailable();

                if (isNetworkAvailable)
                {
                    this.m_connActive = 1;
                }
                else
                {

                    this.m_connActive = -1;			// no network
                }//else
            }

            if (this.m_connActive == 1)
            {
                return true;
            }

            return false;

        }


        private ScrollViewer GetScrollViewer()
        {
            // The first ScrollViewer under the main list, found depth-first, is stored for all
            // later calls.
            if (scroll == null)
                scroll = FindVisualChild<ScrollViewer>(this._listMain);
            return scroll;
        }

        // for only smart scroll use !!
        #region smart scroll event procediures

        private void _listMain_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // disable skater the click down!
            _skater.Stop();

            // Drag-scrolling starts only when there is something to scroll vertically, and only
            // for presses on the ScrollViewer itself or inside an item. Any press first stops a
            // coasting scroll.
            if (GetScrollViewer().ComputedVerticalScrollBarVisibility == System.Windows.Visibility.Visible)
            {
                HitTestResult  htResult = VisualTreeHelper.HitTest(this._listMain,e.GetPosition(this._listMain));
                if (null != htResult)
                {
                    bool bHitValid = false;
                    ListBoxItem lbiFinder = null;
                    if (htResult.VisualHit is ScrollViewer)
                        bHitValid = true;
                    else
                        if (null != (lbiFinder = FindVisualParent<ListBoxItem>(htResult.VisualHit)))
                    {
                        // if we do have clicked on an item, we should make it selected and
                        // show it into the view.
                        _listMain.ScrollIntoView(_listMain.ItemContainerGenerator.ItemFromContainer(lbiFinder));
                        // UpdateLayout applies the ScrollIntoView at once, so the offset recorded
                        // below already includes it.
                        this.GetScrollViewer().UpdateLayout();

                        bHitValid = true;
                    }

                    if ( bHitValid )
                    {
                        // Window-level handlers end the drag: a button release starts coasting,
                        // and re-entering with the button released cancels it. The recorded offset
                        // is the origin from which _csd_OffsetChanged subtracts the pointer
                        // movement.
                        this.MouseEnter += new MouseEventHandler(TemplateBrowser_MouseEnter);
                        this.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(_listMain_PreviewMouseLeftButtonUp);
                        this._vPosWhenDown = new Vector(GetScrollViewer().HorizontalOffset, GetScrollViewer().VerticalOffset);
                        this._csd.IsDetecting = true;
                    }
                }
            }
        }

        /// <summary>
        /// Over Click.
        /// </summary>
        private void TemplateBrowser_MouseEnter(object sender, MouseEventArgs e)
        {
            // When the button was released outside the window, no up event came; re-entering with
            // the button released unhooks both handlers and ends detection without coasting.
            // Removing a new delegate works because delegates compare equal by target and method.
            if (_csd.IsDetecting && MouseButtonState.Released == e.LeftButton)
            {
                this.MouseEnter -= new MouseEventHandler(TemplateBrowser_MouseEnter);
                this.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(_listMain_PreviewMouseLeftButtonUp);
                _csd.IsDetecting = false; // detect no longer!
				e.Handled = true;
            }
        }

        private void _listMain_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            // Turns the release into a fling at the speed the detector measured; marking it
            // handled stops the release from routing further.
            if (_csd.IsDetecting)
            {
                this.MouseEnter -= new MouseEventHandler(TemplateBrowser_MouseEnter);
                this.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(_listMain_PreviewMouseLeftButtonUp);
                Vector vSpeed = _csd.Speed;
                _csd.IsDetecting = false;
                StartSkating(vSpeed);
                e.Handled = true;
            }
        }
        private void _listMain_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var curScrollViewer = GetScrollViewer();
			if (curScrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
            {
                // A wheel notch becomes a fling: a delta of 120 gives a vertical speed of 300,
                // above the threshold of 50 in StartSkating, and marking it handled suppresses the
                // list's own wheel scrolling.
                Vector vSpeed = new Vector(0, e.Delta * 2.5);
                StartSkating(vSpeed);
                e.Handled = true;
            }
        }

        private void StartSkating(Vector vSpeed)
        {
            // Speeds of 50 or less on both axes are ignored, so a slow drag release leaves the
            // list where it is.
            if (Math.Abs(vSpeed.X) > 50 || Math.Abs(vSpeed.Y) > 50)
            {
                _vPosWhenUp = new Vector(GetScrollViewer().HorizontalOffset, GetScrollViewer().VerticalOffset);
                _skater.Speed = vSpeed;
                _skater.Go();
            }
        }

        private void _skater_PositionChanged(object sender, Skater.PositionChangedEventArgs e)
        {
            // The skater reports total distance since Go, so each update sets the offset from the
            // origin recorded when coasting started instead of adding increments.
            GetScrollViewer().ScrollToHorizontalOffset(_vPosWhenUp.X - e.Distance.X);
            GetScrollViewer().ScrollToVerticalOffset(_vPosWhenUp.Y - e.Distance.Y);
        }

        private void _csd_OffsetChanged(object sender, EventArgs e)
        {
			if (_csd != null) {
				var newMousePosition = _csd.Offset;
				// While dragging, the list follows the pointer: the offset is the mouse-down
				// origin minus the detector's pointer offset.
				GetScrollViewer().ScrollToHorizontalOffset(_vPosWhenDown.X - newMousePosition.X);
				GetScrollViewer().ScrollToVerticalOffset(_vPosWhenDown.Y - newMousePosition.Y);
			}
        }

        #endregion

        /// <summary>
        /// Finds a Parent of a given item on the visual tree.
        /// </summary>
        /// <typeparam name="parentItem">
        /// Specify the type of ancestor which is wanted item on the visual tree.
        /// </typeparam>
        /// <param name="obj">
        /// A direct or indirect child of the
        /// wanted Parent.
        /// </param>
        /// <returns>
        /// The first parent item that matches the submitted
        /// type parameter. If not matching item
        /// can be found, a null reference is being returned.
        /// </returns>
        private static parentItem FindVisualParent<parentItem>(DependencyObject obj)
            where parentItem : DependencyObject
        {
            // Get the parent DependencyObject.
            DependencyObject parent = obj;

            // We’ve reached the end of the tree.
            while ((parent = VisualTreeHelper.GetParent(parent)) != null)
            {
                // Check if the parent matches the type we’re looking for.
                if (parent is parentItem)
                    return parent as parentItem;
            }

            return null;
        }

        /// <summary>
        /// Finds a Child of a given item in the visual tree. 
        /// </summary>
        /// <param name="obj">A direct parent of the queried item.</param>
        /// <typeparam name="childItem">
        /// The type of the queried item.
        /// </typeparam>
        /// <returns>
        /// The first child item that matches the submitted
        /// type parameter. 
        /// If not matching item can be found, 
        /// a null reference is being returned.
        /// </returns>
        internal static childItem FindVisualChild<childItem>(DependencyObject obj)
            where childItem : DependencyObject
        {
            // Searches depth-first in child order and returns the first match, which may be a deep
            // descendant of an earlier child rather than a shallower one further on.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child
                    = VisualTreeHelper.GetChild(obj, i);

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

        // this make the downloading occur before listmain selectionChanged,
        // or conflict with event handling in ListMain_SelectionChanged and other events!
        /// <summary>
        /// download the selected template when the mouse clicked
        /// </summary>
        private void DownloadOpen(object sender, MouseButtonEventArgs e)
        {
            // Acts only on the main list's selection, and only loads a thumbnail that is not ready
            // yet, under a wait cursor.
            ListBox lst = _listMain;

            if (lst.SelectedItem != null)
            {
                TemplateImageItem ti = lst.SelectedItem as TemplateImageItem;
                if (!ti.IsThumbnailReady)
                {
                    Cursor origCursor = this.Cursor;
                    this.Cursor = System.Windows.Input.Cursors.Wait;

                    ti.LoadThumbnail();
                    this.Cursor = origCursor;
                }
            }

        }

        #endregion

        #endregion ---Methods---

        /// <summary>
        /// Closes the window when Escape is pressed.
        /// </summary>
        private void Choose_a_Project_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }
        }

        private void _listMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Resizing reflows the items, so the selected one is brought back into view; the
            // favourites list does the same below.
            if (_listMain.SelectedItem != null)
            {
                _listMain.ScrollIntoView(_listMain.SelectedItem);
            }
        }

        private void _listFavorite_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_listFavorite.SelectedItem != null)
            {
                _listFavorite.ScrollIntoView(_listFavorite.SelectedItem);
            }
        }
    }
}
