/*
 * Chooses the publications loader once, when constructed, from the runtime mode. Preview mode
 * invokes only the preview factory, and every other mode only the coordinator factory. The choice
 * sits in a readonly field, so it is fixed for the instance's lifetime, and
 * StartLoadingPublications forwards to that loader.
 */
using System;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Publication.Services.Interfaces;
using Meltalia.Tray.Utils.Autofac;

namespace Meltalia.Tray.Publication.Services
{
    [RegisterAsImplementedInterfaces(IsSingleton = true)]
    internal class RuntimeSettingsDependentPublicationsLoaderAdapter : IPublicationsLoader
    {
        private readonly IPublicationsLoader loader;

        public RuntimeSettingsDependentPublicationsLoaderAdapter(
            IRuntimeSettings runtimeSettings,
            Func<ICoordinatorPublicationsLoader> createCoordinatorLoader,
            Func<IPreviewPublicationsLoader> createPreviewLoader
        )
        {
            if (runtimeSettings.Mode == RuntimeModes.Preview)
            {
                loader = createPreviewLoader();
            }
            else
            {
                loader = createCoordinatorLoader();
            }
        }

        public void StartLoadingPublications()
        {
            loader.StartLoadingPublications();
        }
    }
}
