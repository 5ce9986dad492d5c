/*
 * The constructor stores its services and then subscribes. Responses from the feed are merged into
 * the local publication and sent back through the coordinator, and every new-publication or
 * publication-changed notice starts a reload. LoadNextPublication fetches the publication list and
 * passes it through mapping, filtering, details, branding and response recalculation, then
 * notifies the feed and stores what to show. Any failure is logged, and that pass completes empty.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Meltalia.Tray.Coordinator.Services.Interfaces;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Domain.Branding;
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Domain.Prioritizer;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Mapping.Services.Interfaces;
using Meltalia.Tray.Utils.Options;
using Meltalia.Tray.Utils.Schedulers.Markers;

namespace Meltalia.Tray.Publication.Services
{
    using Publication = Meltalia.Tray.Domain.Publications.Publication;
    using TriggerType = Meltalia.Tray.Domain.Publications.TriggerType;

    partial class CoordinatorPublicationsLoader
    {
        public CoordinatorPublicationsLoader(ICoordinatorService coordinator,
                                             IModelsMapper mapper,
                                             IPublicationsFeed feed,
                                             IThreadPoolScheduler threadPoolScheduler,
                                             IPriorityController priorityController,
                                             IDoNotDisturbHelper doNotDisturbHelper,
                                             IBrandingLoader brandingLoader,
                                             ITrayIcon trayIcon)
        {
            // The fields are assigned before any subscription is made, because a notice delivered
            // during Subscribe would run callbacks that already use them.
            this.coordinator = coordinator;
            this.mapper = mapper;
            this.feed = feed;
            this.threadPoolScheduler = threadPoolScheduler;
            this.priorityController = priorityController;
            this.doNotDisturbHelper = doNotDisturbHelper;
            this.brandingLoader = brandingLoader;
            this.trayIcon = trayIcon;

            // Each response is merged into the shown publication and sent back; a failed send is
            // logged and does not stop the following ones.
            subscriptions.Add(feed.RespondedPublicationsObservable
                .Do(UpdateLocalPublicationWithResponse)
                .SelectMany(p => Observable.Defer(() => SendPublicationResponse(p))
                                           .Catch<Unit, Exception>(ex =>
                                           {
                                               // Returning Empty ends only this publication's send;
                                               // the local update made by the earlier Do is not
                                               // undone.
                                               log.Error(ex, "Failed to send response for publication {PublicationId}: {message}", p.PublicationId, ex.Message);
                                               return Observable.Empty<Unit>();
                                           }))
                .Subscribe());
            // Both notices are handled alike and their values are ignored: each one just calls
            // StartLoadingPublications.
            subscriptions.Add(coordinator.NewPublicationObservable.Subscribe(_ => StartLoadingPublications()));
            subscriptions.Add(coordinator.PublicationChangedObservable.Subscribe(_ => StartLoadingPublications()));
        }

        /// <summary>
        /// This runs only when Defer is subscribed, so an exception thrown while building the send
        /// becomes an error that the Catch logs. UpdateResponse receives a sender, which posts the
        /// mapped DTO under the publication's RequestId and reduces the reply to Unit, and it
        /// receives the mapper.
        /// </summary>
        private IObservable<Unit> SendPublicationResponse(Publication p)
        {
            return p.Response.UpdateResponse(dto => coordinator.SendPublicationResponse(p.RequestId, dto).Select(_ => Unit.Default),
                                             mapper.MapResponseToDto);
        }

        /// <summary>
        /// Never ends in error: the periodic refresh would stop at the first one.
        /// </summary>
        private IObservable<Unit> LoadNextPublication()
        {
            // While IsCampaignInProgress is true, a pass completes at once without calling the
            // coordinator.
            if (IsCampaignInProgress)
                return Observable.Empty<Unit>();
            // Each pass makes one GetPublicationList call. CleanRegistry sees every listed info,
            // before invalid publications are filtered out. The SelectMany steps wait for further
            // asynchronous work, and the Do steps leave values unchanged, so NotifyFeed sees the
            // same result that SaveToShow stores.
            return coordinator.GetPublicationList()
                .Select(pl => pl.CreatePublicationsInfo(mapper.MapPublicationInfoFromPublicationInfoDto))
                .Do(infos => doNotDisturbHelper.CleanRegistry(infos))
                .Select(CreateAndFilterOutInvalidPublications)
                .Do(UpdatePubCount)
                .Select(ProcessInfo)
                .SelectMany(ProcessDetails)
                .Select(ProcessPublication)
                .SelectMany(ProcessBrandingOrClearCandidate)
                .Select(RecalculateWithResponses)
                .Do(NotifyFeed)
                .Do(SaveToShow)
                .SelectMany(ProcessDelayed)
                .Catch<Unit, Exception>(ex =>
                {
                    log.Error(ex, "Failed to load publications: {message}", ex.Message);
                    return Observable.Empty<Unit>();
                });
        }

        /// <summary>
        /// An empty candidate skips the branding loader and yields a single empty Option, so later
        /// steps still get a value for this pass.
        /// </summary>
        private IObservable<Option<Publication>> ProcessBranding(Option<Publication> candidate)
        {
            return candidate.Select(brandingLoader.ProcessBranding)
                            .ValueOr(Observable.Return(Option.Empty<Publication>()));
        }

        /// <summary>
        /// The publication is built with TriggerType.Investigation, and its definition is mapped
        /// through MapPublicationFromDefinitionDto.
        /// </summary>
        private Option<Publication> CreatePublicationFrom(PubDetails details)
        {
            return details.CreatePublication(TriggerType.Investigation, mapper.MapPublicationFromDefinitionDto);
        }
    }
}
