// Stands in for MvvmCross 7.1's main-thread dispatching of property changes, messages and views.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Base
{
    /// <summary>
    /// Sends work through the registered IMvxMainThreadAsyncDispatcher when the caller is off the
    /// main thread; runs it inline otherwise, or when no dispatcher is registered.
    /// </summary>
    internal static class MvxMainThread
    {
        internal static Task Run(Action action, bool maskExceptions = true)
        {
            var dispatcher = OffMainThreadDispatcher();
            if (dispatcher == null)
            {
                action();
                return Task.CompletedTask;
            }
            return dispatcher.ExecuteOnMainThreadAsync(action, maskExceptions);
        }

        internal static async Task<T> Run<T>(Func<Task<T>> func)
        {
            var dispatcher = OffMainThreadDispatcher();
            if (dispatcher == null)
            {
                return await func();
            }

            T result = default;
            await dispatcher.ExecuteOnMainThreadAsync(async () => result = await func(), false);
            return result;
        }

        private static IMvxMainThreadAsyncDispatcher OffMainThreadDispatcher()
        {
            return Mvx.IoCProvider.TryResolve(out IMvxMainThreadAsyncDispatcher dispatcher) && !dispatcher.IsOnMainThread
                ? dispatcher
                : null;
        }
    }
}
