namespace Meltalia.Tray.Utils.Animation
{
    using System;
    using System.Linq;
    using System.Reactive.Concurrency;
    using System.Reactive.Linq;

    using Extensions;

    public static class FrameAnimatorOperations
    {
        public static IObservable<T> CreateFramesAnimator<T>(this Frame<T>[] frames, IScheduler scheduler)
        {
            // Rotates the times right by one, so times[i] is the time of the frame before i.
            // Generate waits that long before it emits frame i. For times [a, b, c], this gives
            // [c, a, b].
            var times =
                frames.Select(f => f.Time)
                    .Last()
                    .Append(frames.Select(f => f.Time).SkipLast(1))
                    .ToArray();

            // Begins at index 1 (0 for a single frame) because StartWith emits frame 0 at once. The
            // sequence then wraps forever and never completes.
            return Observable.Generate(
                    1 % frames.Length,
                    _ => true,
                    i => (i + 1) % frames.Length,
                    i => frames[i],
                    i => times[i],
                    scheduler)
                .Select(f => f.Value)
                .StartWith(frames[0].Value);
        }
    }
}
