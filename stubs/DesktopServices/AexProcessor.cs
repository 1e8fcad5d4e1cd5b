// Stand-in for the .aex/.lax archive reader: a small working replacement. An archive X.aex / X.lax is a folder of
// that name; entry n (from 0) is its n-th file in ordinal (StringComparer.Ordinal) name order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AexReader
{
    public static class AexProcessor
    {
        static string[] Entries(string archive)
        {
            if (!Directory.Exists(archive))
                return new string[0];
            return Directory.GetFiles(archive).OrderBy(Path.GetFileName, StringComparer.Ordinal).ToArray();
        }

        /// <summary>Copies entry index to destination (replacing it); false when the archive has no such entry.</summary>
        public static bool ExtractImage(string archive, int index, string destination)
        {
            string[] entries = Entries(archive);
            if (index < 0 || index >= entries.Length)
                return false;
            File.Copy(entries[index], destination, true);
            return true;
        }

        /// <summary>The entries' names without their extensions, in entry order (the template analyser compares
        /// graphic links, their extension taken off, with these names).</summary>
        public static List<string> GetImageNameList(string archive)
        {
            return Entries(archive).Select(Path.GetFileNameWithoutExtension).ToList();
        }
    }
}
