using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace FENRAVO.Common
{
    public static class TaskEx
    {
        public static Task<T> Run<T>(Func<Task<T>> function, CancellationToken ct)
        {
            return Task.Run(function, ct);
        }

        /// <summary>
        /// Waits for every task; none of their exceptions is let out, each task keeps its own
        /// </summary>
        public static Task WhenAllNoThrow(this IEnumerable<Task> tasks, CancellationToken ct)
        {
            return Task.WhenAll(tasks).ContinueWith(all => { }, ct, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        }
    }
}
