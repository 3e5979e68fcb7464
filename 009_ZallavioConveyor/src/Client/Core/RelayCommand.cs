using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Zallavio.Conveyor.Client.Core
{
    /// <summary>
    /// A command that runs an action; a BeforeExecute handler can cancel it by setting Handled.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public RelayCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        public event EventHandler<HandledEventArgs> BeforeExecute;

        /// <summary>
        /// CanExecute is always true, so this event is never raised and subscriptions are ignored.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// A BeforeExecute handler setting Handled stops the action; a parameter of another type
        /// than T throws InvalidCastException.
        /// </summary>
        public void Execute(object parameter)
        {
            var args = new HandledEventArgs();
            BeforeExecute?.Invoke(this, args);
            if (!args.Handled)
            {
                execute((T)parameter);
            }
        }
    }
}
