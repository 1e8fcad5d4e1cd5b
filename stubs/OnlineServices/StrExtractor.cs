// Stand-in for the string-table reader behind App.StrDict: answers a key from the program's own
// string table (a ResourceDictionary of strings). Before the application has merged that table
// into its resources, it loads the default table itself.
using System;
using System.Windows;

namespace MonetDrawingUtils
{
    public class StrExtractor
    {
        ResourceDictionary _table;

        public string this[string key]
        {
            get
            {
                string text = Application.Current?.TryFindResource(key) as string;
                if (text != null) return text;
                if (_table == null)
                    _table = (ResourceDictionary)Application.LoadComponent(new Uri("/PrintArtist;component/Resources/Strings.xaml", UriKind.Relative));
                return _table[key] as string;
            }
        }
    }
}
