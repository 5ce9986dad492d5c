/*
 * Runs two reactive helpers under virtual time: a retry with capped exponential backoff, and a
 * frame animator. Each test advances a `HistoricalScheduler` past every delay, then checks counts
 * and the virtual time at which the stream ended.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Meltalia.Tray.Utils;
using Meltalia.Tray.Utils.Animation;
using Xunit;
using Ext = Meltalia.Tray.Utils.ObservableExtensions;

namespace ValroDor.Tests
{
    public class UtilsTests
    {
        [Theory]
        [InlineData(true, 4, 6)]   // retried after 1 s, 2 s and 3 s (the cap, not 4 s) more, then the fourth failure ends it
        [InlineData(false, 1, 0)]  // an error the predicate refuses ends it at once
        public void RequestIsRetriedWithBackoffUntilItsCount(bool retryable, int expectedAttempts, int expectedEndSeconds)
        {
            var scheduler = new HistoricalScheduler();
            var start = scheduler.Now;
            var attempts = 0;
            DateTimeOffset? failedAt = null;
            // Each subscription counts one attempt and fails at once, so the attempt count shows
            // how many times the retry resubscribed.
            Observable.Defer(() =>
                      {
                          attempts++;
                          return Observable.Throw<int>(new TimeoutException());
                      })
                      .RetryWithBackoffStrategy(4, Ext.CreateExponentialBackoffStrategyWithMax(TimeSpan.FromSeconds(3)), e => retryable, scheduler)
                      .Subscribe(_ => { }, e => failedAt = scheduler.Now);

            // One minute covers all the backoff delays, so every retry has run by the time of the
            // asserts.
            scheduler.AdvanceBy(TimeSpan.FromMinutes(1));

            Assert.Equal(expectedAttempts, attempts);
            Assert.Equal(start + TimeSpan.FromSeconds(expectedEndSeconds), failedAt);
        }

        [Fact]
        public void AnimatorOfOneFrameShowsItAgainEachTime()
        {
            var scheduler = new HistoricalScheduler();
            var shown = 0;
            Exception failure = null;
            // A single one-second frame is shown at once and again each second, so two seconds of
            // virtual time give 3 shows and no error.
            new[] { new Frame<string>("antenna", TimeSpan.FromSeconds(1)) }.CreateFramesAnimator(scheduler)
                                                                           .Subscribe(_ => shown++, e => failure = e);

            scheduler.AdvanceBy(TimeSpan.FromSeconds(2));

            Assert.Equal((3, null), (shown, failure));
        }
    }
}
