using System;

namespace Meltalia.Tray.Utils
{
    public static class Constants
    {
        public static readonly Duration QuestionTransitionDuration = new Duration(TimeSpan.FromMilliseconds(500));

        /// <summary>
        /// A length of time, without the WPF assemblies.
        /// </summary>
        public struct Duration
        {
            public Duration(TimeSpan timeSpan)
            {
                TimeSpan = timeSpan;
            }

            public TimeSpan TimeSpan { get; }
        }
    }
}
