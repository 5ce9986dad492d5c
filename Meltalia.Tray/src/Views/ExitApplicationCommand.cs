/*
 * Provides a command usable from XAML that shuts the application down through the shared shutdown
 * helper; it can always be executed.
 */
using System;
using System.Windows.Input;
using System.Windows.Markup;
using Meltalia.Tray.Infrastructure.Helpers;

namespace Meltalia.Tray.Views
{
    public class ExitApplicationCommand : MarkupExtension, ICommand
    {
        public void Execute(object parameter)
        {
            ApplicationShutdownHelpers.ShutdownApplication();
        }

        public bool CanExecute(object parameter) => true;
        /// <summary>
        /// CanExecute never changes, so handlers don't need to be stored and the event never fires.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // ReSharper disable once ValueParameterNotUsed
            add {}
            // ReSharper disable once ValueParameterNotUsed
            remove {}
        }

        /// <summary>
        /// Returns a fresh command each time the markup extension is used in XAML.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider) => new ExitApplicationCommand();
    }
}
