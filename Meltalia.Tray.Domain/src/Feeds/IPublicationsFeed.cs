/*
 * Contract for a shared hub of observable streams for publication events, together with
 * OnNext-style methods that push values into them. The streams cover the pending list count,
 * selection and display, responses, remediation, notifications and their retries, finished
 * publications and a closed remediation pipe. Producers call the methods and other components
 * subscribe to the matching streams.
 */
using System;
using System.Reactive;
using Meltalia.Tray.Data.Dto.Responses;
using Meltalia.Tray.Domain.Notifications;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Domain.Feeds
{
    public interface IPublicationsFeed
    {
        IObservable<int> PubListCountObservable { get; }
        IObservable<Publication> PublicationSelectedObservable { get; }
        IObservable<Publication> PublicationShownObservable { get; }
        IObservable<Publication> RespondedPublicationsObservable { get; }
        /// <summary>
        /// Remediation values are Options, so an empty value can be emitted when no remediation
        /// publication exists.
        /// </summary>
        IObservable<Option<Publication>> RemediationObservable { get; }
        IObservable<Publication> RespondedRemediationObservable { get; }
        IObservable<Unit> PublicationFinishedObservable { get; }
        IObservable<PublicationNotification> NotificationObservable { get; }
        IObservable<PublicationNotification> RetryNotificationObservable { get; }
        IObservable<Unit> NotificationDisplayedObservable { get; }
        IObservable<Unit> RemediationPipeClosedObservable { get; }
        void OnNextPubListCount(int pubListCount);
        void OnNextSelectedPublication(Publication publication);
        void OnNextResponse(Publication publicationWithResponse);
        void OnNextPublicationShown(Publication publication);
        /// <summary>
        /// Unlike OnNextResponse, this takes the response status as a separate argument.
        /// </summary>
        void UpdateResponse(Publication publication, ResponseStatus status);
        void OnNextRemediation(Option<Publication> publication);
        void OnNextPublicationFinished();
        void OnNextNotification(PublicationNotification notification);
        void OnNextRetryNotification(PublicationNotification notification);
        void OnNextNotificationDisplayed();
        void OnNextRemediationPipeClosed();
    }
}
