using System.Xml.Serialization;

namespace Meltalia.Tray.Data.Dto.Responses
{
    /// <summary>
    /// Stored as the XmlEnum text; "notificationfailed" has no separator, unlike the member name.
    /// Declined is zero, so an unset status reads as declined.
    /// </summary>
    public enum ResponseStatus
    {
        // The user declined to answer
        [XmlEnum("declined")]
        Declined,

        // All questions have been answered
        [XmlEnum("fully")]
        Fully,

        // The user clicked to answer later
        [XmlEnum("postponed")]
        Postponed,

        // The user has been notified
        [XmlEnum("notified")]
        Notified,

        // The user opened the Tray and clicked 
        [XmlEnum("opened")]
        Opened,

        // The user answered some but not all questions
        [XmlEnum("partially")]
        Partially,

        // The user clicked to answer at a time that doesn't match the schedule - doesn't count towards saturation
        [XmlEnum("delayed")]
        Delayed,

        // The notification could not be shown to the user - doesn't count towards saturation
        [XmlEnum("notificationfailed")]
        NotificationFailed
    }
}
