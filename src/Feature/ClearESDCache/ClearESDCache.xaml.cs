/*
 * Clears locally cached graphics and layout files under the user's local application data folder
 * while a progress bar tracks the work. Window_Loaded resets the shared static state, lists every
 * file and folder to remove, sets the bar's maximum to their total and starts DeleteThread on a
 * separate thread. DeleteThread raises tcount once per listed entry, whether it was deleted,
 * skipped or failed, and sets failed on any exception. A 100 ms dispatcher timer copies tcount
 * into the bar and, once tcount reaches the maximum, sets DialogResult to true only if nothing
 * failed.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.IO;

namespace PAShell.Feature.ClearESDCache
{
    /// <summary>
    /// Interaction logic for ClearESDCache.xaml
    /// </summary>
    public partial class ClearESDCache : Window
    {
        const int GWL_STYLE = -16;
        const int WS_SYSMENU = 0x00080000;
        System.Windows.Threading.DispatcherTimer _timer;
       
        /// <summary>
        /// These statics are the only channel between DeleteThread, which writes them, and OnTimer,
        /// which reads them. Being static, they outlive one showing of the dialog.
        /// </summary>
        private static int tcount = 0;
        private static bool failed = false;
        private static string localGraphicsFoder = string.Empty;
        private static string localLayoutsFolder = string.Empty;
        /// <summary>
        /// Path snapshots taken before deletion starts, where null means the folder did not exist.
        /// gfileList and gdirectoryList come from Graphics, lfileList and ldirectoryList from
        /// Layouts\en-US, and lgdirectoryList from Graphics\Bonus Graphics.
        /// </summary>
        private static string[] gfileList = null;
        private static string[] lfileList = null;
        private static string[] gdirectoryList = null;
        private static string[] ldirectoryList = null;
        private static string[] lgdirectoryList = null;

        [DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        public ClearESDCache()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            // Clears the WS_SYSMENU bit in the window style, which removes the system menu and the
            // title-bar close button from this window.
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);

            // Reset here because the statics still hold counts and lists from any earlier run of
            // this dialog.
            tcount = 0;
            failed = false;
            gfileList = null;
            lfileList = null;
            gdirectoryList = null;
            ldirectoryList = null;
            lgdirectoryList = null;

            // The timer runs on this window's dispatcher, so OnTimer may touch the progress bar.
            // Stopping it on Closed keeps it from ticking after the window is gone.
            _timer = new System.Windows.Threading.DispatcherTimer(TimeSpan.FromMilliseconds(100), System.Windows.Threading.DispatcherPriority.Send, new EventHandler(OnTimer), this.Dispatcher);
            _timer.Start();
            Closed += (s, args) => _timer.Stop();
            int maxCount = 0;

            // Delete the local cache folder
            string localFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // ConfigRoot must contain a backslash, and everything from its first backslash onward
            // is appended to local application data. For example, "C:\Data\App" gives
            // "<LocalApplicationData>\Data\App".
            string localConfigRoot = localFolder + PAShell.PASystem.ConfigReader.ConfigRoot.Substring(PAShell.PASystem.ConfigReader.ConfigRoot.IndexOf('\\'));
            localGraphicsFoder = localConfigRoot + @"\Graphics";
            localLayoutsFolder = localConfigRoot + @"\Layouts\en-US";
            String bonusdirectory = localConfigRoot+@"\Graphics\Bonus Graphics";
            
            if (Directory.Exists(localGraphicsFoder))
            {
                // Files are listed recursively but folders only at the top level. Those top-level
                // folders are later deleted together with their contents.
                gfileList = Directory.GetFiles(localGraphicsFoder, "*.*", SearchOption.AllDirectories);
                gdirectoryList = Directory.GetDirectories(localGraphicsFoder, "*.*", SearchOption.TopDirectoryOnly);
            }
            
            if (Directory.Exists(localLayoutsFolder))
            {
                lfileList = Directory.GetFiles(localLayoutsFolder, "*.*", SearchOption.AllDirectories);
                ldirectoryList = Directory.GetDirectories(localLayoutsFolder, "*.*", SearchOption.TopDirectoryOnly);
            }
            
            if (Directory.Exists(bonusdirectory))
            {
                // Only the subfolders of Bonus Graphics are listed, so they are removed while the
                // Bonus Graphics folder itself stays.
                lgdirectoryList = Directory.GetDirectories(bonusdirectory, "*.*", SearchOption.TopDirectoryOnly);
            }

            if (gfileList != null)
            {
                maxCount += gfileList.Length;
            }
            if (lfileList != null)
            {
                maxCount += lfileList.Length;
            }
            if (gdirectoryList != null)
            {
                maxCount += gdirectoryList.Length;
            }
            if (ldirectoryList != null)
            {
                maxCount += ldirectoryList.Length;
            }
            if (lgdirectoryList != null)
            {
                maxCount += lgdirectoryList.Length;
            }
            // The maximum counts every listed entry, including ones DeleteThread skips, because it
            // raises tcount once for each. For example, 10 Graphics files, 4 layout files, 2
            // Graphics folders, 1 layout folder and 1 bonus subfolder give 18. If nothing exists,
            // the maximum is 0 and the first tick ends the dialog with true.
            progress.Maximum = maxCount;
            // Deleting off the UI thread lets the dispatcher timer keep updating the bar
            // meanwhile.
            System.Threading.Thread thread = new System.Threading.Thread(DeleteThread);
            thread.Start();
        }
        /// <summary>
        /// Deletes files first, then Bonus Graphics subfolders, then top-level Graphics folders,
        /// then layout folders. Each entry is tried on its own, so an exception marks failed and
        /// the loop moves on.
        /// </summary>
        private void DeleteThread(object param)
        {
            if (gfileList != null) 
            {
                foreach (String file in gfileList)
                {
                    try
                    {
                        // This is a case-insensitive match on the whole path, so a file is kept if
                        // "contenttree" appears in its name or in any folder name above it.
                        if (!file.ToLower().Contains("contenttree"))
                        {
                            File.Delete(file);
                        }
                    }
                    catch (Exception)
                    {
                        failed = true;
                    }
                    finally
                    {
                        tcount++;
                    }
                }
            }
            if (lfileList != null)
            {
                foreach (String file in lfileList)
                {
                    try
                    {
                        if (!file.ToLower().Contains("contenttree"))
                        {
                            File.Delete(file);
                        }
                    }
                    catch (Exception)
                    {
                        failed = true;
                    }
                    finally
                    {
                        tcount++;
                    }
                }
            }             
            if (lgdirectoryList != null)
            {
                foreach (String dir in lgdirectoryList)
                {
                    try
                    {
                        Directory.Delete(dir, true);
                    }
                    catch (Exception)
                    {
                        failed = true;
                    }
                    finally
                    {
                        tcount++;
                    }
                }
            }
            if (gdirectoryList != null)
            {
                foreach (String dir in gdirectoryList)
                {
                    try
                    {
                        // Bonus Graphics is passed over here, so its subfolders are removed in the
                        // loop above but the folder itself remains.
                        if (!dir.ToLower().Contains("bonus graphics"))
                        {
                            Directory.Delete(dir, true);
                        }
                    }
                    catch (Exception)
                    {
                        failed = true;
                    }
                    finally
                    {
                        tcount++;
                    }
                }
            }
            if (ldirectoryList != null)
            {
                foreach (String dir in ldirectoryList)
                {
                    try
                    {
                        Directory.Delete(dir, true);
                    }
                    catch (Exception)
                    {
                        failed = true;
                    }
                    finally
                    {
                        tcount++;
                    }
                }
            }
        }

        /// <summary>
        /// With a maximum of 18, each tick shows tcount until it reaches 18. The timer then stops,
        /// and setting DialogResult closes the window, giving true only if failed stayed false.
        /// </summary>
        private void OnTimer(object sender, EventArgs e)
        {
            if (progress.Maximum > tcount)
            {
                progress.Value = tcount;
            }
            else
            {
                _timer.Stop();
                this.DialogResult = !failed;
                return;
            }
        }
    }
}
