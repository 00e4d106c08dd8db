// Stands in for MvvmCross 7.1's IMvxCommand and IMvxCommand<T>.
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        /// <summary>
        /// Executes with no parameter when CanExecute allows it.
        /// </summary>
        void Execute();
    }

    public interface IMvxCommand<T> : IMvxCommand
    {
        void Execute(T parameter);

        bool CanExecute(T parameter);
    }
}
