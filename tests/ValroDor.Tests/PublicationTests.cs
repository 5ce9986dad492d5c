/*
 * Drives the tray's publication pipeline end to end against an in-memory agent. The agent holds
 * campaigns and answers coordinator requests over an in-memory pipe, and `TrayStandIn` takes the
 * place of every tray-side service. Each test starts a loader or handler over the shared feed. It
 * then watches the feed's replayed observables and the agent's recorded responses to check what is
 * announced, delayed, written back or ended. Replayed streams are always connected before loading
 * starts, so that early emissions are kept.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using Agent;
using EndpointProto;
using Google.Protobuf;
using Meltalia.Tray.Coordinator;
using Meltalia.Tray.Data;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Operations;
using Meltalia.Tray.Domain.Branding;
using Meltalia.Tray.Domain.Customization;
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Domain.Notifications;
using Meltalia.Tray.Domain.Prioritizer;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Domain.Responses;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Mapping;
using Meltalia.Tray.Messages;
using Meltalia.Tray.Publication.Services;
using Meltalia.Tray.Remediation;
using Meltalia.Tray.Utils.Availability;
using Meltalia.Tray.Utils.Options;
using Meltalia.Tray.Utils.Schedulers;
using Xunit;
using Campaign = Meltalia.Tray.Data.Dto.Publications.Publication;
using Definition = Meltalia.Tray.Data.Dto.Publications.Publication.Types.Definition;
using Publication = Meltalia.Tray.Domain.Publications.Publication;
using ResponseStatus = Meltalia.Tray.Data.Dto.Responses.ResponseStatus;
using TriggerType = Meltalia.Tray.Domain.Publications.TriggerType;
using static ValroDor.Tests.TestUser;

namespace ValroDor.Tests
{
    /// <summary>
    /// Plays the tray's WPF side (icon, notifier, readiness), the preview's settings, the registry dates
    /// store, and branding (its default look loads a WPF resource): campaigns keep the default look.
    /// </summary>
    internal class TrayStandIn : ITrayIcon, INotifier, INotificationReadinessProvider, IRuntimeSettings, IDatesStore, IBrandingLoader
    {
        /// <summary>
        /// Backs the dates-store members: `Store` overwrites any earlier date for the same id.
        /// </summary>
        private readonly Dictionary<string, DateTime> dates = new Dictionary<string, DateTime>();
        /// <summary>
        /// Fires each time `ClosePopup` is called, and is what `TrayPopupClosed` exposes.
        /// </summary>
        public readonly Subject<Unit> Closed = new Subject<Unit>();
        /// <summary>
        /// A replay subject, so a test that subscribes after `Notify` has run still receives the
        /// notification.
        /// </summary>
        public readonly ReplaySubject<PublicationNotification> Notified = new ReplaySubject<PublicationNotification>();

        public IObservable<Unit> TrayPopupOpened => Observable.Never<Unit>();
        public IObservable<Unit> TrayPopupClosed => Closed;
        public bool IsPopupOpen { get; set; }
        public bool IsBalloonOpen => false;
        public void ShowPopup() { }
        public void ClosePopup() => Closed.OnNext(Unit.Default);
        public void ShowBalloon(string automationId, string header, string message, string action1Text, string action2Text, Action onBalloonActivated,
                                Action onAction1, Action onAction2, Action onClose, int duration, Icon notificationIcon = null) { }
        public bool Notify(PublicationNotification notification) { Notified.OnNext(notification); return true; }
        public bool IsUserAcceptsNotifications => true;
        public string PipeName => "";
        public RuntimeModes Mode => RuntimeModes.Preview;
        public ByteString PreviewContent { get; set; }
        public Option<ByteString> CustomizationContent => Option.Empty<ByteString>();
        public Option<ByteString> BrandingContent => Option.Empty<ByteString>();
        public Option<NLog.LogLevel> LogLevel => Option.Empty<NLog.LogLevel>();
        public void Store(string id, DateTime dateTime) => dates[id] = dateTime;
        public Option<DateTime> Retrieve(string id) => dates.TryGetValue(id, out var date) ? date.AsOption() : Option.Empty<DateTime>();
        /// <summary>
        /// The keys are copied with `ToList` before removal, because removing from the dictionary
        /// while enumerating its keys would throw.
        /// </summary>
        public void KeepOnly(string[] ids) => dates.Keys.Except(ids).ToList().ForEach(id => dates.Remove(id));
        /// <summary>
        /// When set, `ProcessBranding` errors with an `IOException`; otherwise it passes the
        /// publication through unchanged.
        /// </summary>
        public bool BrandingFails;
        public IObservable<Option<Publication>> ProcessBranding(Publication publication) => BrandingFails
            ? Observable.Throw<Option<Publication>>(new System.IO.IOException("Pipe is broken."))
            : Observable.Return(publication.AsOption());
    }

    public class PublicationTests
    {
        /// <summary>
        /// Upper bound for every wait in these tests, so that a missing value fails the test
        /// instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Patience = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Holds the campaigns, answers requests written to the pipe, and records every response it
        /// receives.
        /// </summary>
        private readonly AgentProtocol agent = new AgentProtocol(new CustomizationResponse.Types.Customization());
        private readonly TrayStandIn tray = new TrayStandIn();
        private readonly IPublicationsFeed feed = new PublicationsFeed();
        /// <summary>
        /// Virtual time for the coordinator loader, so the refresh period can be skipped with
        /// `AdvanceBy` rather than waited out.
        /// </summary>
        private readonly HistoricalScheduler clock = new HistoricalScheduler();
        /// <summary>
        /// Set by `StartCoordinatorLoader`, so tests can push agent messages into the loader's
        /// pipe.
        /// </summary>
        private InMemoryPipe pipe;

        /// <summary>
        /// Returns the stream's last value, which is its first when the caller passes `Take(1)`; it
        /// throws `TimeoutException` after `Patience` if nothing arrives.
        /// </summary>
        private static T Get<T>(IObservable<T> observable) => observable.Timeout(Patience).Wait();

        /// <summary>
        /// Every question gets id "q" + i, label "question-" + i and the single option a1 "fine";
        /// passing 0 questions yields a campaign with none.
        /// </summary>
        internal static Definition Definition(string priority, int questions) => new Definition
        {
            SyntaxVersion = 6,
            Priority = priority,
            TrayDesign = "default",
            Emitter = new Definition.Types.Emitter { Name = "Ann", Title = "IT", Picture = "" },
            Notification = new Definition.Types.Notification { Subject = "A question", Frequency = "daily", Duration = "30" },
            Questions =
            {
                Enumerable.Range(1, questions).Select(i => new Definition.Types.Question
                {
                    Id = "q" + i, Label = "question-" + i, Body = "How is your computer?", Type = "SingleAnswer",
                    Options = { new Definition.Types.Option { Id = "a1", Label = "fine", Caption = "Fine" } }
                })
            }
        };

        /// <summary>
        /// Answers question q1 with option a1 and an empty comment, which only fits campaigns built
        /// with at least one question.
        /// </summary>
        private static Publication Answered(Publication publication) =>
            publication.AddResponseAnswer(new UserAnswer("q1", new[] { new UserAnswerItem("a1") }, ""));

        /// <summary>
        /// Returns the request uuid the agent assigns, which tests compare with `RequestId` and
        /// with the uuid of each response.
        /// </summary>
        private string Hold(string uuid, string priority, int questions = 1) =>
            agent.AddPublication(new Campaign { Uuid = uuid, Definition = Definition(priority, questions) });

        private CoordinatorPublicationsLoader StartCoordinatorLoader()
        {
            // The pipe is assigned inline so the test can later push into the same pipe the
            // coordinator reads.
            var coordinator = CoordinatorServiceFactory.CreateCoordinatorService(pipe = new InMemoryPipe(agent.Answer), UserId, new MessagesManager());
            var doNotDisturb = new DoNotDisturbHelper(tray, new CurrentTimeProvider(), new CustomizationProvider());
            var loader = new CoordinatorPublicationsLoader(coordinator, MappingServicesFactory.CreateModelsMapper(), feed, new SchedulerAdapter(clock),
                                                           new PriorityController(doNotDisturb), doNotDisturb, tray, tray);
            // Loading starts here, so every campaign held before this call is part of the first
            // load.
            loader.StartLoadingPublications();
            return loader;
        }

        [Fact]
        public void CoordinatorAnnouncesTheUrgentCampaignAndDelaysTheOtherUntilItIsDeclined()
        {
            // Both streams are replayed and connected before the loader starts, so the first count
            // and notification are not missed.
            var counts = feed.PubListCountObservable.Replay();
            var notifications = feed.NotificationObservable.Replay();
            using (counts.Connect())
            using (notifications.Connect())
            {
                var delayed = Hold("p1", "normal");
                var urgent = Hold("p2", "urgent");
                // p3 is urgent but has no questions; the count of 2 below shows it is not kept in
                // the list.
                Hold("p3", "urgent", 0);
                using (StartCoordinatorLoader())
                {
                    var notification = Get(notifications.Take(1));
                    Assert.Equal(("p2", urgent, NotificationSource.Coordinator, "A question"),
                                 (notification.Publication.PublicationId, notification.Publication.RequestId, notification.NotificationSource, notification.Notification.Text.Trim()));
                    Assert.Equal(2, Get(counts.Take(1)));
                    Assert.True(SpinWait.SpinUntil(() => agent.Responses.Count == 1, Patience));
                    // The normal campaign is held back while the urgent one is active, and the
                    // agent is told it was delayed.
                    Assert.Equal((delayed, "p1", "delayed"), (agent.Responses[0].RequestUuid, agent.Responses[0].Response.PublicationUuid, agent.Responses[0].Response.Status));

                    // Declining p2 sends the second response; the delayed p1 reappears only on the
                    // reload triggered by advancing the clock one refresh period.
                    feed.UpdateResponse(notification.Publication, ResponseStatus.Declined);
                    Assert.True(SpinWait.SpinUntil(() => agent.Responses.Count == 2, Patience));
                    clock.AdvanceBy(CoordinatorPublicationsLoader.PublicationsRefreshPeriod);
                    Assert.Equal(delayed, Get(notifications.Skip(1).Take(1)).Publication.RequestId);
                }
            }
        }

        [Fact]
        public void NewPublicationMakesTheTrayAskForTheListUnlessThePopupIsOpen()
        {
            var counts = feed.PubListCountObservable.Replay();
            using (counts.Connect())
            using (StartCoordinatorLoader())
            {
                // The first load finds no campaigns.
                Assert.Equal(0, Get(counts.Take(1)));
                // While the popup is open, p1's announcement is only acknowledged, without a list
                // request.
                tray.IsPopupOpen = true;
                pipe.Push(agent.NewPublication(Sid, new Campaign { Uuid = "p1", Definition = Definition("normal", 1) }));
                tray.IsPopupOpen = false;
                pipe.Push(agent.NewPublication(Sid, new Campaign { Uuid = "p2", Definition = Definition("normal", 1) }));
                // The campaign announced while the popup was open is picked up by the next load.
                Assert.Equal(2, Get(counts.Skip(1).Take(1)));
                // Only closing the popup lets p2's announcement trigger a second list request,
                // which also brings p1.
                Assert.Equal(new[] { "get_pub_list", "new_pub_notif_ack", "new_pub_notif_ack", "get_pub_list" },
                             pipe.Written.Take(4).Select(m => m.Header.Deserialize<Header>().Type));
            }
        }

        [Fact]
        public void AnsweredCampaignGoesBackAsPubRespWithItsAnswers()
        {
            var notifications = feed.NotificationObservable.Replay();
            using (notifications.Connect())
            {
                var requestUuid = Hold("p1", "normal");
                using (StartCoordinatorLoader())
                {
                    feed.OnNextResponse(Answered(Get(notifications.Take(1)).Publication));
                    Assert.True(SpinWait.SpinUntil(() => agent.Responses.Count == 1, Patience));
                    var sent = agent.Responses[0];
                    var answer = sent.Response.QuestionAnswers.Single();
                    // The coordinator response carries the ids q1 and a1, and the status "fully".
                    Assert.Equal((requestUuid, "fully", "q1", "a1", ""), (sent.RequestUuid, sent.Response.Status, answer.QuestionId, answer.Answers.Single().Id, answer.Comment));
                }
            }
        }

        [Fact]
        public void ShowDefIsShownAndItsAnswerReturnsOnTheRemediationPipe()
        {
            var requestUuid = Hold("p1", "normal");
            // The first lookup and the first answer fail to be written: only they are lost. A campaign
            // whose branding fails is shown all the same.
            tray.BrandingFails = true;
            // `Failed = 1` makes the pipe's first write fail; `agent.Answer` replies to the
            // lookups.
            var coordinatorPipe = new InMemoryPipe(agent.Answer) { Failed = 1 };
            // This pipe never replies; it only carries agent pushes in and responses out.
            var remediationPipe = new InMemoryPipe(_ => null) { Failed = 1 };
            var remediations = feed.RemediationObservable.Replay();
            using (remediations.Connect())
            using (new RemediationRequestHandler(RemediationServiceFactory.CreateRemediationService(remediationPipe, UserId),
                                                 CoordinatorServiceFactory.CreateCoordinatorService(coordinatorPipe, UserId, new MessagesManager()),
                                                 MappingServicesFactory.CreateModelsMapper(), feed, tray, new SchedulerAdapter(Scheduler.Default), tray, tray))
            {
                remediationPipe.Push(agent.ShowDefinition(Sid, "p1", false));
                // The first push's lookup write fails, so the remediation comes from this second
                // push, which is why two get_pub_def requests are written.
                remediationPipe.Push(agent.ShowDefinition(Sid, "p1", false));
                var shown = Get(remediations.Take(1)).Value;
                Assert.Equal(new[] { "get_pub_def", "get_pub_def" }, coordinatorPipe.Written.Select(m => m.Header.Deserialize<Header>().Type));
                Assert.Equal((requestUuid, TriggerType.Remediation), (shown.RequestId, shown.Trigger));

                feed.OnNextResponse(Answered(shown));
                remediationPipe.Push(agent.ShowDefinition(Sid, "p1", false));
                // The first answer's write fails, so the campaign is shown again and the answer to
                // this later showing is the one that arrives.
                feed.OnNextResponse(Answered(Get(remediations.Skip(2).Take(1)).Value));
                // The failed write is counted too, so a count of 2 means the second answer was
                // written.
                Assert.True(SpinWait.SpinUntil(() => remediationPipe.WriteCount == 2, Patience));
                var written = remediationPipe.Written.Last();
                var sent = written.Payload.Deserialize<PubResp>();
                // Unlike the coordinator response, this one carries the question label and the
                // option label rather than their ids.
                Assert.Equal(("pub_resp", requestUuid, "fully", "question-1", "fine"),
                             (written.Header.Deserialize<Header>().Type, sent.RequestUuid, sent.Response.Status,
                              sent.Response.QuestionAnswers.Single().QuestionId, sent.Response.QuestionAnswers.Single().Answers.Single().Id));
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PreviewContentIsAnnouncedAndThePreviewEndsOnceAnswered(bool declined)
        {
            // The preview content is the serialized definition that the loader deserializes
            // itself.
            tray.PreviewContent = Definition("normal", 1).ToByteString();
            var loader = new PreviewPublicationsLoader(feed, tray, MappingServicesFactory.CreateModelsMapper(), DataServicesFactory.CreateDtoSerializer(),
                                                       tray, tray, new SchedulerAdapter(Scheduler.Immediate));
            loader.StartLoadingPublications();
            // The preview is announced to the tray's notifier, not only to the feed, and is
            // treated as an investigation.
            var notification = Get(tray.Notified.Take(1));
            Assert.Equal((NotificationSource.Preview, TriggerType.Investigation), (notification.NotificationSource, notification.Publication.Trigger));
            // Ending the preview shuts the WPF application down, which Mono cannot load: the loader's own
            // subscription is dropped and the same end condition is watched here.
            loader.Dispose();

            var ended = false;
            // The shutdown observable completes when the preview should end, and completion is
            // what sets `ended`.
            using (PreviewPublicationsLoaderOperations.CreatePreviewShutDownObservable(feed.RespondedPublicationsObservable, tray.TrayPopupClosed)
                                                      .Subscribe(_ => { }, () => ended = true))
            {
                if (declined)
                    feed.UpdateResponse(notification.Publication, ResponseStatus.Declined);
                else
                    feed.OnNextResponse(Answered(notification.Publication));
                // A declined campaign ends the preview at once; an answered one once its final message is closed.
                Assert.Equal(declined, ended);
                // Closing the popup ends the answered case; in the declined case it was already
                // over.
                tray.ClosePopup();
                Assert.True(ended);
            }
        }
    }
}
