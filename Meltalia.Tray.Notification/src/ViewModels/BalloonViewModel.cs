/*
 * Builds the data a balloon view binds to: text with presence flags, four commands that call the
 * given callbacks, an optional icon and logo, and theme brushes. The theme is chosen once in the
 * constructor. It is light only when the customization's Theme equals "light", and dark otherwise.
 * All brush and close-icon properties forward to that theme object.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Meltalia.Tray.WinUtils.Brushes;
using Meltalia.Tray.WinUtils.Extensions;
using Microsoft.Practices.Composite.Presentation.Commands;
using Meltalia.Tray.Utils;
using Meltalia.Tray.Utils.Options;
using Meltalia.Tray.Domain.Publications;
using Brush = System.Windows.Media.Brush;

namespace Meltalia.Tray.Notification.ViewModels
{
    public class BalloonViewModel : IBalloonThemeViewModel
    {
        public BalloonViewModel(string automationId, string header, string message, string action1Text, string action2Text,
            Action onBalloonActivated, Action onAction1, Action onAction2, Action onClose, Customization customization, Icon icon = null)
        {
            AutomationId = automationId;
            HasHeader = header != null;
            // Markdown-style links are reduced to their text, so "See [docs](x) now" becomes "See
            // docs now". The lazy patterns handle several links in one header, and a null header
            // stays null.
            Header = HasHeader ? Regex.Replace(header, @"\[(?<text>.*?)\]\(.*?\)", m => m.Groups["text"].Value) : header;
            Message = message;
            // The message is kept as given, with no link stripping.
            HasMessage = message != null;

            Action1Text = action1Text;
            Action2Text = action2Text;

            // Each command ignores its parameter and calls its callback only when it is executed.
            BalloonActivatedCommand = new DelegateCommand<object>(_ => onBalloonActivated());
            Action1Command = new DelegateCommand<object>(_ => onAction1());
            Action2Command = new DelegateCommand<object>(_ => onAction2());
            CloseCommand = new DelegateCommand<object>(_ => onClose());

            Icon = CreateIcon(icon);
            HasIcon = Icon != null;


            // The comparison is ordinal and case-sensitive, so "Light" or a null Theme selects the
            // dark theme.
            balloonThemeViewModel = customization.Theme == LightTheme
                ? (IBalloonThemeViewModel)new BalloonLightThemeViewModel(customization.ButtonBackgroundColour)
                : new BalloonDarkThemeViewModel(customization.ButtonBackgroundColour);
            // LoadImage is called only when Logo is set. A missing logo leaves LogoIcon null and
            // HasLogo false.
            LogoIcon = customization.Logo?.LoadImage();
            HasLogo = LogoIcon != null;
        }

      
        private const string LightTheme = "light";
        private readonly IBalloonThemeViewModel balloonThemeViewModel;

        public string AutomationId { get; }
        public string Header { get; }
        public bool HasHeader { get; }
        public string Message { get; }
        public bool HasMessage { get; }
        public ImageSource Icon { get; }
        public bool HasIcon { get; }
        public string Action1Text { get; }
        public string Action2Text { get; }

        public System.Windows.Input.ICommand BalloonActivatedCommand { get; }
        public System.Windows.Input.ICommand Action1Command { get; }
        public System.Windows.Input.ICommand Action2Command { get; }
        public System.Windows.Input.ICommand CloseCommand { get; }
        public ImageSource LogoIcon { get; }
        public bool HasLogo { get; }

        public Brush ButtonFontColor => balloonThemeViewModel.ButtonFontColor;
        public Brush ButtonBackgroundColor => balloonThemeViewModel.ButtonBackgroundColor;
        public Brush ButtonBorderColor => balloonThemeViewModel.ButtonBorderColor;
        public Brush BackgroundColor => balloonThemeViewModel.BackgroundColor;
        public Brush ForegroundColor => balloonThemeViewModel.ForegroundColor;
        public Brush MessageForegroundColor => balloonThemeViewModel.MessageForegroundColor;
        public Brush BalloonBorderColor => balloonThemeViewModel.BalloonBorderColor;
        public Brush SeparatorColor => balloonThemeViewModel.SeparatorColor;
        public string CrossPath => balloonThemeViewModel.CrossPath;

        /// <summary>
        /// Converts the icon's handle into a WPF bitmap at the icon's full size. A null icon yields
        /// null, which makes HasIcon false.
        /// </summary>
        private static ImageSource CreateIcon(Icon icon)
        {
            return icon.AsOption()
                .Select(i => Imaging.CreateBitmapSourceFromHIcon(i.Handle, new Int32Rect(0, 0, i.Width, i.Height), BitmapSizeOptions.FromEmptyOptions()))
                .ValueOrNull();
        }
    }
}
