/*
 * Builds a new customization from the given one, field by field, and falls back to the default
 * value for any part that fails validation. Theme and button colour are checked as a pair and each
 * period on its own. Logos pass through unchecked, and a null hash becomes string.Empty.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using NLog;
using Meltalia.Tray.Domain.Publications;

namespace Meltalia.Tray.Domain.Customization
{
    /// <summary>
    /// Performs sanitization on the fields of a <see cref="Publications.Customization"/> object.
    /// If a field of the original object is invalid, the default value will be set on the sanitized 
    /// object instead.
    /// </summary>
    public static class CustomizationSanitizer
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Themes are matched exactly and case-sensitively, so "Dark" or "LIGHT" fall back to the
        /// default theme.
        /// </summary>
        private static readonly List<string> ValidThemes = new List<string> { "light", "dark" };

        /// <summary>
        /// The argument must not be null, since its properties are read without a check. Example:
        /// theme "dark" with colour "#12ab34" keeps both, while "dark" with "blue" resets both to
        /// the defaults.
        /// </summary>
        public static Publications.Customization Sanitize(this Publications.Customization customization)
        {
            var theme = Publications.Customization.Default.Theme;
            var buttonBackgroundColour = Publications.Customization.Default.ButtonBackgroundColour;

            // Invalid theme and colour always go together, they are never set independently on the server
            if (ValidThemes.Contains(customization.Theme) && customization.ButtonBackgroundColour.IsValidColor())
            {
                theme = customization.Theme;
                buttonBackgroundColour = customization.ButtonBackgroundColour;
            }

            var doNotDisturbPeriod = Publications.Customization.Default.DoNotDisturbPeriod;
            if (customization.DoNotDisturbPeriod.IsValidPeriod())
            {
                doNotDisturbPeriod = customization.DoNotDisturbPeriod;
            }

            log.Info("doNotDisturbPeriod is {sanitizedDoNotDisturbPeriod}", doNotDisturbPeriod);

            var nonNegotiableProtectionPeriod = Publications.Customization.Default.NonNegotiableProtectionPeriod;
            if (customization.NonNegotiableProtectionPeriod.IsValidPeriod())
            {
                nonNegotiableProtectionPeriod = customization.NonNegotiableProtectionPeriod;
            }

            log.Info("nonNegotiableProtectionPeriod is {sanitizedNonNegotiableProtectionPeriod}", nonNegotiableProtectionPeriod);

            var hash = customization.Hash ?? string.Empty;

            return new Publications.Customization(theme, buttonBackgroundColour, customization.Logo, doNotDisturbPeriod, nonNegotiableProtectionPeriod, customization.FinalLogo, hash);

        }

        /// <summary>
        /// Accepts only '#' followed by exactly six hex digits in either case, so "#FFF",
        /// "#FFFFFFFF" and null are rejected.
        /// </summary>
        private static bool IsValidColor(this string color) => color != null && Regex.IsMatch(color, "^#[0-9a-fA-F]{6}$");

        /// <summary>
        /// Zero and negative durations count as invalid, so they are replaced by the default
        /// period.
        /// </summary>
        private static bool IsValidPeriod(this TimeSpan period) => period > TimeSpan.Zero;
    }
}
