// Stands in for MvvmCross 7.1's command base (CanExecuteChanged raised on the main thread).
using System;
using MvvmCross.Base;

namespace MvvmCross.Commands
{
    public abstract class MvxCommandBase
    {
        public event EventHandler CanExecuteChanged;

        protected void RaiseCanExecuteChanged()
        {
            MvxMainThread.Run(() => CanExecuteChanged?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// A command parameter as T: null gives the default.
        /// </summary>
        protected static T ToParameter<T>(object parameter)
        {
            return parameter == null ? default : (T)parameter;
        }
    }
}
