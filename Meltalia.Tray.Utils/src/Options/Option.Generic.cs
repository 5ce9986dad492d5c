using System;
using System.Diagnostics;
using JetBrains.Annotations;

namespace Meltalia.Tray.Utils.Options
{
    /// <summary>
    /// It's an implementation of the option type inspired from FSharp.Option. Option are very handy when it comes to avoid null reference
    /// exception. This pattern was popularized by the functional programming paradigm. This structure is value type.
    /// </summary>
    /// <typeparam name="TValue">Hold any value. Be careful with value types which have a high memory footprint.</typeparam>
    [PublicAPI]
    public struct Option<TValue> : IOption<TValue>
    {
        /// <summary>
        /// Because this is a struct, default(Option&lt;TValue&gt;) is an empty option whose stored
        /// value is default(TValue).
        /// </summary>
        private readonly TValue value;

        [DebuggerStepThrough]
        public Option(bool hasValue, TValue value) : this()
        {
            HasValue = hasValue;
            this.value = value;

        }

        public bool HasValue { get; private set; }

        /// <exception cref="InvalidOperationException">Thrown if this option is an empty option.</exception>
        public TValue Value
        {
            get
            {
                // Members of this type check HasValue before reading Value, so they never reach
                // this throw.
                if (!HasValue) { throw new InvalidOperationException("Cannot retrieve the value of an option without value."); }
                return value;
            }
        }

        /// <summary>
        /// If the option has a value, then <paramref name="action"/> will be executed using the option's value as parameter.
        /// If the option has not a value, then nothing's done.
        /// </summary>
        /// <param name="action">Does not allow instruction that are changing the program's state. In such a functional pattern, side effects
        /// are forbidden.</param>
        [DebuggerStepThrough]
        public IOption<TValue> WhenHasValue(Action<TValue> action)
        {
            if (HasValue) { action(Value); }
            // Returning the struct through the interface boxes a copy, so later changes to this
            // instance are not seen through the result.
            return this;
        }

        /// <summary>
        /// If the option is empty a <paramref name="action"/> can be executed.
        /// </summary>
        [DebuggerStepThrough]
        public IOption<TValue> WhenEmpty(Action action)
        {
            if (!HasValue) { action(); }
            return this;
        }

        /// <summary>
        /// Same as WhenHasValue but returns the struct itself, so chaining stays on
        /// Option&lt;TValue&gt; without boxing.
        /// </summary>
        [DebuggerStepThrough]
        public Option<TValue> Do(Action<TValue> action)
        {
            if (HasValue) { action(Value); }
            return this;
        }

        /// <summary>
        /// It executes the <paramref name="function"/> if and only if the option has a value. In such a case, the option can produce a new
        /// value that derive from the value hold by this option.
        /// </summary>
        [DebuggerStepThrough]
        public Option<TResult> Select<TResult>(Func<TValue, TResult> function)
        {
            return HasValue ? function(Value).AsOption() : Option.Empty<TResult>();
        }

        /// <summary>
        /// Similar to Select. The way to use it is the same except that the returned value must be an option.
        /// </summary>
        [PublicAPI]
        [DebuggerStepThrough]
        public Option<TResult> Select<TResult>(Func<TValue, Option<TResult>> function)
        {
            return HasValue ? function(Value) : Option.Empty<TResult>();
        }

        /// <summary>
        /// Similar to Select. The way to use it is the same except that the returned value must be an IOption.
        /// </summary>
        [PublicAPI]
        [DebuggerStepThrough]
        public IOption<TResult> Select<TResult>(Func<TValue, IOption<TResult>> function)
        {
            return HasValue ? function(Value) : Option.Empty<TResult>();
        }

        /// <summary>
        /// If the option has a value, it returns this value otherwise it returns the evaluation of <code>alternativeValue</code>.
        /// </summary>
        [PublicAPI]
        [DebuggerStepThrough]
        public TValue ValueOr(Func<TValue> alternativeValue)
        {
            return OptionExtensions.ValueOr<TValue>(this, alternativeValue);
        }

        /// <summary>
        /// If the option has a value, it returns this value otherwise it returns <code>alternativeValue</code>.
        /// </summary>
        [DebuggerStepThrough]
        public TValue ValueOr(TValue alternativeValue)
        {
            return HasValue ? Value : alternativeValue;
        }

        /// <summary>
        /// If the option has a value, it returns this option's value, otherwise it returns an option built by the <paramref name="alternative"/>
        /// function.
        /// </summary>
        [PublicAPI]
        [DebuggerStepThrough]
        public Option<TValue> OrElse(Func<Option<TValue>> alternative)
        {
            return HasValue ? Value.AsOption() : alternative();
        }

        /// <summary>
        /// If the option has a value, it returns this option's value, otherwise it returns <paramref name="alternative"/>.
        /// </summary>
        [DebuggerStepThrough]
        public Option<TValue> OrElse(Option<TValue> alternative)
        {
            return HasValue ? Value.AsOption() : alternative;
        }

        [DebuggerStepThrough]
        public Option<TValue> Where(Func<TValue, bool> predicate)
        {
            // The predicate is only called when a value is present.
            return HasValue && predicate(Value) ? this : Option.Empty<TValue>();
        }

        public bool ValueEquals(TValue thatValue)
        {
            // An empty option never matches, even when thatValue is default(TValue).
            return HasValue && Equals(Value, thatValue);
        }

        [DebuggerStepThrough]
        public IOption<TValue> AsIOption()
        {
            return this;
        }

        public bool Equals(Option<TValue> other)
        {
            // Both the stored field and HasValue must match, so options built with hasValue false
            // but different stored values are not equal.
            return Equals(other.value, value) && other.HasValue.Equals(HasValue);
        }

        public bool Equals(Option<TValue> other, Func<TValue, TValue, bool> valueEquals)
        {
            // Lambdas inside a struct cannot capture this, so the field is copied to a local
            // first.
            var theValue = value;
            // When both options are empty, valueEquals is never called.
            return other.HasValue.Equals(HasValue) && other.Select(v => valueEquals(v, theValue)).ValueOrTrue();
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) { return false; }
            return obj is Option<TValue> && Equals((Option<TValue>) obj);
        }

        public override int GetHashCode()
        {
            // The multiplication may overflow; unchecked keeps it wrapping instead of throwing in
            // checked builds.
            unchecked
            {

                // A default value hashes to 0 without calling GetHashCode, which would throw on
                // null. Example: a null value with HasValue true gives (0 * 397) ^ 1 = 1.
                var current = Equals(value, default(TValue)) ? 0 : value.GetHashCode();

                return (current * 397) ^ HasValue.GetHashCode();
            }
        }

        public override string ToString()
        {
            return HasValue ? $"Option of {value}" : "Empty option";
        }

        /// <summary>
        /// Delegates to Equals(Option&lt;TValue&gt;), so the same field-and-flag rule applies.
        /// </summary>
        public static bool operator ==(Option<TValue> o1, Option<TValue> o2)
        {
            return o1.Equals(o2);
        }

        public static bool operator !=(Option<TValue> o1, Option<TValue> o2)
        {
            return !(o1 == o2);
        }


    }

}
