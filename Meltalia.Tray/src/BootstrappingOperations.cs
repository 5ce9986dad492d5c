/*
 * Chooses what to start from the runtime mode, builds and runs the Prism bootstrapper, and shows
 * error boxes titled with the assembly name. Each path returns an IDisposable so the caller can
 * release what it started.
 */
using System;
using System.Reactive.Disposables;
using System.Reflection;
using System.Windows;
using NLog;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.ModulesProvider;

namespace Meltalia.Tray
{
    public static partial class BootstrappingOperations
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        private static IDisposable BootstrapRuntimeMode(IRuntimeSettings runtimeSettings)
        {
            switch (runtimeSettings.Mode)
            {
                case RuntimeModes.Coordinator: return BootstrapCoordinatorMode(runtimeSettings);
                case RuntimeModes.Preview: return BootstrapPreviewMode(runtimeSettings);
                // Any other mode starts nothing and returns an empty disposable, so disposing the
                // result is still valid.
                default: return Disposable.Empty;
            }
        }

        private static PrismBootstrapper CreateAndRunBootstrapper(IRuntimeSettings runtimeSettings)
        {
            var bootstrapper = new PrismBootstrapper(new ValroDorModulesProvider(), runtimeSettings);
            // Returned after Run so the caller owns it; disposing it releases the taskbar icon it
            // may have created.
            bootstrapper.Run();
            return bootstrapper;
        }

        private static void ShowError(string message) =>
            MessageBox.Show(message, Assembly.GetExecutingAssembly().GetName().Name, MessageBoxButton.OK, MessageBoxImage.Error);
    }
}
