/*
 * Abstraction over the clock, read through the single CurrentTime property.
 */
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Domain.Prioritizer
{
    public interface ICurrentTimeProvider
    {
        System.DateTime CurrentTime { get; }
    }
}
