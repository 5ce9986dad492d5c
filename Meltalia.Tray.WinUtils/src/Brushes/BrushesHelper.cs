/*
 * Picks WPF brushes that stand out against a System.Drawing color: a black or white brush for
 * contrast, or a shade of the same color. Both public methods use the same brightness test, so
 * bright colors get black or a darker shade, and dark colors get white or a lighter shade.
 */
namespace Meltalia.Tray.WinUtils.Brushes
{
    using System.Drawing;
    using BrushMedia = System.Windows.Media.Brush;
    using ColorMedia = System.Windows.Media.Color;
    using Brushes = System.Windows.Media.Brushes;
    using SolidColorBrush = System.Windows.Media.SolidColorBrush;

    public static class BrushesHelper
    {
        public static BrushMedia GetContrastColor(Color color)
        {
            return !IsColorBright(color) ? Brushes.White : Brushes.Black;
        }

        /// <summary>
        /// The perceived-luminance weighting is inverted here, so this is true when 0.299R + 0.587G
        /// + 0.114B exceeds 127.5; white gives 255 and is bright, while pure red gives about 76 and
        /// is dark.
        /// </summary>
        private static bool IsColorBright(Color color)
        {
            double luminance = 1.0 - ((0.299 * color.R) + (0.587 * color.G) + (0.114 * color.B)) / 255.0;
            return luminance < 0.5;
        }

        public static BrushMedia GetModifiedBrush(Color color)
        {
            return !IsColorBright(color) ? GetLighterBrush(color) : GetDarkerBrush(color);
        }

        /// <summary>
        /// Inverting, scaling by 0.85 and inverting back moves each channel 15% toward 255: a
        /// channel of 100 inverts to 155, scales to 131.75, truncates to 131 and becomes 255 - 131
        /// = 124.
        /// </summary>
        private static BrushMedia GetLighterBrush(Color color)
        {
            return ColorToBrush(InvertColor(GetModifiedColor(InvertColor(color), 0.85)));
        }

        private static Color InvertColor(Color color)
        {
            return Color.FromArgb(color.A, 255 - color.R, 255 - color.G, 255 - color.B);
        }

        private static BrushMedia GetDarkerBrush(Color color)
        {
            return ColorToBrush(GetModifiedColor(color, 0.85));
        }

        private static Color GetModifiedColor(Color color, double multiplier)
        {
            return Color.FromArgb(color.A, Multiply(color.R, multiplier, 255), Multiply(color.G, multiplier, 255), Multiply(color.B, multiplier, 255));
        }

        /// <summary>
        /// The cast truncates toward zero; the cap only matters for multipliers above 1, since 0.85
        /// keeps 0–255 in range.
        /// </summary>
        private static int Multiply(int number, double multiplier, int max)
        {
            var result = number * multiplier;
            return result > max ? max : (int)result;
        }

        private static BrushMedia ColorToBrush(Color color)
        {
            return new SolidColorBrush(ColorMedia.FromArgb(color.A, color.R, color.G, color.B));
        }
    }
}
