/*
 * Pairs a publication with the time it was last notified; both values are fixed by the constructor
 * and exposed read-only.
 */
namespace Meltalia.Tray.Domain.Notifications {
  using System;
  using Meltalia.Tray.Domain.Publications;

  public class AlreadyNotifiedPublication {
    public AlreadyNotifiedPublication(Publication publication, DateTime lastNotificationTime) {
      Publication = publication;
      LastNotificationTime = lastNotificationTime;
    }

    public Publication Publication { get; }
    public DateTime LastNotificationTime { get; }
  }
}
