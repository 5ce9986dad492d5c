/*
 * Turns a periodic availability check into a stream of availability changes. A timer calls the
 * supplied sampler once per period, passing it that period, and a sliding window of the most
 * recent samples decides the state. Only changes are passed on, and the stream never completes.
 */
namespace Meltalia.Tray.Utils.Availability
{
    using System;
    using System.Linq;
    using System.Reactive.Concurrency;
    using System.Reactive.Linq;

    public static class UserAvailabilityOperations
    {
        static IObservable<bool> CreateUserAvailabilityObservable(
            TimeSpan samplingPeriod,
            Func<TimeSpan, bool> isAvailableSample,
            IScheduler scheduler)
        {
            return Observable.Interval(samplingPeriod, scheduler).Select(_ => isAvailableSample(samplingPeriod));
        }

        public static IObservable<UserAvailability> CreateUserAvailabilityPeriodsObservable(
            TimeSpan idleTimeSamplingPeriod,
            int mininumSubsequentAvailableSamplesThreshold,
            Func<TimeSpan, bool> isAvailableSample,
            IScheduler scheduler)
        {
            // Example with threshold 3: samples T,T,F,T,T,T give windows TTF, TFT, FTT, TTT, so
            // Unavailable and then Available are emitted. Nothing is emitted until threshold
            // samples have arrived.
            return
                CreateUserAvailabilityObservable(idleTimeSamplingPeriod, isAvailableSample, scheduler)
                    .Buffer(mininumSubsequentAvailableSamplesThreshold, 1)
                    .Select(availabilityPeriods => availabilityPeriods.All(isAvailable => isAvailable))
                    .Select(isAvailable => isAvailable ? UserAvailability.Available : UserAvailability.Unavailable)
                    .DistinctUntilChanged();
        }
    }
}
