/*
 * Notification repeat rate, written to XML by its lowercase XmlEnum text; member order sets the
 * underlying values 0 to 4.
 */
using System.Xml.Serialization;

namespace Meltalia.Tray.Data.Dto.Publications
{
    public enum NotificationFrequency
    {
        [XmlEnum("bidaily")]
        BiDaily,

        [XmlEnum("daily")]
        Daily,

        [XmlEnum("biweekly")]
        BiWeekly,

        [XmlEnum("weekly")]
        Weekly,

        [XmlEnum("minutely")]
        Minutely
    }
}
