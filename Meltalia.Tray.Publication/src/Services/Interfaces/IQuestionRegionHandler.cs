/*
 * Contract for activating a region, for adding, replacing or registering views in it, and for
 * reporting whether it is active.
 */
using System;

namespace Meltalia.Tray.Publication.Services.Interfaces
{
    public interface IQuestionRegionHandler
    {
        void ActivateRegion();
        void AddViewToRegion(object view);
        void ReplaceViewInRegion(object view, object existingView);
        void RegisterViewWithRegion(Func<object> getViewDelegate);
        bool IsRegionActive { get; }
    }
}
