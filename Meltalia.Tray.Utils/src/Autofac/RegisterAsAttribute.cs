/*
 * Class attribute listing service types to register as; repeatable on a class, not inherited by
 * subclasses.
 */
namespace Meltalia.Tray.Utils.Autofac
{
    using System;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class RegisterAsAttribute : RegisterAsAttributeBase
    {
        public RegisterAsAttribute(params Type[] asTypes)
        {
            AsTypes = asTypes;
        }
    }
}
