/*
 * Periodically fetches the publication list from the coordinator service on the thread-pool
 * scheduler, drops entries with no questions, lets the priority controller pick one candidate,
 * then fetches its details and maps them to a domain publication. A candidate that fails branding
 * is cleared; otherwise it takes on the responses already held by the current publication. The
 * result goes to the feed and to a behavior subject that holds the current publication. Other
 * unanswered publications below the everyone priority level are marked Delayed. Nothing runs until
 * StartLoadingPublications is called, and Dispose stops the refresh.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading;
using NLog;
using Meltalia.Tray.Coordinator.Services.Interfaces;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Dto.Responses;
using Meltalia.Tray.Domain.Branding;
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Domain.Notifications;
using Meltalia.Tray.Domain.Prioritizer;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Mapping.Services.Interfaces;
using Meltalia.Tray.Publication.Properties;
using Meltalia.Tray.Publication.Services.Interfaces;
using Meltalia.Tray.Utils;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Options;
using Meltalia.Tray.Utils.Schedulers.Markers;

namespace Meltalia.Tray.Publication.Services
{
    [RegisterAs(new[] { typeof(ICoordinatorPublicationsLoader), typeof(IDisposable) }, IsSingleton = true)]
    partial class CoordinatorPublicationsLoader : ICoordinatorPublicationsLoader
    {
        private static readonly Logger                   log = LogManager.GetCurrentClassLogger();
        // Read from application settings once, when the type is initialised.
        internal static readonly TimeSpan PublicationsRefreshPeriod = Settings.Default.PublicationsRefreshPeriod;

        private readonly ICoordinatorService             coordinator;
        private readonly IModelsMapper                   mapper;
        private readonly IPublicationsFeed               feed;
        private readonly IThreadPoolScheduler            threadPoolScheduler;
        private readonly IPriorityController             priorityController;
        private readonly IDoNotDisturbHelper             doNotDisturbHelper;
        private readonly IBrandingLoader                 brandingLoader;
        private readonly ITrayIcon                       trayIcon;
        // Assigning a new Disposable disposes the previous one, so calling
        // StartLoadingPublications again replaces the running refresh instead of adding a second
        // one.
        private readonly SerialDisposable                pubRefreshSubscription = new SerialDisposable();
        private readonly CompositeDisposable             subscriptions          = new CompositeDisposable();
        // Seeded with an empty option, so CurrentPublication has a value before the first load
        // completes.
        private readonly BehaviorSubject<Option<Domain.Publications.Publication>> currentPublicationSubject
            = new BehaviorSubject<Option<Domain.Publications.Publication>>(Option.Empty<Domain.Publications.Publication>());

        #region Public API

        // A campaign counts as in progress exactly while the tray popup is open.
        private bool IsCampaignInProgress => trayIcon.IsPopupOpen;

        private Option<Domain.Publications.Publication> CurrentPublication => currentPublicationSubject.CurrentValue();

        public void StartLoadingPublications()
        {
          // The isRefresh flag only changes the log message; each tick runs the observable
          // returned by LoadNextPublication.
          pubRefreshSubscription.Disposable = PublicationsLoaderOperations.StartPeriodicRefresh(
                isRefresh =>
                {
                    log.Debug(isRefresh ? "Refreshing publications" : "Asking for publications");
                    return LoadNextPublication();
                },
                PublicationsRefreshPeriod,
                threadPoolScheduler
          );
        }

        public void Dispose()
        {
            // The periodic refresh is disposed first, so no new tick starts while the remaining
            // subscriptions are torn down.
            pubRefreshSubscription.Dispose();
            subscriptions.Dispose();
        }
        
        #endregion

        #region Implementation details

        private IObservable<Unit> ProcessDelayedCampaigns(PublicationInfo[] pubList, Option<Domain.Publications.Publication> candidate)
        {
            // Keeps publications with no recorded response and a priority other than
            // EveryonePriorityLevel, then drops the candidate. With no candidate, ValueOrTrue
            // keeps all of them. Example: A (no response, normal), B (answered), C (no response,
            // everyone), candidate A: nothing is delayed; with no candidate, only A is. The
            // per-publication updates are merged, so they run concurrently.
            return (from pub
                    in
                        pubList.Where(pub => pub.LastResponseStatus.IsEmpty() && pub.Priority != PriorityLevel.EveryonePriorityLevel)
                                .Where(pub => candidate.Select(c => !PublicationsLoaderOperations.IsSameAs(pub, c)).ValueOrTrue())
                    select UpdateStatusToDelayed(pub)).Merge();
        }

        private IObservable<Unit> UpdateStatusToDelayed(PublicationInfo publicationInfo)
        {
            // If CreatePublicationFrom yields an empty option, the feed is not updated; every
            // detail result still emits one Unit.
            return GetPublicationDetails(publicationInfo)
                .Select(CreatePublicationFrom)
                .Do(
                    pubOption =>
                    {
                        pubOption.Do(
                            pub =>
                            {
                                feed.UpdateResponse(pub, ResponseStatus.Delayed);
                            }
                        );
                    }
                )
                .Select(_ => Unit.Default);
        }

        private PublicationInfo[] FilterOutInvalidPublications(IEnumerable<PublicationInfo> pubInfos)
        {
            // Publications with zero questions are rejected and only counted for the log.
            log.Debug("{0} notification(s) rejected", pubInfos.Count(p => p.NumberOfQuestion == 0));

            return pubInfos.Where(p => p.NumberOfQuestion != 0).ToArray();
        }

        private IObservable<PubDetails> GetPublicationDetails(PublicationInfo publicationInfo)
        {
            return coordinator.GetPublicationDetails(publicationInfo.PublicationId, publicationInfo.RequestId);
        }

        private IObservable<Option<PubDetails>> GetPubDetails(Option<PublicationInfo> publicationInfo)
        {
            // An empty info produces a single empty option without calling the coordinator.
            return publicationInfo.Select(pInfo => from pubDetails in GetPublicationDetails(pInfo) select pubDetails.AsOption())
                                  .ValueOr(Observable.Return(Option.Empty<PubDetails>()));
        }

        private void UpdateLocalPublicationWithResponse(Domain.Publications.Publication publication)
        {
            // Merges the given publication's responses into the current one; a completed
            // publication becomes empty.
            currentPublicationSubject.OnNext(CurrentPublication.UpdateWithLatestResponses(publication.AsOption()).FilterOutCompletedPublication());
        }
        
        #endregion

        // The pipeline steps below each take a PubListData and return it with one more field set.
        private PubListData CreateAndFilterOutInvalidPublications(
            PublicationInfo[] pl) => new PubListData().WithOriginalList(FilterOutInvalidPublications(pl));

        // Reports the count after invalid publications have been filtered out.
        private void UpdatePubCount(PubListData pld) => feed.OnNextPubListCount(pld.OriginalList.Length);

        private PubListData ProcessInfo(
            PubListData pld) => pld.WithCandidateInfo(priorityController.GetCandidate(pld.OriginalList));

        private IObservable<PubListData> ProcessDetails(
            PubListData pld) => GetPubDetails(pld.CandidateInfo).Select(pd => pld.WithCandidateDetails(pd));

        private PubListData ProcessPublication(
            PubListData pld) => pld.WithCandidatePublication(pld.CandidateDetails.Select(CreatePublicationFrom));

        // An empty branding result clears the candidate; otherwise pld passes through unchanged.
        private IObservable<PubListData> ProcessBrandingOrClearCandidate(
            PubListData pld) => ProcessBranding(pld.CandidatePublication)
                                  .Select(option => option.Select(_ => pld).ValueOr(pld.ClearCandidate()));

        // Carries the responses already recorded on the current publication over to the new
        // candidate.
        private PubListData RecalculateWithResponses(
            PubListData pld) => pld.WithCandidatePublication(pld.CandidatePublication.UpdateWithLatestResponses(CurrentPublication));

        // The pushed value, possibly empty, becomes CurrentPublication.
        private void NotifyFeed(
            PubListData pld) => currentPublicationSubject.OnNext(pld.CandidatePublication);

        // Only a non-empty candidate produces a notification, tagged with the Coordinator source.
        private void SaveToShow(
            PubListData pld) => pld.CandidatePublication.Do(
                p => feed.OnNextNotification(
                                 PublicationNotificationFactories.CreateNotification(p, NotificationSource.Coordinator)));

        // Uses the filtered list, so zero-question publications are never marked Delayed.
        private IObservable<Unit> ProcessDelayed(
            PubListData pld) => ProcessDelayedCampaigns(pld.OriginalList, pld.CandidatePublication);

    }
}
