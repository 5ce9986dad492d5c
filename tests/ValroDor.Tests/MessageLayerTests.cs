/*
 * Provides the test user and an in-memory pipe, and tests the coordinator message layer against
 * AgentProtocol. InMemoryPipe records every write and can fail, or leave unanswered, a given
 * number of first writes. It hands the other side's reply back on a thread-pool thread after a
 * byte round trip through ParseMessage. The tests build a coordinator over such a pipe and check
 * several things: request and reply matching, unsolicited notices and their acknowledgement, and
 * the dropping of messages for another user, version or service. They also check the retry and
 * give-up timing of MessagesManager under a HistoricalScheduler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Security.Principal;
using System.Threading;
using Agent;
using EndpointProto;
using Google.Protobuf;
using Meltalia.Tray.Comm.Interfaces;
using Meltalia.Tray.Comm.Model;
using Meltalia.Tray.Comm.Parsing;
using Meltalia.Tray.Coordinator;
using Meltalia.Tray.Coordinator.Services.Interfaces;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Operations;
using Meltalia.Tray.Messages;
using Xunit;
using static ValroDor.Tests.TestUser;

namespace ValroDor.Tests
{
    /// <summary>
    /// The user the tray runs for.
    /// </summary>
    internal static class TestUser
    {
        /// <summary>
        /// Also the sid the agent's messages carry; the lowercase form of it is still accepted, as
        /// the bye test shows.
        /// </summary>
        public const string Sid = "S-1-5-21-1004336348-1177238915-682003330-1001";
        /// <summary>
        /// A factory: each call builds a new SecurityIdentifier from Sid.
        /// </summary>
        public static readonly Func<SecurityIdentifier> UserId = () => new SecurityIdentifier(Sid);
    }

    /// <summary>
    /// Both ends of a pipe in memory: what the tray writes goes to the other side, whose reply comes back
    /// parsed as the pipe connections parse it, only after the tray's write has completed.
    /// </summary>
    internal class InMemoryPipe : IClientConnection, IServerConnection
    {
        /// <summary>
        /// Maps each written message to the other side's reply; a null reply means nothing comes
        /// back.
        /// </summary>
        private readonly Func<GenericMessage, GenericMessage> otherSide;
        private readonly Subject<IncomingMessage> incoming = new Subject<IncomingMessage>();
        private readonly Subject<Unit> lost = new Subject<Unit>();
        /// <summary>
        /// Guarded by a lock on itself, because writes can come from several threads; WriteCount
        /// reads it under the same lock.
        /// </summary>
        public readonly List<GenericMessage> Written = new List<GenericMessage>();
        /// <summary>How many of the first writes the other side leaves unanswered.</summary>
        public int Unanswered;
        /// <summary>How many of the first writes fail, as a broken pipe's do.</summary>
        public int Failed;

        public InMemoryPipe(Func<GenericMessage, GenericMessage> otherSide) => this.otherSide = otherSide;

        public void Connect(string target) { }
        public void Start(string pipeName) { }
        public IObservable<IncomingMessage> Incoming => incoming;
        public IObservable<Unit> ConnectionLost => lost;
        public void Close() => lost.OnNext(Unit.Default);
        public void Dispose() { }

        /// <summary>
        /// Created lazily, so each subscription counts as one more write. For example, with
        /// Unanswered = 1 the first write (count 1) gets no reply and the second (count 2) does.
        /// With Failed = 1 the first write errors. Failed writes are still recorded and still count
        /// towards Unanswered.
        /// </summary>
        public IObservable<Unit> Write(GenericMessage message) => Observable.Create<Unit>(o =>
        {
            bool answer, failed;
            lock (Written)
            {
                Written.Add(message);
                // Both flags come from the count taken inside the lock, so concurrent writes get
                // distinct positions.
                answer = Written.Count > Unanswered;
                failed = Written.Count <= Failed;
            }
            if (failed)
            {
                o.OnError(new System.IO.IOException("Pipe is broken."));
                return Disposable.Empty;
            }
            // The write completes before any reply is queued, so the tray always sees its write
            // finish before the reply can arrive.
            o.OnNext(Unit.Default);
            o.OnCompleted();
            if (answer)
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    var reply = otherSide(message);
                    // Push is also used by tests directly, to inject messages the agent sends
                    // unasked.
                    if (reply != null) Push(reply);
                });
            return Disposable.Empty;
        });

        public void Push(GenericMessage message)
        {
            // The lock keeps OnNext calls from overlapping between thread-pool replies and direct
            // pushes. The byte round trip parses the message the same way the real connections do.
            lock (incoming) incoming.OnNext(message.ToByteString().ParseMessage());
        }

        public int WriteCount { get { lock (Written) return Written.Count; } }
    }

    public class MessageLayerTests
    {

        private static T Get<T>(IObservable<T> observable) => observable.Timeout(TimeSpan.FromSeconds(10)).Wait();

        private static Publication Campaign(string uuid) => new Publication
        {
            Uuid = uuid,
            Definition = new Publication.Types.Definition
            {
                SyntaxVersion = 6,
                Priority = "normal",
                Questions = { new Publication.Types.Definition.Types.Question { Id = "q1", Label = "How is your computer?" } }
            }
        };

        /// <summary>
        /// Each call gives a fresh agent, with a dark-theme customization, and a pipe answered by
        /// that agent, so tests share no state.
        /// </summary>
        private static (AgentProtocol, InMemoryPipe, ICoordinatorService) Coordinator()
        {
            var agent = new AgentProtocol(new CustomizationResponse.Types.Customization { SyntaxVersion = 2, Theme = "dark" });
            var pipe = new InMemoryPipe(agent.Answer);
            return (agent, pipe, CoordinatorServiceFactory.CreateCoordinatorService(pipe, UserId, new MessagesManager()));
        }

        [Fact]
        public void EachRequestGetsItsTypedReply()
        {
            var (agent, pipe, coordinator) = Coordinator();
            var campaign = Campaign("p1");
            var requestUuid = agent.AddPublication(campaign, "b1");
            agent.AddBranding(new EngageBranding { SyntaxVersion = 2, Uuid = "b1", AccentColor = "#123456" });

            var list = Get(coordinator.GetPublicationList());
            // One question in the campaign gives NumberOfQuestions 1u in the list entry.
            Assert.Equal(new[] { ("p1", requestUuid, 1u) }, list.Publications.Select(p => (p.PublicationUuid, p.RequestUuid, p.NumberOfQuestions)));
            var details = Get(coordinator.GetPublicationDetails("p1", requestUuid));
            Assert.Equal(campaign.Definition, details.Definition);
            Assert.Equal(campaign.Definition, Get(coordinator.GetPublicationDefinition("p1")).Definition);
            // An empty hash makes the agent send its full customization, whose hash then matches.
            Assert.Equal(agent.CustomizationHash, Get(coordinator.CustomizationRequest("")).Customization.Hash);
            var branding = Get(coordinator.GetBranding(details.BrandingUuid));
            // The branding hash in the details matches the one in the branding reply.
            Assert.Equal(("#123456", details.BrandingHash), (branding.Branding.AccentColor, branding.BrandingHash));
            var ack = Get(coordinator.SendPublicationResponse(requestUuid, new Response { SyntaxVersion = 2, Status = "fully", PublicationUuid = "p1" }));
            Assert.Equal(("p1", requestUuid), (ack.PublicationUuid, ack.RequestUuid));
            Assert.Equal("fully", agent.Responses.Single().Response.Status);

            // The same ack again finds no request waiting for its id: it surfaces as a change.
            PubRespAck changed = null;
            using (coordinator.PublicationChangedObservable.Subscribe(a => changed = a))
                pipe.Push(agent.Answer(pipe.Written.Last()));
            Assert.Equal(ack, changed);
        }

        [Fact]
        public void NewPublicationIsAcknowledgedAndSurfacesAndByeSurfaces()
        {
            var (agent, pipe, coordinator) = Coordinator();
            // Replay with Connect before any push keeps the notice and the bye until Get
            // subscribes.
            var notices = coordinator.NewPublicationObservable.Replay();
            var byes = coordinator.ByeObservable.Replay();
            using (notices.Connect())
            using (byes.Connect())
            {
                var notice = agent.NewPublication(Sid, Campaign("p2"));
                pipe.Push(notice);
                pipe.Push(agent.Bye(""));

                Assert.Equal("p2", Get(notices.Take(1)).PublicationUuid);
                Get(byes.Take(1));
                // Single: the notice's ack is the only write; the bye causes none.
                var ack = pipe.Written.Single();
                Assert.Equal("new_pub_notif_ack", ack.Header.Deserialize<Header>().Type);
                var ackInfo = ack.Payload.Deserialize<NewPubNotifAck>();
                Assert.Equal("p2", ackInfo.PublicationUuid);
                // The ack carries its own message id, not the notice's.
                Assert.NotEqual(notice.Payload.Deserialize<MessageInfo>().Id, ackInfo.Id);
            }
        }

        [Theory]
        [InlineData("S-1-5-21-1-2-3-1002", 1u, "euf")]
        [InlineData(Sid, 2u, "euf")]
        [InlineData(Sid, 1u, "coordinator")]
        public void MessageForAnotherUserOrWithWrongVersionIsDropped(string userSid, uint version, string service)
        {
            // Each case breaks one thing: another user's sid, version 2, or service "coordinator".
            // Each such bye must be dropped, while the valid bye pushed next is counted.
            var (agent, pipe, coordinator) = Coordinator();
            var byes = 0;
            using (coordinator.ByeObservable.Subscribe(_ => Interlocked.Increment(ref byes)))
            {
                var dropped = agent.Bye(userSid);
                dropped.Version = version;
                dropped.Header = new Header { Service = service, Type = "bye" }.ToByteString();
                pipe.Push(dropped);
                pipe.Push(agent.Bye(Sid.ToLowerInvariant()));
                // Exactly one: only the bye with the lowercased Sid surfaced.
                Assert.Equal(1, byes);
            }
        }

        /// <summary>
        /// Sends one branding request through MessagesManager.WriteRequest on the given scheduler.
        /// A reply matches when its incoming id equals the id in the request's MessageInfo.
        /// Materialize turns a final TimeoutException into a notification, and Replay with Connect
        /// starts the sending at once and keeps the outcome.
        /// </summary>
        private static (InMemoryPipe, IObservable<Notification<IncomingMessage>>) UnansweredRequest(int unanswered, int retryCount, IScheduler scheduler)
        {
            var agent = new AgentProtocol(new CustomizationResponse.Types.Customization());
            var pipe = new InMemoryPipe(agent.Answer) { Unanswered = unanswered };
            var request = MessageFactory.CreateBrandingRequest(Sid, Guid.NewGuid(), "b1").Serialize().ToMessage("branding_request", Service.Coordinator);
            var reply = new MessagesManager().WriteRequest(request, pipe.Write, m => pipe.Incoming.Where(i => i.Id == m.Payload.Deserialize<MessageInfo>().Id).Take(1), scheduler, retryCount)
                                             .Materialize().Replay();
            reply.Connect();
            return (pipe, reply);
        }

        [Fact]
        public void UnansweredRequestIsSentAgainAfterItsTimeout()
        {
            var scheduler = new HistoricalScheduler();
            var (pipe, reply) = UnansweredRequest(1, int.MaxValue, scheduler);
            // At 119 virtual seconds only the first, unanswered write has happened. One more
            // second triggers the second write, which the agent answers.
            scheduler.AdvanceBy(TimeSpan.FromSeconds(119));
            Assert.Equal(1, pipe.WriteCount);
            scheduler.AdvanceBy(TimeSpan.FromSeconds(1));
            // The answer comes from a thread-pool thread, so the test waits for it instead of
            // asserting right away.
            Assert.Equal(NotificationKind.OnNext, Get(reply.Take(1)).Kind);
            Assert.Equal(2, pipe.WriteCount);
        }

        [Fact]
        public void BrandingRequestGivesUpAfterItsCount()
        {
            var scheduler = new HistoricalScheduler();
            var (pipe, reply) = UnansweredRequest(int.MaxValue, 5, scheduler);
            // With a count of 5 and no answers, five writes have happened by 36 minutes. By 37
            // minutes the request fails with a TimeoutException, and no sixth write follows.
            scheduler.AdvanceBy(TimeSpan.FromMinutes(36));
            Assert.Equal(5, pipe.WriteCount);
            scheduler.AdvanceBy(TimeSpan.FromMinutes(1));
            Assert.IsType<TimeoutException>(Get(reply.Take(1)).Exception);
            Assert.Equal(5, pipe.WriteCount);
        }
    }
}
