// Stand-in for the commands of the composite application library
// (Microsoft.Practices.Composite.Presentation.Commands), which is not served: only what the tray calls.
// Uses nothing of WPF but System.Windows.Input.ICommand (in System.dll).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Microsoft.Practices.Composite.Presentation.Commands
{
    /// <summary>
    /// Runs its delegate with the parameter cast to <typeparamref name="T"/>; it can always execute.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> executeMethod;

        public DelegateCommand(Action<T> executeMethod)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        // Nothing can change whether the command executes.
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public void Execute(T parameter)
        {
            executeMethod(parameter);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return true;
        }

        void ICommand.Execute(object parameter)
        {
            Execute((T)parameter);
        }
    }

    /// <summary>
    /// Runs the registered commands in registration order, each with the same parameter.
    /// </summary>
    public class CompositeCommand : ICommand
    {
        private readonly List<ICommand> registeredCommands = new List<ICommand>();

        public event EventHandler CanExecuteChanged;

        public void RegisterCommand(ICommand command)
        {
            registeredCommands.Add(command);
            command.CanExecuteChanged += OnRegisteredCommandCanExecuteChanged;
            OnRegisteredCommandCanExecuteChanged(this, EventArgs.Empty);
        }

        public void UnregisterCommand(ICommand command)
        {
            if (registeredCommands.Remove(command))
            {
                command.CanExecuteChanged -= OnRegisteredCommandCanExecuteChanged;
                OnRegisteredCommandCanExecuteChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// False when no command is to be executed or one of them cannot execute.
        /// </summary>
        public virtual bool CanExecute(object parameter)
        {
            var commands = registeredCommands.Where(ShouldExecute).ToList();
            return commands.Count > 0 && commands.All(c => c.CanExecute(parameter));
        }

        public virtual void Execute(object parameter)
        {
            // A copy, so a command may register or unregister commands while running.
            foreach (var command in registeredCommands.Where(ShouldExecute).ToList())
            {
                command.Execute(parameter);
            }
        }

        protected virtual bool ShouldExecute(ICommand command)
        {
            return true;
        }

        private void OnRegisteredCommandCanExecuteChanged(object sender, EventArgs e)
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
