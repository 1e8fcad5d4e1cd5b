/*
 * Runs the main window's Help-menu actions (update checks, online registration, manuals,
 * tutorials, web site) and keeps downloadable content and the status bar and edit toolbars in step
 * with the view. An update check first decides from a stored timestamp and interval whether to
 * run. It then offers an optional package, a regular package or both, and always records a new
 * timestamp. Content sync runs on background delegates chained layout → graphics → bonus graphics,
 * where each completion callback sets a finished flag and starts the next stage. A separate
 * full-content pass leaves its result in contentUpdate, and its callback uses that to force a
 * restart. View events feed the status panes, and popup edit toolbars are created lazily, cached
 * per type and swapped in SwitchToolbar.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.Remoting.Messaging;
using Microsoft.Win32;
using AexReader;
using MonetEngine;
using MonetEngine.Controller;
using MonetFramework;
using MonetData;
using MonetData.Struct;
using MonetData.ObjectProperty.Base;
using PAShell.CommonWindow;
using PAShell.Feature.UserExp;
using PAShell.Feature.View;
using PAShell.Feature.Browser;
using PAShell.Feature.Text;
using PAShell.Feature.Register;
using PAShell.Commands;
using PAShell.Toolbar;
using PAShell.PASystem;
using ESDImageProcessor;
using System.Timers;
using NovaRegister;
using NovaUpdateService;
using System.Linq;
using Telranix.MediaExpert.Interop;
using PAShell.Feature.ProductUpdate;
using System.Threading;

namespace PAShell
{
    /// <summary>
    /// Shell.xaml 的交互逻辑
    /// </summary>
    public partial class Shell : Window, IViewEventConsumer
    {
        /// <summary>
        /// Shows the link dialog modally over the application's main window; only an explicit true
        /// result (not false or null) leads to linking.
        /// </summary>
        public void ShowTextLinkDialog(MonetView view, BodyTextLinkInfo li)
        {
            BodyTextLinkWindow dlg = new BodyTextLinkWindow(view, li);
            dlg.Owner = MonetApplication.Me.MainWindow;
            bool? rslt = dlg.ShowDialog();
            if (rslt.HasValue && rslt.Value)
            {
                // The link is queued on the dispatcher rather than run inline, so it happens after
                // this call returns. It acts on whatever ActiveView is current when it runs, not
                // on the view argument.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
                {
                    MonetApplication.Me.ActiveView.TextController.DoLinkBodyText(
                        dlg.LinkSource, dlg.LinkDestin, dlg.BreakSrcPrevLink, dlg.BreakSrcNextLink, dlg.BreakDstPrevLink);
                }));
            }
        }

        private void SaveTheFirstLaunchDate()
        {
            // The unboxing cast needs the config value to be a boxed int; any other type throws
            // InvalidCastException.
            int productId = (int)ConfigReader.GetConfigValue("Developer", "ProductID");
            NovaUpdateService.ProductUpdater.IfThisIsFirstUpdateWriteRegKey(productId); 
            
        }

        private void PromptCheckForUpdates()
        {
            // Nothing happens unless the user has automatic update checking turned on.
            if (UserPreferenceController.CheckForUpdatesFlag)
            {
                DateTime now = DateTime.Now;
                // OnHelpCheckUpdates stores this timestamp in UTC, so it is converted back to
                // local time before comparing with DateTime.Now.
                DateTime checkForUpdatesTimestamp = UserPreferenceController.CheckForUpdatesTimestamp.ToLocalTime();
                int interval = UserPreferenceController.CheckForUpdatesInterval;
                // The interval is read as a whole number of days.
                TimeSpan intervalSpan = new TimeSpan(interval, 0, 0, 0);
                // A zero interval falls back to 7 days. Example: interval 0 and a last check 3
                // days ago gives 3 ≤ 7, so no check runs.
                if (intervalSpan == TimeSpan.Zero) intervalSpan = new TimeSpan(7, 0, 0, 0);
                // Checks when the elapsed time exceeds the interval, or when it is zero or
                // negative (the stored time equals or is later than now). Example: interval 14 and
                // a last check 20 days ago gives 20 > 14, so it checks. A negative interval makes
                // the first test true on every call.
                if (now - checkForUpdatesTimestamp > intervalSpan || now - checkForUpdatesTimestamp <= TimeSpan.Zero)
                    OnHelpCheckUpdates(null, null);
            }
        }

        /// <summary>
        /// An already registered product only gets its Register Online menu item disabled.
        /// Otherwise the registration window opens modally over this window.
        /// </summary>
        private void PromptRegisterOnline()
        {
            if (RegisterProduct.IsRegistered(ConfigReader.ProductID))
            {
                miRegisterOnline.IsEnabled = false;
                return;
            }

            RegisterOnlineWindow roWnd = new RegisterOnlineWindow();
            roWnd.Owner = this;
            roWnd.ShowDialog();
        }

        /// <summary>
        /// Serves both as the menu handler and as the automatic check from PromptCheckForUpdates,
        /// which passes null arguments. The two helpers return false exactly when they have already
        /// shown an error. installOptionalPackage collects whether any update was acted on or
        /// found, so "no updates" appears only after a connected check that found nothing.
        /// </summary>
        private void OnHelpCheckUpdates(object sender, RoutedEventArgs e)
        {
            // prompt user for confirmation if flag is on
            bool proceed = true;
            if (UserPreferenceController.PromptBeforeCheckForUpdatesFlag)
            {
                UpdateCheckWindow ucWnd = new UpdateCheckWindow();
                ucWnd.Owner = this;
                // Declining the confirmation skips every check, but the timestamp below is still
                // reset, which postpones the next automatic prompt by a full interval.
                proceed = (bool)ucWnd.ShowDialog();
            }

            if (proceed)
            {                    
                bool installOptionalPackage = false;
                bool notInstallRegularPackageSpecially = false;

                int productId = (int)ConfigReader.GetConfigValue("Developer", "ProductID");                   
                // Optional packages are offered only once at least 45 days have passed since the
                // first update recorded for this product id; before that, only regular updates are
                // checked.
                if (!ProductUpdater.IsLessThan45DaysSinceFirstUpdate(productId))  
                {
                    notInstallRegularPackageSpecially = CheckAndInstallOptionalUpdate(ref installOptionalPackage);
                    // Reached when connected and the optional offer was absent or declined. A
                    // declined optional package leaves the flag false, so the regular check still
                    // runs.
                    if (notInstallRegularPackageSpecially && !installOptionalPackage)
                    {
                        notInstallRegularPackageSpecially = CheckAndInstallRegularUpdate(ref installOptionalPackage);

                        if (notInstallRegularPackageSpecially && !installOptionalPackage)
                            StyleMessageBox.Show(App.StrDict["strNoUpdatesAvailable"], ConfigReader.ProductName);
                    }                    
                }
                else
                {
                    notInstallRegularPackageSpecially = CheckAndInstallRegularUpdate(ref installOptionalPackage);

                    if (notInstallRegularPackageSpecially && !installOptionalPackage)
                        StyleMessageBox.Show(App.StrDict["strNoUpdatesAvailable"], ConfigReader.ProductName);
                }                  
            }

            // Written on every path, including cancel and failure, in UTC to match the conversion
            // in PromptCheckForUpdates.
            UserPreferenceController.CheckForUpdatesTimestamp = DateTime.Now.ToUniversalTime(); // set timestamp
        }

        /// <summary>
        /// Returns whether the connectivity test passed; failure shows the update error message.
        /// The installed version comes from the executing assembly. hasUpdate becomes true only
        /// when the user answers Yes, which opens the package's remote address through the shell.
        /// Answering No leaves hasUpdate as the caller passed it.
        /// </summary>
        private bool CheckAndInstallOptionalUpdate(ref bool hasUpdate)
        {
            bool isConnect = false;
            ProductUpdater pu = new ProductUpdater();
            if (pu.CheckinternetConnectivity())
            {
                isConnect = true;
                int productId = (int)ConfigReader.GetConfigValue("Developer", "ProductID");
                Assembly current = System.Reflection.Assembly.GetExecutingAssembly();
                Version currentVersion = current.GetName().Version;

                UpdateInfo ui = pu.GetOptionalUpdateInfo(productId, currentVersion);
                if (ui != null)
                {
                    if (MessageBoxResult.Yes == StyleMessageBox.Show(ui.Description, "", MessageBoxButton.YesNo))
                    {
                        Process.Start(ui.RemoteFileURL);
                        hasUpdate = true;
                    }
                }
                else
                    hasUpdate = false;
            }
            else
                StyleMessageBox.Show(App.StrDict["strInternalErrorFailedUpdate"], ConfigReader.ProductName);

            return isConnect;
        }

        /// <summary>
        /// Returns false exactly when an error message was shown: no connectivity, no info for the
        /// update id, or a failed download. hasUpdate turns true as soon as the server lists any
        /// update id, even if the user then declines or the download fails, so the caller then
        /// shows no "no updates" message.
        /// </summary>
        private bool CheckAndInstallRegularUpdate(ref bool hasUpdate)
        {
            bool isConnect = false;
            hasUpdate = false;
            ProductUpdater pu = new ProductUpdater();
            if (pu.CheckinternetConnectivity())
            {
                int productId = (int)ConfigReader.GetConfigValue("Developer", "ProductID");
                Assembly current = System.Reflection.Assembly.GetExecutingAssembly();
                Version currentVersion = current.GetName().Version;
                UpdateInfo ui = null;
                int[] updateIds = pu.GetUpdateIds(productId, currentVersion);
                
                if (updateIds.Length != 0)
                {
                    hasUpdate = true;
                    // Only the first listed update id is fetched and offered; any others are
                    // ignored here.
                    ui = pu.GetUpdateInfo(updateIds[0]);
                    if (ui == null) //ui not found on the remote server
                    {
                        StyleMessageBox.Show(App.StrDict["strInternalErrorFailedUpdate"]);
                    }
                    else
                    {
                        // UpdateWindow asks the user to accept the update; UpdateProcessWindow
                        // then downloads it, and its dialog result says whether the file arrived.
                        UpdateWindow uw = new UpdateWindow(ui);
                        uw.Owner = MonetApplication.Me.MainWindow;
                        bool? rslt = uw.ShowDialog();

                        if ((bool)rslt)
                        {
                            UpdateProcessWindow upw = new UpdateProcessWindow(ui);
                            upw.Owner = MonetApplication.Me.MainWindow;
                            bool downloaded = (bool)upw.ShowDialog();
                            if (!downloaded) // file not downloaded
                            {
                                StyleMessageBox.Show(App.StrDict["strInternalErrorFailedUpdate"]);
                            }
                            else
                            {
                                // Short-circuit order matters: the installer runs only if
                                // PreShutdownApplication succeeds, and the application shuts down
                                // only when both return true.
                                if (PreShutdownApplication() && NovaUpdateService.ProductUpdater.InstallUpdates(ui.LocalFilename))
                                {
                                    Application.Current.Shutdown();
                                }
                                // Counted as success even when pre-shutdown or installation
                                // declines, so the caller shows neither the error nor the "no
                                // updates" message.
                                isConnect = true;
                            }
                        }
                        else
                            isConnect = true;
                    }                  
                }
                else
                    isConnect = true;
               
            }
            else
                StyleMessageBox.Show(App.StrDict["strInternalErrorFailedUpdate"], ConfigReader.ProductName);


            return isConnect;
        }

        private void OnHelpUserGuide(object sender, RoutedEventArgs e)
        {
            // Opens the fixed manual address with the system's default handler, then logs a
            // user-experience event when that feature is enabled.
            string url = "http://docs.vendor.example/manuals/product/printartist25/PA25.pdf";
            if (!string.IsNullOrEmpty(url))
            {
                Process.Start(url);
            }
            // User Experience
            if (UserExp.IsEnabled)
            {
                UserExp.Log(UEEventType.Help, UEEvent.HELP_USERGUIDE, null);
            }
        }

        private void OnHelpReference(object sender, RoutedEventArgs e)
        {
            var interop = new System.Windows.Interop.WindowInteropHelper(this);
            // Hands the interop helper's Owner handle to the context-help call, with no topic
            // argument.
            Win32Helpers.ShowContextHelp(interop.Owner);
        }

        private void OnHomeWebSite(object sender, RoutedEventArgs e)
        {
            // An empty home URL skips the launch, but the visit is still logged.
            string url = UserPreferenceController.AppHomeURL;
            if (!string.IsNullOrEmpty(url))
            {
                Process.Start(url);
            }
            // User Experience
            if (UserExp.IsEnabled)
            {
                UserExp.Log(UEEventType.Help, UEEvent.HELP_WEBSITE, null);
            }
        }

        private void OnPrintArtistNew(object sender, RoutedEventArgs e)
        {
       	    // Opens context help with topic argument 15; any exception is swallowed, so a failure
       	    // leaves the menu click with no effect.
       	    try
            {
                var interop = new System.Windows.Interop.WindowInteropHelper(this);
                Win32Helpers.ShowContextHelp(interop.Owner, 15);
            }
            catch (Exception)
            {
            }
        }

        public void OnHelpTutorial(object sender, RoutedEventArgs e)
        {
            try
            {
                // A launch failure is swallowed and the usage event is still logged afterwards.
                Process.Start("http://docs.vendor.example/media/video/product/printartist24/");
            }
            catch (Exception)
            { }
            // User Experience
            if (UserExp.IsEnabled)
            {
                UserExp.Log(UEEventType.Help, UEEvent.HELP_TUTORIAL, null);
            }
        }

        #region ESD

        /// <summary>
        /// Opens the cache-cleanup dialog. A true result asks for a restart and closes this window;
        /// false or null still reports the cache as cleared. The CLEAR_CACHE event is logged on
        /// both paths, after Close when it was called.
        /// </summary>
        public void OnCleanupESDCache(object sender, RoutedEventArgs e)
        {
            Feature.ClearESDCache.ClearESDCache ESDCacheCleaup = new Feature.ClearESDCache.ClearESDCache();
            ESDCacheCleaup.Owner = this;
            bool? rslt =ESDCacheCleaup.ShowDialog();
            if (rslt.HasValue && rslt.Value)
            {
                StyleMessageBox.Show("ESD download cache has been cleared. You must restart the application to continue.");
                this.Close();
            }
            else
                StyleMessageBox.Show("ESD download cache has been cleared.."); 
            // User Experience
            if (UserExp.IsEnabled)
            {
                UserExp.Log(UEEventType.Command, UEEvent.CLEAR_CACHE, null);
            }
        }

        public void OnCheckESDContent(object sender, RoutedEventArgs e)
        {
            Feature.CheckESDContent.CheckESDContent ContentCheck = new Feature.CheckESDContent.CheckESDContent();
            ContentCheck.Owner = this;
            bool? rslt = ContentCheck.ShowDialog();
            if (rslt.HasValue && rslt.Value)
            {
                // The dialog leaves its outcome in a static update flag, read only after a true
                // result. A new download forces a restart by closing this window.
                if (Feature.CheckESDContent.CheckESDContent.update == true)
                {
                    StyleMessageBox.Show("New content has been successfully downloaded. You must restart the application to continue.");
                    this.Close();
                }
                else
                    StyleMessageBox.Show("Your content is up to date.");
            }
            else
                StyleMessageBox.Show("The download has been cancelled."); 
        }

        private bool CheckContentTreeFile()
        {          
            // Returns true only when both the layout and graphics content-tree files still match
            // the hashes stored in user config. It also updates any stored hash that was missing
            // or different.
            bool layoutUnchanged = true;
            bool graphicsUnchanged = true;
            // Appends ConfigRoot from its first backslash onward to the local application-data
            // folder, so a root "A\B\C" yields "<LocalAppData>\B\C". A root with no backslash
            // makes Substring(-1) throw.
            string localDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + ConfigReader.ConfigRoot.Substring(ConfigReader.ConfigRoot.IndexOf('\\'));
            
            //Layouts file path
            string configFilePath = localDataFolderPath + "\\Layouts\\en-US";
            string layoutConfigFile = Path.Combine(configFilePath, "ContentTree.xml");
            // The per-user layouts copy is preferred; without it, the tree under the configured
            // templates folder's en-US subfolder is hashed instead.
            if (!File.Exists(layoutConfigFile))
            {
                configFilePath = Path.Combine(ConfigReader.GetConfigValue(ConfigReader.TemplatesKey) as string, "en-US");
                layoutConfigFile = Path.Combine(configFilePath, "ContentTree.xml");
            }

            //graphics file path
            string graphicsFilePath = localDataFolderPath + "\\Graphics";
            string graphicsConfigFile = Path.Combine(graphicsFilePath, "ContentTree.xml");
            // The same fallback applies to graphics, using the configured graphics folder
            // directly.
            if (!File.Exists(graphicsConfigFile))
            {
                graphicsFilePath = ConfigReader.GetConfigValue(ConfigReader.GraphicsKey) as string;
                graphicsConfigFile = Path.Combine(graphicsFilePath, "ContentTree.xml");
            }           
            
            byte[] localMD5 = ConfigReader.GetUserConfigValueBinary(ConfigReader.ContentTreeTemplateFileHash);
            byte[] localMD5_g = ConfigReader.GetUserConfigValueBinary(ConfigReader.ContentTreeGraphicFileHash);
            // Despite the variable names, both hashes are computed from the local files chosen
            // above.
            byte[] remoteMD5 = ESDContentTreeDownload.GetFileHash(layoutConfigFile);
            byte[] remoteMD5_g = ESDContentTreeDownload.GetFileHash(graphicsConfigFile);

            // A missing stored hash counts as unchanged, and the next step stores the current hash
            // as the baseline for later calls.
            if (localMD5 != null)
                layoutUnchanged = localMD5.SequenceEqual(remoteMD5);
            else
                layoutUnchanged = true;

           // A changed hash is overwritten with the new one, so the next call reports unchanged
           // unless the file changes again.
           if (localMD5 == null || !layoutUnchanged) 
               ConfigReader.SetUserConfigValueBinary(ConfigReader.ContentTreeTemplateFileHash, remoteMD5);
           
           if (localMD5_g != null) 
               graphicsUnchanged = localMD5_g.SequenceEqual(remoteMD5_g);
           else
               graphicsUnchanged = true;

           if (localMD5_g == null || !graphicsUnchanged) 
               ConfigReader.SetUserConfigValueBinary(ConfigReader.ContentTreeGraphicFileHash, remoteMD5_g);

            // Non-short-circuit AND of two already computed flags; both hashes were stored before
            // this point either way.
            return (layoutUnchanged & graphicsUnchanged);
        }

        #region CheckAndDownloadContent

        /// <summary>
        /// Synchronizes every content-tree file (layouts, graphics, bonus graphics and each card
        /// pack) and stores the combined result in contentUpdate.
        /// AsyncCheckESDContentThread_Completed reads that field after EndInvoke. Compound OR (|=)
        /// runs every synchronization even after an earlier one reported a change.
        /// </summary>
        private void AsyncCheckESDContentThread()
        {
            bool layoutContentIndex = false;
            bool graphicsContentIndex = false;          
            bool graphicsBonusIndex = false;
            bool cardpackContentIndex = false;
            bool clearThumnumFlag = false;
            string localDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + ConfigReader.ConfigRoot.Substring(ConfigReader.ConfigRoot.IndexOf('\\'));

            //Layouts Content Sync
            string localfile = localDataFolderPath + "\\Layouts\\en-US\\ContentTree.xml";
            // Each tree has an XML file and an index file, and a change in either marks that tree
            // as updated.
            layoutContentIndex = ESDContentTreeDownload.Contentsynchronization(localfile);
            localfile = localDataFolderPath + "\\Layouts\\en-US\\ContentTree_index.dat";
            layoutContentIndex |= ESDContentTreeDownload.Contentsynchronization(localfile);

            //Graphics Content Sync
            localfile = localDataFolderPath + "\\Graphics\\ContentTree.xml";
            graphicsContentIndex = ESDContentTreeDownload.Contentsynchronization(localfile);
            localfile = localDataFolderPath + "\\Graphics\\ContentTree_index.dat";
            graphicsContentIndex |= ESDContentTreeDownload.Contentsynchronization(localfile);

            //Bonus Graphics and Card Packs Content Sync
            localfile = localDataFolderPath + "\\Graphics\\Bonus Graphics\\ContentTree.xml";
            graphicsBonusIndex = ESDContentTreeDownload.Contentsynchronization(localfile);

            string[] cardpacks = ConfigReader.GetConfigStringArray(ConfigReader.CardPacksRegSubKey);
            // No configured card packs means the loop is skipped and cardpackContentIndex stays
            // false.
            if (cardpacks != null)
            {
                foreach (var cardpack in cardpacks)
                {
                    localfile = localDataFolderPath + "\\Layouts - CardPacks\\en-US\\" + cardpack + "\\ContentTree.xml";
                    cardpackContentIndex |= ESDContentTreeDownload.Contentsynchronization(localfile);
                    // Swaps only the file name, turning the pack's XML path into its index-file
                    // path in the same folder.
                    localfile = localfile.Replace("ContentTree.xml", "ContentTree_index.dat");
                    cardpackContentIndex |= ESDContentTreeDownload.Contentsynchronization(localfile);
                }
            }

            ManualResetEvent evt = new ManualResetEvent(false);
            ESDDownloadProcessor pro = new ESDDownloadProcessor();
            pro.GetThumbnailNumberFromServer(evt);
            // Blocks this background thread with no timeout until the processor signals the event.
            evt.WaitOne();
            // A static clearCache flag set by the processor means the thumbnail count changed. The
            // new per-download count is persisted and counted as a content update.
            if (ESDDownloadProcessor.clearCache == true)
            {
                ConfigReader.SetUserConfigValueDword(ConfigReader.thumbNumsPerDownLoad, ESDImageProcessor.ESDImgProcessor.thumNumPerDW);
                clearThumnumFlag = true;
            }

            contentUpdate = clearThumnumFlag | graphicsContentIndex | layoutContentIndex | graphicsBonusIndex | cardpackContentIndex;

        }

        private void CloseOwnedWindows()
        {
            // Closes each window whose Owner is this window.
            foreach (Window ownedWindow in OwnedWindows)
            {
                ownedWindow.Close();
            }
        }

        /// <summary>
        /// Runs on the thread that completed the delegate. EndInvoke must be called to finish the
        /// call and rethrows any exception raised in AsyncCheckESDContentThread.
        /// </summary>
        private void AsyncCheckESDContentThread_Completed(IAsyncResult iar)
        {
            AsyncResult ar;
            AsyncCheckESDContentDelegate del;

            ar = iar as AsyncResult;
            del = (AsyncCheckESDContentDelegate)ar.AsyncDelegate;
            del.EndInvoke(iar);

            if (contentUpdate)
            {
                // UI work has to run on the dispatcher thread, so the restart message and Close
                // are marshalled there. Invoke waits for them to finish.
                Dispatcher.Invoke((Action)(() =>
                {
                    StyleMessageBox.Show("New content has been successfully downloaded. You must restart the application to continue.");
                    this.Close();
                }));
            }
        }

        /// <summary>
        /// First stage of the staged sync. It copies the thumbnail cache before syncing layouts and
        /// card packs, then re-checks the thumbnail count, and its result goes to layoutUpdate.
        /// </summary>
        private void AsyncCheckESDLayoutThread()
        {
            bool layoutContentIndex = false;
            bool cardpackContentIndex = false;
            bool clearThumnumFlag = false;
            string localDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + ConfigReader.ConfigRoot.Substring(ConfigReader.ConfigRoot.IndexOf('\\'));
            
            ESDContentTreeDownload.CopyThumbnailCache();
            //Layouts Content Sync.
            string localfile = localDataFolderPath + "\\Layouts\\en-US\\ContentTree.xml";
            layoutContentIndex = ESDContentTreeDownload.Contentsynchronization(localfile);
            localfile = localDataFolderPath + "\\Layouts\\en-US\\ContentTree_index.dat";
            layoutContentIndex |= ESDContentTreeDownload.Contentsynchronization(localfile);    
            string[] cardpacks = ConfigReader.GetConfigStringArray(ConfigReader.CardPacksRegSubKey);
            if (cardpacks != null)
            {
                foreach (var cardpack in cardpacks)
                {
                    localfile = localDataFolderPath + "\\Layouts - CardPacks\\en-US\\" + cardpack + "\\ContentTree.xml";
                    cardpackContentIndex |= ESDContentTreeDownload.Contentsynchronization(localfile);
                    localfile = localfile.Replace("ContentTree.xml", "ContentTree_index.dat");
                    cardpackContentIndex |= ESDContentTreeDownload.Contentsynchronization(localfile);
                }
            }

            ManualResetEvent evt = new ManualResetEvent(false);
            ESDDownloadProcessor pro = new ESDDownloadProcessor();
            pro.GetThumbnailNumberFromServer(evt);
            evt.WaitOne();
            if (ESDDownloadProcessor.clearCache == true)
            {
                ConfigReader.SetUserConfigValueDword(ConfigReader.thumbNumsPerDownLoad, ESDImageProcessor.ESDImgProcessor.thumNumPerDW);
                clearThumnumFlag = true;
            }

            layoutUpdate = clearThumnumFlag | layoutContentIndex | cardpackContentIndex;
        }

        /// <summary>
        /// Ends the layout stage, marks it finished, then starts the graphics stage, so graphics
        /// sync never overlaps layout sync.
        /// </summary>
        private void AsyncCheckESDLayoutThread_Completed(IAsyncResult iar)
        {
            AsyncResult ar = iar as AsyncResult;
            AsyncCheckESDLayoutDelegate del = ar.AsyncDelegate as AsyncCheckESDLayoutDelegate;
            del.EndInvoke(iar);

            AsyncCheckESDGraphicDelegate AsyncGraphicDel = new AsyncCheckESDGraphicDelegate(AsyncCheckESDGraphicThread);
            layoutSyncFinished = true;
            AsyncGraphicDel.BeginInvoke(new AsyncCallback(AsyncCheckESDGraphicThread_Completed), null);
        }

        /// <summary>
        /// Second stage: syncs the graphics XML and index files; the result goes to graphicUpdate.
        /// </summary>
        private void AsyncCheckESDGraphicThread()
        {
            bool graphicContentIndex = false;
            string localDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + ConfigReader.ConfigRoot.Substring(ConfigReader.ConfigRoot.IndexOf('\\'));

            //Graphics Content Sync.
            string localfile = localDataFolderPath + "\\Graphics\\ContentTree.xml";
            graphicContentIndex = ESDContentTreeDownload.Contentsynchronization(localfile);
            localfile = localDataFolderPath + "\\Graphics\\ContentTree_index.dat";
            graphicContentIndex |= ESDContentTreeDownload.Contentsynchronization(localfile);

            graphicUpdate = graphicContentIndex;
        }

        /// <summary>
        /// Ends the graphics stage, marks it finished and starts the bonus-graphics stage.
        /// </summary>
        private void AsyncCheckESDGraphicThread_Completed(IAsyncResult iar)
        {
            AsyncResult ar = iar as AsyncResult;
            AsyncCheckESDGraphicDelegate del = ar.AsyncDelegate as AsyncCheckESDGraphicDelegate;
            del.EndInvoke(iar);

            AsyncCheckESDBonusGraphicDelegate AsyncBonusGraphicDel = new AsyncCheckESDBonusGraphicDelegate(AsyncCheckESDBonusGraphicThread);
            graphicSyncFinished = true;
            AsyncBonusGraphicDel.BeginInvoke(new AsyncCallback(AsyncCheckESDBonusGraphicThread_Completed), null);
        }

        /// <summary>
        /// Final stage: bonus graphics has only an XML tree here, no index file, and the result
        /// goes to bonusGraphicsUpdate.
        /// </summary>
        private void AsyncCheckESDBonusGraphicThread()
        {
            string localDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + ConfigReader.ConfigRoot.Substring(ConfigReader.ConfigRoot.IndexOf('\\'));

            //Bonus Graphics Content Sync
            string localfile = localDataFolderPath + "\\Graphics\\Bonus Graphics\\ContentTree.xml";
            bonusGraphicsUpdate = ESDContentTreeDownload.Contentsynchronization(localfile);
        }

        /// <summary>
        /// Last link in the chain: it only marks bonus sync finished. Unlike the full-content
        /// callback, it shows no restart prompt.
        /// </summary>
        private void AsyncCheckESDBonusGraphicThread_Completed(IAsyncResult iar)
        {
            AsyncResult ar = iar as AsyncResult;
            AsyncCheckESDBonusGraphicDelegate del = ar.AsyncDelegate as AsyncCheckESDBonusGraphicDelegate;
            del.EndInvoke(iar);
            bonusGraphicsSyncFinished = true;
        }
        #endregion

        #endregion

        /// <summary>
        /// Subscribes this window's handlers to eleven view events. Each call adds another
        /// subscription, so connecting a view twice makes every handler fire twice; pair each call
        /// with DisconnectEvent.
        /// </summary>
        public void ConnectEvent(MonetView view)
        {
            view.ObjectSelected +=
                new MonetView.ObjectSelectEventHandler(view_ObjectSelected);
            view.MultiObjectSelected +=
                new MonetView.MultiObjectSelectedEventHandler(view_MultiObjectSelected);
            view.ObjectSelectionCleared +=
                new MonetView.ObjectSelectionClearedEventHandler(view_ObjectSelectionCleared);
            view.Zoomed +=
                new MonetView.ZoomedEventHandler(view_Zoomed);
            view.PositionReport +=
                new MonetView.PositionReportHandler(view_PositionReport);
            view.SelectionPositionReport +=
                new MonetView.SelectionPositionReportHandler(view_SelectionPositionReport);
            view.SkewAngleReport +=
                new MonetView.SkewAngleReportHandler(view_SkewAngleReport);
            view.RotationAngleReport +=
                new MonetView.RotationAngleReportHandler(view_RotationAngleReport);
            view.SelectionSizeReport +=
                new MonetView.SelectionSizeReportHandler(view_SelectionSizeReport);
            view.BodyTextLinkChanging +=
                new MonetView.BodyTextLinkHandler(view_BodyTextLinkChanging);
            view.LButtonDown +=
                new MonetView.MonetViewLButtonDownEventHandler(view_OnLButtonDown);
        }

        /// <summary>
        /// Removal works with fresh delegate objects because delegates compare equal by target and
        /// method; each -= removes one matching subscription.
        /// </summary>
        public void DisconnectEvent(MonetView view)
        {
            view.ObjectSelected -=
                new MonetView.ObjectSelectEventHandler(view_ObjectSelected);
            view.MultiObjectSelected -=
                new MonetView.MultiObjectSelectedEventHandler(view_MultiObjectSelected);
            view.ObjectSelectionCleared -=
                new MonetView.ObjectSelectionClearedEventHandler(view_ObjectSelectionCleared);
            view.Zoomed -=
                new MonetView.ZoomedEventHandler(view_Zoomed);
            view.PositionReport -=
                new MonetView.PositionReportHandler(view_PositionReport);
            view.SelectionPositionReport -=
                new MonetView.SelectionPositionReportHandler(view_SelectionPositionReport);
            view.SkewAngleReport -=
                new MonetView.SkewAngleReportHandler(view_SkewAngleReport);
            view.RotationAngleReport -=
                new MonetView.RotationAngleReportHandler(view_RotationAngleReport);
            view.SelectionSizeReport -=
                new MonetView.SelectionSizeReportHandler(view_SelectionSizeReport);
            view.BodyTextLinkChanging -=
                new MonetView.BodyTextLinkHandler(view_BodyTextLinkChanging);
            view.LButtonDown -=
                 new MonetView.MonetViewLButtonDownEventHandler(view_OnLButtonDown);
        }

        void view_SelectionSizeReport(Size? size)
        {
            // A null size clears the second status pane; otherwise width and height fill the
            // localized format.
            statusPane2.Text = size != null ?
                string.Format(App.StrDict["strStatusPanelSizeFormat"], size.Value.Width, size.Value.Height)
                : null;
        }

        void view_RotationAngleReport(float angle)
        {
            // Rotation, skew and both position reports share the first pane, so the latest report
            // overwrites the others.
            statusPane1.Text = string.Format(App.StrDict["strStatusPanelRotationFormat"], angle);
        }

        void view_SkewAngleReport(float angle)
        {
            statusPane1.Text = string.Format(App.StrDict["strStatusPanelSkewFormat"], angle);
        }

        void view_SelectionPositionReport(Point? point)
        {
            // A null point (no selection) clears the pane instead of showing stale coordinates.
            statusPane1.Text = point != null ? string.Format(App.StrDict["strStatusPanelPositionFormat"],
                point.Value.X, point.Value.Y) : null;
        }

        void view_PositionReport(Point point)
        {
            statusPane1.Text = string.Format(App.StrDict["strStatusPanelPositionFormat"], point.X, point.Y);
        }

        private EditToolbar GetToolbar(Type type)
        {
            // Matches exact types only, creating each popup once, initializing it once and caching
            // it in its field. An unlisted type returns null, which SwitchToolbar treats as "show
            // no toolbar".
            if (type == typeof(BodyTextPopupControl))
            {
                if (bodyTextPopup == null)
                {
                    bodyTextPopup = new BodyTextPopupControl();
                    InitializeEditToolbar(bodyTextPopup);
                }
                return bodyTextPopup;
            }
            else if (type == typeof(TitleTextEditPopupControl))
            {
                if (textPopupControl == null)
                {
                    textPopupControl = new TitleTextEditPopupControl();
                    InitializeEditToolbar(textPopupControl);
                }
                return textPopupControl;
            }
            else if (type == typeof(ShapeEditPopupControl))
            {
                if (shapeEditPopupControl == null)
                {
                    shapeEditPopupControl = new ShapeEditPopupControl();
                    InitializeEditToolbar(shapeEditPopupControl);
                }
                return shapeEditPopupControl;
            }
            else if (type == typeof(PhotoFrameEditPopupControl))
            {
                if (photoframeEditPopupControl == null)
                {
                    photoframeEditPopupControl = new PhotoFrameEditPopupControl();
                    InitializeEditToolbar(photoframeEditPopupControl);
                }
                return photoframeEditPopupControl;
            }
            else if (type == typeof(ObjectPopupControl))
            {
                if (objectPopupControl == null)
                {
                    objectPopupControl = new ObjectPopupControl();
                    InitializeEditToolbar(objectPopupControl);
                }
                return objectPopupControl;
            }
            else if (type == typeof(CalendarPopupControl))
            {
                if (calendarPopupControl == null)
                {
                    calendarPopupControl = new CalendarPopupControl();
                    InitializeEditToolbar(calendarPopupControl);
                }
                return calendarPopupControl;
            } 
            else if (type == typeof(PhotoPopupControl))
            {
                if (photoPopupControl == null)
                {
                    photoPopupControl = new PhotoPopupControl();
                    InitializeEditToolbar(photoPopupControl);
                }
                return photoPopupControl;
            }
            else if (type == typeof(LayerPopupControl))
            {
                if (layerPopupControl == null)
                {
                    layerPopupControl = new LayerPopupControl();
                    InitializeEditToolbar(layerPopupControl);
                }
                return layerPopupControl;
            }
            return null;
        }

        private void EndCurrentToolbar()
        {
            // Acts only on a visible toolbar. DataContext is cleared first so its bindings let go
            // of the old object's properties before the pop-down. currentToolbar itself is left
            // set for the caller to replace.
            if (currentToolbar != null && currentToolbar.Visibility == System.Windows.Visibility.Visible)
            {
                currentToolbar.DataContext = null;
                currentToolbar.PopdownAnimation.Begin(currentToolbar);
                currentToolbar.VisualStatus = System.Windows.Visibility.Collapsed;
                currentToolbar.Visibility = System.Windows.Visibility.Collapsed;
                currentToolbar.ClearControls();
            }
        }

        private void SwitchToolbar(EditToolbar toolbar, ObjectPropertyBase prop)
        {
            using (new AutoPauseCommand())  // Set the flag of Pausing.
            {
                // The same toolbar staying up, for example when picking a second shape, only
                // rebinds to the new properties, with no animation and no change to visibility.
                if (currentToolbar == toolbar && currentToolbar != null)
                {
                    currentToolbar.DataContext = prop;
                    toolbar.UpdateLayout();
                }
                else
                {
                    if (currentToolbar != null)
                    {
                        EndCurrentToolbar();
                    }
                    if (toolbar != null)
                    {
                        toolbar.DataContext = prop;
                        toolbar.UpdateLayout();
                        toolbar.PopupAnimation.Begin(toolbar);
                        toolbar.Visibility = System.Windows.Visibility.Visible;
                        toolbar.VisualStatus = System.Windows.Visibility.Visible;
                    }
                    // Recorded even when null, so the next call knows no toolbar is showing.
                    currentToolbar = toolbar;
                }
            } // Clear the flag of Pausing.

            // Invalidate Command in the last moment to be suggested in the restored Command Manager.
            if (currentToolbar != null)
            {
                // Runs after the pause scope ends so WPF re-queries CanExecute for the new
                // toolbar's commands; skipped when no toolbar is showing.
                CommandManager.InvalidateRequerySuggested();
            }
        }
    }
}
