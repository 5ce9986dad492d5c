using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Meltalia.Tray.Utils.Options
{
    /// <summary>
    /// Provide functional interface for <see cref="Option{TValue}"/>
    /// </summary>
    public static class OptionExtensions
    {
        /// <summary>
        /// Wrap an instance in a <see cref="Option{TValue}"/>.
        /// </summary>
        /// <param name="obj">The object to wrap into an option.</param>
        [DebuggerStepThrough]
        public static Option<TObject> As<TObject>(this object obj) where TObject : class 
            => (obj as TObject).AsOption();

        /// <summary>
        /// Wrap a value in an <see cref="Option{TValue}"/>.
        /// </summary>
        [DebuggerStepThrough]
        public static Option<TObject> AsOption<TObject>(this TObject obj) 
            => Option.FromValue(obj);

        /// <summary>
        /// Test if an option has a value.
        /// </summary>
        [DebuggerStepThrough]
        public static bool IsEmpty<TValue>(this Option<TValue> option) 
            => !option.HasValue;

        /// <summary>
        /// Test if an option has a value.
        /// </summary>
        [DebuggerStepThrough]
        public static bool IsEmpty<TValue>(this IOption<TValue> option) 
            => !option.HasValue;

        /// <summary>
        /// Return the option value or an alternative one.
        /// </summary>
        [DebuggerStepThrough]
        public static TValue ValueOr<TValue>(this IOption<TValue> option, TValue alternativeValue) 
            => option.HasValue ? option.Value : alternativeValue;
        
        /// <summary>
        /// Return the option value or an alternative one given by a function.
        /// </summary>
        [DebuggerStepThrough]
        public static TValue ValueOr<TValue>(this IOption<TValue> option, Func<TValue> alternativeValue) 
            => option.HasValue ? option.Value : alternativeValue();

        /// <summary>
        /// Return the option value or <see cref="TValue"/> default value (e.g. <code>null</code> for classes).
        /// </summary>
        [DebuggerStepThrough]
        public static TValue ValueOrNull<TValue>(this IOption<TValue> option) where TValue : class 
            => option.HasValue ? option.Value : null;

        /// <summary>
        /// Return the this option or return an alternative option given by <see cref="Func{TResult}"/>.
        /// </summary>
        [DebuggerStepThrough]
        public static IOption<TValue> OrElse<TValue>(this IOption<TValue> option, Func<IOption<TValue>> optionFactory) where TValue : class 
            => option.HasValue ? option : optionFactory();

        /// <summary>
        /// Return the this option only if it satisfies the <see cref="Func{TResult}"/>, otherwise return an Empty one. 
        /// </summary>
        [DebuggerStepThrough]
        public static IOption<TValue> Where<TValue>(this IOption<TValue> option, Func<TValue, bool> predicate)
        {
            // This short-circuits, so predicate never sees the value of an empty option. A passing
            // option is returned as the same instance.
            if (!option.HasValue || !predicate(option.Value))
            {
                return Option.Empty<TValue>();
            }
            
            return option;
        }

        /// <summary>
        /// Return the option value or <code>false</code> if it doesn't have a value.
        /// </summary>
        [DebuggerStepThrough]
        public static bool ValueOrFalse(this IOption<bool> option) => option.HasValue && option.Value;

        /// <summary>
        /// Return the option value or <code>true</code> if it doesn't have a value.
        /// </summary>
        [DebuggerStepThrough]
        public static bool ValueOrTrue(this IOption<bool> option) 
            => !option.HasValue || option.Value;

        /// <summary>
        /// Convert an <see cref="Option{TValue}"/> into an enumerable.
        /// </summary>
        [DebuggerStepThrough]
        public static IEnumerable<TValue> ToEnumerable<TValue>(this IOption<TValue> option) 
            => option.HasValue
                ? EnumerableEx.Return(option.Value)
                : Enumerable.Empty<TValue>();
        
        /// <summary>
        ///     Return an enumerable as whole or return an empty one.
        /// </summary>
        /// <param name="option">The option containing the enumerable.</param>
        [DebuggerStepThrough]
        public static IEnumerable<TValue> ValueOrEmpty<TValue>(this IOption<IEnumerable<TValue>> option) 
            => option.HasValue
                ? option.Value
                : Enumerable.Empty<TValue>();
        
        /// <summary>
        ///     Return an array as whole or return an empty one.
        /// </summary>
        /// <param name="option">The option containing the array.</param>
        [DebuggerStepThrough]
        public static TValue[] ValueOrEmpty<TValue>(this IOption<TValue[]> option) 
            => option.HasValue
                ? option.Value
                : new TValue[] { };

        /// <summary>
        /// Return a string or empty as whole or return an empty one.
        /// </summary>
        [DebuggerStepThrough]
        public static string ValueOrEmptyString(this IOption<string> option) 
            => option.ValueOr(() => string.Empty);

        /// <summary>
        /// Return an option with value or an empty option if the value does not satisfy the given condition.
        /// </summary>
        [DebuggerStepThrough]
        public static Option<TValue> OnlyIf<TValue>(this TValue value, bool condition)
            => condition ? value.AsOption() : Option.Empty<TValue>();

        /// <summary>
        /// Return this instance or an empty option if the condition is not valid.
        /// </summary>
        [DebuggerStepThrough]
        public static Option<TValue> OnlyIf<TValue>(this Option<TValue> value, bool condition)
            => condition ? value : Option.Empty<TValue>();
        
        /// <summary>
        /// Return an option with value or an empty option if the value does not satisfy the given condition.
        /// </summary>
        [DebuggerStepThrough]
        public static Option<TValue> OnlyIf<TValue>(this TValue value, Func<TValue, bool> condition) 
            => condition(value) ? value.AsOption() : Option.Empty<TValue>();

        /// <summary>
        /// Return the value if it has some or thrown an exception otherwise. 
        /// </summary>
        [DebuggerStepThrough]
        public static TValue ValueOrThrow<TValue>(this IOption<TValue> option, Func<Exception> exceptionCreator)
        {
            // The factory is called only when the option is empty, so no exception is built on the
            // normal path.
            if (!option.HasValue)
            {
                throw exceptionCreator();
            }
            
            return option.Value;
        }

        /// <summary>
        /// If the <see cref="Option{TValue}"/> is empty, it creates a log with the given message.
        /// </summary>
        /// <param name="logAction">Log action, i.e. 'log.warn'.</param>
        [DebuggerStepThrough]
        public static IOption<TValue> LogWhenEmpty<TValue>(this IOption<TValue> option, Action<object> logAction, string message)
        {
            // Returns the option unchanged, so logging can sit in the middle of a chain. logAction
            // runs only for an empty option.
            if (!option.HasValue)
            {
                logAction(message);
            }

            return option;
        }

        /// <summary>
        /// If the <see cref="Option{TValue}"/> is empty, it creates a log with the given message.
        /// </summary>
        /// <param name="logAction">Log action, i.e. 'log.warn'.</param>
        [DebuggerStepThrough]
        public static Option<TValue> LogWhenEmpty<TValue>(this Option<TValue> option, Action<object> logAction, string message)
        {
            // Same as the IOption overload, but it keeps the Option<TValue> type for further
            // chaining.
            if (!option.HasValue)
            {
                logAction(message);
            }

            return option;
        }
    }
}
