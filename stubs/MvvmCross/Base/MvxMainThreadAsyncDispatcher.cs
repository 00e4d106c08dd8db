// Stands in for MvvmCross 7.1's MvxMainThreadAsyncDispatcher base.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Base
{
    /// <summary>
    /// Base for a platform dispatcher: the platform only posts an action to its UI loop and tells
    /// whether the caller is on it; this class runs inline when already there and completes the
    /// returned task when the work is done.
    /// </summary>
    public abstract class MvxMainThreadAsyncDispatcher : IMvxMainThreadAsyncDispatcher
    {
        public abstract bool IsOnMainThread { get; }

        /// <summary>
        /// Posts the action to the UI loop; false when it could not be posted.
        /// </summary>
        public abstract bool RequestMainThreadAction(Action action, bool maskExceptions = true);

        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            return ExecuteOnMainThreadAsync(() =>
            {
                action();
                return Task.CompletedTask;
            }, maskExceptions);
        }

        public async Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
        {
            try
            {
                if (IsOnMainThread)
                {
                    await action();
                    return;
                }

                var done = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
                var posted = RequestMainThreadAction(async () =>
                {
                    try
                    {
                        await action();
                        done.TrySetResult(null);
                    }
                    catch (Exception e)
                    {
                        done.TrySetException(e);
                    }
                }, false);
                if (!posted)
                {
                    throw new InvalidOperationException("MvxMainThreadAsyncDispatcher: the action could not be posted to the main thread");
                }
                await done.Task;
            }
            catch (Exception e) when (maskExceptions)
            {
                Console.Error.WriteLine($"MvxMainThreadAsyncDispatcher: exception masked: {e}");
            }
        }
    }
}
