using System;
using System.Configuration;

namespace Meltalia.Tray.Publication.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// How often the coordinator is asked again for the list of publications.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("00:05:00")]
        public TimeSpan PublicationsRefreshPeriod => (TimeSpan)this["PublicationsRefreshPeriod"];

        /// <summary>
        /// How often the coordinator is asked for a newer customization.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("01:00:00")]
        public TimeSpan CustomizationRequestInterval => (TimeSpan)this["CustomizationRequestInterval"];
    }
}
