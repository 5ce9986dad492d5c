/*
 * Small LINQ helpers: a negated Any, comma joining, a shortened display list built from the first
 * items of a sequence, and two Append overloads that put one value before or after a sequence by
 * concatenating a one-element array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Meltalia.Tray.Utils.Extensions
{
    public static class EnumerableExtensions
    {

        public static bool None<T>(
            this IEnumerable<T> enumerable,
            Func<T, bool> predicate
        ) => !enumerable.Any(predicate);

        public static string ToCommaString(this IEnumerable<string> enumerable) => string.Join(",", enumerable.ToArray());

        public static string ToItemList(
            this IEnumerable<string> items,
            string andMoreString,
            int maxVisibleCount = 2
        ) {
            if (items.IsEmpty())
            {
                return string.Empty;
            }

            // With items "a","b","c" and the default count of 2, this gives "a,b" and one
            // remaining item, so the result is "a,b " followed by andMoreString; the number left
            // over is never shown.
            var visibleItems = items.Take(maxVisibleCount).ToCommaString();
            var remainingItemsCount = items.Skip(maxVisibleCount).Count();

            return remainingItemsCount > 0
                ? $"{visibleItems} {andMoreString}"
                : visibleItems;
        }

        public static IEnumerable<T> Append<T>(
            this T value,
            IEnumerable<T> enumerable
        ) => new[] { value }.Concat(enumerable);

        public static IEnumerable<T> Append<T>(
            this IEnumerable<T> enumerable,
            T value
        ) => enumerable.Concat(new[] { value });
    }
}
