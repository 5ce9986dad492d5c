/*
 * Two states, emitted by CreateUserAvailabilityPeriodsObservable only when they change.
 */
namespace Meltalia.Tray.Utils.Availability
{
    public enum UserAvailability
    {
        Available,

        Unavailable
    }
}
