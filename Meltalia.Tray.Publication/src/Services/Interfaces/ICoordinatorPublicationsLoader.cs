/*
 * Adds no members; joins IPublicationsLoader and IDisposable into one injectable type.
 */
using System;

namespace Meltalia.Tray.Publication.Services.Interfaces
{
    public interface ICoordinatorPublicationsLoader : IPublicationsLoader, IDisposable
    {
    }
}
