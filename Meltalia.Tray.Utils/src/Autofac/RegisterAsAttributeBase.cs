/*
 * Holds the registration options the RegisterAs attributes carry, plus the service-type-and-key
 * pair used for keyed registration. Subclasses fix AsTypes, AsImplementedInterfaces or Keyed in
 * their constructors; the other flags are settable as named attribute arguments.
 */
namespace Meltalia.Tray.Utils.Autofac
{
    using System;

    using global::Autofac;

    public class KeyedRegistration
    {
        public KeyedRegistration(Type asType, object key)
        {
            AsType = asType;
            Key = key;
        }

        public Type AsType { get; }

        public object Key { get; }
    }

    public abstract class RegisterAsAttributeBase : Attribute
    {
        protected RegisterAsAttributeBase()
        {
            // Defaults to an empty array rather than null, so enumerating AsTypes does not throw
            // for subclasses that never set it.
            AsTypes = new Type[0];
        }

        public Type[] AsTypes { get; protected set; }

        public bool IsSingleton { get; set; }

        public bool IsExternallyOwned { get; set; }

        public object LifetimeScopeTag { get; set; }

        public bool AsImplementedInterfaces { get; protected set; }

        public bool AsSelf { get; set; }

        public bool IsOpenGeneric { get; set; }

        public KeyedRegistration Keyed { get; set; }

        public bool AsKeyedObject { get; set; }

        public Type PerOwnedType { get; set; }
    }
}
