/*
 * Acts as the in-process event hub for the publication workflow: a producer calls an OnNext
 * method, which pushes the value into a private Rx Subject, and consumers subscribe to the
 * matching observable property. Subjects are hot and replay nothing, so a subscriber only receives
 * events raised after it subscribes. Several pushes first log the publication id. Other assemblies
 * obtain an instance only through PublicationFeedsFactory, as the interface type.
 */
using System;
using System.Reactive;
using System.Reactive.Subjects;
using NLog;
using Meltalia.Tray.Data.Dto.Responses;
using Meltalia.Tray.Domain.Notifications;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Domain.Feeds
{
  /// <summary>
  /// One subject per event kind; callers push through the OnNext methods and subscribers see only
  /// the observables.
  /// </summary>
  internal class PublicationsFeed : IPublicationsFeed
  {
    /// <summary>
    /// Static, so every feed instance writes to the same class logger.
    /// </summary>
    private static readonly Logger log = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Unit subjects carry no payload; only the fact that the event occurred is signalled.
    /// </summary>
    private readonly Subject<Unit> publicationFinishedSubject = new();

    private readonly Subject<Unit> notificationDisplayedSubject = new();

    private readonly Subject<Unit> remediationPipeClosedSubject = new();

    private readonly Subject<PublicationNotification> notificationSubject = new();

    private readonly Subject<PublicationNotification> retryNotificationSubject = new();

    private readonly Subject<Publication> publicationSelectedSubject = new();

    private readonly Subject<Publication> publicationShownSubject = new();

    private readonly Subject<Publication> respondedPublicationSubject = new();

    private readonly Subject<Publication> respondedRemediationSubject = new();

    private readonly Subject<int> pubListCountSubject = new();

    /// <summary>
    /// Wrapped in Option so a producer can push an empty value as well as a publication.
    /// </summary>
    private readonly Subject<Option<Publication>> remediationSubject = new();

    /// <summary>
    /// Only three of the subjects are disposed here; the others keep their subscribers after
    /// disposal.
    /// </summary>
    public void Dispose()
    {
      // Once disposed, Rx subjects throw ObjectDisposedException on OnNext or Subscribe, so calls
      // to these three after Dispose fail.
      pubListCountSubject.Dispose();

      publicationSelectedSubject.Dispose();

      respondedPublicationSubject.Dispose();
    }

    public IObservable<int> PubListCountObservable => pubListCountSubject;

    public IObservable<Publication> PublicationSelectedObservable => publicationSelectedSubject;

    public IObservable<Publication> RespondedPublicationsObservable => respondedPublicationSubject;

    public IObservable<Option<Publication>> RemediationObservable => remediationSubject;

    public IObservable<Publication> RespondedRemediationObservable => respondedRemediationSubject;

    public IObservable<Publication> PublicationShownObservable => publicationShownSubject;

    public IObservable<Unit> PublicationFinishedObservable => publicationFinishedSubject;

    public IObservable<Unit> NotificationDisplayedObservable => notificationDisplayedSubject;

    public IObservable<Unit> RemediationPipeClosedObservable => remediationPipeClosedSubject;

    public void OnNextPubListCount(int pubListCount) => pubListCountSubject.OnNext(pubListCount);

    public void OnNextSelectedPublication(Publication publication)
    {
      // Reading PublicationId throws on a null publication, before anything is pushed.
      log.Info("Publication has been selected {PubId}", publication.PublicationId);
      publicationSelectedSubject.OnNext(publication);
    }

    /// <summary>
    /// Investigation-triggered publications go to the responded stream; every other trigger type goes to
    /// the remediation stream.
    /// </summary>
    public void OnNextResponse(Publication publicationWithResponse)
    {
      // Example: Trigger Investigation reaches RespondedPublicationsObservable; any other trigger
      // reaches RespondedRemediationObservable.
      var subject = publicationWithResponse.Trigger == TriggerType.Investigation
        ? respondedPublicationSubject
        : respondedRemediationSubject;

      subject.OnNext(publicationWithResponse);
    }

    /// <summary>
    /// Mutates the shared response object, so every holder of this publication sees the new status
    /// before the event is raised.
    /// </summary>
    public void UpdateResponse(Publication publication, ResponseStatus status)
    {
      // Response has no setter, but its Status does, so this edits the existing object in place.
      // The extension methods instead build a new Publication.
      publication.Response.Status = status;
      // Reuses the trigger-based routing, so the updated publication lands on the same stream as a
      // fresh response.
      OnNextResponse(publication);
    }

    public void OnNextRemediation(Option<Publication> publication) => remediationSubject.OnNext(publication);

    public void OnNextPublicationShown(Publication publication) => publicationShownSubject.OnNext(publication);

    /// <summary>
    /// Unit.Default is the payload because these events carry no data.
    /// </summary>
    public void OnNextPublicationFinished() => publicationFinishedSubject.OnNext(Unit.Default);

    public void OnNextNotificationDisplayed() => notificationDisplayedSubject.OnNext(Unit.Default);

    public IObservable<PublicationNotification> NotificationObservable => notificationSubject;

    public IObservable<PublicationNotification> RetryNotificationObservable => retryNotificationSubject;

    public void OnNextNotification(PublicationNotification notification)
    {
      // Notification events log at Debug, while selection logs at Info.
      log.Debug("Notification required for {PubId}", notification.Publication.PublicationId);
      notificationSubject.OnNext(notification);
    }

    public void OnNextRetryNotification(PublicationNotification notification)
    {
      log.Debug("Retrying notification for {PubId}", notification.Publication.PublicationId);
      retryNotificationSubject.OnNext(notification);
    }

    public void OnNextRemediationPipeClosed()
    {
      log.Debug("Remediation pipe closed");
      remediationPipeClosedSubject.OnNext(Unit.Default);
    }
  }

  /// <summary>
  /// Public so other assemblies can get a feed even though the implementing class is internal.
  /// </summary>
  public static class PublicationFeedsFactory
  {
    public static IPublicationsFeed CreatePublicationsFeed() => new PublicationsFeed();
  }
}
