/*
 * Builds the observable that ends a preview. A Declined response ends it at once, while a Fully
 * response only arms it until the next popup close. Take(1) keeps whichever branch fires first and
 * then completes.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Meltalia.Tray.Domain.Publications;
using NLog;

namespace Meltalia.Tray.Publication.Services
{
  internal static class PreviewPublicationsLoaderOperations
  {
    #region Operations

    public static IObservable<Unit> CreatePreviewShutDownObservable(IObservable<Domain.Publications.Publication> responsesObservable, IObservable<Unit> popupClosesObservable)
    {
      // Example: a Fully response arrives and the popup later closes. Concat waits for that close,
      // TakeLast(1) emits it when Concat completes, and the merge emits and completes.
      return Observable.Merge(

        responsesObservable.Where(pub => pub.Response.Status == Data.Dto.Responses.ResponseStatus.Fully)
          .Select(_ => Unit.Default)
          .Take(1)
          .Do(_ => log.Debug("User did finish to reply campaign in preview mode."))
          .Concat(popupClosesObservable.Take(1))
          .TakeLast(1),

        responsesObservable.Where(pub => pub.Response.Status == Data.Dto.Responses.ResponseStatus.Declined)
          .Select(_ => Unit.Default)
          .Take(1)
          .Do(_ => log.Debug("User declined campaign in preview mode."))
        ).Take(1);
    }
    #endregion
    #region Helpers

    private static readonly Logger log = LogManager.GetCurrentClassLogger();
    #endregion
  }
}
