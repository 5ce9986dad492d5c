/*
 * Exposes the current branding to the tray popup as bindable properties. The constructor applies
 * the provider's branding at once and subscribes to BrandingChanged. Each change is dispatched
 * through the UI scheduler before the brush, logo and lightning flag are rebuilt. Setters raise
 * change notifications only when the value differs, and Dispose unsubscribes from the provider.
 */
using System.Windows.Media;
using Meltalia.Tray.Domain.Branding;
using Meltalia.Tray.Utils;
using Meltalia.Tray.Utils.Schedulers.Markers;
using Meltalia.Tray.WinUtils.Extensions;

namespace Meltalia.Tray.ViewModels
{
    internal class TrayPopupViewModel : ViewModelBase
    {
        private readonly IBrandingProvider brandingProvider;
        private SolidColorBrush accentColor;
        private ImageSource logo;
        private bool isLightning;

        public TrayPopupViewModel(IBrandingProvider brandingProvider, IDispatcherScheduler dispatcher) : base(dispatcher)
        {
            this.brandingProvider = brandingProvider;
            brandingProvider.BrandingChanged += this.UpdateBranding;
            this.UpdateBranding(brandingProvider.Branding);
        }

        public SolidColorBrush AccentColor
        {
            get => this.accentColor;
            set
            {
                if (this.accentColor != value)
                {
                    this.accentColor = value;
                    this.NotifyChanged(() => this.AccentColor);
                }
            }
        }

        public bool IsLightning
        {
            get => this.isLightning;
            set
            {
                if (this.isLightning != value)
                {
                    this.isLightning = value;
                    this.NotifyChanged(() => this.IsLightning);
                    // CornerRadius and BorderThickness have no setters of their own, so their
                    // changes are announced here whenever the lightning flag flips.
                    this.NotifyChanged(() => this.CornerRadius);
                    this.NotifyChanged(() => this.BorderThickness);
                }
            }
        }

        /// <summary>
        /// Read from the provider's current branding on each get: 4 with lightning and 0 without.
        /// CornerRadius below works the same way, with 8.
        /// </summary>
        public double BorderThickness => this.brandingProvider.Branding.IsLightning ? 4 : 0;

        public double CornerRadius => this.brandingProvider.Branding.IsLightning ? 8 : 0;

        public ImageSource Logo
        {
            get => this.logo;
            set
            {
                if (this.logo != value)
                {
                    this.logo = value;
                    this.NotifyChanged(() => this.Logo);
                }
            }
        }

        private void UpdateBranding(object sender, BrandingChangedEventArgs e)
        {
            // Dispatched so the brush and image are created and assigned through the UI scheduler
            // rather than on the thread that raised the event.
            this.Dispatch(() => this.UpdateBranding(e.Branding));
        }

        private void UpdateBranding(Domain.Branding.Branding branding)
        {
            // ColorConverter parses the branding string, for example "#FF0000" into red. A new
            // brush is built each time, so AccentColor raises its notification on every branding
            // change.
            this.AccentColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(branding.AccentColor));
            this.Logo = branding.Logo.LoadImage();
            this.IsLightning = branding.IsLightning;
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing stops the provider from keeping this view model alive and from
            // updating it after disposal.
            this.brandingProvider.BrandingChanged -= this.UpdateBranding;
            base.Dispose(disposing);
        }
    }
}
