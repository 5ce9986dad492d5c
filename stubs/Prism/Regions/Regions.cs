// Stand-in for the region contracts of the composite application library
// (Microsoft.Practices.Composite.Regions), which is not served: only what the tray calls.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using CommonServiceLocator;

namespace Microsoft.Practices.Composite.Regions
{
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }

    public interface IRegionCollection
    {
        /// <summary>
        /// Throws <see cref="KeyNotFoundException"/> when no region has the name.
        /// </summary>
        IRegion this[string regionName] { get; }

        bool ContainsRegionWithName(string regionName);
    }

    /// <summary>
    /// A named place in the UI holding views, of which the active ones are shown.
    /// </summary>
    public interface IRegion
    {
        string Name { get; set; }

        IViewsCollection Views { get; }

        IViewsCollection ActiveViews { get; }

        IRegionManager RegionManager { get; set; }

        /// <summary>
        /// Returns the region manager of the region.
        /// </summary>
        IRegionManager Add(object view);

        void Remove(object view);

        void Activate(object view);

        void Deactivate(object view);
    }

    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
        bool Contains(object value);
    }

    /// <summary>
    /// Views to put into regions when they are created.
    /// </summary>
    public interface IRegionViewRegistry
    {
        /// <summary>
        /// Raised with the region name and the view factory for each registration.
        /// </summary>
        event Action<string, Func<object>> ContentRegistered;

        /// <summary>
        /// Creates one view per registration for the region.
        /// </summary>
        IEnumerable<object> GetContents(string regionName);

        void RegisterViewWithRegion(string regionName, Type viewType);

        void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate);
    }

    /// <summary>
    /// Turns a control into a region.
    /// </summary>
    public interface IRegionAdapter
    {
        IRegion Initialize(object regionTarget, string regionName);
    }

    public static class RegionManagerExtensions
    {
        /// <summary>
        /// Registers the view type with the view registry; an instance is added to the region when
        /// it is created, or at once if it exists.
        /// </summary>
        public static IRegionManager RegisterViewWithRegion(this IRegionManager regionManager, string regionName, Type viewType)
        {
            ServiceLocator.Current.GetInstance<IRegionViewRegistry>().RegisterViewWithRegion(regionName, viewType);
            return regionManager;
        }
    }
}
