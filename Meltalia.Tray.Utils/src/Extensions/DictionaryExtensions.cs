using Meltalia.Tray.Utils.Options;
using System;
using System.Collections.Generic;

namespace Meltalia.Tray.Utils.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Returns value from dictionary given its key if it exists and empty otherwise.
        /// </summary>
        /// <param name="dictionary">Dictionary containing key/value pairs.</param>
        /// <param name="key">Key to test for existence in the dictionary.</param>
        public static Option<TValue> GetOptionalValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) =>
            !dictionary.TryGetValue(key, out var value)
                ? Option.Empty<TValue>()
                : Option.FromValue(value);

        /// <summary>
        /// Returns value from dictionary if it exists and create it if not using given factory method.
        /// </summary>
        /// <param name="dictionary">Dictionary containing key/value pairs.</param>
        /// <param name="key">Key to test for existence in the dictionary.</param>
        /// <param name="valueRetriever">Factory method to retrieve the wanted value if not present.</param>
        /// <returns>The requested value, nether existing or created by the given factory method.</returns>
        public static TValue GetOptionalValueOrRetrieveAndStore<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> valueRetriever) =>
            dictionary
                .GetOptionalValue(key)
                .Select(v => v)
                .ValueOr(() =>
                {
                    // This runs only when the key is missing or maps to null, because FromValue
                    // treats a stored null as empty. The retrieved value then replaces that entry.
                    var v = valueRetriever();
                    // The indexer adds or overwrites, so an existing null entry causes no
                    // duplicate-key exception.
                    dictionary[key] = v;
                    return v;
                });
    }
}
