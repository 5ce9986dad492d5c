/*
 * Holds the region name constant, whose string value matches its field name.
 */
namespace Meltalia.Tray.Publication.Regions
{
    public static class RegionNames
    {
        public const string QuestionRegion = "QuestionRegion";
    }
}
