// Stand-in for the content browser's disk-based categories and items
// (Telranix.ContentBrowser.Extension): a small working replacement. A category tree is read from a
// ContentTree.xml file of this plain form, paths relative to the file's folder:
//   <ContentTree Name="Templates">
//     <Category Name="Cards" Path="Cards">
//       <Category Name="Birthday" Path="Cards\Birthday.lax">
//         <Item Name="Balloons.lyt" Index="1" Thumbnail="Thumbs\Balloons.png" Keywords="party cake" DigitPrefix="10"/>
// An item's ContentPath is its own Path attribute, else its category's Path. Favourites are kept in
// an XML file: <Favorites><Item Path="..." Index="1" Name="..."/></Favorites>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Media.Imaging;
using System.Xml;
using ContentBroswer.Core;

namespace Telranix.ContentBrowser.Extension
{
    public class DiskCategoryItem : CategoryItem
    {
        bool _expanded, _selected;
        string _favoritesFile;

        public bool IsExpanded { get { return _expanded; } set { _expanded = value; Notify(nameof(IsExpanded)); } }
        public bool IsSelected { get { return _selected; } set { _selected = value; Notify(nameof(IsSelected)); } }
        public bool IsESDVersion { get; set; }

        protected virtual DiskContentItem NewItem() { return new DiskContentItem(); }

        /// <summary>Reads the main tree and appends the categories of each pack tree (merged by name
        /// into a top-level category of the same name).</summary>
        public void LoadContentTree(string treeFile, List<string> packTreeFiles = null)
        {
            string folder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(treeFile));
            Path = folder;
            XmlElement root = Load(treeFile);
            Name = root == null ? "" : root.GetAttribute("Name");
            if (root == null) return;
            Fill(this, root, folder);
            foreach (string pack in packTreeFiles ?? new List<string>())
            {
                XmlElement packRoot = Load(pack);
                if (packRoot == null) continue;
                var packCategory = (DiskCategoryItem)Activator.CreateInstance(GetType());
                Fill(packCategory, packRoot, System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(pack)));
                Merge(this, packCategory);
            }
        }

        static XmlElement Load(string file)
        {
            if (!File.Exists(file)) return null;
            var doc = new XmlDocument { XmlResolver = null };
            doc.Load(file);
            return doc.DocumentElement;
        }

        void Fill(DiskCategoryItem category, XmlElement element, string folder)
        {
            category.IsESDVersion = IsESDVersion;
            foreach (XmlElement e in element.ChildNodes.OfType<XmlElement>())
            {
                string path = e.GetAttribute("Path");
                if (e.Name == "Category")
                {
                    var child = (DiskCategoryItem)Activator.CreateInstance(GetType());
                    child.Name = e.GetAttribute("Name");
                    child.Path = path.Length > 0 ? System.IO.Path.Combine(folder, path) : category.Path;
                    child.Parent = category;
                    category.CategoryChildren.Add(child);
                    Fill(child, e, folder);
                }
                else if (e.Name == "Item")
                {
                    DiskContentItem item = NewItem();
                    item.Name = e.GetAttribute("Name");
                    item.ContentPath = path.Length > 0 ? System.IO.Path.Combine(folder, path) : category.Path;
                    int.TryParse(e.GetAttribute("Index"), out int index);
                    item.ContentIndex = index;
                    string thumb = e.GetAttribute("Thumbnail");
                    item.ThumbnailFile = thumb.Length > 0 ? System.IO.Path.Combine(folder, thumb) : null;
                    item.Keywords = e.GetAttribute("Keywords");
                    item.Read(e);
                    category.Items.Add(item);
                }
            }
        }

        static void Merge(CategoryItem into, CategoryItem from)
        {
            into.Items.AddRange(from.Items);
            foreach (CategoryItem c in from.CategoryChildren)
            {
                CategoryItem same = into.CategoryChildren.FirstOrDefault(x => string.Equals(x.Name, c.Name, StringComparison.OrdinalIgnoreCase));
                if (same != null)
                    Merge(same, c);
                else
                {
                    c.Parent = into;
                    into.CategoryChildren.Add(c);
                }
            }
        }

        /// <summary>The category of this tree whose Path is the given one (ignoring case); else the one whose path
        /// relative to this root ends the given path (the longest such), as when the tree was read from a copy in
        /// another folder; else null.</summary>
        public CategoryItem GetCategoryItem(string path)
        {
            List<DiskCategoryItem> all = Descendants().ToList();
            return all.FirstOrDefault(c => string.Equals(c.Path, path, StringComparison.OrdinalIgnoreCase))
                ?? all.Where(c => c.Path.StartsWith(Path + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
                                  && path?.EndsWith(c.Path.Substring(Path.Length), StringComparison.OrdinalIgnoreCase) == true)
                      .OrderByDescending(c => c.Path.Length).FirstOrDefault();
        }

        IEnumerable<DiskCategoryItem> Descendants()
        {
            return new[] { this }.Concat(CategoryChildren.OfType<DiskCategoryItem>().SelectMany(c => c.Descendants()));
        }

        /// <summary>Builds the word index of item names and keywords on a worker thread.</summary>
        public void AsyncLoadSearchIndex()
        {
            ThreadPool.QueueUserWorkItem(_ => BuildIndex());
        }

        public IEnumerable GetFavorites()
        {
            return AllItems().OfType<DiskContentItem>().Where(i => i.IsFavorite).Distinct().ToList();
        }

        /// <summary>Marks the items listed in the file as favourites; SaveFavorites writes back to it.</summary>
        public void LoadFavorites(string file)
        {
            _favoritesFile = file;
            XmlElement root = null;
            try { root = Load(file); } catch (XmlException) { }
            if (root == null) return;
            var keys = new HashSet<string>(root.ChildNodes.OfType<XmlElement>().Select(e => Key(e.GetAttribute("Path"), e.GetAttribute("Index"), e.GetAttribute("Name"))));
            foreach (DiskContentItem item in AllItems().OfType<DiskContentItem>())
                if (keys.Contains(Key(item.ContentPath, item.ContentIndex.ToString(), item.Name)))
                    item.IsFavorite = true;
        }

        public void SaveFavorites()
        {
            if (string.IsNullOrEmpty(_favoritesFile)) return;
            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Favorites");
            doc.AppendChild(root);
            foreach (DiskContentItem item in GetFavorites())
            {
                XmlElement e = doc.CreateElement("Item");
                e.SetAttribute("Path", item.ContentPath);
                e.SetAttribute("Index", item.ContentIndex.ToString());
                e.SetAttribute("Name", item.Name);
                root.AppendChild(e);
            }
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_favoritesFile));
            doc.Save(_favoritesFile);
        }

        static string Key(string path, string index, string name) { return (path + "|" + index + "|" + name).ToLowerInvariant(); }
    }

    public class DiskContentItem : ContentItem
    {
        bool _favorite;
        object _thumbnail;   // an ImageSource; typed object so that the item model loads without WPF
        internal string ThumbnailFile;

        public string ContentPath { get; internal set; }
        public int ContentIndex { get; internal set; }
        public bool IsFavorite { get { return _favorite; } set { _favorite = value; Notify(nameof(IsFavorite)); } }

        /// <summary>The thumbnail image, loaded on first use; null (blank) while its file is missing.</summary>
        public object Thumbnail { get { if (_thumbnail == null) LoadThumbnail(); return _thumbnail; } }
        public bool IsThumbnailReady { get { return _thumbnail != null; } }

        public void LoadThumbnail()
        {
            if (ThumbnailFile == null || !File.Exists(ThumbnailFile)) return;
            try
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(ThumbnailFile);
                image.EndInit();
                image.Freeze();
                _thumbnail = image;
                Notify(nameof(Thumbnail));
            }
            catch (Exception e) when (e is IOException || e is NotSupportedException || e is UnauthorizedAccessException) { }
        }

        internal virtual void Read(XmlElement e) { }
    }
}
