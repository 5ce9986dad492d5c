// Stand-in for the region adapters of the composite application library
// (Microsoft.Practices.Composite.Presentation.Regions), which is not served: only what the tray calls.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Regions;

namespace Microsoft.Practices.Composite.Presentation.Regions
{
    /// <summary>
    /// Which adapter turns which control type into a region.
    /// </summary>
    public class RegionAdapterMappings
    {
        private readonly Dictionary<Type, IRegionAdapter> mappings = new Dictionary<Type, IRegionAdapter>();

        public void RegisterMapping(Type controlType, IRegionAdapter adapter)
        {
            mappings.Add(controlType, adapter);
        }

        /// <summary>
        /// The adapter of the type or of its nearest base type that has one.
        /// </summary>
        public IRegionAdapter GetMapping(Type controlType)
        {
            for (var type = controlType; type != null; type = type.BaseType)
            {
                if (mappings.TryGetValue(type, out var adapter))
                {
                    return adapter;
                }
            }

            throw new KeyNotFoundException("No region adapter is mapped for " + controlType);
        }
    }

    public abstract class RegionAdapterBase<T> : IRegionAdapter where T : class
    {
        public IRegion Initialize(object regionTarget, string regionName)
        {
            var region = CreateRegion();
            region.Name = regionName;
            Adapt(region, (T)regionTarget);
            return region;
        }

        protected abstract void Adapt(IRegion region, T regionTarget);

        protected abstract IRegion CreateRegion();
    }

    /// <summary>
    /// Shows the region's active view as the content; the first view added becomes active when none
    /// is.
    /// </summary>
    public class ContentControlRegionAdapter : RegionAdapterBase<ContentControl>
    {
        protected override void Adapt(IRegion region, ContentControl regionTarget)
        {
            region.ActiveViews.CollectionChanged += (sender, e) => regionTarget.Content = region.ActiveViews.FirstOrDefault();
            region.Views.CollectionChanged += (sender, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add && !region.ActiveViews.Any())
                {
                    region.Activate(e.NewItems[0]);
                }
            };
        }

        protected override IRegion CreateRegion()
        {
            return new SingleActiveRegion();
        }
    }
}
