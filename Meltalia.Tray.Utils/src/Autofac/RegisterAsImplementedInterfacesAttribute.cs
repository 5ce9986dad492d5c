/*
 * Once-per-class, non-inherited attribute that sets AsImplementedInterfaces, which named arguments
 * cannot set.
 */
namespace Meltalia.Tray.Utils.Autofac
{
    using System;

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class RegisterAsImplementedInterfacesAttribute : RegisterAsAttributeBase
    {
        public RegisterAsImplementedInterfacesAttribute()
        {
            AsImplementedInterfaces = true;
        }
    }
}
