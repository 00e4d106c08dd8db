/*
 * Runs sync work as blocking and non-blocking tasks, checks internet access, raises an event when
 * sync completes and queues conflicts.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NorviZo.ServiceAccessLayer
{
    public interface IAsyncCacheUpdate
    {
        Task ExecuteBlockingSyncTasks();

        Task ExecuteNonBlockingTasks();

        bool IsConnectedToInternet();

        event EventHandler SyncOperationCompleted;

        Queue<ConflictEventArgs> ConflictEvents { get; }
    }
}
