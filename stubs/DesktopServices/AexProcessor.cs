// Stand-in for the .aex/.lax archive reader, a plain stand-in: it does not read the archive format, so it lists
// no images and extracts none.
using System.Collections.Generic;

namespace AexReader
{
    public static class AexProcessor
    {
        public static bool ExtractImage(string archive, int index, string destination)
        {
            return false;
        }

        public static List<string> GetImageNameList(string archive)
        {
            return new List<string>();
        }
    }
}
