/*
 * ICommand implementation that runs either a parameterless or a parameterized delegate, with an
 * optional predicate deciding whether the command may run.
 */
using System;
using System.Windows.Input;

namespace BradaTix.ViewModels
{

    /// <summary>
    /// Executing function
    /// </summary>
    public delegate void ToExecute();

    /// <summary>
    /// Executing function
    /// </summary>
    /// <param name="parameter"></param>
    delegate void ToExecuteWithParam(object parameter);

    /// <summary>
    /// Function for evaluate access to command
    /// </summary>
    /// <param name="parameter"></param>
    /// <returns></returns>
    public delegate bool CanExecute(object parameter);

    internal class CommandGeneric : ICommand
    {
        private readonly ToExecute _toExecute;
        private readonly ToExecuteWithParam _toExecuteWithParam;
        private readonly CanExecute _canExecute;

        /// <summary>
        /// Each constructor sets only one of the two action delegates, so Execute runs exactly that
        /// one.
        /// </summary>
        public CommandGeneric(ToExecute toExecute, CanExecute canExecute = null)
        {
            _toExecute = toExecute;
            _canExecute = canExecute;
        }

        public CommandGeneric(ToExecuteWithParam toExecuteWithParam, CanExecute canExecute = null)
        {
            _toExecuteWithParam = toExecuteWithParam;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // Without a predicate the command can always run.
            return _canExecute == null || _canExecute(parameter);
        }
        public event EventHandler CanExecuteChanged
        {
            // Subscribers are forwarded to CommandManager.RequerySuggested, so WPF re-checks
            // CanExecute on its own input and focus events rather than this class raising the
            // event.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            _toExecute?.Invoke();
            _toExecuteWithParam?.Invoke(parameter);
        }
    }
}
