using Meltalia.Tray.Infrastructure.Services;

namespace Meltalia.Tray.Services.Interfaces
{
    /// <summary>
    /// The window that replaces the tray popup when accessibility is enabled.
    /// </summary>
    public interface ITrayWindowController : ITrayIcon
    {
    }
}
