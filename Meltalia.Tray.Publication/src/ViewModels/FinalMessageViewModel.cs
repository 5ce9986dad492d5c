/*
 * View model for a final message, holding its text, the emitter's name, title and icon bytes, an
 * accent brush, a powered-by flag and a command for opening URIs.
 */
using System;
using System.Windows.Media;
using Microsoft.Practices.Composite.Presentation.Commands;
using Meltalia.Tray.Data.Dto.Publications;

namespace Meltalia.Tray.Publication.ViewModels
{
    internal class FinalMessageViewModel : DesignAwareViewModel
    {
        /// <summary>
        /// The default command has an empty action, so executing it before a real command is
        /// assigned does nothing.
        /// </summary>
        public DelegateCommand<Uri> OpenUriCommand { get; set; } = new DelegateCommand<Uri>(_ => { });

        public FinalMessageViewModel(TrayDesign guiDesign) : base(guiDesign)
        {
        }

        public string Message { get; set; }

        public string EmitterName { get; set; }

        public string EmitterTitle { get; set; }

        public byte[] EmitterIcon { get; set; }

        public SolidColorBrush AccentColor { get; set; }

        public bool UsePoweredByMeltalia { get; set; }
    }
}
