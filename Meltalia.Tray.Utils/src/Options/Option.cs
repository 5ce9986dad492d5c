using System;
using System.Diagnostics;

namespace Meltalia.Tray.Utils.Options
{
    /// <summary>
    ///     A helper to create <see cref="Option{TValue}"/>.
    ///     While creating an <see cref="Option{TValue}"/> with <code>new Option{TValue}(...)</code> is possible,
    ///     it requires specifying the generic argument. 
    /// </summary>
    public static class Option
    {
        /// <summary>
        ///     Encapsulates a value that might not exist.
        /// </summary>
        /// <param name="value">The value to encapsulate.</param>
        [DebuggerStepThrough]
        public static Option<T> FromValue<T>(T value)
        {
            // Value types always count as present, so 0 or false is a value, not empty. A null
            // Nullable<T> boxes to null, fails this test and becomes empty below.
            if (value is ValueType)
            {
                return new Option<T>(true, value);
            }

            return value != null
                ? new Option<T>(true, value)
                : Empty<T>();
        }

        /// <summary>
        ///     Helper to clearly convert a value to empty.
        /// </summary>
        [DebuggerStepThrough]
        public static Option<T> OnlyIf<T>(bool condition, Func<T> value)
        {
            if (!condition)
            {
                return Empty<T>();
            }

            // The factory runs only when condition holds, and a null result still gives an empty
            // option.
            return value().AsOption();
        }

        /// <summary>
        ///     Create an empty <see cref="Option{TValue}"/>.
        /// </summary>
        [DebuggerStepThrough]
        public static Option<T> Empty<T>() 
            => new Option<T>(false, default);
    }
}
