/*
 * Immutable value types for tray branding. Branding holds an identity, hash, theme, accent colour,
 * logo bytes and a lightning flag, plus a Default instance built from the constants and the
 * bundled logo. BrandingChangedEventArgs carries a Branding to event handlers, and BrandingInfo
 * carries only the uuid and hash.
 */
using System;
using Meltalia.Tray.Data.Dto.Publications;

namespace Meltalia.Tray.Domain.Branding
{
    public class Branding
    {
        private const string DefaultUuid = "";
        private const string DefaultHash = "";
        private const string DefaultAccentColor = "#1046A8";
        private const string DefaultTheme = "light";
        private const TrayDesign DefaultDesign = TrayDesign.Launchpad;

        /// <summary>
        /// isLightning is true when omitted, but Default passes false explicitly, so a Branding
        /// built without that argument differs from Default on this flag.
        /// </summary>
        public Branding(string uuid, string hash, string theme, string accentColor, byte[] logo, bool isLightning = true)
        {
            Uuid = uuid;
            Hash = hash;
            Theme = theme;
            AccentColor = accentColor;
            Logo = logo;
            IsLightning = isLightning;
        }

        public string Uuid { get; }

        public string Hash { get; }

        public string Theme { get; }

        public string AccentColor { get; }

        public byte[] Logo { get; }

        public bool IsLightning { get; }

        // Default.Hash = "" means uninitialized value
        public static Branding Default { get; } = new Branding(DefaultUuid, DefaultHash, DefaultTheme, DefaultAccentColor, new MeltaliaLogoProvider().Logo, false);
    }

    public class BrandingChangedEventArgs : EventArgs
    {
        public BrandingChangedEventArgs(Branding branding)
        {
            Branding = branding;
        }

        public Branding Branding { get; }
    }

    public class BrandingInfo
    {
        public BrandingInfo(string uuid, string hash)
        {
            Uuid = uuid;
            Hash = hash;
        }

        public string Uuid { get; }

        public string Hash { get; }
    }
}
