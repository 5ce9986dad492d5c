using System;
using Autofac;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using NLog;
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Domain.Notifications;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Utils.Autofac;

namespace Meltalia.Tray.Notification.Startables
{
    [RegisterAsImplementedInterfaces(IsSingleton = true)]
    internal class RemediationNotificationFlow : IStartable, IDisposable
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        private readonly IPublicationsFeed publicationsFeed;
        private readonly IDisposable subscriptions;

        public RemediationNotificationFlow(IRuntimeSettings runtimeSettings, IPublicationsFeed publicationsFeed)
        {
            this.publicationsFeed = publicationsFeed;
            // Outside coordinator mode no subscription is made and subscriptions stays null, which
            // Dispose handles with ?.
            if (runtimeSettings.Mode != RuntimeModes.Coordinator)
            {
                return;
            }

            log.Debug("Setting up remediation notifications flow");

            subscriptions = CreateRemediationSubscription();
        }

        public void Dispose()
        {
            subscriptions?.Dispose();
        }

        public void Start()
        {
        }

        private IDisposable CreateRemediationSubscription()
        {
            // Empty options are skipped. Each publication is marked as coming from remediation,
            // so NotificationsFlow skips the coordinator activity check for it.
            return publicationsFeed.RemediationObservable
                .Where(p => p.HasValue)
                .Select(p => PublicationNotificationFactories.CreateNotification(p.Value, NotificationSource.Remediation))
                .Subscribe(n => publicationsFeed.OnNextNotification(n));
        }
    }
}
