using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;


using Telranix.ContentBrowser.Extension.CommunityItems;
using Telranix.ContentBrowser.Extension.TemplateItems;
using Telranix.MediaExpert;

using TalroLio.Designer;

using Intelligent;
using Intelligent.ContentLibrary;
using Intelligent.NetSystem.API;
using Intelligent.NetSystem.BGProcess.Base;
using Intelligent.NetSystem.BGProcess.Work;
using Intelligent.NetSystem.DataStructure;
using Intelligent.NetSystem.Entitlement.Base;
using Intelligent.NetSystem.Entitlement.FaceBook;
using Intelligent.NetSystem.User;
using Intelligent.NetSystem.Web;
using Intelligent.NetSystem.Web.Event;
using Intelligent.NetSystem.Web.Service;
using Intelligent.NetSystem.Web.ESDContent;
using Intelligent.ShareService;
using UserExperienceRecorder;
using NovaUpdateService;

using Microsoft.Win32;

using Monet;
using Monet.Base;
using Monet.Graphics;
using Monet.IO;
using Monet.Model;
using Monet.Numerics;
using Monet.UI.Base;
using Monet.UI.EditClickToolMode;
using Monet.UI.Navigation;
using Monet.UI.ViewMode;
using Monet.View;
using Monet.View.Base;

using MonetEngine;

using MonetFramework;
using MonetFramework.TemplateItems;
using MonetFramework.Web.Util;

using PAShell.AddContent;
using PAShell.Control;
using PAShell.Control.ColorUI;
using PAShell.Feature.About;
using PAShell.Feature.Base;
using PAShell.Feature.Browser;
using PAShell.Feature.Debug;
using PAShell.Feature.Document;
using PAShell.Feature.Edit;
using PAShell.Feature.Insert;
using PAShell.Feature.Insert.Calendar;
using PAShell.Feature.Insert.Photo;
using PAShell.Feature.Menu;
using PAShell.Feature.Navigation;
using PAShell.Feature.Object;
using PAShell.Feature.Object.PhotoFrame;
using PAShell.Feature.Object.Shape;
using PAShell.Feature.Object.TextFrame;
using PAShell.Feature.Setting;
using PAShell.Feature.Tools;
using PAShell.Feature.View;
using PAShell.Feature.Workflow;
using PAShell.NativeCall.Method;
using PAShell.Toolbar;
using PAShell.Util;
using PAShell.Util.Setting;
using PAShell.Util.WPF;

namespace PAShell
{
    /// <summary>
    /// Interaction logic for Shell.xaml
    /// </summary>
    public partial class Shell : Window, IViewEventConsumer
    {
        #region private members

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
        AutoResetEvent autoEvent = new AutoResetEvent(false);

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
            InitializeComponent();
            BindCommands();
            InitializeMainWindowSize();
            GlobalContext.RecentFileManager.Load();
            GlobalContext.RecentFileManager.RecentFileListChanged += RecentFileManager_RecentFileListChanged;
            UpdateRecentHistory();

            if (Configuration != "Zuma" || PASystem.ConfigReader.IsPAGoldESD || PASystem.ConfigReader.IsPAPlatinumESD)
            {
                bdrTopBannerAd.Visibility = bdrBottomBarBanner.Visibility = Visibility.Collapsed;
            }
            System.Windows.Media.Animation.Storyboard.SetTarget(((System.Windows.Media.Animation.Storyboard)FindResource("BrightenTopBanner")).Children[0], bdrTopBannerAd);
            System.Windows.Media.Animation.Storyboard.SetTarget(((System.Windows.Media.Animation.Storyboard)FindResource("BrightenBottomBanner")).Children[0], bdrBottomBarBanner);
            wbTopBannerAd.DocumentCompleted += (s, a) => { object url = a.Url; wbTopBannerAdDocComplete(s, ref url); };
            BottomBarBanner.DocumentCompleted += (s, a) => { object url = a.Url; BottomBarBannerDocComplete(s, ref url); };
            BottomBarBanner.NewWindow += (s, a) =>
            {
                object disp = null;
                bool cancel = true;
                string url = BottomBarBanner.Document?.ActiveElement?.GetAttribute("href");
                if (!string.IsNullOrEmpty(url))
                    BottomBarBanner_NewWindow3(ref disp, ref cancel, 0, null, url);
                a.Cancel = cancel;
            };

            MonetEngine.MonetView.ViewDestoryed += OnViewDestoryed;
            MonetFramework.MonetApplication.Me.FeedCalendarDate += OnFeedCalendarDate;
        }
    }
}
