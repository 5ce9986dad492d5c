namespace Meltalia.Tray.Utils.Availability
{
    /// <summary>
    ///     Tells if the user has given any indication about his readiness for receiving notifications.
    /// </summary>
    public interface INotificationReadinessProvider
    {
        /// <summary>
        /// True when the user has shown readiness to receive notifications.
        /// </summary>
        bool IsUserAcceptsNotifications { get; }
    }
}
