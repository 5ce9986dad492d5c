/*
 * Starts the Prism composite application on an Autofac container. The module provider's types feed
 * two places: the container, where each type is registered along with the Autofac module named in
 * its ModuleTypesAttribute, and the Prism module catalog, where attributes set the name, load mode
 * and dependencies. CreateShell chooses the shell from the accessibility feature toggle: either a
 * TrayWindow, or a taskbar icon whose popup hosts the regions. The taskbar icon is the only
 * resource this class disposes, and Dispose acts at most once.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Autofac;
using Composite.AutofacExtensions.Desktop;
using Hardcodet.Wpf.TaskbarNotification;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;
using NLog;
using Meltalia.Tray.WinUtils.Win32.Availability;
using Meltalia.Tray.WPF.Adapters;
using Meltalia.Tray.Infrastructure;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Domain.FeatureToggles;
using Meltalia.Tray.Utils;
using Meltalia.Tray.Utils.Availability;
using Meltalia.Tray.Utils.Options;
using Meltalia.Tray.Services;
using Meltalia.Tray.Views;
using IModule = Autofac.Core.IModule;

namespace Meltalia.Tray
{
    public class PrismBootstrapper : AutofacBootstrapper, IDisposable
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        private readonly IModulesProvider modulesProvider;
        private readonly IRuntimeSettings runtimeSettings;

        private TaskbarIcon taskbarIcon;
        private bool isDisposed;

        public PrismBootstrapper(IModulesProvider modulesProvider, IRuntimeSettings runtimeSettings)
        {
            this.modulesProvider = modulesProvider;
            this.runtimeSettings = runtimeSettings;
            // The facade wraps this class's NLog logger, so messages sent through LoggerFacade,
            // including those in LogCertificateProperties, end up in NLog.
            this.LoggerFacade = new NLoggerFacade(log);
        }

        protected override ILoggerFacade LoggerFacade { get; }

        public void Dispose()
        {
            if (this.isDisposed)
            {
                return;
            }

            this.isDisposed = true;
            // Null when the accessibility shell was created, because only the taskbar branch sets
            // this field.
            this.taskbarIcon?.Dispose();
        }

        protected override RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            var mappings = base.ConfigureRegionAdapterMappings();
            // Resolves from Container, so the container must already be built with the adapter
            // registered in ConfigureContainer; every TransitioningContentControl region then
            // shares that single adapter instance.
            mappings.RegisterMapping(typeof(TransitioningContentControl), this.Container.Resolve<TransitioningContentControlRegionAdapter>());
            return mappings;
        }

        protected override IModuleCatalog GetModuleCatalog()
        {
            var modules = this.modulesProvider.Modules.Select(this.CreateInfoForModule);
            return new ModuleCatalog(modules);
        }

        /// <summary>
        /// Example: a type FooModule without ModuleAttribute becomes module "FooModule", loaded
        /// WhenAvailable. With a ModuleAttribute whose OnDemand is true, it takes the attribute's
        /// ModuleName and waits until it is requested. DependsOn lists the names from every
        /// ModuleDependencyAttribute on the type and is empty if there are none. ModuleType holds
        /// the assembly-qualified name so the catalog can load the type by name.
        /// </summary>
        private ModuleInfo CreateInfoForModule(Type moduleType)
        {
            Option<ModuleAttribute> moduleAttribute = moduleType.GetCustomAttributesOfType<ModuleAttribute>().FirstAsOption();

            return new ModuleInfo
            {
                ModuleName = moduleAttribute.Select(at => at.ModuleName).ValueOr(moduleType.Name),
                ModuleType = moduleType.AssemblyQualifiedName,
                InitializationMode = moduleAttribute.Select(at => at.OnDemand).ValueOrFalse() 
                    ? InitializationMode.OnDemand 
                    : InitializationMode.WhenAvailable,
                DependsOn = new Collection<string>(moduleType.GetCustomAttributesOfType<ModuleDependencyAttribute>().Select(a => a.ModuleName).ToList())
            };
        }

        protected override void ConfigureContainer(ContainerBuilder builder)
        {
            base.ConfigureContainer(builder);
            builder.RegisterType<TransitioningContentControlRegionAdapter>().SingleInstance();
            builder.RegisterInstance(new NotificationReadinessProvider())
                .As<INotificationReadinessProvider>()
                .SingleInstance();

            // Registered as the given instance, so every IRuntimeSettings dependency receives the
            // same object that was passed to the constructor.
            builder.RegisterInstance(this.runtimeSettings)
                .As<IRuntimeSettings>();

            builder.RegisterModule<ValroDorAutofacModule>();
            // Runs after ValroDorAutofacModule is registered, and throws for any module type
            // without a valid ModuleTypesAttribute, which stops container configuration.
            this.RegisterModuleTypes(builder);
        }

        protected override DependencyObject CreateShell()
        {
            var features = Container.Resolve<IFeatureToggles>();
            var regionManager = this.Container.Resolve<IRegionManager>();

            switch (features.Accessibility)
            {
                // Accessibility shell: a window taken from application resources, handed to its
                // controller and given the region manager so the regions declared inside it can be
                // filled.
                case AccessibilityFeature.Enabled:
                {
                    var trayWindow = (TrayWindow)Application.Current.FindResource("TrayWindow");
                    var trayWindowController = this.Container.Resolve<TrayWindowController>();
                    trayWindowController.TrayWindow = trayWindow;
                    RegionManager.SetRegionManager(trayWindow, regionManager);

                    this.LogCertificateProperties();
                    return trayWindow;
                }
                // Disabled and any unknown value fall back to the taskbar icon; only Preview mode
                // gets the TrayMenu context menu.
                case AccessibilityFeature.Disabled:
                default:
                {
                    this.taskbarIcon = (TaskbarIcon)Application.Current.FindResource("TaskbarIcon");
                    if (runtimeSettings.Mode == RuntimeModes.Preview)
                    {
                        this.taskbarIcon.ContextMenu = (ContextMenu)Application.Current.FindResource("TrayMenu");

                    }
                    var trayPopupController = this.Container.Resolve<TrayPopupController>();
                    trayPopupController.TaskbarIcon = this.taskbarIcon;
                    // The regions live in the icon's popup, not in the icon itself, so the region
                    // manager is attached there.
                    RegionManager.SetRegionManager(this.taskbarIcon.TrayPopup, regionManager);

                    this.LogCertificateProperties();
                    return this.taskbarIcon;
                }
            }
        }

        /// <summary>
        /// Each module type is registered as itself and must carry a ModuleTypesAttribute; the
        /// first type without one throws InvalidOperationException naming that type.
        /// </summary>
        private void RegisterModuleTypes(ContainerBuilder builder)
        {
            this.modulesProvider.Modules.ForEach(t =>
            {
                builder.RegisterType(t);
                t.GetCustomAttributesOfType<ModuleTypesAttribute>().FirstAsOption()
                    .WhenHasValue(at => RegisterModuleTypes(builder, at, t))
                    .WhenEmpty(() => throw new InvalidOperationException("Missing " + typeof(ModuleTypesAttribute).Name + " definition on " + t.Name));
            });
        }

        /// <summary>
        /// The attribute's AutofacModuleType must implement Autofac's IModule. It is created
        /// through Activator.CreateInstance, which needs a public parameterless constructor, and
        /// the new module then adds its own registrations to the builder.
        /// </summary>
        private static void RegisterModuleTypes(ContainerBuilder builder, ModuleTypesAttribute at, Type t)
        {
            if (!at.AutofacModuleType.Implements(typeof(IModule)))
            {
                throw new InvalidOperationException("Invalid " + typeof(ModuleTypesAttribute).Name + " definition on " + t.Name + ": " + at.AutofacModuleType.Name + " should implement IModule");
            }

            var module = (IModule)Activator.CreateInstance(at.AutofacModuleType);
            builder.RegisterModule(module);
        }

        private void LogCertificateProperties()
        {
            // The bare catch covers both ServicePointManager failures and the reflection path: if
            // the CheckCertificateName property is absent, GetProperty returns null and GetValue
            // throws, which leads to the Info message below.
            try
            {
                this.LoggerFacade.Log($"CheckCertificateRevocationList: {ServicePointManager.CheckCertificateRevocationList}", Category.Debug, Priority.Medium);

                //CheckCertificateName is not supported in .net 4.
                this.LoggerFacade.Log(
                    $"CheckCertificateName: {typeof(ServicePointManager).GetProperty("CheckCertificateName", BindingFlags.Static | BindingFlags.Public).GetValue(null, null)}",
                    Category.Debug, Priority.Medium);
            }
            catch
            {
                this.LoggerFacade.Log("Couldn't access Certificate properties", Category.Info, Priority.Medium);
            }
        }
    }
}
