using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Meltalia.Tray.Utils;
using Meltalia.Tray.Utils.Registry;
using Meltalia.Tray.Utils.Rx;
using Xunit;
using Ext = Meltalia.Tray.Utils.ObservableExtensions;

namespace ValroDor.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void RoutedValueEndsTheRequestWaitingForItsIdAndUnclaimedValuesGoAside()
        {
            var router = new IdentifiableValuesRouter<string>();
            var replies = new List<string>();
            var unclaimed = new List<string>();
            var completed = false;
            router.ValuesWithoutSubscribers.Subscribe(unclaimed.Add);
            router.SubscribeTo("1").Subscribe(replies.Add, () => completed = true);

            router.OnNext("1:reply", v => v.Split(':')[0]);
            router.OnNext("1:again", v => v.Split(':')[0]);
            router.OnNext("2:bye", v => v.Split(':')[0]);

            Assert.Equal(new[] { "1:reply" }, replies);
            Assert.True(completed);
            Assert.Equal(new[] { "1:again", "2:bye" }, unclaimed);
        }

        [Theory]
        [InlineData(true, 3, 3)]   // retried after 1 s and 2 s more, then the third failure ends it
        [InlineData(false, 1, 0)]  // an error the predicate refuses ends it at once
        public void RequestIsRetriedWithBackoffUntilItsCount(bool retryable, int expectedAttempts, int expectedEndSeconds)
        {
            var scheduler = new HistoricalScheduler();
            var start = scheduler.Now;
            var attempts = 0;
            DateTimeOffset? failedAt = null;
            Observable.Defer(() =>
                      {
                          attempts++;
                          return Observable.Throw<int>(new TimeoutException());
                      })
                      .RetryWithBackoffStrategy(3, Ext.CreateExponentialBackoffStrategyWithMax(TimeSpan.FromSeconds(20)), e => retryable, scheduler)
                      .Subscribe(_ => { }, e => failedAt = scheduler.Now);

            scheduler.AdvanceBy(TimeSpan.FromMinutes(1));

            Assert.Equal(expectedAttempts, attempts);
            Assert.Equal(start + TimeSpan.FromSeconds(expectedEndSeconds), failedAt);
        }

        [Fact]
        public void BackoffGrowsUpToItsCap()
        {
            var strategy = Ext.CreateExponentialBackoffStrategyWithMax(TimeSpan.FromSeconds(20));
            Assert.Equal(new[] { 1.0, 2, 4, 8, 16, 20, 20 }, new[] { 0, 1, 2, 3, 4, 5, 30 }.Select(n => strategy(n).TotalSeconds));
        }

        [Fact]
        public void StoredValueReadsBackFromTheTrayKey()
        {
            var name = "test-" + Guid.NewGuid();
            using (var key = RegistryKeyAccess.CreateOrOpenCurrentUserTrayKey().Value)
            {
                key.StoreLongValue(name, 1234567890123L);
                Assert.Equal(1234567890123L, key.GetOptionalValue<long>(name).Value);
                key.DeleteOptionalValue(name);
                Assert.False(key.GetOptionalValue<long>(name).HasValue);
            }
        }
    }
}
