/*
 * Contract that resolves a publication's branding and emits the publication, or an empty Option
 * when that fails.
 */
using System;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Domain.Branding
{
    public interface IBrandingLoader
    {
        IObservable<Option<Publication>> ProcessBranding(Publication publication);
    }
}
