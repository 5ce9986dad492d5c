/*
 * Adds typed CanExecute and Execute to WPF's ICommand; contravariant in T.
 */
namespace Meltalia.Tray.Infrastructure.Command
{
    using System.Windows.Input;

    public interface ICommand<in T> : ICommand
    {
        bool CanExecute(T parameter);
        void Execute(T parameter);
    }
}
