/*
 * Scans types for attributes derived from RegisterAsAttributeBase and turns each one into an
 * Autofac registration. A whole assembly or a given list of types goes through
 * RegisterFlaggedTypes, which pairs each type with its directly declared attributes and passes
 * each pair on. Each attribute is then handled by RegisterTypeAccordingToAttribute. That method
 * picks RegisterGeneric for open generics and RegisterType otherwise, then gives
 * CommonRegistrationSetup lambdas bound to the chosen builder.
 */
namespace Meltalia.Tray.Utils.Autofac
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using global::Autofac;

    using Meltalia.Tray.Utils.Options;

    public static class ContainerBuilderAssemblyScanningExtensions
    {
        public static void RegisterAllFlaggedTypesFromAssembly(this ContainerBuilder containerBuilder, Assembly assembly)
        {
            // GetTypes returns every type in the assembly, nested and non-public ones included. If
            // any type fails to load, it throws ReflectionTypeLoadException before anything is
            // registered.
            RegisterFlaggedTypes(containerBuilder, assembly.GetTypes());
        }

        /// <summary>
        /// Only attributes declared directly on each type count. Each attribute on a type makes its
        /// own registration.
        /// </summary>
        public static void RegisterFlaggedTypes(this ContainerBuilder containerBuilder, IEnumerable<Type> types)
        {
            // The query is lazy, so attributes are read only as the loop below enumerates it.
            // Types with no matching attribute are dropped here.
            var withAttributes = types
                .Select(t => new
                {
                    type = t,
                    attributes = t.GetCustomAttributes(typeof(RegisterAsAttributeBase), false).Cast<RegisterAsAttributeBase>()
                })
                .Where(a => a.attributes.Any());

            foreach (var t in withAttributes.Select(a => new { a.type, a.attributes }))
            {
                RegisterTypeAccordingToAttributes(containerBuilder, t.type, t.attributes);
            }
        }

        static void RegisterTypeAccordingToAttributes(
            ContainerBuilder containerBuilder,
            Type type,
            IEnumerable<RegisterAsAttributeBase> attributes)
        {
            // The actions are also built lazily. They run in attribute order only when ForEach
            // enumerates them. For a type with two attributes, this means two separate
            // registrations of that type.
            IEnumerable<Action> registration =
                attributes
                    .Select(
                        a =>
                            new Action(() => RegisterTypeAccordingToAttribute(containerBuilder, type, a)));

            registration.ForEach(a => a());
        }

        static void RegisterTypeAccordingToAttribute(ContainerBuilder containerBuilder, Type type, RegisterAsAttributeBase attribute)
        {
            // Open generic types have to go through RegisterGeneric, because RegisterType cannot
            // register them.
            if (attribute.IsOpenGeneric)
            {
                var setup = containerBuilder.RegisterGeneric(type);

                if (attribute.AsImplementedInterfaces)
                {
                    setup.AsImplementedInterfaces();
                }

                if (attribute.AsSelf)
                {
                    setup.AsSelf();
                }

                // Both branches pass the same settings so that generic and plain registrations
                // stay consistent.
                CommonRegistrationSetup(
                    attribute,
                    type,
                    t => setup.As(t),
                    () => setup.SingleInstance(),
                    () => setup.ExternallyOwned(),
                    (t) => setup.InstancePerMatchingLifetimeScope(t),
                    (key, serviceType) => setup.Keyed(key, serviceType),
                    (key) => setup.Keyed<object>(key),
                    (t) => setup.InstancePerOwned(t));

                // Returning here keeps an open generic type from also reaching RegisterType below.
                return;
            }

            // Without AsSelf, AsImplementedInterfaces, AsTypes or a key, Autofac exposes the
            // registration as the type itself.
            var registration = containerBuilder.RegisterType(type);

            if (attribute.AsImplementedInterfaces)
            {
                registration.AsImplementedInterfaces();
            }

            if (attribute.AsSelf)
            {
                registration.AsSelf();
            }

            CommonRegistrationSetup(
                attribute,
                type,
                t => registration.As(t),
                () => registration.SingleInstance(),
                () => registration.ExternallyOwned(),
                (t) => registration.InstancePerMatchingLifetimeScope(t),
                (key, serviceType) => registration.Keyed(key, serviceType),
                (key) => registration.Keyed<object>(key),
                (t) => registration.InstancePerOwned(t));
        }

        /// <summary>
        /// Applies the options every attribute shares, in a fixed order. Unset options are skipped:
        /// null tags, null keys and null owned types add nothing.
        /// </summary>
        static void CommonRegistrationSetup(
            RegisterAsAttributeBase attribute,
            Type type,
            Action<Type> asType,
            Action singleInstance,
            Action externallyOwned,
            Action<object> instancePerMatchingLifetimeScope,
            Action<object, Type> keyed,
            Action<string> objectKeyed,
            Action<Type> instancePerOwned)
        {
            // Each entry in AsTypes is added as one more service on the same registration, next to
            // any set by AsSelf or AsImplementedInterfaces.
            attribute.AsTypes.ForEach(asType);

            if (attribute.IsSingleton)
            {
                singleInstance();
            }

            if (attribute.IsExternallyOwned)
            {
                externallyOwned();
            }

            attribute.LifetimeScopeTag.AsOption()
                .WhenHasValue(instancePerMatchingLifetimeScope);

            // Keyed carries both the key and the service type that the key is registered under.
            attribute.Keyed.AsOption()
                .WhenHasValue(k => keyed(k.Key, k.AsType));

            if (attribute.AsKeyedObject)
            {
                // The key is the short type name, so two flagged types with the same name in
                // different namespaces share a key.
                objectKeyed(type.Name);
            }

            // PerOwnedType gives one instance per Owned of that type.
            attribute.PerOwnedType.AsOption()
                .WhenHasValue(instancePerOwned);
        }
    }
}
