// Stand-in for the image-tray service client, a plain stand-in: no photos are put into it, so it has no thumbnails.
using System;
using System.IO;

namespace Telranix.MediaExpert.Interop
{
    public static class TrayServiceClient
    {
        public static event Action<Guid> PhotoChanged;

        public static Stream GetPhotoThumbnail(Guid photoId)
        {
            return null;
        }
    }
}
