/*
 * Builds the notification shown for a publication and keeps it together with that publication and
 * its notification source. Every notification field is read from the publication's definition,
 * except the request id, which comes from the publication itself.
 */
namespace Meltalia.Tray.Domain.Notifications {
  using System;
  using Meltalia.Tray.Domain.Publications;
  using Meltalia.Tray.Utils.Options;

  public class PublicationNotification {
    public PublicationNotification(Notification notification, Publication publication, NotificationSource notificationSource) {
      this.Notification = notification;
      Publication = publication;
      NotificationSource = notificationSource;
    }

    public Notification Notification { get; }
    public Publication Publication { get; }
    public NotificationSource NotificationSource { get; }
  }

  public static class PublicationNotificationFactories {
    public static PublicationNotification CreateNotification(this Publication publication, NotificationSource notificationSource) {
      var emitter = publication.Definition.Emitter;
      // The header joins the emitter's name and title with a comma, so name "A" and title "B" give
      // "A, B". The body is the subject and the footer on separate lines.
      return new PublicationNotification(
        new Notification(
          $"{emitter.Name}, {emitter.Title}",
          publication.Definition.Notification.Subject + Environment.NewLine + publication.Definition.Notification.Footer,
          publication.Definition.Emitter.Picture,
          publication.Definition.Notification.Duration,
          publication.Definition.LanguageIdentifier,
          publication.RequestId.AsOption(),
          publication.Definition.Notification.Skip),
        publication,
        notificationSource);
    }
  }
}
