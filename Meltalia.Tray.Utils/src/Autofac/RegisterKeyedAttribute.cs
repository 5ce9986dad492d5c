/*
 * Repeatable attribute that stores one service type and key as the base's Keyed registration.
 */
namespace Meltalia.Tray.Utils.Autofac
{
    using System;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class RegisterKeyedAttribute : RegisterAsAttributeBase
    {
        public RegisterKeyedAttribute(Type asType, object key)
        {
            Keyed = new KeyedRegistration(asType, key);
        }
    }
}
