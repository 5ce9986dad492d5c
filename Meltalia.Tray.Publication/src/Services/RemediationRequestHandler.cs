/*
 * Turns show-definition requests from the remediation service into publications on the feed, and
 * sends the user's final responses back. The constructor builds three pipelines under one
 * CompositeDisposable: disconnect handling; a request path that fetches the definition, builds a
 * publication, resolves branding and hands it to NotifyDefinition; and a response path that
 * filters responded publications and calls SendResponseFor. All three share latestShowDefMessage,
 * which holds the most recent request. It is set when a request arrives and cleared once a
 * matching response is processed. RemediationResponseOperations rebuilds a response with question
 * and option labels in place of IDs.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using NLog;
using Meltalia.Tray.Coordinator.Services.Interfaces;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Dto.Responses;
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Domain.Responses;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Mapping.Services.Interfaces;
using Meltalia.Tray.Publication.Services.Interfaces;
using Meltalia.Tray.Remediation.Services.Interfaces;
using Meltalia.Tray.Domain.Branding;
using Meltalia.Tray.Utils;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Availability;
using Meltalia.Tray.Utils.Options;
using Meltalia.Tray.Utils.Schedulers.Markers;

namespace Meltalia.Tray.Publication.Services
{
    using Publication = Meltalia.Tray.Domain.Publications.Publication;
    using Question = Meltalia.Tray.Domain.Publications.Question;
    using Response = Meltalia.Tray.Domain.Responses.Response;

    [RegisterAs(typeof(IRemediationRequestHandler), typeof(IDisposable), IsSingleton = true)]
    internal partial class RemediationRequestHandler : IRemediationRequestHandler, IDisposable
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        private readonly IPublicationsFeed feed;
        private readonly ITrayIcon trayIcon;
        private readonly IModelsMapper mapper;
        private readonly IRemediationService remediationService;
        private readonly INotificationReadinessProvider readinessProvider;
        /// <summary>
        /// Owns every subscription created in the constructor, so Dispose ends all pipelines at
        /// once.
        /// </summary>
        private readonly CompositeDisposable subscriptions;
        /// <summary>
        /// Starts as an empty option, so the filters that read it before any request has arrived
        /// see no request and evaluate to false.
        /// </summary>
        private readonly BehaviorSubject<Option<ShowDef>> latestShowDefMessage =
                         new BehaviorSubject<Option<ShowDef>>(Option.Empty<ShowDef>());

        /// <summary>
        /// coordinatorService and brandingLoader are used only inside the request pipeline built
        /// here and are not kept in fields.
        /// </summary>
        public RemediationRequestHandler(IRemediationService remediationService,
                                         ICoordinatorService coordinatorService,
                                         IModelsMapper mapper,
                                         IPublicationsFeed feed,
                                         INotificationReadinessProvider readinessProvider,
                                         IThreadPoolScheduler threadPool,
                                         IBrandingLoader brandingLoader,
                                         ITrayIcon trayIcon)
        {
            this.feed = feed;
            this.trayIcon = trayIcon;
            this.remediationService = remediationService;
            this.readinessProvider = readinessProvider;
            this.mapper = mapper;

            // The first subscription reports every disconnect to the feed; the second,
            // independently, may also clear the current remediation publication.
            subscriptions = new CompositeDisposable
            {
                remediationService.ConnectionLost.Subscribe(_ => feed.OnNextRemediationPipeClosed()),
                remediationService.ConnectionLost
                                  .Do(_ => log.Debug("Client got disconnected, clearing current remediation publication"))
                                  .Where(_ =>
                                         {
                                             // A disconnect clears the publication only when a
                                             // request is on record and it is not standalone; with
                                             // no request, or a standalone one, the feed is not
                                             // told to clear anything.
                                             var latestShowDefMessageValue = latestShowDefMessage.CurrentValue();
                                             return latestShowDefMessageValue.Select(sd => !sd.Standalone)
                                                                             .ValueOrFalse();
                                         })
                                  .Subscribe(_ => feed.OnNextRemediation(Option.Empty<Publication>())),

                remediationService.ShowDefinitionObservable
                                  .Do(showDefMsg => latestShowDefMessage.OnNext(showDefMsg.AsOption()))
                                  .Do(showDefMsg => log.Debug("New publication requested by remediation {Standalone}",
                                                              new { showDefMsg.Standalone }))
                                  // A failed lookup (the protocol logs it) drops only its own
                                  // request, so later ones are still served.
                                  .SelectMany(showDefMsg => coordinatorService.GetPublicationDefinition(showDefMsg.PublicationUuid)
                                                                              .Catch(Observable.Empty<PubDef>())
                                                                              .Select(pd => new
                                                                                      {
                                                                                          pd,
                                                                                          showDefMsg.RequestUuid,
                                                                                          showDefMsg.Standalone

                                                                                      }))
                                  .Select(p => p.pd.CreatePublication(p.RequestUuid, Domain.Publications.TriggerType.Remediation, mapper.MapPublicationFromDefinitionDto))
                                  // Branding is resolved before the definition is published, so
                                  // subscribers see the final branding. Its outcome, a failure
                                  // included, does not keep the publication from being shown.
                                  .SelectMany(p => p.HasValue ? brandingLoader.ProcessBranding(p.Value).Select(_ => p).Catch(Observable.Return(p)) : Observable.Return(p))
                                  .Do(NotifyDefinition)
                                  .Subscribe(),

                feed.RespondedRemediationObservable
                    .Where(ResponseTypeFilter)
                    .Where(LatestShowDefMessageFilter)
                    .Do(p => log.Info($"Updating remediation response for publication {p}"))
                    .Select(p =>
                            {
                                // Standalone must be read here, before the next step empties
                                // latestShowDefMessage; read afterwards it would always be false
                                // and standalone responses would be sent too. Every response that
                                // passes both filters clears the latest request and the current
                                // remediation, standalone or not, but only non-standalone ones go
                                // on to SendResponseFor.
                                var latestShowDefMessageValue = latestShowDefMessage.CurrentValue();
                                return new
                                       {
                                           Publication = p,
                                           StandAlone = latestShowDefMessageValue.Select(sd => sd.Standalone).ValueOrFalse(),
                                       };
                            })
                    .Do(_ => latestShowDefMessage.OnNext(Option.Empty<ShowDef>()))
                    .Do(_ => feed.OnNextRemediation(Option.Empty<Publication>()))
                    .Where(p => !p.StandAlone)
                    .Select(p => p.Publication)
                    // Waiting for a response, we must not block the queue nor prevent the end-user to continue to interact normally with the UI
                    // A failed send is logged and does not stop the following ones.
                    .SelectMany(p => Observable.Defer(() => SendResponseFor(p))
                                               .Catch<Publication, Exception>(e =>
                                               {
                                                   // Returning Empty ends only this response's inner
                                                   // sequence, so the outer SelectMany and its
                                                   // subscription stay alive; the Subscribe error
                                                   // handler sees only failures outside these per-send
                                                   // sequences.
                                                   log.Error(e, "Updating remediation response failed: {message}", e.Message);
                                                   return Observable.Empty<Publication>();
                                               }))
                    .Subscribe(publication => log.Debug($"Successfully updated remediation response for publication {publication}"),
                               e => log.Error(e, "Updating remediation response failed: {message}", e.Message))
            };
        }

        /// <summary>
        /// Disposing the composite unsubscribes all three pipelines, so requests, disconnects and
        /// responses arriving afterwards are ignored.
        /// </summary>
        public void Dispose() => subscriptions.Dispose();

        /// <summary>
        /// An open tray popup counts as a campaign already in progress.
        /// </summary>
        private bool IsCampaignInProgress => trayIcon.IsPopupOpen;

        /// <summary>
        /// Decides whether a fetched publication is offered as a remediation or answered at once.
        /// When a popup is open or the user does not accept notifications, a present publication
        /// gets status CampaignInProgress and goes to the feed through OnNextResponse instead of
        /// OnNextRemediation. For example, a request arriving while the popup is open is never
        /// passed to OnNextRemediation; it is pushed as a CampaignInProgress response, a status
        /// ResponseTypeFilter lets through.
        /// </summary>
        private void NotifyDefinition(Option<Publication> publication)
        {
            publication
                .WhenHasValue(p => log.Debug($"Retrieve publication {p}"))
                .WhenEmpty(() => log.Debug("Failed to retrieve publication (doesn't exist in Portal)"));

            if (IsCampaignInProgress || !readinessProvider.IsUserAcceptsNotifications)
            {
                // An empty option (definition not found) falls through even when busy, so the feed
                // still receives the empty remediation.
                if (publication.HasValue)
                {
                    publication.Value.Response.Status = ResponseStatus.CampaignInProgress;
                    feed.OnNextResponse(publication.Value);
                    return;
                }
            }

            feed.OnNextRemediation(publication);
        }

        /// <summary>
        /// Passes only the five statuses listed; a publication with any other status stops here,
        /// before it can clear the latest request or be sent.
        /// </summary>
        private bool ResponseTypeFilter(Publication publication)
        {
            var filter = publication.Response.Status == ResponseStatus.Fully ||
                         publication.Response.Status == ResponseStatus.Timeout ||
                         publication.Response.Status == ResponseStatus.ConfigError ||
                         publication.Response.Status == ResponseStatus.PublicationRetrievalFailed ||
                         publication.Response.Status == ResponseStatus.CampaignInProgress;
            log.Debug("Response Type Filter: {filter} - {status}", filter, publication.Response.Status);
            return filter;
        }

        /// <summary>
        /// Accepts a response only for the request currently on record, where both the publication
        /// ID and the request ID must match. A response to an earlier request for the same
        /// publication carries a different RequestId and is dropped. With no request on record the
        /// result is false.
        /// </summary>
        private bool LatestShowDefMessageFilter(Publication p)
        {
            var latestShowDefMessageValue = latestShowDefMessage.CurrentValue();
            var filter = latestShowDefMessageValue.Select(sd => sd.PublicationUuid == p.PublicationId &&
                                                                sd.RequestUuid == p.RequestId)
                                                  .ValueOrFalse();
            log.Debug("Latest Show Def Message Filter: {filter}", filter);
            return filter;
        }
    }

    /// <summary>
    /// Extension methods that rebuild a response so each answer names its question and chosen
    /// options by label rather than by ID.
    /// </summary>
    internal static class RemediationResponseOperations
    {
        /// <summary>
        /// Coordinator will send IDs instead of labels to the service.
        /// This method returns the equivalent response with labels.
        /// </summary>
        internal static Response ReplaceIdsWithLabels(this Response response, Publication publication)
        {
            // The rebuilt response takes the publication's ID and keeps the original status; each
            // answer is converted independently.
            var answers = response.Answers.Select(a => a.ReplaceIdsWithLabels(publication)).ToArray();
            return new Response(publication.PublicationId, answers, response.Status);
        }

        private static UserAnswer ReplaceIdsWithLabels(this UserAnswer answer, Publication publication)
        {
            // First throws InvalidOperationException when no question in the definition has the
            // answer's QuestionId, so a response that references an unknown question fails the
            // whole conversion.
            var question = publication.Definition.Questions
                                               .First(q => q.Id == answer.QuestionId);

            var items = answer.Items.Select(i => i.ReplaceIdsWithLabels(question)).ToArray();

            // The question's label replaces its ID; the comment and the skipped flag are copied
            // unchanged.
            return new UserAnswer(question.Label, items, answer.Comment, answer.Skipped);
        }

        private static UserAnswerItem ReplaceIdsWithLabels(this UserAnswerItem item, Question question)
        {
            // Likewise throws when no option of the question matches the item's AnswerId.
            var label = question.Answers.Options.First(o => o.Id == item.AnswerId)
                                                .Label;

            // Only the label survives; the item's AnswerId is not carried into the new item.
            return new UserAnswerItem(label);
        }
    }
}
