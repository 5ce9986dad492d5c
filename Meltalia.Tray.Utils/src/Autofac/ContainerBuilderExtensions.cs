/*
 * Shorthand registration helpers for an Autofac ContainerBuilder. Each method starts or extends a
 * registration and returns the registration builder, so callers can keep chaining lifetime or
 * other options. Most helpers mark the registration as single instance. RegisterType and
 * RegisterKeyed keep Autofac's default lifetime, and RegisterSingletonInstanceAsInterfaces relies
 * on an instance registration always handing out the same object.
 */
namespace Meltalia.Tray.Utils.Autofac
{
    using System;
    using System.Linq;

    using global::Autofac;
    using global::Autofac.Builder;

    public static class ContainerBuilderExtensions
    {
        /// <summary>
        /// Exposes the registration under each interface its limit type implements, except
        /// IDisposable and any listed exception. Example: a type implementing IFoo, IBar and
        /// IDisposable, with exceptions typeof(IBar), ends up registered as IFoo only.
        /// </summary>
        public static IRegistrationBuilder<TLimit, TConcreteActivatorData, SingleRegistrationStyle> AsImplementedInterfacesExcept
            <TLimit, TConcreteActivatorData>(
            this IRegistrationBuilder<TLimit, TConcreteActivatorData, SingleRegistrationStyle> registration,
            params Type[] exceptions)
            where TConcreteActivatorData : IConcreteActivatorData
        {
            if (registration == null)
            {
                throw new ArgumentNullException("registration");
            }

            // GetInterfaces also returns interfaces inherited from base classes and other
            // interfaces, so those are registered too unless excluded.
            var interfaces = registration.ActivatorData.Activator.LimitType.GetInterfaces()
                                         .Where(
                                             i => i != typeof(IDisposable) && !exceptions.Contains(i));

            return registration.As(interfaces.ToArray());
        }

        /// <summary>
        /// Registers the concrete type as itself only, with one shared instance per container.
        /// </summary>
        public static IRegistrationBuilder<TConcrete, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterSingleton<TConcrete>(
            this ContainerBuilder containerBuilder)
        {
            return containerBuilder.RegisterType<TConcrete>()
                                   .SingleInstance();
        }

        /// <summary>
        /// Because As replaces the default self registration, TConcrete itself cannot be resolved
        /// through this registration, only TInterface.
        /// </summary>
        public static IRegistrationBuilder<TConcrete, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterSingleton
            <TInterface, TConcrete>(this ContainerBuilder containerBuilder)
            where TConcrete : TInterface
        {
            return containerBuilder.RegisterType<TConcrete>()
                                   .As<TInterface>()
                                   .SingleInstance();
        }

        /// <summary>
        /// Every implemented interface shares the one instance; the concrete type itself is not
        /// exposed as a service.
        /// </summary>
        public static IRegistrationBuilder<TConcrete, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterSingletonAsInterfaces
            <TConcrete>(this ContainerBuilder containerBuilder)
        {
            return containerBuilder.RegisterType<TConcrete>()
                                   .AsImplementedInterfaces()
                                   .SingleInstance();
        }

        /// <summary>
        /// Registers an already built object under TInterface only; every resolve returns that same
        /// object.
        /// </summary>
        public static IRegistrationBuilder<TConcrete, SimpleActivatorData, SingleRegistrationStyle> RegisterSingletonInstance
            <TInterface, TConcrete>(
            this ContainerBuilder containerBuilder, TConcrete instance)
            where TConcrete : class, TInterface
        {
            return containerBuilder.RegisterInstance(instance)
                                   .As<TInterface>()
                                   .SingleInstance();
        }

        /// <summary>
        /// Same as the two-type overload when the instance's declared type is itself the service
        /// type.
        /// </summary>
        public static IRegistrationBuilder<TInterface, SimpleActivatorData, SingleRegistrationStyle> RegisterSingletonInstance
            <TInterface>(this ContainerBuilder containerBuilder, TInterface instance)
            where TInterface : class
        {
            return containerBuilder.RegisterInstance(instance)
                                   .As<TInterface>()
                                   .SingleInstance();
        }

        /// <summary>
        /// Registers the instance under every interface it implements; no SingleInstance call is
        /// needed for an instance registration.
        /// </summary>
        public static IRegistrationBuilder<TConcrete, SimpleActivatorData, SingleRegistrationStyle> RegisterSingletonInstanceAsInterfaces
            <TConcrete>(
            this ContainerBuilder containerBuilder, TConcrete instance)
            where TConcrete : class
        {
            return containerBuilder.RegisterInstance(instance)
                                   .AsImplementedInterfaces();
        }

        /// <summary>
        /// Plain registration under TInterface with Autofac's default lifetime, which creates a new
        /// instance per resolve.
        /// </summary>
        public static IRegistrationBuilder<TImplementation, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterType
            <TInterface, TImplementation>(
            this ContainerBuilder containerBuilder)
            where TInterface : class
            where TImplementation : TInterface
        {
            return containerBuilder.RegisterType<TImplementation>()
                                   .As<TInterface>();
        }

        /// <summary>
        /// The implementation can then be resolved only as a TInterface keyed with an equal
        /// serviceKey, not unkeyed and not as itself.
        /// </summary>
        public static IRegistrationBuilder<TImplementation, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterKeyed
            <TInterface, TImplementation>(
            this ContainerBuilder containerBuilder,
            object serviceKey)
            where TInterface : class
            where TImplementation : TInterface
        {
            return containerBuilder.RegisterType<TImplementation>()
                                   .Keyed<TInterface>(serviceKey);
        }
    }
}
