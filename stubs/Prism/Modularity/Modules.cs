// Stand-in for the module contracts of the composite application library
// (Microsoft.Practices.Composite.Modularity), which is not served: only what the tray calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.Practices.Composite.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }

        public bool OnDemand { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ModuleDependencyAttribute : Attribute
    {
        public ModuleDependencyAttribute(string moduleName)
        {
            ModuleName = moduleName;
        }

        public string ModuleName { get; }
    }

    public enum InitializationMode
    {
        WhenAvailable,
        OnDemand
    }

    public class ModuleInfo
    {
        public string ModuleName { get; set; }

        /// <summary>
        /// Assembly-qualified name of the module type.
        /// </summary>
        public string ModuleType { get; set; }

        public InitializationMode InitializationMode { get; set; }

        /// <summary>
        /// Names of the modules that must be initialized before this one.
        /// </summary>
        public Collection<string> DependsOn { get; set; } = new Collection<string>();
    }

    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }
    }

    public class ModuleCatalog : IModuleCatalog
    {
        public ModuleCatalog(IEnumerable<ModuleInfo> modules)
        {
            Modules = modules.ToList();
        }

        public IEnumerable<ModuleInfo> Modules { get; }
    }
}
