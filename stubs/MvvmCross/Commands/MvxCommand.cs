// Stands in for MvvmCross 7.1's MvxCommand and MvxCommand<T>.
using System;

namespace MvvmCross.Commands
{
    /// <summary>
    /// Runs an action; Execute does nothing while CanExecute is false.
    /// </summary>
    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute();

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                _execute();
            }
        }

        public void Execute() => Execute(null);
    }

    public class MvxCommand<T> : MvxCommandBase, IMvxCommand<T>
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => CanExecute(ToParameter<T>(parameter));

        public bool CanExecute(T parameter) => _canExecute == null || _canExecute(parameter);

        public void Execute(object parameter) => Execute(ToParameter<T>(parameter));

        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
            {
                _execute(parameter);
            }
        }

        public void Execute() => Execute(null);
    }
}
