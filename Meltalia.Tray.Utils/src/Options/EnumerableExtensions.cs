using System;
using System.Collections.Generic;
using System.Linq;

namespace Meltalia.Tray.Utils.Options
{
    /// <summary>
    /// Extensions methods for <see cref="IEnumerable{T}"/>.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Return an option with the first element, or <see cref="IOption{TValue}.IsEmpty"/> option if the sequence contains no elements.
        /// </summary>
        public static Option<TItem> FirstAsOption<TItem>(this IEnumerable<TItem> elements)
        {
            // At most one element is read, so infinite or expensive sequences are fine here.
            using var enumerator = elements.GetEnumerator();
            if (enumerator.MoveNext())
            {
                // Built directly rather than through AsOption, so a null or default first element
                // still counts as a value. SingleAsOption behaves differently on this point.
                return new Option<TItem>(true, enumerator.Current);
            }
            return Option.Empty<TItem>();
        }

        /// <summary>
        /// Return the first element in <see cref="IEnumerable"/> that satisfies the <see cref="Func{T, TResult}"/>;
        /// The result is returned as an option, or empty option if no element that satisfies the predicate is found.
        /// </summary>
        public static Option<TElement> FirstAsOption<TElement>(this IEnumerable<TElement> elements, Func<TElement, bool> predicate)
        {
            foreach (TElement element in elements)
            {
                if (predicate(element))
                {
                    return new Option<TElement>(true, element);
                }
            }
            return Option.Empty<TElement>();
        }

        /// <summary>
        ///     Return the last element as an option, or <see cref="IOption{TValue}.IsEmpty"/> option if no element.
        /// </summary>
        public static Option<TItem> LastAsOption<TItem>(this IEnumerable<TItem> elements)
            => elements.Reverse().FirstAsOption();

        /// <summary>
        ///     Return the last element that satisfies the <see cref="Func{T, TResult}"/>
        /// as an option or an <see cref="IOption{TValue}.IsEmpty"/> option if there are no matching elements.
        /// </summary>
        public static Option<TElement> LastAsOption<TElement>(this IEnumerable<TElement> elements, Func<TElement, bool> predicate)
            => elements.Reverse().FirstAsOption(predicate);

        /// <summary>
        /// Return an <see cref="IOption{TValue}"/> whose value is the only element of an enumeration.
        /// </summary>
        public static Option<TItem> SingleAsOption<TItem>(this IEnumerable<TItem> elements)
        {
            if (elements == null)
            {
                throw new ArgumentNullException(nameof(elements));
            }

            // Lists are answered from Count without enumerating. Zero elements, or two or more,
            // give an empty option rather than an exception.
            if (elements is IList<TItem> list)
            {
                return list.Count != 1
                    ? Option.Empty<TItem>()
                    : list[0].AsOption();
            }
            // Other sequences are read at most two elements deep.
            using var enumerator = elements.GetEnumerator();
            if (!enumerator.MoveNext())
            {
                return Option.Empty<TItem>();
            }

            // AsOption turns a null sole element into an empty option.
            var element = enumerator.Current.AsOption();
            return enumerator.MoveNext()
                ? Option.Empty<TItem>()
                : element;
        }

        /// <summary>
        /// Return an <see cref="IOption{TValue}"/> whose value is the only element of an enumeration
        /// that matches the <paramref name="predicate"/>.
        /// </summary>
        public static Option<TItem> SingleAsOption<TItem>(this IEnumerable<TItem> elements, Func<TItem, bool> predicate)
        {
            // Checked here, before Where is reached, so the exception names this parameter.
            if (elements == null)
            {
                throw new ArgumentNullException(nameof(elements));
            }

            return elements
                .Where(predicate)
                .SingleAsOption();
        }

        /// <summary>
        ///     Elements of <paramref name="elements"/> that have a value.
        /// </summary>
        public static IEnumerable<TResult> SelectWithValue<TSource, TResult>(
            this IEnumerable<TSource> elements,
            Func<TSource, Option<TResult>> selector)
            => elements.Select(selector).SelectWithValue();

        /// <summary>
        ///     Elements of <paramref name="elements"/> that have a value.
        /// </summary>
        public static IEnumerable<TResult> SelectWithValue<TSource, TResult>(
            this IEnumerable<TSource> elements,
            Func<TSource, IOption<TResult>> selector)
            => elements.Select(selector).SelectWithValue();

        /// <summary>
        ///     Elements of <paramref name="elements"/> that have a value.
        /// </summary>
        public static IEnumerable<TResult> SelectWithValue<TSource, TResult>(
            this IEnumerable<TSource> elements,
            Func<TSource, int, IOption<TResult>> selector)
            => elements.Select(selector).SelectWithValue();

        /// <summary>
        ///     Elements of <paramref name="elements"/> that have a value.
        /// </summary>
        public static IEnumerable<TSource> SelectWithValue<TSource>(
            this IEnumerable<Option<TSource>> elements)
            => elements.Where(e => e.HasValue).Select(e => e.Value);

        /// <summary>
        ///     Elements of <paramref name="elements"/> that have a value.
        /// </summary>
        public static IEnumerable<TSource> SelectWithValue<TSource>(
            this IEnumerable<IOption<TSource>> elements)
            => elements.Where(e => e.HasValue).Select(e => e.Value);

        /// <summary>
        ///     Return the element at the given index as an option, or with <see cref="IOption{TValue}.IsEmpty"/> if nothing exist at the given index.
        /// </summary>
        public static Option<TElement> ElementAtAsOption<TElement>(this IEnumerable<TElement> elements, int index) where TElement : class
            => elements
                .ElementAtOrDefault(index)
                .AsOption();

        /// <summary>
        /// Get the next element in given collection which is after the given one based on defined sort order.
        /// In case if there is no next or we don't find the given element for some reason the first one is chosen.
        ///
        /// Defining sorting order is done by using the key selector and a compare function on resulting keys.
        /// Additionally <paramref name="areEqual"/> is used to be able to identify the given element as well as be able
        /// to skips duplicates from the given collection.
        /// </summary>
        public static Option<TElement> GetNextElementInSortOrderOrFirst<TElement, TKey>(
            this IEnumerable<TElement> elements, TElement element, Func<TElement, TKey> keySelector,
            Func<TKey, TKey, int> compare, Func<TElement, TElement, bool> areEqual)
        {
            // The given element's key is computed once, and the element need not belong to the
            // collection.
            var elementKey = keySelector(element);

            // Every element that areEqual matches to the given one is dropped, duplicates
            // included. Sorting uses the default comparer of TKey, while compare only decides
            // which keys count as after.
            var orderedElements = elements
                .Select(someElement => new { someElement, key = keySelector(someElement) })
                .Where(a => !areEqual(a.someElement, element))
                .OrderBy(a => a.key)
                .Select(a => new { element = a.someElement, key = a.key })
                .ToList();

            // Example with keys 1, 3, 5: given key 3 returns key 5, and given key 4 (not present)
            // also returns 5. Given key 5, nothing is greater, so it wraps to key 1. Elements
            // whose key compares equal to the given key but are not areEqual are never picked as
            // next. If nothing remains after filtering, the result is empty.
            return orderedElements
                .Where(someElement => compare(someElement.key, elementKey) > 0)
                .Select(someElement => someElement.element)
                .FirstAsOption()
                .OrElse(orderedElements
                    .Select(el => el.element)
                    .FirstAsOption()
                );
        }
    }
}
