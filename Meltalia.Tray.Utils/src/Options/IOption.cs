/*
 * Covariant optional-value contract; WhenEmpty takes an action and returns an option.
 */
namespace Meltalia.Tray.Utils.Options
{
    using System;
  
    public interface IOption<out TValue>
    {
        bool HasValue { get; }

        TValue Value { get; }

        IOption<TValue> WhenEmpty(Action action);
    }
}
