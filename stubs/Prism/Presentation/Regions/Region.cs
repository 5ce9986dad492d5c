// Stand-in for the regions of the composite application library
// (Microsoft.Practices.Composite.Presentation.Regions), which is not served: only what the tray calls.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Composite.Regions;

namespace Microsoft.Practices.Composite.Presentation.Regions
{
    public class Region : IRegion
    {
        private readonly ViewsCollection views = new ViewsCollection();
        private readonly ViewsCollection activeViews = new ViewsCollection();

        public string Name { get; set; }

        public IViewsCollection Views => views;

        public IViewsCollection ActiveViews => activeViews;

        public IRegionManager RegionManager { get; set; }

        public IRegionManager Add(object view)
        {
            if (views.Contains(view))
            {
                throw new InvalidOperationException("The view is already in region " + Name);
            }

            views.Add(view);
            return RegionManager;
        }

        public void Remove(object view)
        {
            Deactivate(view);
            if (!views.Remove(view))
            {
                throw new ArgumentException("The view is not in region " + Name, nameof(view));
            }
        }

        public virtual void Activate(object view)
        {
            if (!views.Contains(view))
            {
                throw new ArgumentException("The view is not in region " + Name, nameof(view));
            }

            if (!activeViews.Contains(view))
            {
                activeViews.Add(view);
            }
        }

        /// <summary>
        /// A view that is not in the region is ignored in this stub, unlike the library's region,
        /// which throws an ArgumentException.
        /// </summary>
        public void Deactivate(object view)
        {
            activeViews.Remove(view);
        }

        private class ViewsCollection : ObservableCollection<object>, IViewsCollection
        {
        }
    }

    /// <summary>
    /// A region with at most one active view: activating a view deactivates the others.
    /// </summary>
    public class SingleActiveRegion : Region
    {
        public override void Activate(object view)
        {
            ActiveViews.Where(v => v != view).ToList().ForEach(Deactivate);
            base.Activate(view);
        }
    }
}
