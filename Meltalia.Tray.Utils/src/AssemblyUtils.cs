using System;
using System.Reflection;

namespace Meltalia.Tray.Utils
{
    public static class AssemblyUtils
    {
        /// <summary>
        /// The program embeds no assemblies, so nothing is resolved here and the runtime's own lookup stands.
        /// </summary>
        public static Assembly ResolveAssembly(ResolveEventArgs args) => null;
    }
}
