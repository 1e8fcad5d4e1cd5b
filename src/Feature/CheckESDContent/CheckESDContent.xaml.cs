/*
 * Runs a one-off content check behind a progress dialog that has no system menu. Proceed sets the
 * progress maximum, then starts a 100 ms DispatcherTimer on the UI thread and a worker thread. The
 * worker copies each missing ContentTree catalogue from the installed template, graphics and
 * bonus-graphics folders into the user's local application data. It then asks the server for
 * download settings and waits for the answer. The worker and the timer share the static count, and
 * the timer closes the dialog with DialogResult true once count reaches the maximum; the static
 * update flag is left for callers to read afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Threading;
using System.Windows.Threading;
using System.IO;


using PAShell.PASystem;
using ESDImageProcessor;

namespace PAShell.Feature.CheckESDContent
{
    /// <summary>
    /// Interaction logic for CheckESDContent.xaml
    /// </summary>
    public partial class CheckESDContent : Window
    {
        #region PInvoke for hiding Window System Menu
        /// <summary>
        /// Remove Close Button and Title
        /// </summary>
        const int GWL_STYLE = -16;
        /// <summary>
        /// Clearing this bit from the window style removes the title-bar system menu, and with it
        /// the close button.
        /// </summary>
        const int WS_SYSMENU = 0x00080000;

        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        #endregion

        public CheckESDContent()
        {
            InitializeComponent();
        }

        #region Members

        //timer for update progressbar
        private DispatcherTimer _timer;

        /// <summary>
        /// Cancel waits on this event for at most two seconds before the dialog closes.
        /// </summary>
        private ManualResetEvent _cancelEvent;
        private bool _cancelButton;

        //how many files should be counted
        private static int tcount;
        //how many files have been checked
        private static int count;
        /// <summary>
        /// Public and static so the caller can read it after the dialog returns; it ends true only
        /// when the server step set clearCache.
        /// </summary>
        public static bool update;

        #endregion

        #region Methods

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            // Reading the current style first and masking out one bit leaves every other style
            // flag unchanged. The handle exists here because Loaded runs after the window has been
            // created.
            int value = GetWindowLong(hwnd, GWL_STYLE);
            SetWindowLong(hwnd, GWL_STYLE, value & ~WS_SYSMENU);

            //Avoid to show green line at the bottom.
            progress.Visibility = Visibility.Hidden;
        }


        private void CheckESDContentThread(object param)
        {
            bool flag1 = false;
            bool flag2 = false;
            bool flag3 = false;

            // Templates are taken from the en-US subfolder of the configured templates path, while
            // the two graphics paths are used as configured.
            string templateFolderPath = Path.Combine(ConfigReader.GetConfigValue(ConfigReader.TemplatesKey) as string, "en-US");
            string graphicFolderPath = ConfigReader.GetConfigValue(ConfigReader.GraphicsKey) as string;
            string bonusGraphicFolderPath = ConfigReader.GetConfigValue(ConfigReader.LargeGraphicsKey) as string;

            //Get the root path of the current user content.

            string userpath = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                                    + ConfigReader.ConfigRoot.Substring(ConfigReader.ConfigRoot.IndexOf('\\'));

            // userpath is LocalApplicationData plus the part of ConfigRoot from its first
            // backslash on, so a root of A\B gives LocalApplicationData\B; the layouts catalogue
            // lives under Layouts\en-US there.
            string userlayoutpath = userpath + "\\Layouts\\en-US";
            string sourcepath, destpath;

            // Each of the three blocks runs only when the user's ContentTree.xml is absent, so an
            // existing user catalogue is never replaced. Each block has its own catch, so a
            // failure in one still lets the next run.
            if (!File.Exists(userlayoutpath + "\\ContentTree.xml"))
            {
                try
                {
                    sourcepath = templateFolderPath + "\\ContentTree.xml";
                    destpath = userlayoutpath + "\\ContentTree.xml";

                    if (!Directory.Exists(Path.GetDirectoryName(destpath)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(destpath));
                    }

                    // Copies without overwrite; if this throws, the index file below is skipped as
                    // well.
                    File.Copy(sourcepath, destpath);

                    sourcepath = templateFolderPath + "\\ContentTree_index.dat";
                    destpath = userlayoutpath + "\\ContentTree_index.dat";
                    // The index file overwrites any leftover copy, since only the xml decided
                    // whether this block runs.
                    File.Copy(sourcepath, destpath, true);
                }
                catch (Exception)
                {
                    //Currently do not show error msg on the UI
                }
            }

            string usergraphicpath = userpath + "\\Graphics";
            string graphicsourcepath, graphicdestpath;

            if (!File.Exists(usergraphicpath + "\\ContentTree.xml"))
            {
                try
                {
                    graphicsourcepath = graphicFolderPath + "ContentTree.xml";
                    graphicdestpath = usergraphicpath + "\\ContentTree.xml";

                    if (!Directory.Exists(Path.GetDirectoryName(graphicdestpath)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(graphicdestpath));
                    }

                    File.Copy(graphicsourcepath, graphicdestpath);

                    graphicsourcepath = graphicFolderPath + "\\ContentTree_index.dat";
                    graphicdestpath = usergraphicpath + "\\ContentTree_index.dat";
                    File.Copy(graphicsourcepath, graphicdestpath, true);
                }
                catch (Exception)
                {
                    //Currently do not show error msg on the UI
                }
            }

            string userbonuspath = userpath + "\\Graphics\\Bonus Graphics";
            string bonussourcepath, bonusdestpath;

            if (!File.Exists(userbonuspath + "\\ContentTree.xml"))
            {
                try
                {
                    bonussourcepath = bonusGraphicFolderPath + "\\ContentTree.xml";
                    bonusdestpath = userbonuspath + "\\ContentTree.xml";

                    if (!Directory.Exists(Path.GetDirectoryName(bonusdestpath)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(bonusdestpath));
                    }


                    // The bonus library gets only the catalogue xml, with no index file.
                    File.Copy(bonussourcepath, bonusdestpath);                        

                }
                catch (Exception)
                {
                    //Currently do not show error msg on the UI
                }
            }

            ManualResetEvent evt = new ManualResetEvent(false);

            // The server call is handed evt, and this thread blocks until evt is set; until then
            // count is unchanged and the dialog stays open unless Cancel is pressed.
            ESDDownloadProcessor processor = new ESDDownloadProcessor();

            //Get the config info from Server and record it to Config file.
            processor.GetThumbnailNumberFromServer(evt);
            evt.WaitOne();

            // clearCache is read as a static after the wait; when it is set, the per-download
            // thumbnail number from ESDImgProcessor is written to the user config.
            if (ESDDownloadProcessor.clearCache)
            {
                ConfigReader.SetUserConfigValueDword(ConfigReader.thumbNumsPerDownLoad, ESDImgProcessor.thumNumPerDW);
                flag3 = true;
            }
            update = flag3 || flag2 || flag1;
            // Setting count to 6 meets either maximum (5 or 6), so the next timer tick closes the
            // dialog with true.
            count = 6;
        }


        #endregion

        private void OnTimer(object sender, EventArgs e)
        {
            // While count is below the maximum, the bar shows it; with a maximum of 5 and a count
            // of 6, the else branch stops the timer and closes the dialog.
            if (progress.Maximum > count)
            {
                //Update progressbar's value with checked file count
                progress.Value = count;
            }
            else
            {
                _timer.Stop();
                // Setting DialogResult closes the dialog and returns true to the caller.
                this.DialogResult = true;
            }
        }

        private void _buttonProceed_Click(object sender, RoutedEventArgs e)
        {
            if (CheckBonusLib.IsChecked.Value)
            {
                // The maximum is 6 with the bonus library ticked and 5 otherwise; tcount keeps the
                // same number.
                progress.Maximum = tcount = 6;
            }
            else
            {
                progress.Maximum = tcount = 5;
            }
            // count is static, so it is reset here because it survives from any earlier run.
            count = 0;
            progress.Visibility = Visibility.Visible;

            _cancelButton = false;
            _cancelEvent = new ManualResetEvent(false);
            // Disabling Proceed keeps a second worker and timer from starting.
            _buttonProceed.IsEnabled = false;

            // Create timer to update progress
            _timer = new DispatcherTimer(TimeSpan.FromMilliseconds(100),
                DispatcherPriority.Send, OnTimer, Dispatcher);
            // Send priority on this window's dispatcher lets ticks run ahead of other queued UI
            // work while the worker is busy.
            _timer.Start();
            Closed += (s, args) => _timer.Stop();

            //work on seperate thread for optimizing UI
            Thread t = new Thread(new ParameterizedThreadStart(CheckESDContentThread));
            // The worker runs off the UI thread and touches only statics and files, never
            // controls, so the timer can keep updating the bar.
            t.Start();
        }

        private void _buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel before Proceed finds both the timer and the event null and closes at once.
            // Otherwise the timer is stopped first, so it cannot set DialogResult true after this
            // point.
            _cancelButton = true;
            if (_timer != null)
                _timer.Stop();
            if (_cancelEvent != null)
                _cancelEvent.WaitOne(2000);
            // Closes the dialog and returns false to the caller.
            this.DialogResult = false;
        }

    }
}
