/*
 * Registers the notification assembly's services with Autofac. Types flagged in this assembly are
 * registered first, and then five helpers are added as single shared instances behind their
 * interfaces. NotificationModule is the module-catalogue entry that points to this Autofac module,
 * and its Initialize does nothing.
 */
using Autofac;
using Microsoft.Practices.Composite.Modularity;
using Meltalia.Tray.Domain.Customization;
using Meltalia.Tray.Domain.Prioritizer;
using Meltalia.Tray.Infrastructure;
using Meltalia.Tray.Notification.ViewModels;
using Meltalia.Tray.Utils;
using Meltalia.Tray.Utils.Autofac;

namespace Meltalia.Tray.Notification
{
    public class NotificationAutofacModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterAllFlaggedTypesFromAssembly(ThisAssembly);
            RegisterGlobalTypes(builder);
        }

        private static void RegisterGlobalTypes(ContainerBuilder builder)
        {
            // Each registration here is SingleInstance, so every consumer that resolves one of
            // these interfaces gets the same object within the container.
            builder.RegisterType<DoNotDisturbHelper>().As<IDoNotDisturbHelper>().SingleInstance();
            builder.RegisterType<PriorityController>().As<IPriorityController>().SingleInstance();
            builder.RegisterType<CustomizationProvider>().As<ICustomizationProvider>().SingleInstance();
            builder.RegisterType<RegistryBasedDatesStore>().As<IDatesStore>().SingleInstance();
            builder.RegisterType<CurrentTimeProvider>().As<ICurrentTimeProvider>().SingleInstance();
        }
    }

    [Module(ModuleName = "Notification"), ModuleTypes(typeof(NotificationAutofacModule))]
    public class NotificationModule : IModule
    {
        public void Initialize()
        {
        }
    }
}
