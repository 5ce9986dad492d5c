/*
 * String helpers for case-insensitive enum parsing, optional trimming, shortening with an ellipsis
 * and simple English plurals.
 */
namespace Meltalia.Tray.Utils.Extensions
{
    using System;

    using Meltalia.Tray.Utils.Options;

    public static class StringExtensions
    {
        /// <summary>
        /// Ignores case; Enum.Parse also accepts numeric strings and throws on null or unknown
        /// names.
        /// </summary>
        public static TEnum ParseAsEnum<TEnum>(this string value)
        {
            return (TEnum)Enum.Parse(typeof(TEnum), value, true);
        }

        public static Option<TEnum> ParseAsNullableEnum<TEnum>(this string value)
        {
            TEnum enumValue;
            // Any failure, including null input, gives an empty option instead of an exception.
            try
            {
                enumValue = value.ParseAsEnum<TEnum>();
            }
            catch
            {
                // ignored
                return Option.Empty<TEnum>();
            }

            return enumValue.AsOption();
        }

        /// <summary>
        /// Whitespace-only input trims to an empty string and is filtered out, giving an empty
        /// option.
        /// </summary>
        public static Option<string> TryTrim(this string value)
        {
            return value.AsOption()
                .Select(s => s.Trim())
                .Where(s => !string.IsNullOrEmpty(s));
        }

        public static string Summarize(this string thisRef, int maxLength = 500)
        {
            if (thisRef.Length < maxLength)
            {
                return thisRef;
            }

            // Example: maxLength 500 on a 600-character string keeps 248 characters on each side,
            // giving 499 characters. A string of exactly maxLength characters is also shortened.
            int lengthOneSideOfEllipsis = (int)Math.Floor((maxLength - 3) / 2.0);

            return thisRef.Substring(0, lengthOneSideOfEllipsis) + "..." + thisRef.Substring(thisRef.Length - lengthOneSideOfEllipsis);
        }

        /// <summary>
        /// Appends "s" for every count but 1, so zero and negative counts get the plural.
        /// </summary>
        public static string Pluralize(this string text, long itemsCount)
        {
            return text + (itemsCount == 1 ? string.Empty : "s");
        }

        public static string Pluralize(this string singular, long itemsCount, string plural)
        {
            return itemsCount == 1 ? singular : plural;
        }
    }
}
