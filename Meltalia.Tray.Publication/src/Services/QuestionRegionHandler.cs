/*
 * Wraps the region provider and view registry for question views. IsRegionActive and
 * ActivateRegion act on the tray popup region through its QuestionContainerView. Adding, replacing
 * and registering views target the question region. Both regions are looked up on every use.
 */
using System;
using Meltalia.Tray.Infrastructure.Region;
using Meltalia.Tray.Publication.Services.Interfaces;
using Meltalia.Tray.Publication.Views;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Options;
using Microsoft.Practices.Composite.Regions;
using NLog;

namespace Meltalia.Tray.Publication.Services
{
  [RegisterAsImplementedInterfaces(IsSingleton = true)]
  internal class QuestionRegionHandler : IQuestionRegionHandler
  {
    private static readonly Logger log = LogManager.GetCurrentClassLogger();
    private readonly IRegionProvider regionProvider;
    private readonly IRegionViewRegistry regionRegistry;
    #region Constructors

    public QuestionRegionHandler(IRegionProvider regionProvider, IRegionViewRegistry regionRegistry)
    {
      this.regionProvider = regionProvider;
      this.regionRegistry = regionRegistry;
    }
    #endregion
    #region IQuestionRegionHandler

    public bool IsRegionActive => TrayPopupRegion.HasActiveViewOfType<QuestionContainerView>();

    public void ActivateRegion()
    {
      log.Debug("Activating message view");
      TrayPopupRegion.ActivateViewOfType<QuestionContainerView>();
    }

    public void AddViewToRegion(object view)
    {
      QuestionRegion
        .WhenHasValue(r => r.AddIfNecessaryAndActivate(view));
    }

    /// <summary>
    /// The new view is added and activated before the old one is removed, so the region is not left
    /// empty between the two steps.
    /// </summary>
    public void ReplaceViewInRegion(object view, object existingView)
    {
      AddViewToRegion(view);
      QuestionRegion.WhenHasValue(r => r.RemoveIfNecessary(existingView));
    }

    public void RegisterViewWithRegion(Func<object> getViewDelegate)
    {
      regionRegistry.RegisterViewWithRegion(Regions.RegionNames.QuestionRegion, getViewDelegate);
    }

    #endregion
    #region Helpers

    private IRegion TrayPopupRegion => regionProvider.GetRegionWithName(RegionNames.TrayPopupRegion);

    /// <summary>
    /// This lookup may come back empty, and then AddViewToRegion and ReplaceViewInRegion do
    /// nothing. The popup region lookup above has no such fallback.
    /// </summary>
    private Option<IRegion> QuestionRegion => regionProvider.TryGetRegionWithName(Regions.RegionNames.QuestionRegion);
    #endregion
  }
}
