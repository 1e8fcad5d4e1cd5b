// Stand-in for the .aex/.lax archive reader: a small working replacement. An archive X.aex / X.lax is one zip file;
// entry n, numbered from 1 as the template analyser numbers them, is the n-th entry in the zip's own order.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace AexReader
{
    public static class AexProcessor
    {
        // The archive opened for reading; null when there is no such file or it is not a zip file.
        static ZipArchive Open(string archive)
        {
            if (!File.Exists(archive))
                return null;
            try
            {
                return ZipFile.OpenRead(archive);
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        /// <summary>Copies entry index (from 1) to destination (replacing it); false when the archive has no such entry.</summary>
        public static bool ExtractImage(string archive, int index, string destination)
        {
            using (ZipArchive zip = Open(archive))
            {
                if (zip == null || index < 1 || index > zip.Entries.Count)
                    return false;
                zip.Entries[index - 1].ExtractToFile(destination, true);
                return true;
            }
        }

        /// <summary>The entries' names without their extensions, in entry order (the template analyser compares
        /// graphic links, their extension taken off, with these names).</summary>
        public static List<string> GetImageNameList(string archive)
        {
            using (ZipArchive zip = Open(archive))
                return zip == null ? new List<string>() : zip.Entries.Select(e => Path.GetFileNameWithoutExtension(e.Name)).ToList();
        }
    }
}
