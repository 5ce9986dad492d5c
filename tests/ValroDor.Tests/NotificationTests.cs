/*
 * Tests the notification flows registered from the notification assembly. A Tray harness builds an
 * Autofac container over test doubles and one HistoricalScheduler. Tests push campaigns and
 * remediations into the shared publications feed and advance virtual time. They then check what
 * the notifiers show, what is retried or queued again, and which responses land on the feed. The
 * last test wires a RemediationRequestHandler to two InMemoryPipes and an AgentProtocol to follow
 * a show_def request to either a "campaigninprogress" reply or a shown remediation. Some waits use
 * real time, because parts of that path run on thread-pool threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading;
using Agent;
using Autofac;
using Google.Protobuf;
using Meltalia.Tray.Coordinator;
using Meltalia.Tray.Coordinator.Services.Interfaces;
using Meltalia.Tray.Data.Dto.Responses;
using Meltalia.Tray.Data.Operations;
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Domain.Notifications;
using Meltalia.Tray.Domain.Prioritizer;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Domain.Responses;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Mapping;
using Meltalia.Tray.Messages;
using Meltalia.Tray.Notification;
using Meltalia.Tray.Publication.Services;
using Meltalia.Tray.Remediation;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Availability;
using Meltalia.Tray.Utils.Options;
using Meltalia.Tray.Utils.Schedulers;
using Meltalia.Tray.Utils.Schedulers.Markers;
using NLog;
using Xunit;
using Dto = Meltalia.Tray.Data.Dto.Publications;
using static ValroDor.Tests.TestUser;

namespace ValroDor.Tests
{
    public class NotificationTests
    {
        /// <summary>
        /// A real-time limit for waits on work done on other threads, unlike the virtual time of
        /// Tray.Time.
        /// </summary>
        private static readonly TimeSpan Patience = TimeSpan.FromSeconds(10);

        [Fact]
        public void CoordinatorNotificationWaitsUntilTheUserAcceptsNotificationsThenReachesTheNotifier()
        {
            // using var disposes the container when the test method ends.
            using var tray = new Tray(RuntimeModes.Coordinator);
            tray.Ready.IsUserAcceptsNotifications = false;
            tray.Feed.OnNextNotification(Pub(TriggerType.Investigation).CreateNotification(NotificationSource.Coordinator));
            // A full virtual minute with readiness off shows nothing; after readiness is turned
            // back on, ten more seconds show the notification once. So it was held, not dropped.
            tray.Time.AdvanceBy(TimeSpan.FromMinutes(1));
            Assert.Empty(tray.Investigation.Shown);

            tray.Ready.IsUserAcceptsNotifications = true;
            tray.Time.AdvanceBy(TimeSpan.FromSeconds(10));
            Assert.Single(tray.Investigation.Shown);
            Assert.Empty(tray.Remediation.Shown);
        }

        [Theory]
        [InlineData(false, false, true, 0)] // the agent no longer lists the campaign: dropped
        [InlineData(true, true, true, 0)]   // the agent cannot be asked: dropped, and the next one is still shown
        [InlineData(true, false, false, 1)] // popup or balloon already open: queued for retry
        public void CoordinatorNotificationIsDroppedOrRetried(bool listed, bool lookupFails, bool notifierAccepts, int retried)
        {
            using var tray = new Tray(RuntimeModes.Coordinator);
            // Listed false makes the details come back with a null Definition. Fails makes the
            // lookup throw an IOException.
            tray.Coordinator.Listed = listed;
            tray.Coordinator.Fails = lookupFails;
            tray.Investigation.Accepts = notifierAccepts;
            var retries = new List<PublicationNotification>();
            // Collects the notifications the flow hands back for a later retry; only the case
            // where the notifier refuses should add one.
            tray.Feed.RetryNotificationObservable.Subscribe(retries.Add);

            tray.Feed.OnNextNotification(Pub(TriggerType.Investigation).CreateNotification(NotificationSource.Coordinator));
            tray.Time.AdvanceBy(TimeSpan.FromSeconds(10));

            Assert.Empty(tray.Investigation.Shown);
            Assert.Equal(retried, retries.Count);
            // After a failed lookup, the flow must still handle the next notification, so the
            // failure did not end its subscription.
            if (lookupFails)
            {
                tray.Coordinator.Fails = false;
                tray.Feed.OnNextNotification(Pub(TriggerType.Investigation).CreateNotification(NotificationSource.Coordinator));
                tray.Time.AdvanceBy(TimeSpan.FromSeconds(10));
                Assert.Single(tray.Investigation.Shown);
            }
        }

        [Theory]
        [InlineData(false, true)] // queued again 5 s after the next campaign ends
        [InlineData(true, false)] // the remediation pipe closed meanwhile: dropped
        public void UnshownRemediationIsQueuedAgainAfterTheNextCampaignUnlessItsPipeClosed(bool pipeClosed, bool queuedAgain)
        {
            using var tray = new Tray(RuntimeModes.Coordinator);
            tray.Remediation.Accepts = false;
            tray.Feed.OnNextRemediation(Pub(TriggerType.Remediation).AsOption());
            tray.Time.AdvanceBy(TimeSpan.FromSeconds(10));
            var queued = 0;
            // Subscribed only after the first refused show, so only a queuing again is counted.
            tray.Feed.NotificationObservable.Subscribe(_ => Interlocked.Increment(ref queued));

            if (pipeClosed)
                tray.Feed.OnNextRemediationPipeClosed();
            tray.Feed.OnNextPublicationFinished();

            // No virtual time is advanced here, so the queuing again must happen within 7 real
            // seconds. The false case always waits the full 7 seconds.
            Assert.Equal(queuedAgain, SpinWait.SpinUntil(() => queued > 0, TimeSpan.FromSeconds(7)));
        }

        [Theory]
        [InlineData(RuntimeModes.Coordinator, 1)]
        [InlineData(RuntimeModes.Preview, 0)]
        public void RemediationRequestIsNotifiedThroughTheRemediationNotifierOnlyInCoordinatorMode(RuntimeModes mode, int shown)
        {
            using var tray = new Tray(mode);
            tray.Feed.OnNextRemediation(Pub(TriggerType.Remediation).AsOption());
            tray.Time.AdvanceBy(TimeSpan.FromSeconds(10));

            // In preview mode the remediation is never shown, and the investigation notifier is
            // never used in either mode.
            Assert.Equal(shown, tray.Remediation.Shown.Count);
            Assert.Empty(tray.Investigation.Shown);
        }

        /// <summary>
        /// Only a postponed remediation raises PublicationFinished; every other case expects zero.
        /// </summary>
        [Theory]
        [InlineData(TriggerType.Investigation, nameof(IPopupActivator.SendNotifiedResponse), ResponseStatus.Notified, 0)]
        [InlineData(TriggerType.Investigation, nameof(IPopupActivator.SendPostponedResponse), ResponseStatus.Postponed, 0)]
        [InlineData(TriggerType.Investigation, nameof(IPopupActivator.SendDeclinedResponse), ResponseStatus.Declined, 0)]
        [InlineData(TriggerType.Remediation, nameof(IPopupActivator.SendNotifiedResponse), ResponseStatus.Notified, 0)]
        [InlineData(TriggerType.Remediation, nameof(IPopupActivator.SendPostponedResponse), ResponseStatus.Postponed, 1)]
        [InlineData(TriggerType.Remediation, nameof(IPopupActivator.SendDeclinedResponse), ResponseStatus.Declined, 0)]
        public void PopupActivatorResponsesLandOnTheFeedWithTheirStatus(TriggerType trigger, string send, ResponseStatus status, int finished)
        {
            using var tray = new Tray(RuntimeModes.Coordinator);
            var pub = Pub(trigger);
            var responses = new List<Publication>();
            var finishes = 0;
            IPopupActivator activator;
            if (trigger == TriggerType.Remediation)
            {
                // The remediation is put on the feed before the activator responds, so the
                // activator acts on the current remediation.
                activator = tray.Resolve<IRemediationPopupActivator>();
                tray.Feed.OnNextRemediation(pub.AsOption());
                tray.Feed.RespondedRemediationObservable.Subscribe(responses.Add);
            }
            else
            {
                activator = tray.Resolve<IPopupActivator>();
                tray.Feed.RespondedPublicationsObservable.Subscribe(responses.Add);
            }
            tray.Feed.PublicationFinishedObservable.Subscribe(_ => finishes++);

            // Calls the method named in the inline data by reflection, so one body covers all
            // three responses.
            typeof(IPopupActivator).GetMethod(send).Invoke(activator, new object[] { pub });

            // The same instance comes back, with its status set in place.
            Assert.Same(pub, responses.Single());
            Assert.Equal(status, pub.Response.Status);
            Assert.Equal(finished, finishes);
        }

        [Fact]
        public void NotifiedResponseLeavesACampaignWithAnswersAsItIs()
        {
            using var tray = new Tray(RuntimeModes.Coordinator);
            // An answer to q1 is already present, so a notified response must neither emit nor
            // change the status.
            var pub = Pub(TriggerType.Investigation, new UserAnswer("q1", new[] { new UserAnswerItem("yes") }, null));
            var status = pub.Response.Status;
            var responses = new List<Publication>();
            tray.Feed.RespondedPublicationsObservable.Subscribe(responses.Add);

            tray.Resolve<IPopupActivator>().SendNotifiedResponse(pub);

            Assert.Empty(responses);
            Assert.Equal(status, pub.Response.Status);
        }

        [Theory]
        [InlineData(true, true, false)]   // popup open: reported back at once as a campaign in progress
        [InlineData(false, false, false)] // user not accepting notifications: the same
        [InlineData(false, true, true)]   // standalone: shown, answered, and nothing goes back
        [InlineData(false, true, false)]  // shown, then the controller's pipe closes: the request is cleared
        public void RemediationRequestIsReportedInProgressOrShownUntilAnsweredOrItsPipeCloses(bool popupOpen, bool accepts, bool standalone)
        {
            using var tray = new Tray(RuntimeModes.Coordinator);
            tray.Icon.IsPopupOpen = popupOpen;
            tray.Ready.IsUserAcceptsNotifications = accepts;
            var agent = new AgentProtocol(new Dto.CustomizationResponse.Types.Customization());
            var requestUuid = agent.AddPublication(new Dto.Publication { Uuid = "p1", Definition = PublicationTests.Definition("normal", 1) });
            var coordinatorPipe = new InMemoryPipe(agent.Answer);
            // The remediation side never replies; the test only reads what the handler writes to
            // it.
            var remediationPipe = new InMemoryPipe(_ => null);
            // Replay connected before the handler exists keeps the remediations it emits from
            // other threads.
            var remediations = tray.Feed.RemediationObservable.Replay();
            using (remediations.Connect())
            using (new RemediationRequestHandler(RemediationServiceFactory.CreateRemediationService(remediationPipe, UserId),
                                                 CoordinatorServiceFactory.CreateCoordinatorService(coordinatorPipe, UserId, new MessagesManager()),
                                                 MappingServicesFactory.CreateModelsMapper(), tray.Feed, tray.Ready, new SchedulerAdapter(tray.Time), new TrayStandIn(), tray.Icon))
            {
                // A show_def of another protocol version is dropped.
                var invalid = agent.ShowDefinition(Sid, "p1", standalone);
                // Version 2 is the wrong protocol version, and nothing reaches the coordinator
                // pipe for it. This is checked right after the push, with no wait.
                invalid.Version = 2;
                remediationPipe.Push(invalid);
                Assert.Equal(0, coordinatorPipe.WriteCount);
                remediationPipe.Push(agent.ShowDefinition(Sid, "p1", standalone));

                if (popupOpen || !accepts)
                {
                    // The reply is written from another thread, hence the spin with a real-time
                    // limit.
                    Assert.True(SpinWait.SpinUntil(() => remediationPipe.WriteCount == 1, Patience));
                    var sent = remediationPipe.Written.Single().Payload.Deserialize<Dto.PubResp>();
                    // The reply carries the agent's request uuid, the test user's sid, status
                    // "campaigninprogress" and syntax version 2.
                    Assert.Equal((requestUuid, Sid, "campaigninprogress", 2u), (sent.RequestUuid, sent.UserSid, sent.Response.Status, sent.Response.SyntaxVersion));
                }
                else
                {
                    // The first remediation is an option holding the campaign; Value unwraps it so
                    // it can be compared with what was shown.
                    var shown = remediations.Take(1).Timeout(Patience).Wait().Value;
                    // Ten virtual seconds let the notification flow show the remediation.
                    tray.Time.AdvanceBy(TimeSpan.FromSeconds(10));
                    Assert.Same(shown, tray.Remediation.Shown.Single().Publication);

                    if (standalone)
                        tray.Feed.OnNextResponse(shown.AddResponseAnswer(new UserAnswer("q1", new[] { new UserAnswerItem("a1") }, "")));
                    else
                        remediationPipe.Close();
                    // Either way, the next remediation is an empty option, which clears the
                    // request, and nothing goes back on the remediation pipe.
                    Assert.False(remediations.Skip(1).Take(1).Timeout(Patience).Wait().HasValue);
                    Assert.Equal(0, remediationPipe.WriteCount);
                }
            }
        }

        /// <summary>
        /// Builds a campaign with one single-answer question, q1, and fixed ids "pub-1" and
        /// "req-1"; the answers are optional.
        /// </summary>
        private static Publication Pub(TriggerType trigger, params UserAnswer[] answers)
        {
            var question = new Question("q1", "q1", null, null, "Body", new Answers(AnswerType.SingleAnswer, null, new[] { new Answer("Yes", "yes", "yes") }), null, null);
            var definition = new PublicationDef(new Emitter("Name", "Title", null), new NotificationDef("Subject", "Footer", NotificationFrequency.Daily, 5, false),
                new[] { question }, null, default, default);
            return new Publication(definition, answers, "pub-1", "req-1", trigger, null, null);
        }

        /// <summary>
        /// The flows and activators of 012 in a container as NotificationAutofacModule registers them (flagged types of
        /// the assembly; under Mono only those that load), with doubles for the tray icon, notifiers and agent.
        /// </summary>
        private sealed class Tray : IDisposable
        {
            /// <summary>
            /// The one clock behind both scheduler registrations, so everything the flows schedule
            /// runs only when a test advances it.
            /// </summary>
            public readonly HistoricalScheduler Time = new HistoricalScheduler();
            public readonly IPublicationsFeed Feed = PublicationFeedsFactory.CreatePublicationsFeed();
            public readonly Notifier Investigation = new Notifier(), Remediation = new Notifier();
            public readonly Readiness Ready = new Readiness();
            public readonly CoordinatorService Coordinator = new CoordinatorService();
            public readonly TrayIcon Icon = new TrayIcon();
            private readonly IContainer container;

            public Tray(RuntimeModes mode)
            {
                var builder = new ContainerBuilder();
                // Only the types that load are passed on, through LoadableTypes.
                builder.RegisterFlaggedTypes(LoadableTypes(typeof(NotificationModule).Assembly));
                builder.RegisterInstance(Feed);
                // One adapter is registered as both the dispatcher and the thread-pool scheduler,
                // so neither kind of work uses real time.
                builder.RegisterInstance(new SchedulerAdapter(Time)).As<IDispatcherScheduler>().As<IThreadPoolScheduler>();
                builder.RegisterInstance(Investigation).As<INotifier>();
                builder.RegisterInstance(Remediation).As<IRemediationNotifier>();
                builder.RegisterInstance(Ready).As<INotificationReadinessProvider>();
                builder.RegisterInstance(Coordinator).As<ICoordinatorService>();
                builder.RegisterInstance(new Settings { Mode = mode }).As<IRuntimeSettings>();
                builder.RegisterInstance(Icon).As<ITrayIcon>();
                builder.RegisterInstance(new DoNotDisturb()).As<IDoNotDisturbHelper>();
                container = builder.Build();
            }

            public T Resolve<T>() => container.Resolve<T>();

            public void Dispose() => container.Dispose();

            /// <summary>
            /// When some types fail to load, it returns those that did, with the null entries of
            /// the exception filtered out.
            /// </summary>
            private static IEnumerable<Type> LoadableTypes(Assembly assembly)
            {
                try
                {
                    return assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    return e.Types.Where(t => t != null);
                }
            }
        }

        /// <summary>
        /// Records a notification only when it accepts it, and returns Accepts. false stands in for
        /// an open popup or balloon.
        /// </summary>
        private sealed class Notifier : IRemediationNotifier
        {
            public bool Accepts = true;
            public readonly List<PublicationNotification> Shown = new List<PublicationNotification>();

            public bool Notify(PublicationNotification notification)
            {
                if (Accepts)
                {
                    Shown.Add(notification);
                }
                return Accepts;
            }
        }

        private sealed class Readiness : INotificationReadinessProvider
        {
            public bool IsUserAcceptsNotifications { get; set; } = true;
        }

        private sealed class CoordinatorService : ICoordinatorService
        {
            public bool Listed = true, Fails;

            /// <summary>
            /// Fails makes the lookup error like a broken pipe. Otherwise the details echo the ids,
            /// with a definition only while Listed is true.
            /// </summary>
            public IObservable<Dto.PubDetails> GetPublicationDetails(string publicationId, string requestId) => Fails
                ? Observable.Throw<Dto.PubDetails>(new System.IO.IOException("Pipe is broken."))
                : Observable.Return(new Dto.PubDetails { PublicationUuid = publicationId, RequestUuid = requestId, Definition = Listed ? new Dto.Publication.Types.Definition() : null });

            /// <summary>
            /// The members the flows are not expected to use throw, so any unexpected call fails
            /// the test.
            /// </summary>
            public IObservable<Unit> ByeObservable => throw new NotSupportedException();
            public IObservable<Dto.PubRespAck> PublicationChangedObservable => throw new NotSupportedException();
            public IObservable<Dto.NewPubNotif> NewPublicationObservable => throw new NotSupportedException();
            public IObservable<Dto.CustomizationResponse> CustomizationRequest(string hash) => throw new NotSupportedException();
            public IObservable<Dto.PubList> GetPublicationList() => throw new NotSupportedException();
            public IObservable<Dto.BrandingResponse> GetBranding(string brandingId) => throw new NotSupportedException();
            public IObservable<Dto.PubDef> GetPublicationDefinition(string publicationId) => throw new NotSupportedException();
            public IObservable<Dto.PubRespAck> SendPublicationResponse(string requestId, Dto.Response response) => throw new NotSupportedException();
        }

        /// <summary>
        /// Only Mode varies; every other setting is empty or null.
        /// </summary>
        private sealed class Settings : IRuntimeSettings
        {
            public string PipeName => null;
            public RuntimeModes Mode { get; set; }
            public ByteString PreviewContent => ByteString.Empty;
            public Option<ByteString> CustomizationContent => Option.Empty<ByteString>();
            public Option<ByteString> BrandingContent => Option.Empty<ByteString>();
            public Option<LogLevel> LogLevel => Option.Empty<LogLevel>();
        }

        /// <summary>
        /// The popup events never fire and no balloon is ever open. IsPopupOpen can be set, for the
        /// remediation test.
        /// </summary>
        private sealed class TrayIcon : ITrayIcon
        {
            public IObservable<Unit> TrayPopupOpened => Observable.Never<Unit>();
            public IObservable<Unit> TrayPopupClosed => Observable.Never<Unit>();
            public bool IsPopupOpen { get; set; }
            public bool IsBalloonOpen => false;
            public void ShowPopup() { }
            public void ClosePopup() { }
            public void ShowBalloon(string automationId, string header, string message, string action1Text, string action2Text, Action onBalloonActivated,
                Action onAction1, Action onAction2, Action onClose, int duration, System.Drawing.Icon notificationIcon = null) { }
        }

        /// <summary>
        /// Reports every period as elapsed and ignores registrations.
        /// </summary>
        private sealed class DoNotDisturb : IDoNotDisturbHelper
        {
            public bool IsReminderFrequencyPeriodEllapsed(PublicationInfo publicationInfo) => true;
            public bool IsDoNotDisturbPeriodEllapsed => true;
            public bool IsNonNegotiableProtectionPeriodEllapsed => true;
            public void RegisterPublicationViewed(Publication publication) { }
            public void CleanRegistry(PublicationInfo[] publicationToKeep) { }
        }
    }
}
