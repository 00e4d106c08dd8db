// Stands in for MvvmCross 7.1's IMvxMainThreadAsyncDispatcher.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Base
{
    /// <summary>
    /// Runs work on the UI thread. The platform registers one; without it, property changes,
    /// main-thread messages and presenter calls run on the caller's thread.
    /// </summary>
    public interface IMvxMainThreadAsyncDispatcher
    {
        bool IsOnMainThread { get; }

        /// <summary>
        /// Completes when the action has run. With maskExceptions its exception is written to the
        /// error output instead of faulting the task.
        /// </summary>
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);
        Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true);
    }
}
