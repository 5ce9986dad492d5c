/*
 * Declares get-only brushes and one string that a balloon theme view model exposes; callers cannot
 * change them through this interface.
 */
using System;
using System.Windows.Media;

namespace Meltalia.Tray.Notification.ViewModels
{
    public interface IBalloonThemeViewModel
    {
        Brush ButtonFontColor { get; }
        Brush ButtonBackgroundColor { get; }
        Brush ButtonBorderColor { get; }
        Brush BackgroundColor { get; }
        Brush ForegroundColor { get; }
        Brush MessageForegroundColor { get; }
        Brush BalloonBorderColor { get; }
        Brush SeparatorColor { get; }
        /// <summary>
        /// The only member typed as a string rather than a Brush.
        /// </summary>
        String CrossPath { get; }
    }
}
