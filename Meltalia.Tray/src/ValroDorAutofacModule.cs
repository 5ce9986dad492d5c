/*
 * Autofac module for the application-wide registrations: the types flagged in this assembly, the
 * reactive schedulers, a UI-thread scheduler, singleton translation, feature toggle, customization
 * and branding services, and a publications feed built while the module loads.
 */
using System.Reactive.Concurrency;
using System.Windows;
using Autofac;
using Meltalia.Tray.Domain.Branding;
using Meltalia.Tray.Domain.Customization;
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Domain.FeatureToggles;
using Meltalia.Tray.Domain.Services;
using Meltalia.Tray.Domain.Services.Interfaces;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Schedulers;
using Meltalia.Tray.Utils.Schedulers.Markers;
using Module = Autofac.Module;

namespace Meltalia.Tray
{
    public class ValroDorAutofacModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterAllFlaggedTypesFromAssembly(ThisAssembly);
            RegisterGlobalTypes(builder);
            RegisterInfrastructureTypes(builder);
        }

        private static void RegisterGlobalTypes(ContainerBuilder builder)
        {
            builder.RegisterModule<ReactiveSchedulersModule>();
            // Wraps the dispatcher of Application.Current, so the module must load while the WPF
            // application exists; work scheduled on IDispatcherScheduler then runs on that UI
            // thread.
            builder.RegisterInstance(new SchedulerAdapter(new DispatcherScheduler(Application.Current.Dispatcher))).As<IDispatcherScheduler>();
            builder.RegisterType<TranslatableResourcesProvider>().As<ITranslatableResourcesProvider>().SingleInstance();
            // Resolving the concrete TranslatableResourcesProvider returns this pre-built
            // instance, which is a different object from the singleton registered for
            // ITranslatableResourcesProvider above.
            builder.RegisterInstance(new TranslatableResourcesProvider());
            builder.RegisterType<Domain.FeatureToggles.FeatureToggles>().As<IFeatureToggles>().SingleInstance();
            builder.RegisterType<CustomizationProvider>().As<ICustomizationProvider>().SingleInstance();
            builder.RegisterType<BrandingFactory>().As<IBrandingFactory>().SingleInstance();
            builder.RegisterType<BrandingProvider>().As<IBrandingProvider>().SingleInstance();
            builder.RegisterType<BrandingLoader>().As<IBrandingLoader>().SingleInstance();
        }

        private void RegisterInfrastructureTypes(ContainerBuilder builder)
        {
            // Created once, at load time, not on each resolve; every request for its type returns
            // this same instance.
            var publicationsFeed = PublicationFeedsFactory.CreatePublicationsFeed();
            builder.RegisterInstance(publicationsFeed);
        }
    }
}
