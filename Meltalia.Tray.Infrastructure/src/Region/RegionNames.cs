/*
 * String constants that name Prism regions, for name-based lookups.
 */
namespace Meltalia.Tray.Infrastructure.Region
{
    public static class RegionNames
    {
        public const string TrayPopupRegion = "TrayPopupRegion";
    }
}
