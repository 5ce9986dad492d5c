/*
 * Checks that customization and branding sent by an in-memory agent end up in the tray's look, and
 * in the right form. The first test feeds one customization in one of two ways. The preview way
 * passes it through command-line settings. The other way sends it through the coordinator service
 * over an InMemoryPipe, with request intervals driven by a HistoricalScheduler. Either way, the
 * test then reads the sanitized values the provider holds. The second test has a campaign name a
 * branding whose accent colour is rejected, and checks that a branding request is written while
 * the look never changes.
 */
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Agent;
using EndpointProto;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Meltalia.Tray;
using Meltalia.Tray.Coordinator;
using Meltalia.Tray.Data;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Operations;
using Meltalia.Tray.Domain.Branding;
using Meltalia.Tray.Domain.Customization;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Mapping;
using Meltalia.Tray.Messages;
using Meltalia.Tray.Publication.Properties;
using Meltalia.Tray.Publication.Services;
using Meltalia.Tray.Utils.Schedulers;
using Xunit;
using Campaign = Meltalia.Tray.Data.Dto.Publications.Publication;
using TriggerType = Meltalia.Tray.Domain.Publications.TriggerType;
using static ValroDor.Tests.TestUser;

namespace ValroDor.Tests
{
    public class LookTests
    {

        /// <summary>
        /// Wait returns the observable's last value; the ten-second Timeout makes a reply that
        /// never comes fail the test with a TimeoutException instead of hanging it.
        /// </summary>
        private static T Get<T>(IObservable<T> observable) => observable.Timeout(TimeSpan.FromSeconds(10)).Wait();

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CustomizationReachesTheProviderSanitized(bool preview)
        {
            // A valid theme with a colour that is not: both fall back; a zero quiet period falls back, a set one is kept.
            var customization = new CustomizationResponse.Types.Customization
            {
                SyntaxVersion = 2, Theme = "light", ButtonBackgroundColour = "blue", FinalLogo = "None",
                DoNotDisturbPeriod = Duration.FromTimeSpan(TimeSpan.Zero), NonNegotiableProtectionPeriod = Duration.FromTimeSpan(TimeSpan.FromMinutes(30))
            };
            // Both branches write into this one provider, and the assertion at the end reads it,
            // so both ways of delivery must give the same sanitized result.
            var provider = new CustomizationProvider();
            var mapper = MappingServicesFactory.CreateModelsMapper();
            var serializer = DataServicesFactory.CreateDtoSerializer();
            if (preview)
            {
                // The customization travels base64-encoded after "-customization". This manager is
                // started directly, with no pipe or scheduler, and has filled the provider once
                // Start returns.
                var settings = BootstrappingOperations.ParseRuntimeSettings(new[] { "-preview", "AQI=", "-customization", customization.ToByteString().ToBase64() });
                new PreviewCustomizationManager(settings, provider, mapper, serializer).Start();
            }
            else
            {
                var agent = new AgentProtocol(customization);
                // The first request fails to be written: the next interval asks again.
                var pipe = new InMemoryPipe(agent.Answer) { Failed = 1 };
                var coordinator = CoordinatorServiceFactory.CreateCoordinatorService(pipe, UserId, new MessagesManager());
                // Seen here only after the coordinator's own subscriptions have handled them.
                var replies = pipe.Incoming.Replay();
                var time = new HistoricalScheduler();
                using (replies.Connect())
                using (var manager = new CoordinatorCustomizationManager(coordinator, provider, serializer, mapper, new SchedulerAdapter(time)))
                {
                    manager.Start();
                    // One virtual interval makes the manager ask again after the failed first
                    // write. Its reply arrives on a thread-pool thread, hence the wait on replies
                    // before reading the provider.
                    time.AdvanceBy(Settings.Default.CustomizationRequestInterval);
                    Get(replies.Take(1));
                    var held = provider.Customization;
                    // The hash shows that the held customization came from the agent's reply.
                    Assert.Equal(agent.CustomizationHash, held.Hash);

                    // Asked again with the held hash, the agent has nothing newer.
                    time.AdvanceBy(Settings.Default.CustomizationRequestInterval);
                    Get(replies.Take(2));
                    // Same, not Equal: the second reply left the very same instance in place
                    // rather than replacing it with a copy.
                    Assert.Same(held, provider.Customization);
                }
            }

            var sanitized = provider.Customization;
            Assert.Equal(("dark", "#4C4C4C", TimeSpan.FromHours(6), TimeSpan.FromMinutes(30), FinalLogo.None),
                         (sanitized.Theme, sanitized.ButtonBackgroundColour, sanitized.DoNotDisturbPeriod, sanitized.NonNegotiableProtectionPeriod, sanitized.FinalLogo));
        }

        [Fact]
        public void CampaignNamingABrandingAsksForItAndABadAccentColourKeepsTheLook()
        {
            // A valid accent colour and logo cannot be followed under Mono: building any Branding loads the
            // default look's logo, a WPF resource.
            var agent = new AgentProtocol(new CustomizationResponse.Types.Customization());
            var definition = PublicationTests.Definition("normal", 0);
            // A "custom" tray design on a campaign linked to branding b1 is what gets
            // ProcessBranding to look for that branding.
            definition.TrayDesign = "custom";
            var requestUuid = agent.AddPublication(new Campaign { Uuid = "p1", Definition = definition }, "b1");
            // The accent colour has only five hex digits, which makes it the bad value the test
            // name refers to.
            agent.AddBranding(new EngageBranding { SyntaxVersion = 2, Uuid = "b1", AccentColor = "#1046A", Logo = "data:image/png;base64,AAAA" });
            var pipe = new InMemoryPipe(agent.Answer);
            var coordinator = CoordinatorServiceFactory.CreateCoordinatorService(pipe, UserId, new MessagesManager());
            var campaign = Get(coordinator.GetPublicationDetails("p1", requestUuid))
                          .CreatePublication(TriggerType.Investigation, MappingServicesFactory.CreateModelsMapper().MapPublicationFromDefinitionDto).Value;
            var looks = new Looks();

            // ProcessBranding gives an empty option because the branding is rejected, not because
            // no reply came; Get would throw on a timeout.
            Assert.False(Get(new BrandingLoader(coordinator, looks, new BrandingFactory()).ProcessBranding(campaign)).HasValue);
            // The branding request is the last message written, after the details request.
            var request = pipe.Written.Last();
            Assert.Equal(("branding_request", "b1"), (request.Header.Deserialize<Header>().Type, request.Payload.Deserialize<BrandingRequest>().BrandingUuid));
            // Zero means neither SetBranding nor SetDefaultDesign was called, so the default look
            // stays.
            Assert.Equal(0, looks.Changes);
        }

        /// <summary>
        /// Counts the changes of look, starting on the default one (the real provider's default loads a WPF resource).
        /// </summary>
        private class Looks : IBrandingProvider
        {
            /// <summary>
            /// Incremented by both setters without synchronization.
            /// </summary>
            public int Changes;
            /// <summary>
            /// The accessors drop every handler, so BrandingChanged is never raised.
            /// </summary>
            public event EventHandler<BrandingChangedEventArgs> BrandingChanged { add { } remove { } }
            public Branding Branding => null;
            public void SetBranding(Branding branding) => Changes++;
            public void SetDefaultDesign() => Changes++;
            /// <summary>
            /// Always reports that no branding could be set from uuid and hash.
            /// </summary>
            public bool TrySetBranding(string brandingUuid, string hash) => false;
        }
    }
}
