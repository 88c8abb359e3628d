/*
 * Wraps a delegate as a WPF ICommand so view models can bind buttons to methods. Each instance is
 * built with either a parameterless or a parameterized delegate, and Execute calls whichever one
 * was set.
 */
using System;
using System.Windows.Input;

namespace ScanLibrary.Other
{
    /// <summary>
    /// Generic Command, without parameter or with parameter
    /// </summary>
    internal class CommandGeneric : ICommand
    {
        private readonly ToExecute _toExecute;
        private readonly ToExecuteWithParam _toExecuteWithParam;

        public CommandGeneric(ToExecute toExecute)
        {
            _toExecute = toExecute;
        }

        public CommandGeneric(ToExecuteWithParam toExecuteWithParam)
        {
            _toExecuteWithParam = toExecuteWithParam;
        }
        
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Forwarding to CommandManager.RequerySuggested lets WPF raise the requery on its own
        /// input events.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            if (_toExecute != null)
                _toExecute();

            if (_toExecuteWithParam != null)
                _toExecuteWithParam(parameter);
        }
      
    }
}
