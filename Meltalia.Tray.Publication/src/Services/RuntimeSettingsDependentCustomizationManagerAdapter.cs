/*
 * Chooses the customization manager once, when constructed, from the runtime mode. Preview mode
 * invokes only the preview factory, and every other mode only the coordinator factory. The choice
 * sits in a readonly field, so it is fixed for the instance's lifetime, and Start forwards to that
 * manager.
 */
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Publication.Services.Interfaces;
using Meltalia.Tray.Utils.Autofac;
using System;

namespace Meltalia.Tray.Publication.Services
{
    [RegisterAsImplementedInterfaces(IsSingleton = true)]
    internal class RuntimeSettingsDependentCustomizationManagerAdapter : ICustomizationManager
    {
        private readonly ICustomizationManager manager;

        public RuntimeSettingsDependentCustomizationManagerAdapter(
            IRuntimeSettings runtimeSettings,
            Func<ICoordinatorCustomizationManager> createCoordinatorManager,
            Func<IPreviewCustomizationManager> createPreviewManager

        )
        {
            if (runtimeSettings.Mode == RuntimeModes.Preview)
            {
                manager = createPreviewManager();
            }
            else
            {
                manager = createCoordinatorManager();
            }
        }

        public void Start()
        {
            manager.Start();
        }
    }
}
