using NLog;
using Meltalia.Tray.Utils;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Options;
using Meltalia.Tray.Data.Dto.Responses;
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Infrastructure.Services;
using System.Reactive.Subjects;
using System;

namespace Meltalia.Tray.Notification.Services
{
    /// <summary>
    /// Registered as a singleton, so every caller shares one subscription to the feed and one
    /// notion of the active publication.
    /// </summary>
    [RegisterAs(typeof(IRemediationPopupActivator),typeof(RemediationPopupActivator),IsSingleton = true)]
    class RemediationPopupActivator : IRemediationPopupActivator
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        private readonly IPublicationsFeed publicationsFeed;
        private readonly ITrayIcon trayIcon;
        /// <summary>
        /// Starts empty, so until the feed emits, showing the popup and sending responses do
        /// nothing.
        /// </summary>
        private readonly BehaviorSubject<Option<Publication>> activePublication = new BehaviorSubject<Option<Publication>>(Option.Empty<Publication>());

        public RemediationPopupActivator(IPublicationsFeed publicationsFeed, ITrayIcon trayIcon) {
            this.publicationsFeed = publicationsFeed;
            this.trayIcon = trayIcon;

            // The last emitted remediation, including an empty one, replaces the active
            // publication.
            publicationsFeed.RemediationObservable.Subscribe(p => activePublication.OnNext(p));
        }

        public void ShowPopupWithOptionalPublication(Publication pub)
        {
            log.Debug("Showing popup from remediation");
            // The pub argument is ignored; the popup only opens when the feed has supplied a
            // publication.
            activePublication.CurrentValue().WhenHasValue(p => trayIcon.ShowPopup());
        }

        public void SendPostponedResponse(Publication pub)
        {
            // Only a postponed answer also finishes the publication on the feed; declined and
            // notified answers leave it active.
            SendResponseAndFinish(ResponseStatus.Postponed);
        }

        public void SendDeclinedResponse(Publication pub)
        {
            SendResponse(ResponseStatus.Declined);
        }

        public void SendNotifiedResponse(Publication pub)
        {
            SendResponse(ResponseStatus.Notified);
        }

        private void SendResponseAndFinish(ResponseStatus status) {
            SendResponse(status);
            // Runs after the response is sent, even if there was no active publication to report
            // on.
            publicationsFeed.OnNextPublicationFinished();
        }
        private void SendResponse(ResponseStatus status)
        {
            log.Debug("Report remediation response with status: {status}", status);
            activePublication.CurrentValue().WhenHasValue(p => {
                publicationsFeed.UpdateResponse(p, status);
            });
        }
    }
}
