/*
 * Writes small .hpi files by hand (identifier, six-field header, JPEG then PNG) and checks that
 * HPIParser gives the JPEG with the PNG as its alpha and refuses a wrong identifier; each
 * temporary file is deleted in finally.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using HPILib;
using Xunit;

namespace PAShell.Tests
{
    // Insert graphic: a .hpi library item is read as a JPEG picture with a PNG transparency mask.
    public class HPIParserTests
    {
        /// <summary>
        /// The identifier the parser must accept; the refusal test copies it and alters one byte.
        /// </summary>
        static readonly byte[] HeaderId = { 137, 72, 80, 73, 13, 10, 26, 10 };

        /// <summary>
        /// A 4 × 3 bitmap of one colour, so the parsed size and any single pixel can be checked.
        /// </summary>
        static byte[] Encode(Color color, ImageFormat format)
        {
            using (var bmp = new Bitmap(4, 3))
            using (var ms = new MemoryStream())
            {
                using (var g = Graphics.FromImage(bmp)) g.Clear(color);
                bmp.Save(ms, format);
                return ms.ToArray();
            }
        }

        static string WriteHpi(byte[] id, byte[] jpg, byte[] png)
        {
            string path = Path.GetTempFileName();
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // 8 identifier bytes plus six uint fields: 8 + 24 = 32, so the JPEG starts at
                // offset 32 and the PNG at 32 + jpg.Length.
                const uint headerSize = 8 + 6 * 4;
                w.Write(id);
                w.Write(1u);
                w.Write(headerSize); w.Write((uint)jpg.Length);
                w.Write(headerSize + (uint)jpg.Length); w.Write((uint)png.Length);
                w.Write(0u);
                w.Write(jpg);
                w.Write(png);
            }
            return path;
        }

        [Fact]
        public void ParseGivesThePictureWithTheMaskAsItsTransparency()
        {
            string path = WriteHpi(HeaderId, Encode(Color.Red, ImageFormat.Jpeg), Encode(Color.FromArgb(128, 128, 128), ImageFormat.Png));
            try
            {
                using (Bitmap image = HPIParser.Parse(path).Image())
                {
                    Assert.Equal(new Size(4, 3), image.Size);
                    Color pixel = image.GetPixel(1, 1);
                    // The grey 128 mask comes back as alpha within a tolerance; the colour check
                    // is loose because JPEG is lossy.
                    Assert.InRange(pixel.A, 120, 136);
                    Assert.True(pixel.R > 200 && pixel.G < 60 && pixel.B < 60);
                }
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void FileWithAWrongHeaderIsRefused()
        {
            byte[] id = (byte[])HeaderId.Clone();
            id[1] = (byte)'X';
            string path = WriteHpi(id, Encode(Color.Red, ImageFormat.Jpeg), new byte[0]);
            try
            {
                Assert.Throws<InvalidDataException>(() => HPIParser.Parse(path));
            }
            finally { File.Delete(path); }
        }
    }
}
