/*
 * ICommand used to bind view actions. Execute runs the given delegate only when the optional
 * predicate allows it, and a command with no predicate can always execute.
 */
using System;
using System.Windows.Input;

namespace CommonRegister.ViewModels
{
    class VMCommand : ICommand
    {
        private Func<object, bool> _canExecute;  //分配命令权限的方法
        private Action<object> _execute;   //命令要执行的方法

        public event EventHandler CanExecuteChanged //检查能否执行命令
        {
            add
            {
                // Only commands with a predicate subscribe to RequerySuggested, because a command
                // without one never changes state.
                if (_canExecute != null)
                {
                    CommandManager.RequerySuggested += value;
                }
            }
            remove
            {
                if (_canExecute != null)
                {
                    CommandManager.RequerySuggested -= value;
                }
            }
        }
        public VMCommand(Action<object> execute) : this(execute, null) { }


        public VMCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            if (_canExecute == null) return true;
            return _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            // Checks CanExecute again so a direct call cannot bypass the predicate; a null
            // delegate does nothing.
            if (_execute != null && CanExecute(parameter))
            {
                _execute(parameter);
            }
        }
    }
}
