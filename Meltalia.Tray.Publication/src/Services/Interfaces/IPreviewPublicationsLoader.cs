/*
 * Adds no members; joins IPublicationsLoader and IDisposable under a second, separate type.
 */
using System;

namespace Meltalia.Tray.Publication.Services.Interfaces
{
    public interface IPreviewPublicationsLoader : IPublicationsLoader, IDisposable
    {
    }
}
