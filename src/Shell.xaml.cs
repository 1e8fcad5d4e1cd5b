/*
 * Builds the main application window: the constructor keeps the command-line arguments, reads the
 * printer settings, loads the XAML and binds commands, then loads the recent-file list and listens
 * for its changes. It also hides the banner borders in some configurations and points two brighten
 * storyboards at them. Web browser events from the banners are adapted to handlers that take ref
 * parameters. Finally it subscribes to engine events for destroyed views and calendar dates.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;


using Telranix.ContentBrowser.Extension.TemplateItems;


using NovaUpdateService;

using Microsoft.Win32;


using MonetEngine;

using MonetFramework;

using PAShell.Control;
using PAShell.Control.ColorUI;
using PAShell.Feature.Browser;
using PAShell.Feature.Navigation;
using PAShell.Feature.View;
using PAShell.Toolbar;

namespace PAShell
{
    /// <summary>
    /// Interaction logic for Shell.xaml
    /// </summary>
    public partial class Shell : Window, IViewEventConsumer
    {
        #region private members

        /// <summary>
        /// Win32 virtual-key code for Shift, meant to be passed to GetAsyncKeyState.
        /// </summary>
        private const int VK_SHIFT = 0x10;
        private string _lastImageFilePath = string.Empty;
        private string strBlank = String.Empty;

        private PAShell.Feature.View.ViewContainer _view;
        private PAShell.Feature.Browser.InsertItemWindow _insertItemPane;
        private InsertItemWindow _insertItemPane4LargeLib;
        private SingleGraphicCategoryBrowser _insertShapePane;
        private SingleGraphicCategoryBrowser _insertPhotoFramePane;
        private SingleGraphicCategoryBrowser _insertBorderPane;
        private  ModalessColorPanel m_colorWin;
        private string[] _commandLines = null;
        private Dictionary<string, string> _dictionaryBlankLayout = null;
        private Dictionary<MonetDocument, TemplateImageItem> _dictDocumentCategoryItem;
        private MonetData.Struct.PrinterSetting _printerSetting;

        public string tempDestin;
        public string templateImagePath;
        /// <summary>
        /// Created signaled, so the first WaitOne returns at once and resets the event.
        /// </summary>
        AutoResetEvent autoEvent = new AutoResetEvent(true);

        private bool _isDebugMode = false; // If app is started in the debug mode
        private int  nWelcomeScreenActive = Win32.TRUE;

        #endregion private members

        private Toolbar.BodyTextPopupControl bodyTextPopup;
        public Toolbar.TitleTextEditPopupControl textPopupControl;
        private Toolbar.ShapeEditPopupControl shapeEditPopupControl;
        private Toolbar.PhotoFrameEditPopupControl photoframeEditPopupControl;
        private Toolbar.ObjectPopupControl objectPopupControl;
        private Toolbar.CalendarPopupControl calendarPopupControl;
        private Toolbar.PhotoPopupControl photoPopupControl;
        private Toolbar.LayerPopupControl layerPopupControl;
        private Toolbar.EditToolbar currentToolbar;

        #region native calls

        [DllImport("user32.dll", EntryPoint = "GetAsyncKeyState")]
        private static extern short GetAsyncKeyState(int vKey);

        #endregion native calls

        public Shell(string[] args)
        {
            _commandLines = args;
            // Fills the _printerSetting struct by ref before InitializeComponent runs.
            MonetEngine.Controller.PrinterController.GetPrinterSetting(null, ref _printerSetting);
            InitializeComponent();
            BindCommands();
            InitializeMainWindowSize();
            GlobalContext.RecentFileManager.Load();
            GlobalContext.RecentFileManager.RecentFileListChanged += RecentFileManager_RecentFileListChanged;
            // Called directly after subscribing, so the list loaded above is shown without waiting
            // for a change event.
            UpdateRecentHistory();

            // Banners stay visible only when Configuration equals "Zuma" and neither ESD flag is
            // set; otherwise both borders collapse.
            if (Configuration != "Zuma" || PASystem.ConfigReader.IsPAGoldESD || PASystem.ConfigReader.IsPAPlatinumESD)
            {
                bdrTopBannerAd.Visibility = bdrBottomBarBanner.Visibility = Visibility.Collapsed;
            }
            // Binds the first child animation of each storyboard to its banner border;
            // FindResource throws if the key is missing.
            System.Windows.Media.Animation.Storyboard.SetTarget(((System.Windows.Media.Animation.Storyboard)FindResource("BrightenTopBanner")).Children[0], bdrTopBannerAd);
            System.Windows.Media.Animation.Storyboard.SetTarget(((System.Windows.Media.Animation.Storyboard)FindResource("BrightenBottomBanner")).Children[0], bdrBottomBarBanner);
            // a.Url is boxed into a local object because the handlers take it by ref.
            wbTopBannerAd.DocumentCompleted += (s, a) => { object url = a.Url; wbTopBannerAdDocComplete(s, ref url); };
            BottomBarBanner.DocumentCompleted += (s, a) => { object url = a.Url; BottomBarBannerDocComplete(s, ref url); };
            // Popups from the bottom banner default to cancelled. The handler runs only when the
            // focused element has a non-empty href and may clear cancel. A null Document or
            // ActiveElement yields a null url, so the popup stays cancelled.
            BottomBarBanner.NewWindow += (s, a) =>
            {
                object disp = null;
                bool cancel = true;
                string url = BottomBarBanner.Document?.ActiveElement?.GetAttribute("href");
                if (!string.IsNullOrEmpty(url))
                    BottomBarBanner_NewWindow3(ref disp, ref cancel, 0, null, url);
                a.Cancel = cancel;
            };

            // These are engine-wide events, so the window keeps receiving them until it
            // unsubscribes.
            MonetEngine.MonetView.ViewDestoryed += OnViewDestoryed;
            MonetFramework.MonetApplication.Me.FeedCalendarDate += OnFeedCalendarDate;
        }
    }
}
