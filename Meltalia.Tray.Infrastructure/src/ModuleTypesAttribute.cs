/*
 * Class-only attribute that carries a single module Type, fixed in the constructor and read-only
 * afterwards.
 */
namespace Meltalia.Tray.Infrastructure
{
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public class ModuleTypesAttribute : Attribute
    {
        public ModuleTypesAttribute(Type autofacModuleType)
        {
            AutofacModuleType = autofacModuleType;
        }

        public Type AutofacModuleType { get; private set; }
    }
}
