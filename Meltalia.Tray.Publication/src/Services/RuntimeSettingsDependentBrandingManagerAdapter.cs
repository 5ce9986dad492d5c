/*
 * Picks the branding manager from the runtime mode when constructed. In Preview mode it creates a
 * preview manager through the injected factory and forwards Start to it. In any other mode none is
 * created, the field stays null and Start does nothing.
 */
using System;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Publication.Services.Interfaces;
using Meltalia.Tray.Utils.Autofac;

namespace Meltalia.Tray.Publication.Services
{
    [RegisterAsImplementedInterfaces(IsSingleton = true)]
    internal class RuntimeSettingsDependentBrandingManagerAdapter : IBrandingManager
    {
        private readonly IBrandingManager brandingManager;

        public RuntimeSettingsDependentBrandingManagerAdapter(
            IRuntimeSettings runtimeSettings,
            Func<IPreviewBrandingManager> createPreviewManager
        )
        {
            if (runtimeSettings.Mode == RuntimeModes.Preview)
            {
                brandingManager = createPreviewManager();
            }
        }

        public void Start()
        {
            brandingManager?.Start();
        }
    }
}
