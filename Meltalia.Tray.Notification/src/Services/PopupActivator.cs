/*
 * Turns the user's reactions to a notification popup into feed responses, and shows the popup
 * through the tray icon. Postponed and Declined responses go straight to the feed. The notified
 * path first records the view with the do-not-disturb helper. It then sets Notified unless the
 * publication is already VerifiedAccepted or already has answers.
 */
using System.Linq;
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Domain.Prioritizer;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Utils.Autofac;
using NLog;

namespace Meltalia.Tray.Notification.Services
{
    [RegisterAsImplementedInterfaces(IsSingleton = true)]
    internal class PopupActivator : IPopupActivator
    {
        private readonly IPublicationsFeed feed;
        private readonly ITrayIcon trayIcon;
        private readonly IDoNotDisturbHelper doNotDisturbHelper;

        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        public PopupActivator(IPublicationsFeed feed, ITrayIcon trayIcon, IDoNotDisturbHelper doNotDisturbHelper)
        {
            this.feed = feed;
            this.trayIcon = trayIcon;
            this.doNotDisturbHelper = doNotDisturbHelper;
        }

        /// <summary>
        /// The publication is only logged here, because the tray icon opens the popup without it.
        /// </summary>
        public void ShowPopupWithOptionalPublication(Publication pub)
        {
            log.Debug("Showing popup");
            trayIcon.ShowPopup();
            log.Info($"Showing popup with publication {pub}");
        }

        public void SendPostponedResponse(Publication pub)
        {
            feed.UpdateResponse(pub, Data.Dto.Responses.ResponseStatus.Postponed);
        }

        public void SendNotifiedResponse(Publication pub)
        {
            SendNotified(pub);
        }

        private void SendNotified(Publication pub)
        {
            // The view is recorded before the status check, so it is recorded even when the
            // response stays unchanged.
            doNotDisturbHelper.RegisterPublicationViewed(pub);
            // A publication that is already VerifiedAccepted or already has answers keeps its
            // response. Only otherwise is it set to Notified.
            if (pub.Response.Status == Data.Dto.Responses.ResponseStatus.VerifiedAccepted || !pub.Response.Answers.IsEmpty())
            {
                return;
            }
            feed.UpdateResponse(pub, Data.Dto.Responses.ResponseStatus.Notified);
        }

        public void SendDeclinedResponse(Publication pub)
        {
            feed.UpdateResponse(pub, Data.Dto.Responses.ResponseStatus.Declined);
        }
    }
}
