/*
 * Supplies the dark balloon palette: a near-black background, white text, grey message text and a
 * white close icon. The balloon border reuses the separator brush, and each parsed brush is
 * created anew from its hex string on every read.
 */
using System.Windows.Media;
using Meltalia.Tray.WinUtils.Brushes;

namespace Meltalia.Tray.Notification.ViewModels
{
    public class BalloonDarkThemeViewModel : BalloonThemeViewModel
    {

        public BalloonDarkThemeViewModel(string buttonBackgroundColor) : base(buttonBackgroundColor)
        {
        }

        public override Brush BackgroundColor => (Brush)new BrushConverter().ConvertFromString("#1F1F1F");
        public override Brush ForegroundColor => Brushes.White;
        public override Brush MessageForegroundColor => (Brush)new BrushConverter().ConvertFromString("#A9A9A9");
        public override Brush BalloonBorderColor => SeparatorColor;
        public override Brush SeparatorColor => (Brush)new BrushConverter().ConvertFromString("#363636");
        public override string CrossPath => "/ValroDor.WPF;component/Images/close_white.png";

    }
}
