/*
 * Builds a fresh Autofac container from one module and resolves one service from it; the container
 * is never disposed here and outlives the call.
 */
namespace Meltalia.Tray.Utils.Autofac
{
    using global::Autofac;
    using global::Autofac.Core;

    public static class AutofacModuleExtensions
    {
        public static T BuildAndResolve<T>(this IModule module)
        {
            var containerBuilder = new ContainerBuilder();

            containerBuilder.RegisterModule(module);

            IContainer container = containerBuilder.Build();

            return container.Resolve<T>();
        }
    }
}
