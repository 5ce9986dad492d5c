/*
 * Turns a branding payload from the coordinator, or one being previewed, into a validated
 * Branding, and returns an empty Option with a logged error when any check fails. Both public
 * overloads lead to one private method. The response overload rejects a null Branding and passes
 * on the response's hash, while the preview overload uses the fixed hash "preview". Checks run in
 * this order: non-empty hash, syntax version, non-empty UUID, accent color, then a comma-separated
 * logo whose second part must decode from Base64. A passing branding keeps the default theme.
 */
using System;
using System.Text.RegularExpressions;
using Meltalia.Tray.Data.Dto;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Utils.Extensions;
using Meltalia.Tray.Utils.Options;
using NLog;
using BrandingResource = Meltalia.Tray.Domain.Branding.Branding;

namespace Meltalia.Tray.Domain.Branding
{
    public class BrandingFactory : IBrandingFactory
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        public Option<BrandingResource> CreateAndValidateBranding(BrandingResponse brandingResponse)
        {
            if (brandingResponse.Branding == null)
            {
                log.Error("Invalid branding (empty)");
                return Option.Empty<BrandingResource>();
            }

            return CreateAndValidateBranding(brandingResponse.Branding, brandingResponse.BrandingHash);
        }

        public Option<BrandingResource> CreateAndValidateBranding(EngageBranding engageBranding) =>
            CreateAndValidateBranding(engageBranding, "preview");

        /// <summary>
        /// Each check returns at the first failure, so the log shows only the first problem found.
        /// </summary>
        private Option<BrandingResource> CreateAndValidateBranding(EngageBranding engageBranding, string brandingHash)
        {
            if (string.IsNullOrEmpty(brandingHash))
            {
                log.Error("Invalid branding hash");
                return Option.Empty<BrandingResource>();
            }

            // Exact equality is required, so an older version and a newer version are both
            // rejected.
            if (engageBranding.SyntaxVersion != CurrentSyntaxVersions.BrandingCurrentSyntaxVersion)
            {
                log.Error(
                    "Invalid branding syntax version: {engageBranding.SyntaxVersion} (expecting {CurrentSyntaxVersions.BrandingCurrentSyntaxVersion})",
                    engageBranding.SyntaxVersion,
                    CurrentSyntaxVersions.BrandingCurrentSyntaxVersion);
                return Option.Empty<BrandingResource>();
            }

            if (string.IsNullOrEmpty(engageBranding.Uuid))
            {
                log.Error("Invalid branding UUID");
                return Option.Empty<BrandingResource>();
            }

            if (!IsValidColor(engageBranding.AccentColor))
            {
                log.Error("Invalid branding AccentColor: {AccentColor}", engageBranding.AccentColor);
                return Option.Empty<BrandingResource>();
            }

            // The split must give exactly two tokens and only the second is decoded, so a logo
            // with no comma or with two commas fails here.
            var tokens = engageBranding.Logo.Split(',');
            if (tokens.Length != 2)
            {
                log.Error("Invalid branding Logo URI: {Logo}", engageBranding.Logo);
                return Option.Empty<BrandingResource>();
            }
            
            byte[] logo;
            try
            {
                // Any decoding exception is caught below and reported as a bad encoding, not
                // thrown to the caller.
                logo = Convert.FromBase64String(tokens[1]);
            }
            catch
            {
                log.Error("Invalid branding Logo encoding: {encoding}", tokens[1]);
                return Option.Empty<BrandingResource>();
            }

            return new BrandingResource(engageBranding.Uuid, brandingHash, BrandingResource.Default.Theme,
                                       engageBranding.AccentColor, logo, true).AsOption();
        }

        /// <summary>
        /// A null color returns false before the regex runs; the pattern needs "#" plus exactly six
        /// hex digits, so "#1A2b3C" passes but "#FFF" and "1A2B3C" fail.
        /// </summary>
        private static bool IsValidColor(string color) => color != null && Regex.IsMatch(color, "^#[0-9a-fA-F]{6}$");
    }
}
