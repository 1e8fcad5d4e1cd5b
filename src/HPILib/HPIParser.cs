using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace HPILib
{
    /// <summary>
    /// The image parts of an .hpi file: a JPEG picture and a PNG mask, either of which may be absent.
    /// </summary>
    public class HPIImageData
    {
        private readonly byte[] _jpg;
        private readonly byte[] _png;

        internal HPIImageData(byte[] jpg, byte[] png)
        {
            _jpg = jpg;
            _png = png;
        }

        /// <summary>
        /// The picture of the JPEG part. When the file also has a PNG part, that part is its
        /// transparency mask: the grey level of each mask pixel, times its own alpha, gives the opacity.
        /// A file with only one part gives that part's picture.
        /// </summary>
        public Bitmap Image()
        {
            if (_jpg == null && _png == null) throw new InvalidDataException("The HPI file holds no image.");
            if (_jpg == null) return Decode(_png, null);
            Bitmap picture = Decode(_jpg, null);
            if (_png == null) return picture;
            using (Bitmap mask = Decode(_png, picture.Size))
            {
                Rectangle rc = new Rectangle(0, 0, picture.Width, picture.Height);
                BitmapData pd = picture.LockBits(rc, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                BitmapData md = mask.LockBits(rc, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                int[] p = new int[rc.Width * rc.Height], m = new int[p.Length];
                Marshal.Copy(pd.Scan0, p, 0, p.Length);
                Marshal.Copy(md.Scan0, m, 0, m.Length);
                for (int i = 0; i < p.Length; i++)
                {
                    int grey = (((m[i] >> 16) & 0xFF) + ((m[i] >> 8) & 0xFF) + (m[i] & 0xFF)) / 3;
                    int alpha = grey * ((m[i] >> 24) & 0xFF) / 255;
                    p[i] = (p[i] & 0xFFFFFF) | (alpha << 24);
                }
                Marshal.Copy(p, 0, pd.Scan0, p.Length);
                mask.UnlockBits(md);
                picture.UnlockBits(pd);
            }
            return picture;
        }

        private static Bitmap Decode(byte[] data, Size? size)
        {
            using (MemoryStream stream = new MemoryStream(data))
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
            {
                return size.HasValue ? new Bitmap(image, size.Value) : new Bitmap(image);
            }
        }
    }

    /// <summary>
    /// Reads .hpi files: an HPIHeader followed by the JPEG and PNG parts that it locates.
    /// </summary>
    public static class HPIParser
    {
        public static HPIImageData Parse(string path)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                HPIHeader header = new HPIHeader();
                if (!header.ReadHeader(reader)) throw new InvalidDataException("Not an HPI file: " + path);
                return new HPIImageData(ReadPart(reader, header.jpgOffset, header.jpgByteCount),
                                        ReadPart(reader, header.pngOffset, header.pngByteCount));
            }
        }

        private static byte[] ReadPart(BinaryReader reader, uint offset, uint count)
        {
            if (count == 0) return null;
            reader.BaseStream.Seek(offset, SeekOrigin.Begin);
            byte[] part = reader.ReadBytes((int)count);
            if (part.Length != count) throw new EndOfStreamException("The HPI file is cut short.");
            return part;
        }
    }
}
