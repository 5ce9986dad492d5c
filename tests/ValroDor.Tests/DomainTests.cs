/*
 * Exercises the domain layer through publications built by the models mapper. One test runs a
 * two-question campaign through the publication flow. A virtual-time scheduler drives it, and a
 * presenter records each call and passes every response on to the feed. Another test runs a
 * declined campaign. Other tests cover priority selection under a do-not-disturb period, using an
 * in-memory date store and a settable clock. The rest cover markup splitting, mapping failures on
 * unknown wire values, and merging a candidate with the latest responses. StartFlow wires the
 * feed, presenter, scheduler and flow together and collects the status of each responded
 * publication in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Dto.Responses;
using Meltalia.Tray.Domain.Customization;
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Domain.Flow;
using Meltalia.Tray.Domain.Markup;
using Meltalia.Tray.Domain.Prioritizer;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Domain.Responses;
using Meltalia.Tray.Mapping;
using Meltalia.Tray.Mapping.Services.Interfaces;
using Meltalia.Tray.Utils.Options;
using Xunit;
using Definition = Meltalia.Tray.Data.Dto.Publications.Publication.Types.Definition;
using Publication = Meltalia.Tray.Domain.Publications.Publication;
using TriggerType = Meltalia.Tray.Domain.Publications.TriggerType;

namespace ValroDor.Tests
{
    public class DomainTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own mapper.
        /// </summary>
        private readonly IModelsMapper mapper = MappingServicesFactory.CreateModelsMapper();

        // q1 -(yes)-> q2 -> end, q1 -(no)-> end; a final message; wire names as the agent sends them.
        private Publication MapPublication(string priority = "normal", string requestId = "req1")
        {
            // Frequency, priority and design are wire strings that the mapper converts; an
            // unrecognised one throws MappingException, as UnknownWireValueFailsAsMappingException
            // shows.
            var definition = new Definition
            {
                Emitter = new Definition.Types.Emitter { Name = "IT", Title = "Desk", Picture = "" },
                Notification = new Definition.Types.Notification { Subject = "S", Footer = "F", Frequency = "daily", Duration = "10" },
                FinalMessage = "Thanks",
                Priority = priority,
                TrayDesign = "lightning",
            };
            definition.Questions.Add(QuestionDto("q1", new Definition.Types.Option { Id = "yes", Next = "q2" }, new Definition.Types.Option { Id = "no", Next = "end" }));
            definition.Questions.Add(QuestionDto("q2", new Definition.Types.Option { Id = "ok", Next = "end" }));
            // The id arguments let a test tell publications apart; Info builds on the same mapper.
            return mapper.MapPublicationFromDefinitionDto(definition, "pub1", requestId, TriggerType.Investigation, "", "");
        }

        private static Definition.Types.Question QuestionDto(string id, params Definition.Types.Option[] options)
        {
            var question = new Definition.Types.Question { Id = id, Body = id, Type = "SingleAnswer" };
            question.Options.Add(options);
            return question;
        }

        /// <summary>
        /// Builds an answer with a single chosen item.
        /// </summary>
        private static UserAnswer AnswerOf(string questionId, string answerId) =>
            new UserAnswer(questionId, new[] { new UserAnswerItem(answerId) }, "");

        [Fact]
        public void AnsweredCampaignRunsThroughTheFlowToItsFinalMessageAndEndsFully()
        {
            var (presenter, feed, scheduler, flow, responded) = StartFlow();
            var finished = 0;
            // Counts finish events, so the test can check that the campaign finishes exactly once.
            feed.PublicationFinishedObservable.Subscribe(_ => finished++);

            feed.OnNextSelectedPublication(MapPublication());
            // HistoricalScheduler runs work only when it is advanced, so this lets the flow show
            // q1 before the answer arrives.
            scheduler.AdvanceBy(TimeSpan.FromMilliseconds(1));
            flow.Triggers.TriggerAnswer(AnswerOf("q1", "yes"));
            // Answering "yes" follows q1's option to q2, so the flow stays in the Question state.
            scheduler.AdvanceBy(TimeSpan.FromSeconds(1));
            Assert.Equal(PublicationState.Question, flow.State);
            flow.Triggers.TriggerAnswer(AnswerOf("q2", "ok"));
            // Answering "ok" on q2 reaches "end", so the flow completes and shows the final
            // message.
            scheduler.AdvanceBy(TimeSpan.FromSeconds(1));
            Assert.Equal(PublicationState.Completed, flow.State);
            Assert.Equal(new[] { "Thanks" }, presenter.FinalMessages);
            // The popup closes and the campaign finishes only after this extra time, which the
            // assertions below depend on.
            scheduler.AdvanceBy(TimeSpan.FromSeconds(12));

            Assert.Equal(new[] { "q1", "q2" }, presenter.LoadedQuestions);
            // One status is reported after each answer: Partially after q1, then Fully on
            // completion.
            Assert.Equal("Partially,Fully", string.Join(",", responded));
            Assert.Equal(1, presenter.Closed);
            Assert.Equal(1, finished);
            Assert.Equal(PublicationState.NoQuestion, flow.State);
        }

        [Fact]
        public void DeclinedCampaignEndsDeclined()
        {
            var (presenter, feed, scheduler, flow, responded) = StartFlow();

            feed.OnNextSelectedPublication(MapPublication());
            scheduler.AdvanceBy(TimeSpan.FromMilliseconds(1));
            // The flow reads this status when the popup closes, which is how a decline reaches it.
            presenter.Status = ResponseStatus.Declined.AsOption();
            presenter.PopupClosedSubject.OnNext(Unit.Default);
            // The popup, reopened from the icon after the decline, closes again.
            presenter.PopupClosedSubject.OnNext(Unit.Default);

            // The second close neither loads another question nor reports a second Declined.
            Assert.Equal(new[] { "q1" }, presenter.LoadedQuestions);
            Assert.Equal("Declined", string.Join(",", responded));
        }

        /// <summary>
        /// Both scheduler parameters get the same virtual clock, so all timed work moves together
        /// on AdvanceBy.
        /// </summary>
        private static (PresenterDouble, IPublicationsFeed, HistoricalScheduler, IPublicationFlow, List<ResponseStatus>) StartFlow()
        {
            var feed = PublicationFeedsFactory.CreatePublicationsFeed();
            var presenter = new PresenterDouble(feed);
            var scheduler = new HistoricalScheduler();
            var responded = new List<ResponseStatus>();
            // The subscription is made before the flow exists, so no response is missed.
            feed.RespondedPublicationsObservable.Subscribe(p => responded.Add(p.Response.Status));
            return (presenter, feed, scheduler, PublicationFlowFactory.CreateFlow(presenter, feed, scheduler, scheduler), responded);
        }

        // Hands responses to the feed as the popup's presenter does.
        private class PresenterDouble : IPublicationPresenterOperations
        {
            private readonly IPublicationsFeed feed;
            public PresenterDouble(IPublicationsFeed feed) => this.feed = feed;
            public readonly Subject<Unit> PopupClosedSubject = new Subject<Unit>();
            public readonly List<string> LoadedQuestions = new List<string>();
            public readonly List<string> FinalMessages = new List<string>();
            public int Closed;
            public IObservable<Unit> PopupClosed => PopupClosedSubject;
            /// <summary>
            /// Views and answers never emit, so answers reach the flow only through its triggers.
            /// </summary>
            public IObservable<object> CurrentViewObservable => Observable.Never<object>();
            public IObservable<UserAnswer> ResponseAnswersObservable => Observable.Never<UserAnswer>();
            /// <summary>
            /// Starts empty; DeclinedCampaignEndsDeclined sets it before closing the popup.
            /// </summary>
            public Option<ResponseStatus> Status { get; set; } = Option.Empty<ResponseStatus>();
            public void LoadQuestion(Publication publication, string questionId, bool isFirstAppearance) => LoadedQuestions.Add(questionId);
            /// <summary>
            /// Writes the status onto the publication before handing it to the feed, so the
            /// responded stream carries the new status.
            /// </summary>
            public void UpdateStatus(Publication publication, ResponseStatus responseStatus)
            {
                publication.Response.Status = responseStatus;
                feed.OnNextResponse(publication);
            }
            public void RegisterResponse(Publication publicationWithResponses) => feed.OnNextResponse(publicationWithResponses);
            public void ShowFinalMessageIfAny(Publication completedPublication) => FinalMessages.Add(completedPublication.Definition.FinalMessage);
            public void ClosePopup() => Closed++;
            public void ActivateQuestionsView() { }
            public void ResetViewCollapseState() { }
        }

        [Fact]
        public void UrgentCampaignWinsAndNormalOneWaitsOutTheQuietPeriod()
        {
            var store = new DatesStoreDouble();
            var clock = new ClockDouble { CurrentTime = new DateTime(2024, 1, 1, 9, 0, 0) };
            var helper = new DoNotDisturbHelper(store, clock, new CustomizationProvider());
            var controller = new PriorityController(helper);
            var normal = Info("normal", "n", 2);
            var urgent = Info("urgent", "u", 1);
            // Returns the chosen candidate's request id, or null when every candidate is withheld.
            string Candidate(params PublicationInfo[] infos) => controller.GetCandidate(infos).Select(i => i.RequestId).ValueOrNull();

            // The urgent publication is picked over the normal one here.
            Assert.Equal("u", Candidate(normal, urgent));
            // Other priorities rank alike, in either order: the oldest wins.
            var everyone = Info("everyonePriorityLevel", "e", 3);
            // Normal (timestamp 2) beats everyone (timestamp 3) in both orders, because the lower
            // timestamp wins.
            Assert.Equal(("n", "n"), (Candidate(normal, everyone), Candidate(everyone, normal)));
            // Viewing a normal publication starts a quiet period: one hour later, normal is
            // withheld while urgent still passes. After six hours in total, normal is offered
            // again, so the period lies between one and six hours.
            helper.RegisterPublicationViewed(MapPublication("normal", "viewed"));
            clock.CurrentTime += TimeSpan.FromHours(1);
            Assert.Null(Candidate(normal));
            Assert.Equal("u", Candidate(urgent, normal));
            clock.CurrentTime += TimeSpan.FromHours(5);
            Assert.Equal("n", Candidate(normal));
        }

        /// <summary>
        /// The request timestamp is the ordering key used among equal priorities.
        /// </summary>
        private PublicationInfo Info(string priority, string requestId, ulong timestamp) =>
            mapper.MapPublicationInfoFromPublicationInfoDto(new PubList.Types.Pub
            {
                PublicationUuid = "p" + requestId, RequestUuid = requestId, RequestTimestamp = timestamp, Priority = priority, Frequency = "daily", LastResponseStatus = ""
            });

        private class ClockDouble : ICurrentTimeProvider
        {
            public DateTime CurrentTime { get; set; }
        }

        private class DatesStoreDouble : IDatesStore
        {
            private readonly Dictionary<string, DateTime> dates = new Dictionary<string, DateTime>();
            public void Store(string id, DateTime dateTime) => dates[id] = dateTime;
            /// <summary>
            /// Returns an empty option for an id that was never stored.
            /// </summary>
            public Option<DateTime> Retrieve(string id) => dates.TryGetValue(id, out var date) ? date.AsOption() : Option.Empty<DateTime>();
            /// <summary>
            /// Does nothing, so stored dates stay for the whole test.
            /// </summary>
            public void KeepOnly(string[] id) { }
        }

        /// <summary>
        /// The second case shows that a link whose target is not an absolute URL stays plain text;
        /// the first shows the parsed URL gaining a trailing slash.
        /// </summary>
        [Theory]
        [InlineData("a [x](http://u) b", "text:a |link:x>http://u/|text: b")]
        [InlineData("a [x](u) b", "text:a [x](u) b")]
        public void MarkupParserSplitsTextAndLinks(string markup, string expected)
        {
            var elements = markup.ParseMarkup().Select(e => e is LinkElement l ? $"link:{l.Label}>{l.Url}" : "text:" + ((TextElement)e).Text);
            Assert.Equal(expected, string.Join("|", elements));
        }

        [Fact]
        public void UnknownWireValueFailsAsMappingException()
        {
            // "someday" is not a known priority value, so mapping fails.
            Assert.Throws<MappingException>(() => Info("someday", "x", 1));
        }

        [Fact]
        public void CandidateIsKeptWhenNothingIsCurrentAndMergedWithTheLatestResponses()
        {
            var candidate = MapPublication().AsOption();
            // Answering q1 with "no" leads straight to "end", which makes the response Fully.
            var answered = MapPublication().AddResponseAnswer(AnswerOf("q1", "no")).AsOption();

            // With no current publication, the candidate is returned as the same instance.
            Assert.Same(candidate.Value, candidate.UpdateWithLatestResponses(Option.Empty<Publication>()).Value);
            Assert.Equal(ResponseStatus.Fully, candidate.UpdateWithLatestResponses(answered).Value.Response.Status);
        }
    }
}
