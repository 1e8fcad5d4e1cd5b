// Stand-in for the content browser's core item model (ContentBroswer.Core): a small working
// replacement holding a category tree with its content items and searching it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ContentBroswer.Core
{
    public class ItemBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void Notify(string name) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name)); }
        public string Name { get; internal set; }
        public override string ToString() { return Name; }
    }

    public class ContentItem : ItemBase
    {
        internal string Keywords;
        internal string SearchText => _text ?? (_text = (Name + " " + Keywords).ToLowerInvariant());
        string _text;
    }

    public class CategoryItem : ItemBase
    {
        public string Path { get; internal set; }
        public CategoryItem Parent { get; internal set; }
        public List<CategoryItem> CategoryChildren { get; } = new List<CategoryItem>();
        internal List<ContentItem> Items = new List<ContentItem>();
        // word -> items of this subtree; built by BuildIndex on the root, shared by the subtree
        internal Dictionary<string, HashSet<ContentItem>> Index;
        static readonly char[] Seps = { ' ', ',', ';', '_', '-', '.' };

        internal IEnumerable<ContentItem> AllItems()
        {
            // snapshots: the program may prune the tree while a worker thread walks it
            return Items.ToArray().Concat(CategoryChildren.ToArray().SelectMany(c => c.AllItems()));
        }

        internal void BuildIndex()
        {
            var index = new Dictionary<string, HashSet<ContentItem>>();
            foreach (ContentItem item in AllItems())
                foreach (string word in item.SearchText.Split(Seps, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!index.TryGetValue(word, out HashSet<ContentItem> set))
                        index[word] = set = new HashSet<ContentItem>();
                    set.Add(item);
                }
            SetIndex(this, index);
        }

        static void SetIndex(CategoryItem c, Dictionary<string, HashSet<ContentItem>> index)
        {
            c.Index = index;
            foreach (CategoryItem child in c.CategoryChildren) SetIndex(child, index);
        }

        /// <summary>Items of this category and all below it; with a keyword, only those whose name
        /// or keywords contain every word of it (ignoring case).</summary>
        public List<ContentItem> GetSearchResult(string keyword)
        {
            IEnumerable<ContentItem> all = AllItems().Distinct();
            string[] terms = (keyword ?? "").ToLowerInvariant().Split(Seps, StringSplitOptions.RemoveEmptyEntries);
            if (terms.Length == 0) return all.ToList();
            Dictionary<string, HashSet<ContentItem>> index = Index;
            if (index == null)
                return all.Where(i => terms.All(t => i.SearchText.Contains(t))).ToList();
            HashSet<ContentItem> hits = null;
            foreach (string t in terms)
            {
                var set = new HashSet<ContentItem>(index.Where(w => w.Key.Contains(t)).SelectMany(w => w.Value));
                if (hits == null) hits = set; else hits.IntersectWith(set);
            }
            return all.Where(hits.Contains).ToList();
        }
    }
}
