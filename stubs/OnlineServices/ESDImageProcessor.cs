// Stand-in for the online-content (ESD) client: a small working replacement. Content that is not
// installed is fetched with plain HTTP GET from the web-service URL of the registry setting
// (PrimaryWebURL, then SecondaryWebURL), which serves the application folder's layout: the file
// <appFolder>\A\B.png is <url>/A/B.png, and is saved as <userFolder>\A\B.png. Layouts are plain
// files there (<lax path>\<name>), and the graphics they need are named by the xPathLink and
// xPhotoPathLink nodes of the layout XML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Xml;
using MonetData.Struct;
using Telranix.ContentBrowser.Extension.LibraryItems;

namespace ESDImageProcessor
{
    public class ESDImgProcessor
    {
        public static string ConfigRoot, appFolder, userFolder, graphicFolder, lgGraphicFolder;
        public static string xPathLink, xPhotoPathLink, templateExtension, productLine;
        public static string pWebserviceURL, sWebserviceURL;
        public static string[] fileTypes, zipfileTypes;
        public static int productID, thumNumPerDW;

        string _layout;

        /// <summary>The path below the application or user folder, or null for a path outside both.</summary>
        internal static string Relative(string path)
        {
            foreach (string root in new[] { userFolder, appFolder })
                if (!string.IsNullOrEmpty(root) && path.StartsWith(root.TrimEnd('\\') + "\\", StringComparison.OrdinalIgnoreCase))
                    return path.Substring(root.TrimEnd('\\').Length + 1);
            return null;
        }

        internal static string UserCopy(string path)
        {
            string rel = Relative(path);
            return rel == null ? path : Path.Combine(userFolder, rel);
        }

        static IEnumerable<string> Urls(string rel)
        {
            string tail = string.Join("/", rel.Split('\\').Select(Uri.EscapeDataString));
            return new[] { pWebserviceURL, sWebserviceURL }.Where(u => !string.IsNullOrEmpty(u)).Select(u => u.TrimEnd('/') + "/" + tail);
        }

        /// <summary>Downloads the file at the relative path into dest; false when no server has it.</summary>
        internal static bool Download(string rel, string dest)
        {
            foreach (string url in Urls(rel))
            {
                string temp = dest + ".part";
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(dest));
                    using (var client = new WebClient()) client.DownloadFile(url, temp);
                    if (File.Exists(dest)) File.Delete(dest);
                    File.Move(temp, dest);
                    return true;
                }
                catch (Exception e) when (e is WebException || e is IOException || e is UnauthorizedAccessException)
                {
                    if (File.Exists(temp)) File.Delete(temp);
                }
            }
            return false;
        }

        /// <summary>Size of the file on the server, 0 when no server has it.</summary>
        static int RemoteSize(string rel)
        {
            foreach (string url in Urls(rel))
            {
                try
                {
                    var request = WebRequest.Create(url);
                    request.Method = "HEAD";
                    using (WebResponse response = request.GetResponse())
                        return (int)Math.Max(1, response.ContentLength);
                }
                catch (WebException) { }
            }
            return 0;
        }

        /// <summary>Fetches a missing file into the user folder (the path may name either folder).</summary>
        public bool GetGraphicFromWeb(string file, ref int size)
        {
            string dest = UserCopy(file), rel = Relative(file);
            bool ok = File.Exists(dest) || (rel != null && Download(rel, dest));
            size = ok ? (int)new FileInfo(dest).Length : 0;
            return ok;
        }

        /// <summary>Fetches one entry of a download list; the layout sized by GetLayoutAndGraphicSize
        /// is then also copied to dest, the file the shell opens.</summary>
        public bool GetGraphicFromWeb(string dest, string key)
        {
            int size = 0;
            bool ok = GetGraphicFromWeb(key, ref size);
            if (ok && string.Equals(key, _layout, StringComparison.OrdinalIgnoreCase))
                File.Copy(UserCopy(key), dest, true);
            return ok;
        }

        /// <summary>Gives the user-folder path of a library graphic; true when it still has to be fetched.</summary>
        public bool ExtractImageFromAex(string path, int index, ref string picPath)
        {
            picPath = UserCopy(path);
            return !File.Exists(picPath);
        }

        /// <summary>Copies a layout already fetched to dest; false when it is not here yet.</summary>
        public bool ExtractImageFromLax(string path, int index, string dest)
        {
            string local = UserCopy(path);
            if (!File.Exists(local)) return false;
            File.Copy(local, dest, true);
            return true;
        }

        /// <summary>Lists the graphics that the layout needs and that are not here yet, with their
        /// sizes on the server (0 when not found); true when there is anything to list.</summary>
        public bool CheckGraphicSize(string layoutFile, Dictionary<string, int> downloadList)
        {
            var doc = new XmlDocument { XmlResolver = null };
            try { doc.Load(layoutFile); } catch (XmlException) { return false; }
            foreach (string xpath in new[] { xPathLink, xPhotoPathLink }.Where(x => !string.IsNullOrEmpty(x)))
                foreach (XmlNode node in doc.SelectNodes(xpath))
                {
                    string link = node.InnerText.Trim(), rel = Relative(link);
                    if (link.Length > 0 && !downloadList.ContainsKey(link) && !File.Exists(UserCopy(link)) && !File.Exists(link))
                        downloadList[link] = rel == null ? 0 : RemoteSize(rel);
                }
            return downloadList.Count > 0;
        }

        public int GetGraphicSize(Dictionary<string, int> downloadList)
        {
            return downloadList.Values.Sum();
        }

        /// <summary>Fetches the layout into the user folder and lists it with the graphics it needs.</summary>
        public int GetLayoutAndGraphicSize(string layoutPath, Dictionary<string, int> downloadList)
        {
            _layout = layoutPath;
            int size = 0;
            downloadList[layoutPath] = GetGraphicFromWeb(layoutPath, ref size) ? size : 0;
            if (size > 0) CheckGraphicSize(UserCopy(layoutPath), downloadList);
            return GetGraphicSize(downloadList);
        }

        /// <summary>Starts a worker that fetches the thumbnails missing from the content trees of
        /// the user folder.</summary>
        public void StartUpdateThumbnailThread()
        {
            new Thread(() =>
            {
                foreach (string thumb in ESDContentTreeDownload.MissingThumbnails())
                    Download(Relative(thumb), thumb);
            }) { IsBackground = true }.Start();
        }
    }

    public class ESDDownloadProcessor
    {
        public delegate void DisConnectCallback();

        public static bool clearCache { get; private set; }
        public static bool endThread { get; set; }
        int _disconnects;

        /// <summary>True when the web service answers at all.</summary>
        public bool IsConnectedToServer
        {
            get
            {
                foreach (string url in new[] { ESDImgProcessor.pWebserviceURL, ESDImgProcessor.sWebserviceURL }.Where(u => !string.IsNullOrEmpty(u)))
                {
                    try
                    {
                        var request = WebRequest.Create(url);
                        request.Method = "HEAD";
                        request.Timeout = 5000;
                        request.GetResponse().Close();
                        return true;
                    }
                    catch (WebException e) when (e.Response != null) { e.Response.Close(); return true; }
                    catch (WebException) { }
                }
                return false;
            }
        }

        /// <summary>Checks the connection every few seconds until endThread; the callback runs on
        /// the first failure after a start or a ResetDisconnCount.</summary>
        public void StartWatchdisConnThread(DisConnectCallback callback)
        {
            new Thread(() =>
            {
                while (!endThread)
                {
                    if (IsConnectedToServer) _disconnects = 0;
                    else if (Interlocked.Increment(ref _disconnects) == 1) callback();
                    for (int i = 0; i < 50 && !endThread; i++) Thread.Sleep(100);
                }
            }) { IsBackground = true }.Start();
        }

        public void EndWatchdisConnThread() { endThread = true; }
        public void ResetDisconnCount() { _disconnects = 0; }

        /// <summary>Reads the number of thumbnails per download from the server file
        /// ThumbnailNumbersPerDownload.txt; a changed number is taken and sets clearCache.</summary>
        public void GetThumbnailNumberFromServer(ManualResetEvent done)
        {
            try
            {
                string temp = Path.GetTempFileName();
                clearCache = false;
                if (ESDImgProcessor.Download("ThumbnailNumbersPerDownload.txt", temp)
                    && int.TryParse(File.ReadAllText(temp).Trim(), out int number) && number > 0 && number != ESDImgProcessor.thumNumPerDW)
                {
                    ESDImgProcessor.thumNumPerDW = number;
                    clearCache = true;
                }
                File.Delete(temp);
            }
            finally { done.Set(); }
        }
    }

    public static class ESDContentTreeDownload
    {
        /// <summary>MD5 of the file, empty when it is missing.</summary>
        public static byte[] GetFileHash(string file)
        {
            if (!File.Exists(file)) return new byte[0];
            using (var md5 = MD5.Create())
            using (FileStream stream = File.OpenRead(file))
                return md5.ComputeHash(stream);
        }

        /// <summary>Fetches the server copy of a user-folder file; true when it was new or changed.</summary>
        public static bool Contentsynchronization(string localFile)
        {
            string rel = ESDImgProcessor.Relative(localFile), temp = Path.GetTempFileName();
            try
            {
                if (rel == null || !ESDImgProcessor.Download(rel, temp) || GetFileHash(temp).SequenceEqual(GetFileHash(localFile)))
                    return false;
                Directory.CreateDirectory(Path.GetDirectoryName(localFile));
                File.Copy(temp, localFile, true);
                return true;
            }
            finally { File.Delete(temp); }
        }

        /// <summary>Copies thumbnails missing from the user-folder trees from the application folder, replacing any
        /// that the thumbnail worker fetched meanwhile.</summary>
        public static void CopyThumbnailCache()
        {
            if (string.IsNullOrEmpty(ESDImgProcessor.appFolder)) return;
            foreach (string thumb in MissingThumbnails())
            {
                string source = Path.Combine(ESDImgProcessor.appFolder, ESDImgProcessor.Relative(thumb));
                if (!File.Exists(source)) continue;
                Directory.CreateDirectory(Path.GetDirectoryName(thumb));
                File.Copy(source, thumb, true);
            }
        }

        internal static List<string> MissingThumbnails()
        {
            var missing = new List<string>();
            string root = ESDImgProcessor.userFolder;
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root)) return missing;
            foreach (string tree in Directory.GetFiles(root, "ContentTree.xml", SearchOption.AllDirectories))
            {
                var doc = new XmlDocument { XmlResolver = null };
                try { doc.Load(tree); } catch (XmlException) { continue; }
                foreach (XmlAttribute a in doc.SelectNodes("//@Thumbnail"))
                {
                    string file = Path.Combine(Path.GetDirectoryName(tree), a.Value);
                    if (a.Value.Length > 0 && !File.Exists(file) && ESDImgProcessor.Relative(file) != null) missing.Add(file);
                }
            }
            return missing;
        }
    }

    public class ESDBridge
    {
        /// <summary>Points the location at the graphic as the library lists it.</summary>
        public void AexGraphicDownload(LibraryImageItem item, ref AEXLAXLocation location)
        {
            location.Path = item.ContentPath;
            location.Index = item.ContentIndex;
            location.Name = item.Name;
        }
    }
}
