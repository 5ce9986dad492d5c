/*
 * Supplies a sequence of module Type objects.
 */
namespace Meltalia.Tray.Infrastructure.Services
{
    using System;
    using System.Collections.Generic;

    public interface IModulesProvider
    {
        IEnumerable<Type> Modules { get; }
    }
}
