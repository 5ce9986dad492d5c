/*
 * Loads a PNG embedded as a WPF pack resource, once in the constructor, and exposes it as bytes by
 * converting it through a System.Drawing bitmap.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;

namespace Meltalia.Tray.Domain.Branding
{
    public class MeltaliaLogoProvider
    {
        public byte[] Logo { get; }

        public MeltaliaLogoProvider()
        {
            // Both using declarations end with the constructor, so the stream stays open while the
            // bitmap that reads from it is converted.
            using var resourceStream = Application.GetResourceStream(new Uri("pack://application:,,,/ValroDor.Domain;component/Resources/MeltaliaLogo.png")).Stream;

            // Get the bitmap
            using var logoAsBitmap = new System.Drawing.Bitmap(resourceStream);

            // Convert the bitmap to byte
            var converter = new System.Drawing.ImageConverter();
            Logo = (byte[])converter.ConvertTo(logoAsBitmap, typeof(byte[]));
        }
    }
}
