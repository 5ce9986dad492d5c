/*
 * Builds the view model shown after a publication's last question from the publication definition,
 * branding, design and logo settings. Emitter details and the final message are copied from the
 * publication, the open-uri action is wrapped in a command, the branding accent colour is parsed
 * into a brush, and the powered-by flag comes from the final logo setting.
 */
using System;
using Microsoft.Practices.Composite.Presentation.Commands;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Domain.Branding;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Publication.ViewModels;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;

namespace Meltalia.Tray.Publication.Presenters
{
    internal static class FinalMessageViewModelLoaderOperations
    {
        /// <summary>
        /// Builds the closing view for a publication; emitter details and final message come from
        /// the publication.
        /// </summary>
        public static FinalMessageViewModel CreateFinalMessageViewModel(this PublicationDef publication, Action<Uri> openUri, Branding branding,
                        TrayDesign guiDesign, FinalLogo finalLogo)
        {
            // Every value other than None shows the powered-by mark.
            var usePwRValbelia = finalLogo != FinalLogo.None;

            // branding.AccentColor must be a string ColorConverter can parse, such as "#FF0000";
            // otherwise ConvertFromString throws and no view model is returned.
            return new FinalMessageViewModel(guiDesign)
            {
                EmitterName = publication.Emitter.Name,
                EmitterTitle = publication.Emitter.Title,
                EmitterIcon = publication.Emitter.Picture,
                Message = publication.FinalMessage,
                OpenUriCommand = new DelegateCommand<Uri>(openUri),
                AccentColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(branding.AccentColor)),
                UsePoweredByMeltalia = usePwRValbelia
            };
        }
    }
}
