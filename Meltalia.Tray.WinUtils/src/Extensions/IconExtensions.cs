/*
 * Turns image bytes into a WPF image source or into a single-image Icon of a requested size.
 * ToIcon decodes the bytes and rejects images whose area is below the target's. It then
 * letterboxes a copy into a transparent bitmap of the target size and wraps that bitmap in an
 * IconLib icon; failures along that path surface as IconConversionException.
 */
namespace Meltalia.Tray.WinUtils.Extensions
{
    using System;
    using System.IO;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Drawing.IconLib;
    using Meltalia.Tray.Utils.Extensions;

    using ImageSource = System.Windows.Media.ImageSource;

    public static class IconExtensions
    {
        public static Icon ToIcon(this byte[] imageData, Size targetSize)
        {
            Bitmap img;
            try
            {
                img = LoadBitmap(imageData);
            }
            catch (ArgumentException e)
            {
                // The Bitmap constructor throws ArgumentException for data that is not a readable
                // image.
                throw new IconConversionException("Failed to parse image", e);
            }

            // Disposes the decoded bitmap when the method returns, on success or failure.
            using var source = img;
            // Only areas are compared, so a 16x64 image (1024) passes a 32x32 target (1024) and
            // ends up as an 8x32 picture inside it.
            if (img.Size.IsSmallerThan(targetSize))
            {
                throw new IconConversionException("Image smaller than target size");
            }

            try
            {
                using var resized = ResizeImagePreservingRatio(img, targetSize.Width, targetSize.Height);
                return resized.ToIcon();
            }
            catch (Exception e)
            {
                throw new IconConversionException("Internal error trying to resize the icon", e);
            }
        }

        /// <summary>
        /// Scales by the smaller of the two ratios so the whole image fits, then centers it. For
        /// example, 200x100 into 32x32 gives ratio 0.16, so a 32x16 picture is drawn at x=0, y=8
        /// and the rest stays transparent.
        /// </summary>
        private static Bitmap ResizeImagePreservingRatio(this Image image, int width, int height)
        {
            var widthRatio = (double)width / image.Width;
            var heightRatio = (double)height / image.Height;
            var ratio = widthRatio < heightRatio ? widthRatio : heightRatio;

            var tempHeight = Convert.ToInt32(image.Height * ratio);
            var tempWidth = Convert.ToInt32(image.Width * ratio);

            var x = Convert.ToInt32((width - tempWidth) / 2);
            var y = Convert.ToInt32((height - tempHeight) / 2);

            var destRect = new Rectangle(x, y, tempWidth, tempHeight);
            var destImage = new Bitmap(width, height, PixelFormat.Format32bppArgb);

            destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (var graphics = Graphics.FromImage(destImage))
            {
                graphics.CompositingMode = CompositingMode.SourceOver;
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

                using (var wrapMode = new ImageAttributes())
                {
                    // Mirrored wrapping keeps bicubic sampling at the image edges from blending in
                    // empty pixels, which would fade the border.
                    wrapMode.SetWrapMode(WrapMode.TileFlipXY);
                    graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }

            return destImage;
        }

        private static Bitmap LoadBitmap(this byte[] data)
        {
            return new Bitmap(new MemoryStream(data));
        }

        public static ImageSource LoadImage(this byte[] data)
        {
            using var bitmap = data.LoadBitmap();
            return bitmap.ToBitmapSource();
        }

        /// <summary>
        /// Builds an IconLib container holding one named single icon, with the bitmap as its only
        /// image, and returns that single icon as an Icon.
        /// </summary>
        private static Icon ToIcon(this Bitmap bitmap)
        {
            var icon = new MultiIcon();
            var singleIcon = icon.Add("icon");
            singleIcon.Add(bitmap);
            return singleIcon.Icon;
        }
    }
}
