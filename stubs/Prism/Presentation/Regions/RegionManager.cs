// Stand-in for the region manager of the composite application library
// (Microsoft.Practices.Composite.Presentation.Regions), which is not served: only what the tray calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autofac;
using Microsoft.Practices.Composite.Regions;

namespace Microsoft.Practices.Composite.Presentation.Regions
{
    /// <summary>
    /// Holds the regions by name. A control marked with the attached RegionName becomes a region as
    /// soon as it has a region manager: the attached RegionManager is inherited down the element tree,
    /// so regions inside the shell and inside views added to a region later are found too.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(OnRegionTargetChanged));

        public static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
            "RegionManager", typeof(IRegionManager), typeof(RegionManager),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, OnRegionTargetChanged));

        // The region created for a control, so that it is created once.
        private static readonly DependencyProperty RegionProperty = DependencyProperty.RegisterAttached(
            "Region", typeof(IRegion), typeof(RegionManager), new PropertyMetadata(null));

        private readonly RegionAdapterMappings adapterMappings;
        private readonly IRegionViewRegistry viewRegistry;
        private readonly RegionCollection regions = new RegionCollection();

        public RegionManager(RegionAdapterMappings adapterMappings, IRegionViewRegistry viewRegistry)
        {
            this.adapterMappings = adapterMappings;
            this.viewRegistry = viewRegistry;
        }

        public IRegionCollection Regions => regions;

        public static string GetRegionName(DependencyObject target)
        {
            return (string)target.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject target, string regionName)
        {
            target.SetValue(RegionNameProperty, regionName);
        }

        public static IRegionManager GetRegionManager(DependencyObject target)
        {
            return (IRegionManager)target.GetValue(RegionManagerProperty);
        }

        public static void SetRegionManager(DependencyObject target, IRegionManager regionManager)
        {
            target.SetValue(RegionManagerProperty, regionManager);
        }

        private static void OnRegionTargetChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var regionName = GetRegionName(target);
            if (regionName != null && target.GetValue(RegionProperty) == null && GetRegionManager(target) is RegionManager regionManager)
            {
                target.SetValue(RegionProperty, regionManager.CreateRegion(target, regionName));
            }
        }

        private IRegion CreateRegion(DependencyObject target, string regionName)
        {
            var region = adapterMappings.GetMapping(target.GetType()).Initialize(target, regionName);
            region.RegionManager = this;
            regions.Add(region);

            foreach (var view in viewRegistry.GetContents(regionName))
            {
                region.Add(view);
            }

            viewRegistry.ContentRegistered += (name, getContent) =>
            {
                if (name == regionName)
                {
                    region.Add(getContent());
                }
            };
            return region;
        }

        private class RegionCollection : IRegionCollection
        {
            private readonly Dictionary<string, IRegion> regions = new Dictionary<string, IRegion>();

            public IRegion this[string regionName] => regions[regionName];

            public bool ContainsRegionWithName(string regionName)
            {
                return regions.ContainsKey(regionName);
            }

            public void Add(IRegion region)
            {
                regions.Add(region.Name, region);
            }
        }
    }

    /// <summary>
    /// Views registered by type are created through the container, or directly when the container
    /// does not know the type.
    /// </summary>
    public class RegionViewRegistry : IRegionViewRegistry
    {
        private readonly ILifetimeScope scope;
        private readonly List<KeyValuePair<string, Func<object>>> registrations = new List<KeyValuePair<string, Func<object>>>();

        public RegionViewRegistry(ILifetimeScope scope)
        {
            this.scope = scope;
        }

        public event Action<string, Func<object>> ContentRegistered;

        public IEnumerable<object> GetContents(string regionName)
        {
            return registrations.Where(r => r.Key == regionName).Select(r => r.Value()).ToList();
        }

        public void RegisterViewWithRegion(string regionName, Type viewType)
        {
            RegisterViewWithRegion(regionName, () => scope.ResolveOptional(viewType) ?? Activator.CreateInstance(viewType));
        }

        public void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
        {
            registrations.Add(new KeyValuePair<string, Func<object>>(regionName, getContentDelegate));
            ContentRegistered?.Invoke(regionName, getContentDelegate);
        }
    }
}
