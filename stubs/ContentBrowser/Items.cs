// Stand-in for the content browser's template and library items
// (Telranix.ContentBrowser.Extension.TemplateItems / .LibraryItems): a small working replacement
// over the disk categories (see DiskItems.cs for the ContentTree.xml form).
using System.Xml;
using Telranix.ContentBrowser.Extension;

namespace Telranix.ContentBrowser.Extension.TemplateItems
{
    /// <summary>A template tree: items are layouts held in .lax files.</summary>
    public class TemplateCategoryItem : DiskCategoryItem
    {
        protected override DiskContentItem NewItem() { return new TemplateImageItem(); }
    }

    public class TemplateImageItem : DiskContentItem
    {
        int _sizeIndex;

        /// <summary>The item's DigitPrefix attribute, or null.</summary>
        public string DigitPrefix { get; private set; }
        public int ThumbnailSizeIndex { get { return _sizeIndex; } set { _sizeIndex = value; Notify(nameof(ThumbnailSizeIndex)); } }

        internal override void Read(XmlElement e)
        {
            DigitPrefix = e.HasAttribute("DigitPrefix") ? e.GetAttribute("DigitPrefix") : null;
        }
    }
}

namespace Telranix.ContentBrowser.Extension.LibraryItems
{
    /// <summary>A graphics library tree: items are images held in .aex files.</summary>
    public class LibraryCategoryItem : DiskCategoryItem
    {
        protected override DiskContentItem NewItem() { return new LibraryImageItem(); }
    }

    public class LibraryImageItem : DiskContentItem
    {
    }
}
