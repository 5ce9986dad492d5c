/*
 * Immutable pair of a value and how long it stays current in the frames animator.
 */
namespace Meltalia.Tray.Utils.Animation
{
    using System;

    public class Frame<T>
    {
        public Frame(T value, TimeSpan time)
        {
            Value = value;
            Time = time;
        }

        public T Value { get; }

        public TimeSpan Time { get; }
    }
}
