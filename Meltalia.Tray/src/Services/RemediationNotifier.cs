/*
 * Registers the remediation notifier as one shared instance that resolves under both its interface
 * and its own type. All its behavior comes from the taskbar icon base class, to which the
 * constructor passes every dependency unchanged.
 */
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Domain.FeatureToggles;
using Meltalia.Tray.Domain.Services.Interfaces;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Utils.Autofac;

namespace Meltalia.Tray.Services
{
    [RegisterAs(new[] { typeof(IRemediationNotifier), typeof(RemediationNotifier) }, IsSingleton = true)]
    class RemediationNotifier : TaskbarIconNotifier, IRemediationNotifier
    {
        public RemediationNotifier(ITrayIcon trayIcon, IRemediationPopupActivator activator, ITranslatableResourcesProvider translatableResourcesProvider, IPublicationsFeed publicationsFeed, IFeatureToggles featureToggles) : base(trayIcon, activator, translatableResourcesProvider, publicationsFeed, featureToggles)
        {
        }
    }
}
