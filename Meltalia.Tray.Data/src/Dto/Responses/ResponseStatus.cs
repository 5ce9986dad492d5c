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
        NotificationFailed,

        // The user confirmed the notification
        [XmlEnum("verifiedaccepted")]
        VerifiedAccepted,

        // Another campaign is being shown to the user
        [XmlEnum("campaigninprogress")]
        CampaignInProgress,

        // The user did not respond in time
        [XmlEnum("timeout")]
        Timeout,

        // The campaign could not be shown because of a configuration error
        [XmlEnum("configerror")]
        ConfigError,

        // The campaign could not be retrieved
        [XmlEnum("publicationretrievalfailed")]
        PublicationRetrievalFailed
    }
}
