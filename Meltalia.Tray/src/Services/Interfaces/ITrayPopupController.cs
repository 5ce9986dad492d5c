using Meltalia.Tray.Infrastructure.Services;

namespace Meltalia.Tray.Services.Interfaces
{
    /// <summary>
    /// The tray icon with its popup; TrayIconAdapter uses it unless accessibility is enabled.
    /// </summary>
    public interface ITrayPopupController : ITrayIcon
    {
    }
}
