// Stand-in for the icon library (namespace System.Drawing.IconLib), which is not served: only what
// the tray calls. Builds a real icon from the bitmaps.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Drawing.IconLib
{
    /// <summary>
    /// A set of named icons; the tray keeps only the icon it adds, so the set holds none.
    /// </summary>
    public class MultiIcon
    {
        public SingleIcon Add(string name)
        {
            return new SingleIcon();
        }
    }

    /// <summary>
    /// One icon with an image per bitmap added.
    /// </summary>
    public class SingleIcon
    {
        private readonly List<Bitmap> images = new List<Bitmap>();

        public void Add(Bitmap bitmap)
        {
            images.Add(bitmap);
        }

        /// <summary>
        /// An icon file written in memory: the directory, then each image.
        /// </summary>
        public Icon Icon
        {
            get
            {
                var entries = images.Select(ToIconImage).ToList();
                var stream = new MemoryStream();
                var writer = new BinaryWriter(stream);
                writer.Write((short)0);
                writer.Write((short)1);
                writer.Write((short)images.Count);

                var offset = 6 + 16 * images.Count;
                for (var i = 0; i < images.Count; i++)
                {
                    // 0 stands for 256 pixels and more.
                    writer.Write((byte)(images[i].Width >= 256 ? 0 : images[i].Width));
                    writer.Write((byte)(images[i].Height >= 256 ? 0 : images[i].Height));
                    writer.Write((byte)0);
                    writer.Write((byte)0);
                    writer.Write((short)1);
                    writer.Write((short)32);
                    writer.Write(entries[i].Length);
                    writer.Write(offset);
                    offset += entries[i].Length;
                }

                entries.ForEach(writer.Write);
                writer.Flush();
                stream.Position = 0;
                return new Icon(stream);
            }
        }

        /// <summary>
        /// A 32-bit image as icon files hold it: the header, the colour rows bottom-up, then the mask
        /// rows marking the transparent pixels.
        /// </summary>
        private static byte[] ToIconImage(Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(40);
                writer.Write(bitmap.Width);
                // The height counts the colour and the mask rows.
                writer.Write(bitmap.Height * 2);
                writer.Write((short)1);
                writer.Write((short)32);
                // Uncompressed; sizes and palette left to the reader.
                writer.Write(new byte[24]);

                for (var y = bitmap.Height - 1; y >= 0; y--)
                {
                    for (var x = 0; x < bitmap.Width; x++)
                    {
                        var pixel = bitmap.GetPixel(x, y);
                        writer.Write(new[] {pixel.B, pixel.G, pixel.R, pixel.A});
                    }
                }

                var maskRowLength = (bitmap.Width + 31) / 32 * 4;
                for (var y = bitmap.Height - 1; y >= 0; y--)
                {
                    var maskRow = new byte[maskRowLength];
                    for (var x = 0; x < bitmap.Width; x++)
                    {
                        if (bitmap.GetPixel(x, y).A == 0)
                        {
                            maskRow[x / 8] |= (byte)(0x80 >> (x % 8));
                        }
                    }

                    writer.Write(maskRow);
                }

                writer.Flush();
                return stream.ToArray();
            }
        }
    }
}
