/*
 * Compares sizes by area, not side by side, so 10x40 and 20x20 (both 400) are neither smaller nor
 * bigger than each other.
 */
namespace Meltalia.Tray.WinUtils.Extensions
{
    using System.Drawing;

    public static class SizeExtensions
    {
        public static bool IsSmallerThan(this Size s1, Size s2)
        {
            return s1.Width * s1.Height < s2.Width * s2.Height;
        }

        public static bool IsBiggerThan(this Size s1, Size s2)
        {
            return s1.Width * s1.Height > s2.Width * s2.Height;
        }
    }
}
