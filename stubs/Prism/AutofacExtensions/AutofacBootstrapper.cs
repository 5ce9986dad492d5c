// Stand-in for the Autofac bootstrapper of the composite application library
// (Composite.AutofacExtensions.Desktop), which is not served: only what the tray calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autofac;
using CommonServiceLocator;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;

namespace Composite.AutofacExtensions.Desktop
{
    /// <summary>
    /// Builds the container, maps the region adapters, creates the shell, gives it the region manager
    /// and initializes the catalog's modules in dependency order.
    /// </summary>
    public abstract class AutofacBootstrapper
    {
        public IContainer Container { get; private set; }

        /// <summary>
        /// This stub has no default logger, so Run throws unless a subclass overrides this, unlike
        /// the composite library's Unity bootstrapper, which defaults to a text logger.
        /// </summary>
        protected virtual ILoggerFacade LoggerFacade => null;

        public void Run()
        {
            var logger = LoggerFacade ?? throw new InvalidOperationException("The bootstrapper has no LoggerFacade");

            logger.Log("Configuring the container", Category.Debug, Priority.Low);
            var builder = new ContainerBuilder();
            ConfigureContainer(builder);
            // Building starts every IStartable.
            Container = builder.Build();
            var serviceLocator = Container.Resolve<IServiceLocator>();
            ServiceLocator.SetLocatorProvider(() => serviceLocator);

            ConfigureRegionAdapterMappings();

            logger.Log("Creating the shell", Category.Debug, Priority.Low);
            var shell = CreateShell();
            if (shell != null)
            {
                RegionManager.SetRegionManager(shell, Container.Resolve<IRegionManager>());
            }

            InitializeModules(logger);
        }

        protected virtual void ConfigureContainer(ContainerBuilder builder)
        {
            builder.RegisterInstance(LoggerFacade).As<ILoggerFacade>();
            builder.RegisterInstance(GetModuleCatalog()).As<IModuleCatalog>();
            builder.RegisterType<AutofacServiceLocator>().As<IServiceLocator>().SingleInstance();
            builder.RegisterType<RegionAdapterMappings>().SingleInstance();
            builder.RegisterType<RegionViewRegistry>().As<IRegionViewRegistry>().SingleInstance();
            builder.RegisterType<RegionManager>().As<IRegionManager>().SingleInstance();
        }

        /// <summary>
        /// This stub maps no adapter, unlike the composite library's bootstrapper, which maps the
        /// Selector, ItemsControl and ContentControl adapters here; the mappings come back as the
        /// container holds them.
        /// </summary>
        protected virtual RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            return Container.Resolve<RegionAdapterMappings>();
        }

        protected abstract IModuleCatalog GetModuleCatalog();

        protected abstract DependencyObject CreateShell();

        /// <summary>
        /// Modules loaded on demand are left out; the others are initialized once the modules they
        /// depend on are, in catalog order otherwise.
        /// </summary>
        private void InitializeModules(ILoggerFacade logger)
        {
            var pending = Container.Resolve<IModuleCatalog>().Modules
                .Where(m => m.InitializationMode == InitializationMode.WhenAvailable)
                .ToList();
            var initialized = new HashSet<string>();

            while (pending.Count > 0)
            {
                var next = pending.FirstOrDefault(m => m.DependsOn.All(initialized.Contains))
                    ?? throw new InvalidOperationException("Modules with missing or circular dependencies: "
                                                           + string.Join(", ", pending.Select(m => m.ModuleName)));

                logger.Log("Initializing module " + next.ModuleName, Category.Debug, Priority.Low);
                var module = (IModule)Container.Resolve(Type.GetType(next.ModuleType, true));
                module.Initialize();

                initialized.Add(next.ModuleName);
                pending.Remove(next);
            }
        }

        private class AutofacServiceLocator : ServiceLocatorImplBase
        {
            private readonly ILifetimeScope scope;

            public AutofacServiceLocator(ILifetimeScope scope)
            {
                this.scope = scope;
            }

            protected override object DoGetInstance(Type serviceType, string key)
            {
                return key == null ? scope.Resolve(serviceType) : scope.ResolveNamed(key, serviceType);
            }

            protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
            {
                return ((IEnumerable<object>)scope.Resolve(typeof(IEnumerable<>).MakeGenericType(serviceType))).ToList();
            }
        }
    }
}
