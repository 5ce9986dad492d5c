/*
 * Wires the feed's notification streams into the notifiers for the life of this singleton. All
 * subscriptions are made in the constructor, and Start does nothing. A new notification waits
 * until the user accepts notifications. A coordinator-sourced notification is then dropped if its
 * publication is no longer active, and the rest are shown on the dispatcher. Any notification the
 * notifier did not show goes to the retry stream. Retry streams are split into remediation and
 * other triggers, and each re-queues its notification after the next publication-finished event.
 * The remediation retry subscription is replaced whenever the feed reports that its remediation
 * pipe has closed.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Autofac;
using NLog;
using Meltalia.Tray.Coordinator.Services.Interfaces;
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Domain.Notifications;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Utils;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Availability;
using Meltalia.Tray.Utils.Options;
using Meltalia.Tray.Utils.Schedulers.Markers;

namespace Meltalia.Tray.Notification.Startables
{
    [RegisterAsImplementedInterfaces(IsSingleton = true)]
    internal class NotificationsFlow : IStartable, IDisposable
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        private readonly IDispatcherScheduler dispatcher;
        private readonly INotifier investigationNotifier;
        private readonly IPublicationsFeed publicationsFeed;
        private readonly INotificationReadinessProvider readinessProvider;
        private readonly ICoordinatorService coordinatorService;
        private readonly IRemediationNotifier remediationNotifier;

        private readonly IDisposable subscriptions;

        /// <summary>
        /// Holds the current remediation retry subscription. Assigning a new one disposes the
        /// previous one, so only one is live at a time.
        /// </summary>
        private readonly SerialDisposable remediationSubscriptions = new SerialDisposable();
        private readonly IThreadPoolScheduler threadPool;

        public NotificationsFlow(IPublicationsFeed publicationsFeed, IDispatcherScheduler dispatcher, IThreadPoolScheduler threadPool,
            INotifier investigationNotifier, IRemediationNotifier remediationNotifier, INotificationReadinessProvider readinessProvider, 
            ICoordinatorService coordinatorService)
        {
            this.publicationsFeed = publicationsFeed;
            this.dispatcher = dispatcher;
            this.threadPool = threadPool;
            this.investigationNotifier = investigationNotifier;
            this.remediationNotifier = remediationNotifier;
            this.readinessProvider = readinessProvider;
            this.coordinatorService = coordinatorService;

            // This is set before the composite is built, so the composite owns the
            // SerialDisposable and disposes whatever subscription it holds at that moment.
            remediationSubscriptions.Disposable = CreateRetryRemediationNotificationsSubscription();
            // Non-remediation retries get one subscription for the whole lifetime, while
            // remediation retries use the replaceable one above.
            subscriptions = new CompositeDisposable(
                remediationSubscriptions,
                CreateNotificationsSubscription(),
                CreateRetryNotificationsSubscription(
                    publicationsFeed.RetryNotificationObservable.Where(n => n.Publication.Trigger != TriggerType.Remediation)),
                RenewRemediationSubscriptions());
        }

        /// <summary>
        /// Disposing the composite ends all four subscriptions, including the remediation retry
        /// that remediationSubscriptions holds at that time.
        /// </summary>
        public void Dispose()
        {
            subscriptions.Dispose();
        }

        /// <summary>
        /// Nothing happens here because the flow is already live once Autofac has constructed it.
        /// </summary>
        public void Start()
        {
        }

        private IDisposable CreateNotificationsSubscription()
        {
            // Coordinator notifications are rechecked for activity; remediation ones pass through
            // unchanged. ObserveOn moves to the dispatcher before TryToNotify because the
            // notifiers show UI. Unshown notifications go back to the feed for a retry.
            return publicationsFeed.NotificationObservable
                .Do(p => log.Debug($"Notification needed for publication {p.Publication}, will show if user is available or as soon as user becomes available"))
                .DelayUntilUserReadyForNotifications(() => readinessProvider.IsUserAcceptsNotifications, threadPool)
                .Do(n => log.Info("Attempting to notify user of publications {notification}", new
                {
                    n.Notification.Header,
                    n.Notification.Text,
                    Image = n.Notification.Image != null
                }))
                .SelectMany(n => n.NotificationSource == NotificationSource.Coordinator ? FilterOutInactivePublication(n) : Observable.Return(n))
                .ObserveOn(dispatcher)
                .Select(TryToNotify).Where(n => n.HasValue).Subscribe(n => publicationsFeed.OnNextRetryNotification(n.Value));
        }

        private IObservable<PublicationNotification> FilterOutInactivePublication(PublicationNotification n)
        {
            // Only details that still have a Definition re-emit the original notification;
            // otherwise nothing is emitted and the notification is dropped.
            // A failed lookup (the protocol logs it) drops the notification as well.
            return coordinatorService.GetPublicationDetails(n.Publication.PublicationId, n.Publication.RequestId)
                .Catch(Observable.Empty<Data.Dto.Publications.PubDetails>())
                .Where(IsPublicationStillActive)
                .Select(_ => n);
        }

        /// <summary>
        /// A non-null Definition is the only test of activity. The outcome is logged together with
        /// the publication and request UUIDs.
        /// </summary>
        private bool IsPublicationStillActive(Data.Dto.Publications.PubDetails pubDetails)
        {
            var isActive = pubDetails.Definition != null;
            var isActiveString = isActive ? "publication still active, proceed with notification" : "publication not active anymore, discard notification";
            log.Debug($"Validating publication {{pubDetails}} prior to notification: {isActiveString}", new
            {
                pubDetails.PublicationUuid,
                pubDetails.RequestUuid
            });
            return isActive;
        }


        private IDisposable RenewRemediationSubscriptions()
        {
            // Each close event builds a fresh remediation retry subscription. Assigning it through
            // the SerialDisposable disposes the old subscription and its pending waits.
            return publicationsFeed.RemediationPipeClosedObservable.Subscribe(_ => remediationSubscriptions.Disposable = CreateRetryRemediationNotificationsSubscription());
        }

        /// <summary>
        /// Only remediation-triggered retries pass this filter, which is the complement of the
        /// filter passed in the constructor.
        /// </summary>
        private IDisposable CreateRetryRemediationNotificationsSubscription()
        {
            return CreateRetryNotificationsSubscription(publicationsFeed.RetryNotificationObservable.Where(n => n.Publication.Trigger == TriggerType.Remediation));
        }

        private IDisposable CreateRetryNotificationsSubscription(IObservable<PublicationNotification> notifications)
        {
            // For each unshown notification, waits for the next publication-finished event,
            // shifted by 5 seconds, and re-queues the notification once. A finish at t re-queues
            // it at t+5s. Disposing the subscription drops the waits still pending.
            return notifications.SelectMany(n => publicationsFeed.PublicationFinishedObservable.Delay(TimeSpan.FromSeconds(5)).Take(1).Select(u => n))
                    .Subscribe(publicationsFeed.OnNextNotification);
        }

        /// <summary>
        /// Investigation publications go to the investigation notifier, and every other trigger
        /// goes to the remediation notifier. A notification the notifier reports as shown yields an
        /// empty option, which the Where in CreateNotificationsSubscription filters out. An unshown
        /// notification is returned so it can go to the retry stream.
        /// </summary>
        private Option<PublicationNotification> TryToNotify(PublicationNotification notification)
        {
            log.Debug("Trying to notify using notification with {pubId}", new
            {
                notification.Publication.PublicationId
            });
            var notifier = notification.Publication.Trigger != TriggerType.Investigation ? remediationNotifier : investigationNotifier;
            var wasPublicationShownToUser = notifier.Notify(notification);
            return wasPublicationShownToUser ? Option.Empty<PublicationNotification>() : notification.AsOption();
        }
    }
}
