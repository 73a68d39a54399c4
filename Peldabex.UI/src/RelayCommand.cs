/*
 * Wraps two delegates as an ICommand for WPF binding and keeps no other state.
 */
using System;
using System.Windows.Input;

namespace Peldabex.UI.Command
{
    /// <summary>
    /// Runs execute; CanExecute asks canExecute (always true without one) and is re-queried
    /// through CommandManager.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Handlers go to CommandManager.RequerySuggested, so WPF asks CanExecute again after its
        /// own input and focus changes. The command never raises the event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            // A null execute fails here, on the first Execute.
            execute(parameter);
        }
    }
}
