/*
 * Extension helpers over Prism's IRegion that add, remove, activate and deactivate views; the
 * IfNecessary variants check membership first, so repeated calls leave the region unchanged.
 * Type-based helpers filter Views with the is operator, so subclasses and interface
 * implementations match too, while ClearViewsOfTypeWithName compares only the runtime type's short
 * Name.
 */
namespace Meltalia.Tray.Infrastructure.Region
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Practices.Composite.Regions;
    using Meltalia.Tray.Utils.Options;
    using System.Linq;

    public static class RegionExtensions
    {
        public static IRegionManager AddAndActivate(this IRegion region, object view)
        {
            // The view is added before it is activated, and the IRegionManager that Add returns is
            // passed back to the caller.
            var result = region.Add(view);
            region.Activate(view);

            return result;
        }

        public static IRegionManager AddAndDeactivate(this IRegion region, object view)
        {
            var result = region.Add(view);
            region.Deactivate(view);

            return result;
        }

        public static Option<IRegionManager> AddIfNecessary(this IRegion region, object view)
        {
            // An already present view is not added again; the empty Option tells the caller that
            // no add happened.
            if (region.Views.Contains(view))
            {
                return Option.Empty<IRegionManager>();
            }

            return region.Add(view).AsOption();
        }

        public static Option<IRegionManager> AddIfNecessaryAndActivate(this IRegion region, object view)
        {
            var result = region.AddIfNecessary(view);
            // Activate runs whether or not the view was just added, so a view already in the
            // region is still made active.
            region.Activate(view);

            return result;
        }

        public static void RemoveIfNecessary(this IRegion region, object view)
        {
            if (region.Views.Contains(view))
            {
                region.Remove(view);
            }
        }

        public static void DeactivateIfNecessary(this IRegion region, object view)
        {
            if (region.ActiveViews.Contains(view))
            {
                region.Deactivate(view);
            }
        }

        public static void ClearViews(this IRegion region)
        {
            // The views are copied with ToList before removal, because removing from the live
            // Views collection while enumerating it would change it mid-iteration.
            var currentViews = region.Views.ToList();
            currentViews.ForEach(region.Remove);
        }

        public static void ClearViewsOfType<TView>(this IRegion region)
        {
            List<Object> viewsToRemove = region.GetViewsOfType<TView>();

            viewsToRemove.ForEach(region.Remove);
        }

        private static List<Object> GetViewsOfType<TView>(this IRegion region)
        {
            // ToList returns a separate list, so callers can remove its items from the region
            // while iterating it.
            return region.Views.Where(v => v is TView).ToList();
        }

        public static void ClearViewsOfTypeWithName(this IRegion region, string name)
        {
            // Only the short type name is compared, so same-named types from different namespaces
            // are all removed.
            var viewsToRemove = region.Views.Where(v => v.GetType().Name == name).ToList();
            viewsToRemove.ForEach(region.Remove);
        }

        public static void ActivateViewOfType<TView>(this IRegion region)
        {
            // Only the first matching view is activated; if none matches, nothing happens.
            region.GetViewsOfType<TView>().FirstAsOption().WhenHasValue(region.Activate);
        }

        public static bool HasActiveViewOfType<TView>(this IRegion region)
        {
            return region.ActiveViews.Any(v => v is TView);
        }

    }
}
