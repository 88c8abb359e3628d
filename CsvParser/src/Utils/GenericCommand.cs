/*
 * ICommand for the view models: runs a method without or with the command parameter. Without a
 * can-execute method the command can always run; WPF asks again whenever it re-checks its commands.
 */
using System;
using System.Windows.Input;

namespace CsvParser.Utils
{
    internal class GenericCommand : ICommand
    {
        private readonly Action? _toExecute;
        private readonly ToExecuteWithParam? _toExecuteWithParam;
        private readonly CanExecuteDeterminatingMethod? _canExecute;
        private readonly CanExecuteDeterminatingMethodWithParam? _canExecuteWithParam;

        public GenericCommand(Action toExecute, CanExecuteDeterminatingMethod? canExecute = null)
        {
            _toExecute = toExecute;
            _canExecute = canExecute;
        }

        public GenericCommand(ToExecuteWithParam toExecute, CanExecuteDeterminatingMethodWithParam? canExecute = null)
        {
            _toExecuteWithParam = toExecute;
            _canExecuteWithParam = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute?.Invoke() ?? _canExecuteWithParam?.Invoke(parameter) ?? true;
        }

        public void Execute(object parameter)
        {
            if (_toExecute != null)
            {
                _toExecute();
            }
            else
            {
                _toExecuteWithParam!(parameter);
            }
        }
    }
}
