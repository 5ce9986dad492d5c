/*
 * Gives Prism's CompositeCommand a typed surface: each member hides its base counterpart with new
 * and forwards to it unchanged, so children must be ICommand<T> and parameters T.
 */
namespace Meltalia.Tray.Infrastructure.Command
{
    using Microsoft.Practices.Composite.Presentation.Commands;

    public class CompositeCommand<T> : CompositeCommand
    {
        public new void RegisterCommand(ICommand<T> command)
        {
            base.RegisterCommand(command);
        }

        protected new bool ShouldExecute(ICommand<T> command)
        {
            return base.ShouldExecute(command);
        }

        public new void UnregisterCommand(ICommand<T> command)
        {
            base.UnregisterCommand(command);
        }

        /// <summary>
        /// These hide rather than override, so a caller holding this object as a plain
        /// CompositeCommand reaches the untyped base methods.
        /// </summary>
        public new void Execute(T parameter)
        {
            base.Execute(parameter);
        }

        public new bool CanExecute(T parameter)
        {
            return base.CanExecute(parameter);
        }
    }
}
