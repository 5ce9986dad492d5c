/*
 * Adds no members; joins ICustomizationManager and IDisposable into one injectable type.
 */
using System;

namespace Meltalia.Tray.Publication.Services.Interfaces
{
    public interface ICoordinatorCustomizationManager : ICustomizationManager, IDisposable
    {
    }
}
