/*
 * Resolves regions by name through the injected IRegionManager.
 */
using Microsoft.Practices.Composite.Regions;
using Meltalia.Tray.Infrastructure.Region;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Services
{
    /// <summary>
    /// Looks regions up by name in the shell's region manager.
    /// </summary>
    [RegisterAsImplementedInterfaces(IsSingleton = true)]
    internal class RegionProvider : IRegionProvider
    {
        private readonly IRegionManager regionManager;

        public RegionProvider(IRegionManager regionManager)
        {
            this.regionManager = regionManager;
        }

        /// <summary>
        /// The region collection's indexer throws for a name it does not contain.
        /// </summary>
        public IRegion GetRegionWithName(string name) => regionManager.Regions[name];

        /// <summary>
        /// Checking ContainsRegionWithName first means an unknown name gives an empty Option
        /// instead of an exception.
        /// </summary>
        public Option<IRegion> TryGetRegionWithName(string name) =>
            regionManager.Regions.ContainsRegionWithName(name)
                ? regionManager.Regions[name].AsOption()
                : Option.Empty<IRegion>();
    }
}
