/*
 * Frequencies at which notifications may repeat, declared from BiDaily through Minutely.
 */
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Domain.Publications
{
    public enum NotificationFrequency
    {
        BiDaily,
        Daily,
        BiWeekly,
        Weekly,
        Minutely
    }
}
