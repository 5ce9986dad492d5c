namespace Meltalia.Tray.WinUtils.Extensions
{
    using System;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;

    public static class BitmapExtensions
    {
        public static BitmapSource ToBitmapSource(this Bitmap bitmap)
        {
            // GetHbitmap creates a GDI bitmap that is not released in this method.
            return Imaging.CreateBitmapSourceFromHBitmap(
                bitmap.GetHbitmap(),
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
        }

        public static byte[] ToBytes(this Bitmap bitmap)
        {
            var converter = new ImageConverter();
            // Encodes the bitmap to a byte array through the Drawing ImageConverter.
            return (byte[])converter.ConvertTo(bitmap, typeof(byte[]));
        }
    }
}
