// Stand-in for the product update service: a small working replacement. The update list is the
// file updates.xml at the URL or folder named by the registry value UpdateURL under
// HKEY_CURRENT_USER or HKEY_LOCAL_MACHINE \Software\UpdateService, of this plain form:
//   <Updates><Update Id="1" Product="4066" Version="1.2.0.0" Optional="false" Name="..."
//            Description="..." File="setup.exe" Banner="http://..."/></Updates>
// (File and Banner may be relative to the list). Updates newer than the running version apply.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using Microsoft.Win32;

namespace NovaUpdateService
{
    public class UpdateInfo
    {
        internal int Id, Product;
        internal Version Version;
        internal bool Optional;
        public string Name { get; internal set; }
        public string Description { get; internal set; }
        public string BannerURL { get; internal set; }
        public string RemoteFileURL { get; internal set; }
        /// <summary>Where the Downloader saved the file.</summary>
        public string LocalFilename { get; internal set; }
    }

    public class ProductUpdater
    {
        const string Key = @"Software\UpdateService";
        List<UpdateInfo> _updates;

        /// <summary>Runs with an UpdateInfo, downloads its file and reports progress; Result is true when done.</summary>
        public BackgroundWorker Downloader { get; } = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };

        public ProductUpdater() { Downloader.DoWork += Download; }

        static Uri ListUri()
        {
            string url = (Registry.GetValue(@"HKEY_CURRENT_USER\" + Key, "UpdateURL", null) ?? Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + Key, "UpdateURL", null)) as string;
            if (string.IsNullOrEmpty(url)) throw new WebException("No update location is set.");
            return new Uri(new Uri(url.TrimEnd('/', '\\') + "/"), "updates.xml");
        }

        List<UpdateInfo> Load()
        {
            if (_updates != null) return _updates;
            Uri list = ListUri();
            var doc = new XmlDocument { XmlResolver = null };
            using (var client = new WebClient()) doc.LoadXml(client.DownloadString(list));
            return _updates = doc.DocumentElement.ChildNodes.OfType<XmlElement>().Select(e => new UpdateInfo
            {
                Id = int.Parse(e.GetAttribute("Id")),
                Product = int.Parse(e.GetAttribute("Product")),
                Version = new Version(e.GetAttribute("Version")),
                Optional = e.GetAttribute("Optional") == "true",
                Name = e.GetAttribute("Name"),
                Description = e.GetAttribute("Description"),
                RemoteFileURL = new Uri(list, e.GetAttribute("File")).ToString(),
                BannerURL = e.HasAttribute("Banner") ? new Uri(list, e.GetAttribute("Banner")).ToString() : null
            }).ToList();
        }

        static bool Unreadable(Exception e) { return e is WebException || e is XmlException || e is FormatException || e is ArgumentException || e is OverflowException; }

        List<UpdateInfo> All()
        {
            try { return Load(); }
            catch (Exception e) when (Unreadable(e)) { return new List<UpdateInfo>(); }
        }

        IEnumerable<UpdateInfo> Newer(int productId, Version version, bool optional)
        {
            return All().Where(u => u.Product == productId && u.Optional == optional && u.Version > version).OrderByDescending(u => u.Version);
        }

        /// <summary>True when the update list can be read.</summary>
        public bool CheckinternetConnectivity()
        {
            try { Load(); return true; }
            catch (Exception e) when (Unreadable(e)) { return false; }
        }

        public int[] GetUpdateIds(int productId, Version currentVersion) { return Newer(productId, currentVersion, false).Select(u => u.Id).ToArray(); }
        public UpdateInfo GetUpdateInfo(int id) { return All().FirstOrDefault(u => u.Id == id); }
        public UpdateInfo GetOptionalUpdateInfo(int productId, Version currentVersion) { return Newer(productId, currentVersion, true).FirstOrDefault(); }

        void Download(object sender, DoWorkEventArgs e)
        {
            var info = (UpdateInfo)e.Argument;
            e.Result = false;
            try
            {
                string file = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(info.RemoteFileURL).LocalPath));
                WebRequest request = WebRequest.Create(info.RemoteFileURL);
                using (WebResponse response = request.GetResponse())
                using (Stream input = response.GetResponseStream())
                using (FileStream output = File.Create(file))
                {
                    var buffer = new byte[65536];
                    long done = 0;
                    for (int n; (n = input.Read(buffer, 0, buffer.Length)) > 0; )
                    {
                        if (Downloader.CancellationPending) return;
                        output.Write(buffer, 0, n);
                        done += n;
                        if (response.ContentLength > 0) Downloader.ReportProgress((int)(done * 100 / response.ContentLength));
                    }
                }
                info.LocalFilename = file;
                e.Result = true;
            }
            catch (Exception ex) when (ex is WebException || ex is IOException || ex is UriFormatException || ex is UnauthorizedAccessException) { }
        }

        /// <summary>Starts the downloaded installer.</summary>
        public static bool InstallUpdates(string localFilename)
        {
            try { System.Diagnostics.Process.Start(localFilename); return true; }
            catch (Win32Exception) { return false; }
        }

        public static void IfThisIsFirstUpdateWriteRegKey(int productId)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key + "\\" + productId))
                if (key.GetValue("FirstUpdate") == null)
                    key.SetValue("FirstUpdate", DateTime.Now.ToString("o"));
        }

        public static bool IsLessThan45DaysSinceFirstUpdate(int productId)
        {
            DateTime first;
            return DateTime.TryParse(Registry.GetValue(@"HKEY_CURRENT_USER\" + Key + "\\" + productId, "FirstUpdate", null) as string,
                null, System.Globalization.DateTimeStyles.RoundtripKind, out first) && DateTime.Now - first < TimeSpan.FromDays(45);
        }
    }
}
