/*
 * Base for balloon themes, where subclasses supply the fixed palette and the three button brushes
 * are derived once from one colour string given to the constructor. The System.Drawing converter
 * parses that string to build the border and font brushes through BrushesHelper. The WPF
 * BrushConverter parses it again for the background, so the string must be a form both converters
 * accept.
 */
using System.Windows.Media;
using Meltalia.Tray.WinUtils.Brushes;

namespace Meltalia.Tray.Notification.ViewModels
{
    public abstract class BalloonThemeViewModel : IBalloonThemeViewModel
    {
        public Brush ButtonFontColor { get; }
        public Brush ButtonBackgroundColor { get; }
        public Brush ButtonBorderColor { get; }

        public abstract Brush BackgroundColor { get; }
        public abstract Brush ForegroundColor { get; }
        public abstract Brush MessageForegroundColor { get; }
        public abstract Brush BalloonBorderColor { get; }
        public abstract Brush SeparatorColor { get; }
        public abstract string CrossPath { get; }

        protected BalloonThemeViewModel(string buttonBackgroundColor)
        {
            var buttonColor = (System.Drawing.Color)new System.Drawing.ColorConverter().ConvertFromString(buttonBackgroundColor);
            ButtonBorderColor = BrushesHelper.GetModifiedBrush(buttonColor);
            ButtonFontColor = BrushesHelper.GetContrastColor(buttonColor);
            ButtonBackgroundColor = (Brush)new BrushConverter().ConvertFromString(buttonBackgroundColor);
        }
    }
}
