/*
 * Converts GDI+ bitmaps into a WPF BitmapSource or into an encoded byte array.
 */
namespace Meltalia.Tray.WinUtils.Extensions
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;

    public static class BitmapExtensions
    {
        public static BitmapSource ToBitmapSource(this Bitmap bitmap)
        {
            // GetHbitmap creates a GDI bitmap; the bitmap source copies it, so it is deleted here.
            var hBitmap = bitmap.GetHbitmap();
            // The finally block frees the GDI handle even when the conversion throws.
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(
                    hBitmap,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Serializes through System.Drawing's ImageConverter, so the result is encoded image bytes
        /// and not raw pixel data.
        /// </summary>
        public static byte[] ToBytes(this Bitmap bitmap)
        {
            var converter = new ImageConverter();
            return (byte[])converter.ConvertTo(bitmap, typeof(byte[]));
        }
    }
}
