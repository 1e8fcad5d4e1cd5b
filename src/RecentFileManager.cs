/*
 * Keeps a most-recently-used list of file paths, newest first, and persists it as one path per
 * line in a text file under the user's local application data folder, in company and product
 * subfolders. Add and Remove change the list, raise RecentFileListChanged and save at once. Load
 * reads the file back and keeps only paths that still exist. A trim to MaxRecentFileCount drops
 * the oldest entries from the end. Load and Save swallow every exception and report the outcome
 * only as a boolean.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using PAShell.PASystem;

namespace PAShell
{
    public class RecentFileManager
    {
        private List<string> _recentFiles;

        public List<string> RecentFiles
        {
            get
            {
                if (_recentFiles == null)
                    _recentFiles = new List<string>();

                return _recentFiles;
            }
        }

        public event EventHandler RecentFileListChanged;

        private int _maxRecentFileCount = 4;

        public int MaxRecentFileCount
        {
            get { return _maxRecentFileCount; }
            set
            {
                _maxRecentFileCount = value;

                // Only a lower limit that actually cuts entries raises the event and saves; a
                // higher limit changes nothing stored.
                if (LimitRecentFileListSize())
                {
                    if (RecentFileListChanged != null)
                        RecentFileListChanged(this, EventArgs.Empty);

                    Save();
                }
            }
        }

        private bool LimitRecentFileListSize()
        {
            if (RecentFiles.Count > MaxRecentFileCount)
            {
                // Keeps the first MaxRecentFileCount entries: with a limit of 4 and 6 entries,
                // RemoveRange(4, 2) drops the two oldest.
                RecentFiles.RemoveRange(MaxRecentFileCount, RecentFiles.Count - MaxRecentFileCount);
                return true;
            }

            return false;
        }

        public void Add(string file)
        {
            // Removing first moves an existing path to the front instead of duplicating it:
            // [a,b,c,d] plus c gives [c,a,b,d], and adding e to that gives [e,c,a,b,d], trimmed to
            // [e,c,a,b].
            if (RecentFiles.Contains(file))
                RecentFiles.Remove(file);

            RecentFiles.Insert(0, file);

            LimitRecentFileListSize();

            if (RecentFileListChanged != null)
                RecentFileListChanged(this, EventArgs.Empty);

            Save();
        }

        public void Remove(string file)
        {
            if (RecentFiles.Contains(file))
                RecentFiles.Remove(file);

            if (RecentFileListChanged != null)
                RecentFileListChanged(this, EventArgs.Empty);

            Save();
        }

        private string _FileName = "RecentFileList.txt";

        public string FileName
        {
            get { return _FileName; }
            set
            {
                _FileName = value;
            }
        }

        private string StoragePath
        {
            get
            {
                string localData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                localData = Path.Combine(localData, ConfigReader.CompanyName);
                localData = Path.Combine(localData, ConfigReader.ProductName);
                localData = Path.Combine(localData, FileName);

                return localData;
            }
        }

        public bool Load()
        {
            bool success = false;

            try
            {
                using (StreamReader sr = new StreamReader(StoragePath, true))
                {
                    string file = null;

                    // Lines are appended to the current list rather than replacing it, and paths
                    // whose files no longer exist are skipped.
                    while ((file = sr.ReadLine()) != null)
                    {
                        if (File.Exists(file))
                        {
                            RecentFiles.Add(file);
                        }
                    }

                }

                LimitRecentFileListSize();

                success = true;
            }
            catch (Exception)
            {
            }

            // The event fires even when reading fails, so listeners refresh in either case.
            if (RecentFileListChanged != null)
                RecentFileListChanged(this, EventArgs.Empty);

            return success;
        }

        public bool Save()
        {
            bool success = false;
            try
            {
                // The folder is created when the file is missing so the StreamWriter can open the
                // file on first save.
                if (!File.Exists(StoragePath))
                {
                       Directory.CreateDirectory(Path.GetDirectoryName(StoragePath));
                }

                using (StreamWriter sw = new StreamWriter(StoragePath))
                {
                    foreach (string file in RecentFiles)
                        sw.WriteLine(file);
                }
 
                success = true;
            }
            catch (Exception)
            {
            }

            return success;
        }
    }
}
