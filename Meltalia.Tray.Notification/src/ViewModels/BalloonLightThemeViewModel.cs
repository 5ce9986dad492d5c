/*
 * Supplies the light balloon palette: a white background, black text, grey message text and a
 * black close icon. The border reuses the separator brush, and parsed brushes are created afresh
 * on each property read.
 */
using System.Windows.Media;
using Meltalia.Tray.WinUtils.Brushes;

namespace Meltalia.Tray.Notification.ViewModels
{
    public class BalloonLightThemeViewModel : BalloonThemeViewModel
    {
        public BalloonLightThemeViewModel(string buttonBackgroundColor) : base(buttonBackgroundColor)
        {
        }

        public override Brush BackgroundColor => Brushes.White;
        public override Brush ForegroundColor => Brushes.Black;
        public override Brush MessageForegroundColor => (Brush)new BrushConverter().ConvertFromString("#8D8D8D");
        public override Brush BalloonBorderColor => SeparatorColor;
        public override Brush SeparatorColor => (Brush)new BrushConverter().ConvertFromString("#E5E5E5");
        public override string CrossPath => "/ValroDor.WPF;component/Images/close_black.png";
    }
}
