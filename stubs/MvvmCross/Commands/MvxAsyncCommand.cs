// Stands in for MvvmCross 7.1's MvxAsyncCommand and MvxAsyncCommand<T>.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MvvmCross.Commands
{
    /// <summary>
    /// Runs an asynchronous action. Unless concurrent executions are allowed, CanExecute is false
    /// while a run is going on, and CanExecuteChanged is raised when it starts and ends.
    /// </summary>
    public abstract class MvxAsyncCommandBase : MvxCommandBase
    {
        private readonly bool _allowConcurrentExecutions;
        private int _running;

        protected MvxAsyncCommandBase(bool allowConcurrentExecutions)
        {
            _allowConcurrentExecutions = allowConcurrentExecutions;
        }

        public bool CanExecute(object parameter) => (_allowConcurrentExecutions || _running == 0) && CanExecuteImpl(parameter);

        /// <summary>
        /// Like an async event handler: an exception of the run is rethrown on the caller's
        /// synchronization context.
        /// </summary>
        public async void Execute(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            Interlocked.Increment(ref _running);
            RaiseCanExecuteChanged();
            try
            {
                await ExecuteImpl(parameter);
            }
            finally
            {
                Interlocked.Decrement(ref _running);
                RaiseCanExecuteChanged();
            }
        }

        public void Execute() => Execute(null);

        protected abstract bool CanExecuteImpl(object parameter);

        protected abstract Task ExecuteImpl(object parameter);
    }

    public class MvxAsyncCommand : MvxAsyncCommandBase, IMvxCommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        protected override bool CanExecuteImpl(object parameter) => _canExecute == null || _canExecute();

        protected override Task ExecuteImpl(object parameter) => _execute();
    }

    public class MvxAsyncCommand<T> : MvxAsyncCommandBase, IMvxCommand
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        protected override bool CanExecuteImpl(object parameter) => _canExecute == null || _canExecute(ToParameter<T>(parameter));

        protected override Task ExecuteImpl(object parameter) => _execute(ToParameter<T>(parameter));
    }
}
