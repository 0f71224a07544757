using System;
using System.Windows.Input;

namespace ralbeVia.Utils.WPF
{
    /// <summary>
    /// Implementation of a ICommand Interface in a delegate manner, 
    /// so any Methods can be placed in the corresponding funtions / Events.
    /// </summary>
    public class RelayCommand : ICommand
    {
        #region Fields
        readonly Action<object> _execute;
        readonly Predicate<object> _canExecute;
        #endregion

        #region constructors
        /// <summary>
        /// Constructs a new Command, that has no "canExecute" possibillity.
        /// </summary>
        /// <param name="execute"></param>
        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Constructs a new Command
        /// </summary>
        /// <param name="execute">the "stub" for the "execute"-Method</param>
        /// <param name="canExecute">the "stub" for the "canexecute"-Method</param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }
        #endregion

        #region Interface ICommand
        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return _canExecute == null ? true : _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
        #endregion
    }
}
