/*
 * Once-per-class, non-inherited attribute that turns on the base's AsSelf flag.
 */
namespace Meltalia.Tray.Utils.Autofac
{
    using System;

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class RegisterAsSelfAttribute : RegisterAsAttributeBase
    {
        public RegisterAsSelfAttribute()
        {
            AsSelf = true;
        }
    }
}
