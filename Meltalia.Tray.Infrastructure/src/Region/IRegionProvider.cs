/*
 * Looks up regions by name, either directly or as an Option that may be empty.
 */
namespace Meltalia.Tray.Infrastructure.Region
{
    using Microsoft.Practices.Composite.Regions;
    using Meltalia.Tray.Utils.Options;

    public interface IRegionProvider
    {
        IRegion GetRegionWithName(string name);
        Option<IRegion> TryGetRegionWithName(string name);
    }
}
